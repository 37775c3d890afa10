// Stand-in for adav2.dll, the native disc-burning engine, and for the drives it commands,
// which can't be had. It exports the functions that Adav2.Interop imports, and a drive is a folder:
// - the drives are the sub-folders of $ADAV2_DRIVES, else of ./drives, read anew by ADAV_GetDriveCount;
// - DRIVE/disc, a text file, is the disc in it (no file, no disc): its medium as
//   Utils.MediumTypeToString names it, then a line a track, "data BLOCKS PREGAP" or
//   "audio BLOCKS PREGAP TITLE / ARTIST", and "closed" for a finalized disc;
// - DRIVE/files/ is the data track's file tree.
// The tray's state lives in this process. Failures return FALSE and set the last error.
#include "../text.h"

#include <algorithm>
#include <cstdint>
#include <cstdlib>
#include <filesystem>
#include <fstream>
#include <map>
#include <memory>
#include <set>
#include <sstream>
#include <vector>

namespace fs = std::filesystem;

#define ADAV_API extern "C" __attribute__((visibility("default")))

enum { FALSE_ = 0, TRUE_ = 1 };

// The Types.Results that the stand-in sets
enum Result
{
    NOERROR = 0, UNSUPPORTEDAPIVERSION = 2, INVALIDPARAM = 4, NOTFOUND = 6, ABORTED = 8, ALREADYEXISTS = 9,
    DEVICE = 15, NODISCINDRIVE = 18, DISCNOTVIRTUAL = 19, DISCNOTWRITABLE = 20, DISCNOTERASABLE = 21,
    DISCEMPTY = 24, NODATACOMPONENT = 26, UNSUPPORTEDDISCTYPE = 29, NODESTDISC = 30, PROJECTNOTWRITTEN = 33,
    READINPUT = 34
};

enum { NODISC = 0, HASDISC = 1 };
enum { ACTION_PROJECTWRITE = 2, ACTION_PROJECTVERIFYWRITE = 4 };
enum { FINALIZE_YES = 1, OPENTRAY_YES = 1, SPEEDUNIT_MAXKBPERSEC = 2 };

// Types.MediumType by value, as Utils.MediumTypeToString names them
static const char *const MEDIUM_NAMES[] = {"", "CD-ROM", "CD-R", "CD-RW", "DVD-ROM", "DVD-RAM", "DVD-R", "DVD-RW",
                                           "DVD+R", "DVD+RW", "DVD+R DL", "DVD-R DL", "BD-ROM", "BD-R", "BD-RE"};
enum { CD_ROM = 1, CD_RW = 3, DVD_ROM = 4, DVD_RAM = 5, DVD_DASH_RW = 7, DVD_PLUS_RW = 9, BD_ROM = 12, BD_RE = 14 };

typedef int (*ProgressCallback)(void *context, void *adavObject, int action, double progress);

struct Track
{
    bool audio;
    int64_t blocks;
    int64_t pregap;
    std::string title;
    std::string artist;
};

struct Drive;

struct Disc
{
    Drive *drive = nullptr; // nullptr: a project's virtual disc
    int medium = 0;
    bool closed = false;
    std::vector<Track> tracks;
    std::u16string text; // the last text handed out
    // a virtual disc's folders and files (disc path to source)
    std::set<std::string> folders{"/"};
    std::map<std::string, fs::path> files;
};

struct Drive
{
    fs::path path;
    std::u16string name, path16;
    bool open = false, locked = false;
    Disc disc;
    std::vector<double> speeds;
};

struct Project
{
    bool erase;
    Disc virtualDisc;
    Disc *dest = nullptr;
    int finalizePolicy = 0, openTray = 0;
    ProgressCallback callback = nullptr;
    void *context = nullptr;
};

static int engine;
static int lastError = NOERROR;
static std::map<fs::path, std::unique_ptr<Drive>> drives; // by folder, so that a drive's handle stays
static std::vector<Drive *> listed;

static int fail(int error)
{
    lastError = error;
    return FALSE_;
}

// Reads DRIVE/disc into the drive's disc; false with the last error set where there is none
static bool readDisc(Disc &disc)
{
    std::ifstream in(disc.drive->path / "disc");
    std::string line;
    if (disc.drive->open || !std::getline(in, line))
        return fail(NODISCINDRIVE);
    disc.medium = std::find(std::begin(MEDIUM_NAMES) + 1, std::end(MEDIUM_NAMES), line) - std::begin(MEDIUM_NAMES);
    if (disc.medium > BD_RE)
        return fail(UNSUPPORTEDDISCTYPE);
    disc.tracks.clear();
    disc.closed = false;
    while (std::getline(in, line))
    {
        std::istringstream fields(line);
        std::string kind;
        Track track{};
        fields >> kind >> track.blocks >> track.pregap;
        track.audio = kind == "audio";
        if (kind == "closed")
            disc.closed = true;
        else if (fields && (track.audio || kind == "data"))
        {
            std::string names;
            std::getline(fields >> std::ws, names);
            size_t slash = names.find(" / ");
            track.title = names.substr(0, slash);
            if (slash != std::string::npos)
                track.artist = names.substr(slash + 3);
            disc.tracks.push_back(track);
        }
    }
    return true;
}

