/*
 * Gives the single data track's start block, length in blocks and pregap for a disc handle. Each
 * getter calls the engine anew with ADAVDiscObject and caches nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    /// <summary>
    /// A disc with one data track
    /// </summary>
    public class DataDisc : Disc
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ADAV_DiscDataGetStartBlock(IntPtr adavDisc);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ADAV_DiscDataGetLengthBlocks(IntPtr adavDisc);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ADAV_DiscDataGetPregap(IntPtr adavDisc);

        #endregion

        public DataDisc(IntPtr adavDisc, Peru.Uri uri) : base(adavDisc, uri)
        {
        }

        /// <summary>
        /// These are block counts, in the same unit AudioCDDisc uses; no conversion to seconds is
        /// offered here.
        /// </summary>
        public long GetStartBlock()
        {
            return ADAV_DiscDataGetStartBlock(ADAVDiscObject);
        }

        public long GetLengthBlocks()
        {
            return ADAV_DiscDataGetLengthBlocks(ADAVDiscObject);
        }

        public long GetPregap()
        {
            return ADAV_DiscDataGetPregap(ADAVDiscObject);
        }
    }
}
