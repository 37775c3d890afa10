// Stand-in for the maker's Peru base library, which can't be had: it holds only
// what Adav2.Interop and Amf2_Mediainfo.Interop call of it.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Peru
{
    /// <summary>
    /// A URI, as Pathes makes it.
    /// </summary>
    public class Uri
    {
        private readonly string text;

        public Uri(string text) { this.text = text; }

        public override string ToString() { return text; }
    }

    public static class Pathes
    {
        /// <summary>
        /// Gives the file:// URI of the full path, every byte but unreserved ones and '/' percent-escaped.
        /// </summary>
        public static Uri NativePathToUri(string path)
        {
            StringBuilder sb = new StringBuilder("file://");

            foreach (byte b in Encoding.UTF8.GetBytes(System.IO.Path.GetFullPath(path)))
            {
                char c = (char)b;

                if (char.IsAsciiLetterOrDigit(c) || "/-._~".IndexOf(c) >= 0)
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }

            return new Uri(sb.ToString());
        }
    }

    public static class String
    {
        /// <summary>
        /// Gives the UTF-16, NUL-ended text at ptr.
        /// </summary>
        public static string getString(IntPtr ptr) { return Marshal.PtrToStringUni(ptr); }
    }

    /// <summary>
    /// Base of the classes that wrap a native instance.
    /// </summary>
    public class BaseObject
    {
        protected IntPtr instance;

        public BaseObject(IntPtr instance) { this.instance = instance; }

        public IntPtr Instance { get { return instance; } }
    }
}