static void writeDisc(const Disc &disc)
{
    std::ofstream out(disc.drive->path / "disc");
    out << MEDIUM_NAMES[disc.medium] << '\n';
    for (const Track &track : disc.tracks)
    {
        out << (track.audio ? "audio " : "data ") << track.blocks << ' ' << track.pregap;
        if (track.audio)
            out << ' ' << track.title << " / " << track.artist;
        out << '\n';
    }
    if (disc.closed)
        out << "closed\n";
}

// A track starts where the one before it ended plus its own pregap; the first starts at 0
static int64_t startOf(const Disc &disc, const Track &track)
{
    int64_t start = 0;
    for (const Track &t : disc.tracks)
    {
        if (&t != &disc.tracks.front())
            start += t.pregap;
        if (&t == &track)
            break;
        start += t.blocks;
    }
    return start;
}

static Track *audioTrack(void *disc, int index)
{
    for (Track &track : static_cast<Disc *>(disc)->tracks)
        if (track.audio && index-- == 0)
            return &track;
    fail(INVALIDPARAM);
    return nullptr;
}

static Track *dataTrack(void *disc)
{
    for (Track &track : static_cast<Disc *>(disc)->tracks)
        if (!track.audio)
            return &track;
    fail(NODATACOMPONENT);
    return nullptr;
}

static const char16_t *handOut(void *disc, const std::string &text)
{
    static_cast<Disc *>(disc)->text = utf16(text);
    return static_cast<Disc *>(disc)->text.c_str();
}

// Calls the project's progress callback from 0 to 100; false (ABORTED) when it returns FALSE
static bool reportProgress(Project *project, int action)
{
    for (int percent = 0; percent <= 100; percent += 25)
        if (project->callback && project->callback(project->context, project, action, percent) == FALSE_)
            return fail(ABORTED);
    return true;
}

// The project's destination disc, read anew; nullptr with the last error set where there is none
static Disc *destination(Project *project)
{
    if (!project->dest)
        return fail(NODESTDISC), nullptr;
    return readDisc(*project->dest) ? project->dest : nullptr;
}

static bool sameContents(const fs::path &a, const fs::path &b)
{
    std::ifstream x(a, std::ios::binary), y(b, std::ios::binary);
    return x && y && std::equal(std::istreambuf_iterator<char>(x), {}, std::istreambuf_iterator<char>(y), {});
}

// The folder that holds a disc path
static std::string parentOf(const std::string &discPath)
{
    size_t slash = discPath.rfind('/');
    return slash == 0 || slash == std::string::npos ? "/" : discPath.substr(0, slash);
}

// Whether discPath can be added to a virtual disc: its folder is there, its name is not
static bool canAdd(Disc *disc, const std::string &discPath)
{
    if (disc->drive)
        return fail(DISCNOTVIRTUAL);
    if (!disc->folders.count(parentOf(discPath)))
        return fail(NOTFOUND);
    if (disc->folders.count(discPath) || disc->files.count(discPath))
        return fail(ALREADYEXISTS);
    return true;
}

// Engine and drives

ADAV_API void *ADAV_Initialize(int apiVersion)
{
    if (apiVersion != 11)
        return fail(UNSUPPORTEDAPIVERSION), nullptr;
    return &engine;
}

ADAV_API int ADAV_GetLastError()
{
    return lastError;
}

ADAV_API int ADAV_GetDriveCount(void *)
{
    const char *folder = std::getenv("ADAV2_DRIVES");
    std::vector<fs::path> folders;
    std::error_code error;
    for (const fs::directory_entry &entry : fs::directory_iterator(fs::absolute(folder && *folder ? folder : "drives"), error))
        if (entry.is_directory())
            folders.push_back(entry.path());
    std::sort(folders.begin(), folders.end());
    listed.clear();
    for (const fs::path &path : folders)
    {
        std::unique_ptr<Drive> &drive = drives[path];
        if (!drive)
        {
            drive.reset(new Drive{path, utf16(path.filename()), utf16(path)});
            drive->disc.drive = drive.get();
        }
        listed.push_back(drive.get());
    }
    return listed.size();
}

