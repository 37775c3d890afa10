/*
 * Supplies the native library name for every import and turns native string pointers into managed
 * strings.
 */
using Peru;

namespace Amf2_Mediainfo.Interop
{
    public static class Constants
    {
        public const string DllName = "amf2_mediainfo.dll";

        public static class Converter
        {
            public static string ToPeruString(System.IntPtr ptr)
            {
                // A null pointer becomes an empty string without reaching getString.
                if (ptr == System.IntPtr.Zero)
                    return string.Empty;

                return Peru.String.getString(ptr);
            }
        }
    }
}
