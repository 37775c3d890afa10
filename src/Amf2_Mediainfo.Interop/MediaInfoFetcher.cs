/*
 * Asks the native library for a media-info text for a URI, meant for logging, and returns it as a
 * managed string. A null URI or a null native pointer yields an empty string.
 */
using System;
using Peru;
using System.Runtime.InteropServices;

namespace Amf2_Mediainfo.Interop
{
    public class MediaInfoFetcher
    {
        /// <summary>
        /// The URI string is marshalled as Unicode.
        /// </summary>
        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        static extern IntPtr amf2_mediainfo_fetchMediaInfoForLogging(string sFileURI);

        /// <summary>
        /// Fetchs the media info for logging.
        /// </summary>
        /// <returns>The media info for logging.</returns>
        /// <param name="uri">URI.</param>
        public static string FetchMediaInfoForLogging(Peru.Uri uri) {
            if (uri == null)
                return string.Empty;

            var ptr = amf2_mediainfo_fetchMediaInfoForLogging (uri.ToString());

            if (ptr == IntPtr.Zero)
                return string.Empty;

            return Peru.String.getString (ptr);
        }
    }
}
