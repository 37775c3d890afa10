using System;
using System.Runtime.InteropServices;

namespace Amf2_Mediainfo.Interop
{
    /// <summary>
    /// Every property calls into the native library on each read. Nothing is cached, so each read
    /// crosses the interop boundary again.
    /// </summary>
    public class AudioStream : Stream
    {
        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_audiostream_getSampleRate(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_audiostream_getChannelCount(IntPtr pInstance);

        [DllImport(Constants.DllName, CallingConvention = CallingConvention.StdCall)]
        static extern int amf2_mediainfo_audiostream_getBytesPerSample(IntPtr pInstance);

        /// <summary>
        /// Internal constructor: only code in this assembly wraps a native pointer, which goes to
        /// the base object.
        /// </summary>
        internal AudioStream(IntPtr _instance) : base(_instance)
        {}

        /// <summary>
        /// Gets the sample rate.
        /// </summary>
        /// <value>The sample rate.</value>
        public int SampleRate {
            get { return amf2_mediainfo_audiostream_getSampleRate(Instance); }
        }

        /// <summary>
        /// Gets the channel count.
        /// </summary>
        /// <value>The channel count.</value>
        public int ChannelCount {
            get { return amf2_mediainfo_audiostream_getChannelCount(Instance); }
        }

        /// <summary>
        /// Gets the bytes per sample.
        /// </summary>
        /// <value>The bytes per sample.</value>
        public int BytesPerSample {
            get { return amf2_mediainfo_audiostream_getBytesPerSample(Instance); }
        }
    }
}
