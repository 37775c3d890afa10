using System;
using System.IO;
using Amf2_Mediainfo.Interop;
using Xunit;

namespace Tests
{
    // The amf2_mediainfo replacement on the test media: a tagged FLAC of 0.25 s (8 kHz, mono, 16 bit)
    // and a Matroska clip of MPEG-4 video (64x36) followed by a FLAC audio stream.
    public class MediaTests
    {
        static Peru.Uri Media(string name)
        {
            // AppContext.BaseDirectory ties the data to the build output rather than to the
            // current directory, which AdavTests changes.
            return Peru.Pathes.NativePathToUri(Path.Combine(AppContext.BaseDirectory, "data", name));
        }

        [Theory]
        [InlineData(MediaFile.CheckerType.Mediainfo)]
        [InlineData(MediaFile.CheckerType.Ffmpeg)]
        public void M1_OpensAMediaFile(MediaFile.CheckerType checker)
        {
            MediaFile flac = new MediaFile(Media("tone.flac"), checker);
            MediaFile clip = new MediaFile(Media("clip.mkv"), checker);

            // The duration is compared to two decimal places.
            Assert.Equal(0.25, flac.Duration, 2);
            Assert.Equal(MediaFile.MediaFormats.MEDIAFORMAT_FLAC, flac.Format);
            Assert.Equal("flac", flac.CommonFileExtension);
            Assert.Equal(MediaFile.MediaFormats.MEDIAFORMAT_MATROSKA, clip.Format);
            Assert.Equal("mkv", clip.CommonFileExtension);
        }

        // M1: the URI of a path with a space and a non-ASCII letter reads back, through the default checker
        [Fact]
        public void M1_OpensAFileWhosePathNeedsEscaping()
        {
            string folder = Directory.CreateTempSubdirectory("amf2-").FullName;
            // In the URI, the space becomes %20 and the two UTF-8 bytes of é become %C3%A9.
            string path = Path.Combine(folder, "a tone é.flac");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "tone.flac"), path);

            Assert.Equal(MediaFile.MediaFormats.MEDIAFORMAT_FLAC, new MediaFile(Peru.Pathes.NativePathToUri(path)).Format);
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData(MediaFile.CheckerType.Mediainfo)]
        [InlineData(MediaFile.CheckerType.Ffmpeg)]
        public void M2_ReadsTheTags(MediaFile.CheckerType checker)
        {
            MediaFile flac = new MediaFile(Media("tone.flac"), checker);

            Assert.Equal(new[] { "Test Album", "Test Artist", "3", "Test Title", "Test Genre", "2024" },
                new[] { flac.AlbumName, flac.ArtistName, flac.TrackPosition, flac.TrackName, flac.Genre, flac.RecordedDate });
            // A file without an album tag gives an empty string, not null.
            Assert.Equal("", new MediaFile(Media("clip.mkv"), checker).AlbumName);
        }

        [Theory]
        [InlineData(MediaFile.CheckerType.Mediainfo)]
        [InlineData(MediaFile.CheckerType.Ffmpeg)]
        public void M3_ReadsTheStreams(MediaFile.CheckerType checker)
        {
            MediaFile flac = new MediaFile(Media("tone.flac"), checker);
            MediaFile clip = new MediaFile(Media("clip.mkv"), checker);

            Assert.Equal(0, flac.VideoStreamCount);
            Assert.Equal(1, flac.AudioStreamCount);
            AudioStream audio = flac.GetAudioStream(0);
            // Samples of 16 bits give 2 bytes per sample.
            Assert.Equal(new[] { 8000, 1, 2 }, new[] { audio.SampleRate, audio.ChannelCount, audio.BytesPerSample });
            Assert.Equal(Amf2_Mediainfo.Interop.Stream.CodecIDs.CODEC_FLAC, audio.CodecID);
            Assert.Equal(0, audio.Index);
            Assert.Equal(0.25, audio.Duration, 2);

            Assert.Equal(1, clip.VideoStreamCount);
            VideoStream video = clip.GetVideoStream(0);
            // A frame of 64x36 reduces to a display aspect of 16:9.
            Assert.Equal(new double[] { 64, 36, 16, 9 }, new double[] { video.Width, video.Height, video.DisplayAspectNum, video.DisplayAspectDen });
            Assert.Equal(Amf2_Mediainfo.Interop.Stream.CodecIDs.CODEC_MPEG4, video.CodecID);
            Assert.Equal(0, video.Index);
            Assert.Equal(0.2, video.Duration, 2);
            // Stream indexes count across all streams of the file, so the audio stream after the
            // video one has index 1.
            Assert.Equal(1, clip.GetAudioStream(0).Index);
        }

        [Fact]
        public void M4_FetchesTheReportForLogging()
        {
            string report = MediaInfoFetcher.FetchMediaInfoForLogging(Media("tone.flac"));

            // Report lines pad each label with spaces before ": ", so the patterns match the
            // padding with \s+.
            Assert.Matches(@"Format\s+: FLAC", report);
            Assert.Matches(@"Album\s+: Test Album", report);
        }

        // M1, M4: a file that can't be read throws from the constructor and gives no report, as no URI does
        [Fact]
        public void M1_M4_AMissingFileThrowsAndGivesNoReport()
        {
            Peru.Uri missing = Media("missing.flac");

            // Assert.Throws needs the exact type, so both checkers must throw a plain Exception,
            // not a subclass.
            Assert.Throws<Exception>(() => new MediaFile(missing));
            Assert.Throws<Exception>(() => new MediaFile(missing, MediaFile.CheckerType.Ffmpeg));
            Assert.Equal("", MediaInfoFetcher.FetchMediaInfoForLogging(missing));
            // A null URI gives an empty report rather than an exception.
            Assert.Equal("", MediaInfoFetcher.FetchMediaInfoForLogging(null));
        }
    }
}
