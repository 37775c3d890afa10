/*
 * Wraps a project handle from the engine and sets the disc a project will use. The constructor
 * rejects a zero handle with an ADAVException, so a subclass can pass its native create call
 * straight to it, as DataProject does.
 */
using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    public abstract class ProjectBase : Interfaces.IProject
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectSetDestDisc(IntPtr adavProject, IntPtr adavDisc);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr ADAV_ProjectGetVirtualDisc(IntPtr adavProject);

        #endregion

        IntPtr adavProject = IntPtr.Zero;

        protected ProjectBase(IntPtr adavProject)
        {
            if (adavProject == IntPtr.Zero)
            {
                throw new ADAVException();
            }

            this.adavProject = adavProject;
        }

        public IntPtr ADAVProjectObject
        {
            get
            {
                return adavProject;
            }
        }

        public void SetDestDisc(Disc disc)
        {
            int result;

            result = ADAV_ProjectSetDestDisc(adavProject, disc.ADAVDiscObject);

            // The engine reports success as Types.Bool.TRUE; any other result throws, with the
            // engine's last error as the message.
            if (result != (int)Types.Bool.TRUE)
            {
                throw new ADAVException();
            }
        }
    }
}
