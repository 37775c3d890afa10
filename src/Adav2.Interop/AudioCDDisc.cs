/*
 * Reads the audio-track layout and tags of a disc handle through native calls, each taking a
 * zero-based audio-track index. Every member asks the engine anew through ADAVDiscObject and
 * caches nothing, so values follow the handle's current state. GetMetaData turns the engine's
 * title and artist pointers into strings through Utils.GetStringFromIntPtr, and GetLengthSeconds
 * derives whole seconds from the block length.
 */
using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    /// <summary>
    /// A disc with audio tracks; indexes count the audio tracks from 0
    /// </summary>
    public class AudioCDDisc : Disc
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DiscAudioGetTrackCount(IntPtr adavDisc);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ADAV_DiscAudioGetTrackStartBlock(IntPtr adavDisc, int index);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ADAV_DiscAudioGetTrackLengthBlocks(IntPtr adavDisc, int index);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ADAV_DiscAudioGetTrackPregap(IntPtr adavDisc, int index);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DiscAudioGetTrackTitleW(IntPtr adavDisc, int index);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DiscAudioGetTrackArtistW(IntPtr adavDisc, int index);

        #endregion

        /// <summary>
        /// CD audio has 75 blocks a second
        /// </summary>
        private const int BLOCKS_PER_SECOND = 75;

        public AudioCDDisc(IntPtr adavDisc, Peru.Uri uri) : base(adavDisc, uri)
        {
        }

        public int TrackCount
        {
            get
            {
                return ADAV_DiscAudioGetTrackCount(ADAVDiscObject);
            }
        }

        /// <summary>
        /// Title and artist come from two separate calls for the same track and are packed into a
        /// read-only AudioCDTrackMetaData.
        /// </summary>
        public AudioCDTrackMetaData GetMetaData(int track)
        {
            return new AudioCDTrackMetaData(Utils.GetStringFromIntPtr(ADAV_DiscAudioGetTrackTitleW(ADAVDiscObject, track)),
                Utils.GetStringFromIntPtr(ADAV_DiscAudioGetTrackArtistW(ADAVDiscObject, track)));
        }

        /// <summary>
        /// Integer division truncates, so 750 blocks give 10 seconds, 1500 give 20, and 800 would
        /// also give 10; the long quotient is then cast to int.
        /// </summary>
        public int GetLengthSeconds(int index)
        {
            return (int)(GetLengthBlocks(index) / BLOCKS_PER_SECOND);
        }

        /// <summary>
        /// Start, length and pregap are all counted in blocks of 1/75 second; only GetLengthSeconds
        /// converts them.
        /// </summary>
        public long GetStartBlock(int index)
        {
            return ADAV_DiscAudioGetTrackStartBlock(ADAVDiscObject, index);
        }

        public long GetLengthBlocks(int index)
        {
            return ADAV_DiscAudioGetTrackLengthBlocks(ADAVDiscObject, index);
        }

        public long GetPregap(int index)
        {
            return ADAV_DiscAudioGetTrackPregap(ADAVDiscObject, index);
        }
    }
}
