/*
 * Represents a folder on a data disc's file system, identified by a slash-separated path and the
 * native disc handle. Creating a Folder for any path other than the root "/" creates that folder
 * natively. CreateFolder and AddFile extend the path with combinePathes and work on the same disc
 * handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{

    public class Folder
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, CallingConvention = CallingConvention.StdCall)]
        private static extern Types.Bool ADAV_DiscDataCreateFolderW(IntPtr adavDisc, [MarshalAs(UnmanagedType.LPWStr)] string sDiscPath);

        [DllImport(Utils.ADAV_DLL_NAME, CallingConvention = CallingConvention.StdCall)]
        private static extern Types.Bool ADAV_DiscDataAddFileW(IntPtr adavDisc, [MarshalAs(UnmanagedType.LPWStr)] string  sSourcePath
            , [MarshalAs(UnmanagedType.LPWStr)] string sDiscPath);
        
        #endregion

        private string m_sPath;

        private IntPtr m_adavDisc;

        internal Folder(string sPath, IntPtr adavDisc)
        {
            m_sPath = sPath;
            m_adavDisc = adavDisc;

            // The root "/" is not created natively; any other path is, and a FALSE result throws.
            if (!m_sPath.Equals(@"/"))
            {
                if (ADAV_DiscDataCreateFolderW(adavDisc, sPath) == Types.Bool.FALSE)
                {
                    throw new ADAVException();
                }
            }	

        }
        public string Path
        {
            get
            {
                return m_sPath;
            }
        }

        /// <summary>
        /// Adds a slash only when a lacks one. For example, "/" and "docs" give "/docs", and
        /// "/docs" and "a.txt" give "/docs/a.txt".
        /// </summary>
        private static string combinePathes(string a, string b)
        {
            if (a.EndsWith("/"))
            {
                return a + b;
            }
            else
            {
                return a + "/" + b;
            }

        }

        public Folder CreateFolder(string sSubFolderName)
        {
            return new Folder(combinePathes(m_sPath, sSubFolderName), m_adavDisc);
        }

        public void AddFile(string sNativeFilePath, string sNameOnDisc)
        {
            // sNativeFilePath is the source on the local file system, and the disc path is this
            // folder's path joined with sNameOnDisc.
            if (ADAV_DiscDataAddFileW(m_adavDisc, sNativeFilePath, combinePathes(m_sPath, sNameOnDisc)) == Types.Bool.FALSE)
            {
                throw new ADAVException();
            }

        }
    }
}
