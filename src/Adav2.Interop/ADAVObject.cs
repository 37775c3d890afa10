using System;

namespace Adav2.Interop
{
    /// <summary>
    /// Base of the classes that wrap a handle of the engine
    /// </summary>
    public class ADAVObject
    {
        /// <summary>
        /// Subclasses keep their own copy of the handle. Drive passes true for ownedByEngine.
        /// </summary>
        protected ADAVObject(IntPtr adavObject, bool ownedByEngine)
        {
        }
    }
}