ADAV_API void *ADAV_GetDrive(void *, int index)
{
    if (index < 0 || index >= (int)listed.size())
        return fail(INVALIDPARAM), nullptr;
    return listed[index];
}

ADAV_API const char16_t *ADAV_DriveGetNameW(Drive *drive)
{
    return drive->name.c_str();
}

ADAV_API const char16_t *ADAV_DriveGetPathW(Drive *drive)
{
    return drive->path16.c_str();
}

ADAV_API const char16_t *ADAV_DriveGetRevisionW(Drive *)
{
    return u"1.0";
}

ADAV_API int ADAV_DriveCheckDisc(Drive *drive, int, void *)
{
    return !drive->open && fs::exists(drive->path / "disc") ? HASDISC : NODISC;
}

ADAV_API int ADAV_DriveOpenTray(Drive *drive)
{
    if (drive->locked)
        return fail(DEVICE);
    drive->open = true;
    return TRUE_;
}

ADAV_API int ADAV_DriveCloseTray(Drive *drive)
{
    drive->open = false;
    return TRUE_;
}

ADAV_API int ADAV_DriveLockTray(Drive *drive)
{
    drive->locked = true;
    return TRUE_;
}

ADAV_API int ADAV_DriveUnlockTray(Drive *drive)
{
    drive->locked = false;
    return TRUE_;
}

// The read speeds of a medium, ended by 0
ADAV_API const double *ADAV_DriveGetReadSpeedList(Drive *drive, int mediumType, int speedUnit)
{
    static const std::vector<double> CD{8, 16, 24, 32, 40, 48}, DVD{4, 8, 12, 16}, BD{2, 4, 6, 8, 12}, NONE;
    bool cd = mediumType >= CD_ROM && mediumType < DVD_ROM, dvd = mediumType >= DVD_ROM && mediumType < BD_ROM;
    bool bd = mediumType >= BD_ROM && mediumType <= BD_RE;
    const std::vector<double> &speeds = cd ? CD : dvd ? DVD : bd ? BD : NONE;
    double kbPerX = cd ? 150 : dvd ? 1385 : 4496;
    drive->speeds.clear();
    for (double x : speeds)
        drive->speeds.push_back(speedUnit == SPEEDUNIT_MAXKBPERSEC ? x * kbPerX : x);
    drive->speeds.push_back(0);
    return drive->speeds.data();
}

// Discs

ADAV_API void *ADAV_DriveOpenDisc(Drive *drive)
{
    return readDisc(drive->disc) ? &drive->disc : nullptr;
}

ADAV_API int ADAV_DiscHasDataComponent(Disc *disc)
{
    return std::any_of(disc->tracks.begin(), disc->tracks.end(), [](const Track &t) { return !t.audio; });
}

ADAV_API int ADAV_DiscHasAudioComponent(Disc *disc)
{
    return std::any_of(disc->tracks.begin(), disc->tracks.end(), [](const Track &t) { return t.audio; });
}

ADAV_API int ADAV_DiscIsEmpty(Disc *disc)
{
    return disc->tracks.empty();
}

ADAV_API int64_t ADAV_DiscDataGetStartBlock(Disc *disc)
{
    Track *track = dataTrack(disc);
    return track ? startOf(*disc, *track) : -1;
}

ADAV_API int64_t ADAV_DiscDataGetLengthBlocks(Disc *disc)
{
    Track *track = dataTrack(disc);
    return track ? track->blocks : -1;
}

ADAV_API int64_t ADAV_DiscDataGetPregap(Disc *disc)
{
    Track *track = dataTrack(disc);
    return track ? track->pregap : -1;
}

ADAV_API int ADAV_DiscAudioGetTrackCount(Disc *disc)
{
    return std::count_if(disc->tracks.begin(), disc->tracks.end(), [](const Track &t) { return t.audio; });
}

ADAV_API int64_t ADAV_DiscAudioGetTrackStartBlock(Disc *disc, int index)
{
    Track *track = audioTrack(disc, index);
    return track ? startOf(*disc, *track) : -1;
}

ADAV_API int64_t ADAV_DiscAudioGetTrackLengthBlocks(Disc *disc, int index)
{
    Track *track = audioTrack(disc, index);
    return track ? track->blocks : -1;
}

ADAV_API int64_t ADAV_DiscAudioGetTrackPregap(Disc *disc, int index)
{
    Track *track = audioTrack(disc, index);
    return track ? track->pregap : -1;
}

