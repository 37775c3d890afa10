// Replacement for amf2_mediainfo.dll, which can't be had. It exports the functions that
// Amf2_Mediainfo.Interop imports and hands the work on: to MediaInfoLib for the checker "mediainfo",
// amf2_mediainfo_createMediaFile and the logging report, to FFmpeg's libavformat for the checker "ffmpeg".
// It reads the file:// URIs that Peru makes, maps formats and codecs onto the C# enums by their names,
// and returns UTF-16 text, NULL where there is none; an unreadable file or an unknown checker gives NULL.
#include "../text.h"

#include <MediaInfo/MediaInfo.h>
#include <ZenLib/Ztring.h>
#include <climits>
#include <cstdlib>
#include <locale.h>
#include <memory>
#include <strings.h>
#include <vector>

extern "C"
{
#include <libavformat/avformat.h>
}

#define AMF_API extern "C" __attribute__((visibility("default")))

// MediaFile.MediaFormats
enum MediaFormat
{
    MEDIAFORMAT_UNKNOWN, MEDIAFORMAT_MATROSKA, MEDIAFORMAT_MPEG4, MEDIAFORMAT_MPEG_VIDEO, MEDIAFORMAT_BDAV,
    MEDIAFORMAT_WINDOWS_MEDIA, MEDIAFORMAT_MPEG_AUDIO, MEDIAFORMAT_FLAC, MEDIAFORMAT_OGG, MEDIAFORMAT_WAVE,
    MEDIAFORMAT_AC3, MEDIAFORMAT_AIFF, MEDIAFORMAT_AMR, MEDIAFORMAT_AUDIO_DTS
};

// Stream.CodecIDs
enum CodecID
{
    CODEC_UNKNOWN, CODEC_AVC, CODEC_AAC, CODEC_PCM, CODEC_MPEG_VIDEO, CODEC_MPEG_AUDIO, CODEC_VC1, CODEC_WMA,
    CODEC_AC3, CODEC_MPEG4, CODEC_FLAC, CODEC_VORBIS, CODEC_AUDIO_MP3, CODEC_AUDIO_MP2, CODEC_AMR
};

// An enum value with the names that MediaInfoLib and libavformat give it
struct Named
{
    int id;
    std::vector<std::string> names;
};

static const Named FORMATS[] = {
    {MEDIAFORMAT_MATROSKA, {"Matroska", "matroska,webm"}},
    {MEDIAFORMAT_MPEG4, {"MPEG-4", "mov,mp4,m4a,3gp,3g2,mj2"}},
    {MEDIAFORMAT_MPEG_VIDEO, {"MPEG-PS", "MPEG Video", "mpeg", "mpegvideo"}},
    {MEDIAFORMAT_BDAV, {"BDAV", "mpegts"}},
    {MEDIAFORMAT_WINDOWS_MEDIA, {"Windows Media", "asf"}},
    {MEDIAFORMAT_MPEG_AUDIO, {"MPEG Audio", "mp3"}},
    {MEDIAFORMAT_FLAC, {"FLAC", "flac"}},
    {MEDIAFORMAT_OGG, {"Ogg", "ogg"}},
    {MEDIAFORMAT_WAVE, {"Wave", "wav"}},
    {MEDIAFORMAT_AC3, {"AC-3", "ac3"}},
    {MEDIAFORMAT_AIFF, {"AIFF", "aiff"}},
    {MEDIAFORMAT_AMR, {"AMR", "amr"}},
    {MEDIAFORMAT_AUDIO_DTS, {"DTS", "dts"}},
};

// The common file extension of each MediaFormat
static const char *const EXTENSIONS[] = {"", "mkv", "mp4", "mpg", "m2ts", "wmv", "mp3", "flac", "ogg", "wav",
                                         "ac3", "aiff", "amr", "dts"};

