using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    /// <summary>
    /// A failed call of the engine; the message names its last error (Types.Results)
    /// </summary>
    public class ADAVException : Exception
    {
        #region IMPORTS

        [DllImport(Utils.ADAV_DLL_NAME, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int ADAV_GetLastError();

        #endregion

        /// <summary>
        /// The engine's last error is read when the exception is built. Throw it right after the
        /// failing call, before any other engine call can change that error.
        /// </summary>
        public ADAVException() : base(((Types.Results)ADAV_GetLastError()).ToString())
        {
        }
    }
}