ADAV_API const char16_t *ADAV_DiscAudioGetTrackTitleW(Disc *disc, int index)
{
    Track *track = audioTrack(disc, index);
    return track ? handOut(disc, track->title) : nullptr;
}

ADAV_API const char16_t *ADAV_DiscAudioGetTrackArtistW(Disc *disc, int index)
{
    Track *track = audioTrack(disc, index);
    return track ? handOut(disc, track->artist) : nullptr;
}

ADAV_API int ADAV_DiscDataCreateFolderW(Disc *disc, const char16_t *discPath)
{
    std::string path = utf8(discPath);
    if (!canAdd(disc, path))
        return FALSE_;
    disc->folders.insert(path);
    return TRUE_;
}

ADAV_API int ADAV_DiscDataAddFileW(Disc *disc, const char16_t *sourcePath, const char16_t *discPath)
{
    std::string path = utf8(discPath);
    fs::path source = fs::absolute(utf8(sourcePath));
    if (!canAdd(disc, path))
        return FALSE_;
    if (!fs::is_regular_file(source) || !std::ifstream(source))
        return fail(NOTFOUND);
    disc->files[path] = source;
    return TRUE_;
}

// Projects

ADAV_API void *ADAV_CreateDataProject(void *)
{
    return new Project{false};
}

ADAV_API void *ADAV_CreateEraseProject(void *)
{
    return new Project{true};
}

ADAV_API void *ADAV_ProjectGetVirtualDisc(Project *project)
{
    return &project->virtualDisc;
}

ADAV_API int ADAV_ProjectSetDestDisc(Project *project, Disc *disc)
{
    project->dest = disc;
    return TRUE_;
}

ADAV_API int ADAV_ProjectSetFinalizePolicy(Project *project, int finalizePolicy)
{
    project->finalizePolicy = finalizePolicy;
    return TRUE_;
}

ADAV_API int ADAV_ProjectSetWriteOpenTray(Project *project, int openTray)
{
    project->openTray = openTray;
    return TRUE_;
}

ADAV_API int ADAV_ProjectGetWriteOpenTray(Project *project)
{
    return project->openTray;
}

ADAV_API int ADAV_ProjectSetProgressCallback(Project *project, ProgressCallback callback, void *context)
{
    project->callback = callback;
    project->context = context;
    return TRUE_;
}

// A data project adds its files to the disc's data track; an erase project empties a rewritable disc
ADAV_API int ADAV_ProjectWrite(Project *project)
{
    static const std::set<int> REWRITABLE{CD_RW, DVD_DASH_RW, DVD_PLUS_RW, DVD_RAM, BD_RE}, ROM{CD_ROM, DVD_ROM, BD_ROM};
    const Disc &content = project->virtualDisc;
    Disc *disc = destination(project);
    if (!disc)
        return FALSE_;
    if (project->erase && !REWRITABLE.count(disc->medium))
        return fail(DISCNOTERASABLE);
    if (!project->erase && (ROM.count(disc->medium) || disc->closed))
        return fail(DISCNOTWRITABLE);
    if (!project->erase && content.files.empty() && content.folders.size() == 1)
        return fail(DISCEMPTY);
    if (!reportProgress(project, ACTION_PROJECTWRITE))
        return FALSE_;

    fs::path files = disc->drive->path / "files";
    std::error_code error;
    if (project->erase)
    {
        fs::remove_all(files, error);
        disc->tracks.clear();
    }
    else
    {
        int64_t blocks = 0;
        for (const std::string &folder : content.folders)
            fs::create_directories(files / folder.substr(1), error);
        for (const auto &[path, source] : content.files)
        {
            if (!fs::copy_file(source, files / path.substr(1), fs::copy_options::overwrite_existing, error))
                return fail(READINPUT);
            blocks += (fs::file_size(source) + 2047) / 2048;
        }
        if (Track *track = dataTrack(disc))
            track->blocks += blocks;
        else
            disc->tracks.push_back(Track{false, blocks, 150});
    }
    disc->closed = !project->erase && project->finalizePolicy == FINALIZE_YES;
    writeDisc(*disc);
    if (project->openTray == OPENTRAY_YES)
        ADAV_DriveOpenTray(disc->drive);
    return TRUE_;
}

// Compares every written file with its source
ADAV_API int ADAV_ProjectVerifyWrite(Project *project)
{
    Disc *disc = destination(project);
    if (!disc || !reportProgress(project, ACTION_PROJECTVERIFYWRITE))
        return FALSE_;
    for (const auto &[path, source] : project->virtualDisc.files)
        if (!sameContents(source, disc->drive->path / "files" / path.substr(1)))
            return fail(PROJECTNOTWRITTEN);
    return TRUE_;
}
