/*
 * Base of the disc kinds: it keeps the engine's disc handle and the URI it came with, both set
 * once and returned unchanged.
 */
using System;

namespace Adav2.Interop
{
    public class Disc
    {
        IntPtr adavDisc = IntPtr.Zero;
        Peru.Uri uri;

        public Disc(IntPtr adavDisc, Peru.Uri uri)
        {
            this.adavDisc = adavDisc;
            this.uri = uri;
        }

        public IntPtr ADAVDiscObject
        {
            get
            {
                return adavDisc;
            }
        }

        public Peru.Uri URI
        {
            get
            {
                return uri;
            }
        }
    }
}
