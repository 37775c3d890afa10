// Lists each drive with its disc, then the media files named on the command line.
using System;
using Adav2.Interop;
using Amf2_Mediainfo.Interop;

foreach (Drive drive in ADAV.Drives)
{
    Console.WriteLine(drive);
    Disc disc = drive.Disc;
    // A null disc prints "no disc", and the type tests below all fail on null, so nothing more is
    // printed for that drive.
    Console.WriteLine("  " + (disc == null ? "no disc" : disc.GetType().Name));

    // The first matching branch wins; a disc that matches none of these three types gets only its
    // type-name line.
    if (disc is MixedModeDisc mixed)
    {
        for (int i = 0; i < mixed.TrackCountAudio; i++)
            PrintAudioTrack(i, mixed.GetMetaDataAudio(i), mixed.GetLengthSecondsAudio(i));
        // The single data track is printed after all audio tracks of the mixed disc.
        PrintDataTrack(mixed.GetStartBlockData(), mixed.GetLengthBlocksData());
    }
    else if (disc is AudioCDDisc audio)
    {
        for (int i = 0; i < audio.TrackCount; i++)
            PrintAudioTrack(i, audio.GetMetaData(i), audio.GetLengthSeconds(i));
    }
    else if (disc is DataDisc data)
    {
        PrintDataTrack(data.GetStartBlock(), data.GetLengthBlocks());
    }
}

foreach (string path in args)
{
    // The command-line path goes through Peru.Pathes.NativePathToUri before MediaFile receives it.
    MediaFile file = new MediaFile(Peru.Pathes.NativePathToUri(path));
    // The "0.###" format rounds to at most three decimals, so 12.34567 prints as 12.346 and 5.0 as
    // 5.
    Console.WriteLine($"{path}: {file.Format}, {file.Duration:0.###} s, .{file.CommonFileExtension}");
    Console.WriteLine($"  {file.ArtistName} / {file.AlbumName} / {file.TrackPosition}. {file.TrackName} / {file.Genre} / {file.RecordedDate}");

    for (int i = 0; i < file.VideoStreamCount; i++)
    {
        VideoStream video = file.GetVideoStream(i);
        Console.WriteLine($"  stream {video.Index}: {video.CodecID}, {video.Duration:0.###} s, {video.Width}x{video.Height}, {video.DisplayAspectNum}:{video.DisplayAspectDen}");
    }

    for (int i = 0; i < file.AudioStreamCount; i++)
    {
        AudioStream audio = file.GetAudioStream(i);
        Console.WriteLine($"  stream {audio.Index}: {audio.CodecID}, {audio.Duration:0.###} s, {audio.SampleRate} Hz, {audio.ChannelCount} channels, {audio.BytesPerSample} bytes a sample");
    }
}

static void PrintAudioTrack(int index, AudioCDTrackMetaData metaData, int seconds)
{
    // Track indexes are zero-based, so index 0 prints as "audio track 1".
    Console.WriteLine($"  audio track {index + 1}: {metaData.Title} / {metaData.Artist}, {seconds} s");
}

static void PrintDataTrack(long startBlock, long lengthBlocks)
{
    Console.WriteLine($"  data track: starts at block {startBlock}, {lengthBlocks} blocks");
}
