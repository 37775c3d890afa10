using System;
using System.Runtime.InteropServices;
using Peru;

namespace Amf2_Mediainfo.Interop
{
    /// <summary>
    /// Wraps a native media file object. The base gets zero, and the constructors then set the
    /// instance from the create call.
    /// </summary>
    public class MediaFile : BaseObject
    {
        /// <summary>
        /// Possible values for media format
        /// </summary>
        public enum MediaFormats
        {
            /// <summary>
            /// The native getFormat result is marshaled straight into this enum by value, starting
            /// at 0. Reordering or inserting members changes what each native value means.
            /// </summary>
            MEDIAFORMAT_UNKNOWN,
            MEDIAFORMAT_MATROSKA,
            MEDIAFORMAT_MPEG4,
            MEDIAFORMAT_MPEG_VIDEO,
            MEDIAFORMAT_BDAV,
            MEDIAFORMAT_WINDOWS_MEDIA,
            MEDIAFORMAT_MPEG_AUDIO,
            MEDIAFORMAT_FLAC,
            MEDIAFORMAT_OGG,
            MEDIAFORMAT_WAVE,
            MEDIAFORMAT_AC3,
            MEDIAFORMAT_AIFF,
            MEDIAFORMAT_AMR,
            MEDIAFORMAT_AUDIO_DTS
        }

        /// <summary>
        /// CharSet.Unicode marshals the string arguments as UTF-16.
        /// </summary>
        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        static extern IntPtr amf2_mediainfo_createMediaFile(string sFileUri);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        static extern IntPtr amf2_mediainfo_createMediaFileEx(string sFileUri, string sType);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern double amf2_mediainfo_mediafile_getDuration(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern MediaFormats amf2_mediainfo_mediafile_getFormat(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getAlbumName(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getArtistName(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getTrackPosition(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getTrackName(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getGenre(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getRecordedDate(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getCommonFileExtension(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_mediafile_getVideoStreamCount(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_mediafile_getAudioStreamCount(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getVideoStream(IntPtr pInstance, int nIndex);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr amf2_mediainfo_mediafile_getAudioStream(IntPtr pInstance, int nIndex);

        public enum CheckerType
        {
            Mediainfo,
            Ffmpeg
        };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uri">Uri to the file</param>
        /// <param name="checkerType">Either Mediainfo or Ffmpeg</param>
        public MediaFile(Peru.Uri uri, CheckerType checkerType = CheckerType.Mediainfo) : base(IntPtr.Zero)
        {
            // A call with only a URI binds to the one-argument constructor below, not to this one
            // with its default. C# prefers the candidate with no omitted optional parameters. Only
            // calls that pass a checker type get here.
            string sCheckerType;

            switch (checkerType)
            {
                case CheckerType.Mediainfo:
                    // These names are the checker types sent to createMediaFileEx.
                    sCheckerType = "mediainfo";
                    break;
                case CheckerType.Ffmpeg:
                    sCheckerType = "ffmpeg";
                    break;
                // Only reached through casts of values outside the enum.
                default:
                    throw new ArgumentOutOfRangeException("checkerType", checkerType, null);
            }

            // The URI goes to the native side as its string form.
            instance = amf2_mediainfo_createMediaFileEx(uri.ToString(), sCheckerType);

            // A zero instance means the native side could not create the object. A plain Exception
            // naming the URI is thrown.
            if (instance == IntPtr.Zero)
                throw new Exception("could not create mediafile object for uri: " + uri.ToString());
        }

        public MediaFile (Peru.Uri uri) : base(IntPtr.Zero)
        {
            // No checker type is sent, so the native side chooses.
            instance = amf2_mediainfo_createMediaFile (uri.ToString ());

            if (instance == IntPtr.Zero)
                throw new Exception("could not create mediafile object for uri: " + uri.ToString());
        }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public double Duration {
            // Each property asks the native object on every read, and nothing is cached here.
            get { return amf2_mediainfo_mediafile_getDuration(Instance); }
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        /// <value>The format.</value>
        public MediaFormats Format {
            get { return amf2_mediainfo_mediafile_getFormat (Instance); }
        }

        /// <summary>
        /// Gets the name of the album.
        /// </summary>
        /// <value>The name of the album.</value>
        public string AlbumName {
            // Strings come back as native pointers and are converted by
            // Constants.Converter.ToPeruString.
            get { return Constants.Converter.ToPeruString(amf2_mediainfo_mediafile_getAlbumName(Instance)); }
        }

        /// <summary>
        /// Gets the name of the artist.
        /// </summary>
        /// <value>The name of the artist.</value>
        public string ArtistName {
            get { return Constants.Converter.ToPeruString(amf2_mediainfo_mediafile_getArtistName(Instance)); }
        }

        /// <summary>
        /// Gets the track position.
        /// </summary>
        /// <value>The track position.</value>
        public string TrackPosition {
            // The track position is kept as text, as the native side gives it, and is not parsed
            // to a number.
            get { return Constants.Converter.ToPeruString (amf2_mediainfo_mediafile_getTrackPosition (Instance)); }
        }

        /// <summary>
        /// Gets the name of the track.
        /// </summary>
        /// <value>The name of the track.</value>
        public string TrackName {
            get { return Constants.Converter.ToPeruString (amf2_mediainfo_mediafile_getTrackName (Instance)); }
        }

        /// <summary>
        /// Gets the genre.
        /// </summary>
        /// <value>The genre.</value>
        public string Genre {
            get { return Constants.Converter.ToPeruString (amf2_mediainfo_mediafile_getGenre (Instance)); }
        }

        /// <summary>
        /// Gets the date of the recording.
        /// </summary>
        /// <value>The date of the recording.</value>
        public string RecordedDate {
            // The recorded date stays a string and is not parsed.
            get { return Constants.Converter.ToPeruString (amf2_mediainfo_mediafile_getRecordedDate (Instance)); }
        }

        /// <summary>
        /// Gets the common file extension.
        /// </summary>
        /// <value>The common file extension.</value>
        public string CommonFileExtension {
            get { return Constants.Converter.ToPeruString (amf2_mediainfo_mediafile_getCommonFileExtension (Instance)); }
        }

        /// <summary>
        /// Gets the video stream count.
        /// </summary>
        /// <value>The video stream count.</value>
        public int VideoStreamCount {
            get { return amf2_mediainfo_mediafile_getVideoStreamCount(Instance); }
        }

        /// <summary>
        /// Gets the audio stream count.
        /// </summary>
        /// <value>The audio stream count.</value>
        public int AudioStreamCount {
            get { return amf2_mediainfo_mediafile_getAudioStreamCount(Instance); }
        }

        /// <summary>
        /// Gets the audio stream
        /// </summary>
        /// <returns>The audio stream.</returns>
        /// <param name="nIndex">N index.</param>
        public AudioStream GetAudioStream(int nIndex) {
            // nIndex is passed as is, with no check here against AudioStreamCount.
            return new AudioStream (amf2_mediainfo_mediafile_getAudioStream (Instance, nIndex));
        }

        /// <summary>
        /// Gets the video stream
        /// </summary>
        /// <returns>The video stream.</returns>
        /// <param name="nIndex">N index.</param>
        public VideoStream GetVideoStream(int nIndex) {
            // nIndex is passed as is, with no check here against VideoStreamCount.
            return new VideoStream (amf2_mediainfo_mediafile_getVideoStream (Instance, nIndex));
        }
    }
}
