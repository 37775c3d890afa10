/*
 * Starts the native engine on first use and lists its drives. ADAVObject initializes the engine
 * with Types.ADAV_APIVERSION and caches the handle in a static field, so later calls reuse it. A
 * zero handle throws an ADAVException whose message comes from the engine's last error. Drives
 * asks for the drive count, then wraps each index's handle in a new Drive, building a fresh
 * read-only list on every read.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Adav2.Interop
{
    /// <summary>
    /// The engine: made once, it hands out the drives
    /// </summary>
    public static class ADAV
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_Initialize(int apiVersion);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_GetDriveCount(IntPtr adav);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_GetDrive(IntPtr adav, int index);

        #endregion

        /// <summary>
        /// Zero means the engine is not started yet; a failed start leaves it zero, so the next
        /// read tries again.
        /// </summary>
        private static IntPtr adav = IntPtr.Zero;

        public static IntPtr ADAVObject
        {
            get
            {
                if (adav == IntPtr.Zero)
                {
                    adav = ADAV_Initialize(Types.ADAV_APIVERSION);

                    if (adav == IntPtr.Zero)
                    {
                        throw new ADAVException();
                    }
                }

                return adav;
            }
        }

        public static ReadOnlyCollection<Drive> Drives
        {
            get
            {
                List<Drive> drives = new List<Drive>();
                // Each read makes new Drive objects, so two reads never share instances.
                int count = ADAV_GetDriveCount(ADAVObject);

                for (int index = 0; index < count; index++)
                {
                    drives.Add(new Drive(ADAV_GetDrive(ADAVObject, index)));
                }

                return drives.AsReadOnly();
            }
        }
    }
}