// MediaInfoLib names MPEG audio by its format and profile; libavformat's PCM codecs are all "pcm"
static const Named CODECS[] = {
    {CODEC_AVC, {"AVC", "h264"}},
    {CODEC_AAC, {"AAC", "aac"}},
    {CODEC_PCM, {"PCM", "pcm"}},
    {CODEC_MPEG_VIDEO, {"MPEG Video", "mpeg1video", "mpeg2video"}},
    {CODEC_MPEG_AUDIO, {"MPEG Audio Layer 1", "mp1"}},
    {CODEC_VC1, {"VC-1", "vc1"}},
    {CODEC_WMA, {"WMA", "wmav1", "wmav2", "wmapro"}},
    {CODEC_AC3, {"AC-3", "ac3"}},
    {CODEC_MPEG4, {"MPEG-4 Visual", "mpeg4"}},
    {CODEC_FLAC, {"FLAC", "flac"}},
    {CODEC_VORBIS, {"Vorbis", "vorbis"}},
    {CODEC_AUDIO_MP3, {"MPEG Audio Layer 3", "mp3"}},
    {CODEC_AUDIO_MP2, {"MPEG Audio Layer 2", "mp2"}},
    {CODEC_AMR, {"AMR", "amr_nb", "amr_wb"}},
};

// The tags of MediaFile, as MediaInfoLib and libavformat name them
enum Tag { ALBUM, ARTIST, TRACK_POSITION, TRACK_NAME, GENRE, RECORDED_DATE, TAG_COUNT };
static const char *const MEDIAINFO_TAGS[] = {"Album", "Performer", "Track/Position", "Track", "Genre", "Recorded_Date"};
static const char *const FFMPEG_TAGS[] = {"album", "artist", "track", "title", "genre", "date"};

struct Stream
{
    int codec = CODEC_UNKNOWN;
    int index = 0; // its place among all the file's streams
    double duration = 0;
    int sampleRate = 0, channelCount = 0, bytesPerSample = 0;
    int width = 0, height = 0, aspectNum = 0, aspectDen = 0;
};

struct MediaFile
{
    double duration = 0;
    int format = MEDIAFORMAT_UNKNOWN;
    std::u16string tags[TAG_COUNT], extension;
    std::vector<Stream> audio, video;
};

template <size_t N> static int lookup(const Named (&table)[N], const std::string &name)
{
    for (const Named &entry : table)
        for (const std::string &known : entry.names)
            if (strcasecmp(known.c_str(), name.c_str()) == 0)
                return entry.id;
    return 0;
}

static const char16_t *text(const std::u16string &value)
{
    return value.empty() ? nullptr : value.c_str();
}

// The local path of a file:// URI, its percent-escapes decoded
static std::string pathOf(const char16_t *uri)
{
    std::string text = utf8(uri), path;
    if (text.rfind("file://", 0) == 0)
        text.erase(0, 7);
    for (size_t i = 0; i < text.size(); i++)
        if (text[i] == '%' && i + 2 < text.size())
        {
            path += char(strtol(text.substr(i + 1, 2).c_str(), nullptr, 16));
            i += 2;
        }
        else
            path += text[i];
    return path;
}

// MediaInfoLib turns the path into the locale's encoding: it opens it under UTF-8, on this thread alone
static bool openWithMediaInfo(MediaInfoLib::MediaInfo &info, const char16_t *uri)
{
    static const locale_t UTF8 = newlocale(LC_CTYPE_MASK, "C.UTF-8", (locale_t)0);
    locale_t previous = uselocale(UTF8);
    bool opened = info.Open(ZenLib::Ztring().From_UTF8(pathOf(uri))) != 0;
    uselocale(previous);
    return opened;
}

