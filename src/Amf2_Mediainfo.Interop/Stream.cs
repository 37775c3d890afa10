/*
 * Wraps a native stream handle and exposes the codec, index and duration that audio and video
 * streams share. Each property calls the native library with the handle passed to the base class
 * on every access, with no caching.
 */
using System;
using System.Runtime.InteropServices;
using Peru;

namespace Amf2_Mediainfo.Interop
{
    public class Stream : BaseObject
    {
        /// <summary>
        /// Possible values for codec ids
        /// </summary>
        public enum CodecIDs
        {
            /// <summary>
            /// Members number from 0 in order, so CODEC_UNKNOWN is 0, and reordering them changes
            /// how native return values map.
            /// </summary>
            CODEC_UNKNOWN,
            CODEC_AVC,
            CODEC_AAC,
            CODEC_PCM,
            CODEC_MPEG_VIDEO,
            CODEC_MPEG_AUDIO,
            CODEC_VC1,
            CODEC_WMA,
            CODEC_AC3,
            CODEC_MPEG4,
            CODEC_FLAC,
            CODEC_VORBIS,
            CODEC_AUDIO_MP3,
            CODEC_AUDIO_MP2,
            CODEC_AMR
        }

        /// <summary>
        /// The native return value becomes a CodecIDs without a range check, so an unlisted number
        /// surfaces as an undefined enum value.
        /// </summary>
        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        private static extern CodecIDs amf2_mediainfo_stream_getCodecID(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        private static extern int amf2_mediainfo_stream_getIndex(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        private static extern double amf2_mediainfo_stream_getDuration(IntPtr pInstance);

        /// <summary>
        /// Protected, so only derived classes such as AudioStream and VideoStream, which MediaFile
        /// builds from native pointers, create instances.
        /// </summary>
        protected Stream(IntPtr _instance)
            : base(_instance) { }

        /// <summary>
        /// Gets the codec id.
        /// </summary>
        /// <value>The codec id.</value>
        public CodecIDs CodecID
        {
            get { return amf2_mediainfo_stream_getCodecID(Instance); }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get { return amf2_mediainfo_stream_getIndex(Instance); }
        }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.
        /// </value>
        public double Duration {
            get { return amf2_mediainfo_stream_getDuration(Instance); }
        }
    }
}
