/*
 * Wraps a native drive handle; the constructor reads the drive's name, revision and path once and
 * builds a URI from the path with a trailing slash. Disc detection is lazy and cached. HasDisc
 * asks the drive for a medium and, if one is present, builds a Disc through DiscFactory. The Disc
 * property reads through HasDisc, and ClearDisc or Reload drop the cache so the next access checks
 * again. Tray operations throw ADAVException on failure, and identity is the drive path, which
 * Equals and GetHashCode both use.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;

namespace Adav2.Interop
{
    public class Drive : ADAVObject, ICloneable
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DriveGetNameW(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DriveGetPathW(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DriveGetRevisionW(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DriveCheckDisc(IntPtr adavDrive, int timeOutMillis, IntPtr progress);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DriveOpenTray(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DriveCloseTray(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DriveLockTray(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_DriveUnlockTray(IntPtr adavDrive);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_DriveGetReadSpeedList(IntPtr adavDrive, int mediumType, int speedUnit);

        #endregion

        IntPtr adavDrive = IntPtr.Zero;
        string name = "";
        string revision = "";
        string path = "";
        Peru.Uri uri;
        /// <summary>
        /// Holds the cached result of the last successful check; null means not yet checked or no
        /// usable disc.
        /// </summary>
        Disc disc;

        public Drive(IntPtr adavDrive) : base (adavDrive, true)
        {
            this.adavDrive = adavDrive;
            name = Utils.GetStringFromIntPtr(ADAV_DriveGetNameW(adavDrive));
            revision = Utils.GetStringFromIntPtr(ADAV_DriveGetRevisionW(adavDrive));
            path = Utils.GetStringFromIntPtr(ADAV_DriveGetPathW(adavDrive));
            uri = Peru.Pathes.NativePathToUri(path + "/");
        }

        public void ClearDisc()
        {
            disc = null;
        }

        public bool HasDisc
        {
            get
            {
                if (disc == null)
                {
                    // Waits up to 1000 ms. NODISC (0) and TIMEOUT (2) both leave the cache empty,
                    // so the next call checks again.
                    if (ADAV_DriveCheckDisc(adavDrive, 1000, IntPtr.Zero) ==
                        (int)Types.ADAVCheckDisc.HASDISC)
                    {
                        // The factory may still return null for a disc that has neither component
                        // and is not empty, and HasDisc then reports false.
                        disc = DiscFactory.GetDiscFromDrive(adavDrive, uri);
                    }
                }

                // A cached disc is returned without asking the drive again, so a swapped medium is
                // only seen after ClearDisc or Reload.
                return disc != null;
            }
        }


        public void Open()
        {
            int result;

            result = ADAV_DriveOpenTray(adavDrive);

            if (result != (int)Types.Bool.TRUE)
            {

                throw new ADAVException();
            }
        }

        public void Close()
        {
            int result;

            result = ADAV_DriveCloseTray(adavDrive);

            if (result != (int)Types.Bool.TRUE)
            {

                throw new ADAVException();
            }

        }

        public void Lock()
        {
            int result;

            result = ADAV_DriveLockTray(adavDrive);

            if (result != (int)Types.Bool.TRUE)
            {

                throw new ADAVException();
            }
        }

        public void Unlock()
        {

            int result;
            result = ADAV_DriveUnlockTray(adavDrive);

            if (result != (int)Types.Bool.TRUE)
            {
                throw new ADAVException();
            }

        }

        public string Name
        {
            get
            {
                return name;
            }

        }

        public Peru.Uri URI
        {
            get
            {
                return uri;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
        }

        public string Revision
        {
            get
            {
                return revision;
            }
        }

        public Disc Disc
        {
            get
            {
                if (HasDisc)
                {
                    return disc;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Has the same effect as ClearDisc: the next HasDisc or Disc access queries the drive
        /// again.
        /// </summary>
        public void Reload()
        {
            disc = null;
        }

        public ReadOnlyCollection<double> GetReadSpeeds(Types.MediumType mediumType, Types.DriveSpeedUnits speedUnits)
        {
            IntPtr p;

            p = ADAV_DriveGetReadSpeedList(adavDrive, (int)mediumType, (int)speedUnits);

            // The native list is a run of doubles ended by 0.0, and the copy is wrapped read-only.
            return Utils.GetDoublesFromIntPtr(p).AsReadOnly();
        }

        public IntPtr ADAVDriveObject
        {
            get
            {
                return adavDrive;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Drive))
            {
                return false;

            }

            // Two Drive objects are equal when their paths match by ordinal, case-sensitive
            // comparison, whatever their handles.
            return Path.Equals(((Drive)obj).Path);
        }

        public override int GetHashCode()
        {
            // Hashes the same path that Equals compares, so equal drives share a hash code.
            return Path.GetHashCode();
        }

        public override string ToString()
        {
            // Yields the form "[path] name (revision)".
            return "[" + Path + "] " + Name + " (" + Revision + ")";
        }

        #region IMPLEMENTATION OF ICLONABLE

        public object Clone()
        {
            // The clone shares the native handle, re-reads the strings and starts with no cached
            // disc.
            return new Drive(this.adavDrive);
        }

        #endregion
    }
}
