/*
 * An internal class with no state and only an empty constructor.
 */
namespace Adav2.Interop
{

    class File
    {
        public File()
        {
        }
    }
}
