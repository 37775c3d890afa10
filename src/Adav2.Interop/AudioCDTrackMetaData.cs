/*
 * Holds one track's title and artist as read from the engine; only code in this assembly can make
 * one, and it cannot be changed afterwards.
 */
namespace Adav2.Interop
{
    public class AudioCDTrackMetaData
    {
        string title;
        string artist;

        internal AudioCDTrackMetaData(string title, string artist)
        {
            this.title = title;
            this.artist = artist;
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string Artist
        {
            get
            {
                return artist;
            }
        }
    }
}