static bool readWithMediaInfo(MediaFile &file, const char16_t *uri)
{
    using namespace MediaInfoLib;
    MediaInfo info;
    if (!openWithMediaInfo(info, uri))
        return false;
    auto get = [&](stream_t kind, size_t position, const char *name) {
        return ZenLib::Ztring(info.Get(kind, position, ZenLib::Ztring().From_UTF8(name))).To_UTF8();
    };
    auto number = [&](stream_t kind, size_t position, const char *name) { return atof(get(kind, position, name).c_str()); };

    file.format = lookup(FORMATS, get(Stream_General, 0, "Format"));
    file.duration = number(Stream_General, 0, "Duration") / 1000;
    for (int tag = 0; tag < TAG_COUNT; tag++)
        file.tags[tag] = utf16(get(Stream_General, 0, MEDIAINFO_TAGS[tag]));
    int position = 0;
    for (stream_t kind : {Stream_Video, Stream_Audio})
        for (size_t i = 0; i < info.Count_Get(kind); i++, position++)
        {
            Stream stream;
            std::string codec = get(kind, i, "Format"), order = get(kind, i, "StreamOrder");
            if (codec == "MPEG Audio")
                codec += " " + get(kind, i, "Format_Profile");
            stream.codec = lookup(CODECS, codec);
            stream.index = order.empty() ? position : atoi(order.c_str());
            stream.duration = number(kind, i, "Duration") / 1000;
            stream.sampleRate = number(kind, i, "SamplingRate");
            stream.channelCount = number(kind, i, "Channel(s)");
            stream.bytesPerSample = ((int)number(kind, i, "BitDepth") + 7) / 8;
            stream.width = number(kind, i, "Width");
            stream.height = number(kind, i, "Height");
            AVRational aspect = av_d2q(number(kind, i, "DisplayAspectRatio"), 100);
            stream.aspectNum = aspect.num;
            stream.aspectDen = aspect.den;
            (kind == Stream_Video ? file.video : file.audio).push_back(stream);
        }
    return true;
}

static bool readWithFfmpeg(MediaFile &file, const char16_t *uri)
{
    AVFormatContext *context = nullptr;
    if (avformat_open_input(&context, pathOf(uri).c_str(), nullptr, nullptr) < 0)
        return false;
    if (avformat_find_stream_info(context, nullptr) < 0)
    {
        avformat_close_input(&context);
        return false;
    }

    file.format = lookup(FORMATS, context->iformat->name);
    file.duration = context->duration == AV_NOPTS_VALUE ? 0 : context->duration / (double)AV_TIME_BASE;
    for (int tag = 0; tag < TAG_COUNT; tag++)
        if (AVDictionaryEntry *entry = av_dict_get(context->metadata, FFMPEG_TAGS[tag], nullptr, 0))
            file.tags[tag] = utf16(entry->value);
    for (unsigned i = 0; i < context->nb_streams; i++)
    {
        AVStream *avStream = context->streams[i];
        AVCodecParameters *parameters = avStream->codecpar;
        Stream stream;
        std::string codec = avcodec_get_name(parameters->codec_id);
        if (codec.rfind("pcm_", 0) == 0)
            codec = "pcm";
        stream.codec = lookup(CODECS, codec);
        stream.index = avStream->index;
        stream.duration = avStream->duration == AV_NOPTS_VALUE ? file.duration : avStream->duration * av_q2d(avStream->time_base);
        stream.sampleRate = parameters->sample_rate;
        stream.channelCount = parameters->ch_layout.nb_channels;
        stream.bytesPerSample = ((parameters->bits_per_raw_sample ? parameters->bits_per_raw_sample : parameters->bits_per_coded_sample) + 7) / 8;
        stream.width = parameters->width;
        stream.height = parameters->height;
        AVRational sampleAspect = av_guess_sample_aspect_ratio(context, avStream, nullptr);
        if (sampleAspect.num == 0)
            sampleAspect = AVRational{1, 1};
        av_reduce(&stream.aspectNum, &stream.aspectDen, (int64_t)stream.width * sampleAspect.num,
                  (int64_t)stream.height * sampleAspect.den, INT_MAX);
        if (parameters->codec_type == AVMEDIA_TYPE_VIDEO)
            file.video.push_back(stream);
        else if (parameters->codec_type == AVMEDIA_TYPE_AUDIO)
            file.audio.push_back(stream);
    }
    avformat_close_input(&context);
    return true;
}

