/*
 * A Disc for a medium the library reports as empty, adding nothing to the base.
 */
namespace Adav2.Interop
{
    public class EmptyDisc : Disc
    {
        public EmptyDisc(System.IntPtr adavDisc, Peru.Uri uri) : base(adavDisc, uri) { }
    }
}
