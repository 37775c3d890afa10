/*
 * Presents a disc with both audio and data components by wrapping the same native handle and URI
 * in an AudioCDDisc and a DataDisc. Members ending in Audio forward to the audio view with a track
 * index. Members ending in Data forward to the data view and take no index.
 */
using System;

namespace Adav2.Interop
{

    public class MixedModeDisc : Disc
    {
        private AudioCDDisc audioDisc;
        private DataDisc dataDisc;

        public MixedModeDisc(System.IntPtr adavDisc, Peru.Uri uri) : base (adavDisc, uri)
        {
            // Both views are built on the same handle and URI that were passed to the base class.
            audioDisc = new AudioCDDisc(adavDisc, uri);
            dataDisc = new DataDisc(adavDisc, uri);
        }

        //AUDIO

        /// <returns>Number of tracks in the Audio part</returns>
        public int TrackCountAudio
        {
            get
            {
                return audioDisc.TrackCount;
            }
        }

        ///<returns>AudioCDTrackMetaData  meta data of a given track number</returns>
        public AudioCDTrackMetaData GetMetaDataAudio(int track)
        {
            return audioDisc.GetMetaData(track);
        }

        /// <param name="index">Index of the track</param>
        /// <returns>Length in seconds of the audio part at track index</returns> 
        public int GetLengthSecondsAudio(int index)
        {
            return audioDisc.GetLengthSeconds(index);

        }
        /// <summary>
        /// The index is passed unchanged to the audio view, so its valid range is whatever
        /// AudioCDDisc accepts.
        /// </summary>
        public long GetStartBlockAudio(int index)
        {
            return audioDisc.GetStartBlock(index);
        }

        public long GetLengthBlocksAudio(int index)
        {
            return audioDisc.GetLengthBlocks(index);
        }

        public long GetPregapAudio(int index)
        {
            return audioDisc.GetPregap(index);
        }


        //Data
        public long GetStartBlockData()
        {
            return dataDisc.GetStartBlock();
        }

        public long GetLengthBlocksData()
        {
            return dataDisc.GetLengthBlocks();
        }

        public long GetPregapData()
        {
            return dataDisc.GetPregap();
        }
    }
}