AMF_API MediaFile *amf2_mediainfo_createMediaFileEx(const char16_t *fileUri, const char16_t *type)
{
    std::string checker = utf8(type);
    std::unique_ptr<MediaFile> file(new MediaFile);
    bool read = checker == "mediainfo" ? readWithMediaInfo(*file, fileUri) : checker == "ffmpeg" && readWithFfmpeg(*file, fileUri);
    if (!read)
        return nullptr;
    file->extension = utf16(EXTENSIONS[file->format]);
    return file.release();
}

AMF_API MediaFile *amf2_mediainfo_createMediaFile(const char16_t *fileUri)
{
    return amf2_mediainfo_createMediaFileEx(fileUri, u"mediainfo");
}

// MediaInfoLib's text report of the file
AMF_API const char16_t *amf2_mediainfo_fetchMediaInfoForLogging(const char16_t *fileUri)
{
    static std::u16string report;
    MediaInfoLib::MediaInfo info;
    if (!openWithMediaInfo(info, fileUri))
        return nullptr;
    report = utf16(ZenLib::Ztring(info.Inform()).To_UTF8());
    return report.c_str();
}

AMF_API double amf2_mediainfo_mediafile_getDuration(MediaFile *file) { return file->duration; }
AMF_API int amf2_mediainfo_mediafile_getFormat(MediaFile *file) { return file->format; }
AMF_API const char16_t *amf2_mediainfo_mediafile_getAlbumName(MediaFile *file) { return text(file->tags[ALBUM]); }
AMF_API const char16_t *amf2_mediainfo_mediafile_getArtistName(MediaFile *file) { return text(file->tags[ARTIST]); }
AMF_API const char16_t *amf2_mediainfo_mediafile_getTrackPosition(MediaFile *file) { return text(file->tags[TRACK_POSITION]); }
AMF_API const char16_t *amf2_mediainfo_mediafile_getTrackName(MediaFile *file) { return text(file->tags[TRACK_NAME]); }
AMF_API const char16_t *amf2_mediainfo_mediafile_getGenre(MediaFile *file) { return text(file->tags[GENRE]); }
AMF_API const char16_t *amf2_mediainfo_mediafile_getRecordedDate(MediaFile *file) { return text(file->tags[RECORDED_DATE]); }
AMF_API const char16_t *amf2_mediainfo_mediafile_getCommonFileExtension(MediaFile *file) { return text(file->extension); }
AMF_API int amf2_mediainfo_mediafile_getVideoStreamCount(MediaFile *file) { return file->video.size(); }
AMF_API int amf2_mediainfo_mediafile_getAudioStreamCount(MediaFile *file) { return file->audio.size(); }

AMF_API Stream *amf2_mediainfo_mediafile_getVideoStream(MediaFile *file, int index)
{
    return index >= 0 && index < (int)file->video.size() ? &file->video[index] : nullptr;
}

AMF_API Stream *amf2_mediainfo_mediafile_getAudioStream(MediaFile *file, int index)
{
    return index >= 0 && index < (int)file->audio.size() ? &file->audio[index] : nullptr;
}

AMF_API int amf2_mediainfo_stream_getCodecID(Stream *stream) { return stream->codec; }
AMF_API int amf2_mediainfo_stream_getIndex(Stream *stream) { return stream->index; }
AMF_API double amf2_mediainfo_stream_getDuration(Stream *stream) { return stream->duration; }
AMF_API int amf2_mediainfo_audiostream_getSampleRate(Stream *stream) { return stream->sampleRate; }
AMF_API int amf2_mediainfo_audiostream_getChannelCount(Stream *stream) { return stream->channelCount; }
AMF_API int amf2_mediainfo_audiostream_getBytesPerSample(Stream *stream) { return stream->bytesPerSample; }
AMF_API int amf2_mediainfo_videostream_getWidth(Stream *stream) { return stream->width; }
AMF_API int amf2_mediainfo_videostream_getHeight(Stream *stream) { return stream->height; }
AMF_API double amf2_mediainfo_videostream_getDisplayAspectNum(Stream *stream) { return stream->aspectNum; }
AMF_API double amf2_mediainfo_videostream_getDisplayAspectDen(Stream *stream) { return stream->aspectDen; }
