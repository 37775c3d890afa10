using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    /// <summary>
    /// A project that writes the folders and files of its root folder to a data disc
    /// </summary>
    public class DataProject : ProjectBase
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_CreateDataProject(IntPtr adavObject);

        #endregion

        Folder rootFolder;

        /// <summary>
        /// The base constructor throws ADAVException on a zero project handle, so the root folder
        /// is only built for a valid project.
        /// </summary>
        public DataProject() : base(ADAV_CreateDataProject(ADAV.ADAVObject))
        {
            // The root folder "/" is bound to the project's virtual disc handle. Folders and files
            // added under it belong to this project.
            rootFolder = new Folder("/", ProjectBase.ADAV_ProjectGetVirtualDisc(ADAVProjectObject));
        }

        public Folder RootFolder
        {
            get
            {
                return rootFolder;
            }
        }
    }
}
