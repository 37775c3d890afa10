/*
 * Turns a native disc handle into the matching Disc subclass by asking the library which
 * components the disc has. GetDiscFromDrive opens the disc in a drive and passes the handle on to
 * GetDiscFromDisc.
 */
using System;
using System.Runtime.InteropServices;


namespace Adav2.Interop
{

    class DiscFactory
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DiscHasDataComponent(IntPtr adavDisc);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DiscHasAudioComponent(IntPtr adavDisc);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DriveOpenDisc(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DiscIsEmpty(IntPtr adavDisc);

        #endregion

        /// <summary>
        /// Data and audio together give MixedModeDisc, and data alone or audio alone gives DataDisc
        /// or AudioCDDisc. A disc with neither is an EmptyDisc only if the library reports it
        /// empty. A zero handle, or a disc with no component that is not empty, yields null.
        /// </summary>
        public static Disc GetDiscFromDisc(IntPtr adavDisc, Peru.Uri uri)
        {
            if (adavDisc != IntPtr.Zero)
            {
                bool hasData;
                bool hasAudio;

                hasData = ADAV_DiscHasDataComponent(adavDisc) == (int)Types.Bool.TRUE;
                hasAudio = ADAV_DiscHasAudioComponent(adavDisc) == (int)Types.Bool.TRUE;


                if (hasData && hasAudio)
                {
                    return new MixedModeDisc(adavDisc, uri);
                }
                else if (hasData)
                {

                    return new DataDisc(adavDisc, uri);
                }
                else if (hasAudio)
                {
                    return new AudioCDDisc(adavDisc, uri);
                }
                else if (ADAV_DiscIsEmpty(adavDisc) == (int)Types.Bool.TRUE)
                {
                    return new EmptyDisc(adavDisc, uri);
                }
            }

            return null;

        }

        public static Disc GetDiscFromDrive(IntPtr adavDrive, Peru.Uri uri)
        {

            IntPtr adavDisc;
            // A zero handle from this call falls through to the null result of GetDiscFromDisc.
            adavDisc = ADAV_DriveOpenDisc(adavDrive);

            return GetDiscFromDisc(adavDisc, uri);
        }
    }
}
