/*
 * Writes and verifies a project's disc through the native library, and exposes the project's
 * finalize and open-tray settings. The constructor registers ProgressCallbackFunc as the native
 * progress callback, so progress during Write and Verify is passed on to the ProgressCallback
 * event. Each native call here that returns a status throws ADAVException unless the status is
 * Bool.TRUE (1).
 */
using System;
using System.Runtime.InteropServices;


namespace Adav2.Interop
{
    public class DiscWriter
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectWrite(IntPtr adavProject);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectVerifyWrite(IntPtr adavProject);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectSetFinalizePolicy(IntPtr adavProject, int finalizePolicy);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectSetWriteOpenTray(IntPtr adavProject, int openTray);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectGetWriteOpenTray(IntPtr adavProject);

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_ProjectSetProgressCallback(IntPtr adavProject, Types.ProgressCallback callback, IntPtr userData);

        #endregion

        /// <summary>
        /// Holds the last value assigned through FinalizePolicy; the native setting is never read
        /// back.
        /// </summary>
        private bool finalizePolicy;
        private Interfaces.IProject project;

        public DiscWriter(Interfaces.IProject project)
        {
            this.project = project;
            // Held in a field so the delegate is not garbage-collected while the native library
            // may still call it.
            progressCallback = ProgressCallbackFunc;
            ADAV_ProjectSetProgressCallback(this.project.ADAVProjectObject, progressCallback, IntPtr.Zero);
        }

        public void Write()
        {
            int result;
            result = ADAV_ProjectWrite(project.ADAVProjectObject);

            if (result != (int)Types.Bool.TRUE)
            {
                throw new ADAVException();
            }
        }

        public void Verify()
        {
            int result;
            // Runs the library's write verification for the project, and reports failure as an
            // exception, not as a return value.
            result = ADAV_ProjectVerifyWrite(project.ADAVProjectObject);

            if (result != (int)Types.Bool.TRUE)
            {
                throw new ADAVException();
            }
        }

        public bool FinalizePolicy
        {
            get
            {
                // Returns the cached field, so before the first assignment this is false whatever
                // the native project is set to.
                return finalizePolicy;
            }
            set
            {
                int result;
                // The field is updated before the native call, so it keeps the new value even when
                // that call fails and the setter throws.
                finalizePolicy = value;
                // true maps to Finalize.YES (1) and false to Finalize.NO (2), so Finalize.AUTO (0)
                // cannot be chosen through this property.
                result = ADAV_ProjectSetFinalizePolicy(project.ADAVProjectObject, finalizePolicy ? (int)Types.Finalize.YES : (int)Types.Finalize.NO);

                if (result != (int)Types.Bool.TRUE)
                {
                    throw new ADAVException();
                }
            }
        }

        public bool OpenTray
        {
            get
            {
                int result;

                result = ADAV_ProjectGetWriteOpenTray(project.ADAVProjectObject);

                // OpenTray.AUTO (2) reads as false, the same as NO.
                return result == (int)Types.OpenTray.YES;
            }
            set
            {
                int result;

                result = ADAV_ProjectSetWriteOpenTray(project.ADAVProjectObject, value ? (int)Types.OpenTray.YES : (int)Types.OpenTray.NO);

                if (result != (int)Types.Bool.TRUE)
                {
                    throw new ADAVException();
                }
            }
        }

        Types.ProgressCallback progressCallback;

        #region event callbacks

        public event Types.ProgressCallbackHandler ProgressCallback;

        /// <summary>
        /// With no subscribers the native side gets TRUE (1); otherwise it gets 1 or 0 from the
        /// handler's result. With several handlers, the last one's result is used.
        /// </summary>
        public int ProgressCallbackFunc(IntPtr context, IntPtr ADAVObject, int action, double progress)
        {
            if (ProgressCallback != null)
            {
                if (ProgressCallback((Types.Actions)action, progress))
                {
                    return (int)Types.Bool.TRUE;
                }
                else
                {
                    return (int)Types.Bool.FALSE;
                }
            }
            else
            {
                return (int)Types.Bool.TRUE;
            }
        }
        #endregion
    }
}
