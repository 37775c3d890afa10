/*
 * Creates a native erase project from the library handle in ADAV.ADAVObject and hands it to
 * ProjectBase, then queries the project's virtual disc once during construction.
 */
using System;
using System.Runtime.InteropServices;


namespace Adav2.Interop
{
    public class EraseProject : ProjectBase
    {
        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr ADAV_CreateEraseProject(IntPtr adavObject);

        public EraseProject() : base(ADAV_CreateEraseProject(ADAV.ADAVObject))
        {
	        ProjectBase.ADAV_ProjectGetVirtualDisc(ADAVProjectObject);
        }
    }
}
