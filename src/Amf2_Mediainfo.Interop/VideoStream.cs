using System;
using System.Runtime.InteropServices;

namespace Amf2_Mediainfo.Interop
{
    /// <summary>
    /// Each property reads from the native library on every access, with no caching.
    /// </summary>
    public class VideoStream:Stream
    {
        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_videostream_getWidth(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_videostream_getHeight(IntPtr pInstance);

        /// <summary>
        /// The aspect parts are doubles. The ratio is DisplayAspectNum / DisplayAspectDen: for
        /// example, 16 and 9 give about 1.778. A zero denominator gives infinity or NaN rather than
        /// an exception.
        /// </summary>
        [DllImport (Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern double amf2_mediainfo_videostream_getDisplayAspectNum(IntPtr pInstance);

        [DllImport (Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern double amf2_mediainfo_videostream_getDisplayAspectDen(IntPtr pInstance);

        /// <summary>
        /// Internal constructor: only this assembly wraps native video stream pointers.
        /// </summary>
        internal VideoStream(IntPtr _instance) : base(_instance)
        { }

        /// <summary>
        /// The width.
        /// </summary>
        /// <value>The width</value>
        public int Width {
            get { return amf2_mediainfo_videostream_getWidth(Instance); }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height {
            get { return amf2_mediainfo_videostream_getHeight(Instance); }
        }

        /// <summary>
        /// Gets the numerator of the display aspect ratio
        /// </summary>
        /// <value>The display aspect ratio numerator.</value>
        public double DisplayAspectNum {
            get { return amf2_mediainfo_videostream_getDisplayAspectNum (Instance); }
        }

        /// <summary>
        /// Gets the denominator of the display aspect ratio
        /// </summary>
        /// <value>The display aspect ratio denominator.</value>
        public double DisplayAspectDen {
            get { return amf2_mediainfo_videostream_getDisplayAspectDen (Instance); }
        }
    }

}
