/*
 * Tests the drive wrappers end to end against drives laid out as folders. Each test runs in its
 * own temporary directory, which it makes current, so the relative drives folder resolves there.
 * The helpers create a drive folder with an optional disc description file and then pick the
 * matching Drive out of ADAV.Drives by name. They also make source files of known bytes. The tests
 * cover listing and equality, the tray, detecting the kind of disc, read speeds, mixed-mode
 * layout, building data projects, writing and verifying, and erasing, checking both wrapper
 * results and the files left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Adav2.Interop;
using Xunit;

namespace Tests
{
    // The adav2 stand-in's drives are the folders under ./drives: each test lays out its own and works there.
    public class AdavTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh, uniquely
        /// named folder.
        /// </summary>
        readonly string root = Directory.CreateTempSubdirectory("adav2-").FullName;

        public AdavTests()
        {
            // The current directory is process-wide, so each test's constructor sets it again to
            // its own root.
            Directory.SetCurrentDirectory(root);
        }

        public void Dispose()
        {
            // The test leaves the folder before deleting it, so the delete does not target the
            // current directory.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(root, true);
        }

        // Lays out a drive folder holding the disc file's text (null: no disc) and finds it among ADAV.Drives
        Drive MakeDrive(string name, string disc)
        {
            Directory.CreateDirectory(DrivePath(name));
            // Without a disc file, the drive reports no disc.
            if (disc != null)
                File.WriteAllText(DrivePath(name, "disc"), disc);
            // Single throws unless exactly one drive has this name, so names must be unique within
            // a test.
            return ADAV.Drives.Single(drive => drive.Name == name);
        }

        string DrivePath(params string[] parts)
        {
            // For example, DrivePath("a", "disc") gives root/drives/a/disc.
            return Path.Combine(new[] { root, "drives" }.Concat(parts).ToArray());
        }

        string MakeSource(string name, int bytes)
        {
            string path = Path.Combine(root, name);
            // The byte cast wraps, so byte i holds i mod 256 and 5000 bytes repeat the pattern 0
            // to 255, which a copy must match exactly.
            File.WriteAllBytes(path, Enumerable.Range(0, bytes).Select(i => (byte)i).ToArray());
            return path;
        }

        [Fact]
        public void A1_ListsDrivesAndComparesThemByPath()
        {
            // The drives are made out of order; the next assert expects the list sorted by name.
            MakeDrive("b", null);
            Drive drive = MakeDrive("a", null);

            Assert.Equal(new[] { "a", "b" }, ADAV.Drives.Select(d => d.Name));
            Assert.Equal(DrivePath("a"), drive.Path);
            // The drive's URI ends with a slash, marking it as a folder.
            Assert.Equal("file://" + DrivePath("a") + "/", drive.URI.ToString());
            Assert.Equal("[" + drive.Path + "] a (" + drive.Revision + ")", drive.ToString());
            Assert.False(string.IsNullOrEmpty(drive.Revision));

            // A fresh read gives a new Drive object, yet it must equal the earlier one and have
            // the same hash.
            Drive again = ADAV.Drives[0];
            Assert.Equal(drive, again);
            Assert.Equal(drive.GetHashCode(), again.GetHashCode());
            Assert.Equal(drive, drive.Clone());
            // Index 1 is drive b, because the list is in name order.
            Assert.NotEqual(drive, ADAV.Drives[1]);
        }

        [Fact]
        public void A2_TrayOpensClosesAndALockedOneRefusesToOpen()
        {
            Drive drive = MakeDrive("a", "CD-R\n");

            // Opening the tray hides the disc, and closing it brings the disc back.
            drive.Open();
            Assert.False(drive.HasDisc);
            drive.Close();
            Assert.True(drive.HasDisc);

            drive.Lock();
            // A locked tray refuses to open with an ADAVException.
            Assert.Throws<ADAVException>(() => drive.Open());
            drive.Unlock();
            drive.Open();
            // After Reload with the tray open, Disc is null.
            drive.Reload();
            Assert.Null(drive.Disc);
        }

        [Fact]
        public void A3_DetectsTheKindOfDiscAsItsTracksAre()
        {
            // Each line after the medium names a track by its kind, its length in blocks and its
            // pregap, and for audio a title / artist.
            Drive drive = MakeDrive("a", "CD-R\ndata 300 150\n");
            Assert.IsType<DataDisc>(drive.Disc);

            File.WriteAllText(DrivePath("a", "disc"), "CD-R\naudio 750 150 Intro / Band\n");
            // Rewriting the file alone keeps the earlier disc; only Reload or ClearDisc reads the
            // file again.
            Assert.IsType<DataDisc>(drive.Disc);
            drive.Reload();
            Assert.IsType<AudioCDDisc>(drive.Disc);

            File.WriteAllText(DrivePath("a", "disc"), "CD-R\naudio 750 150 Intro / Band\ndata 300 150\n");
            // ClearDisc also forces a fresh detection, here finding audio and data tracks
            // together.
            drive.ClearDisc();
            Assert.IsType<MixedModeDisc>(drive.Disc);

            File.WriteAllText(DrivePath("a", "disc"), "CD-R\n");
            drive.Reload();
            Assert.IsType<EmptyDisc>(drive.Disc);
            // An empty disc has the same URI as its drive.
            Assert.Equal(drive.URI, drive.Disc.URI);

            File.Delete(DrivePath("a", "disc"));
            drive.Reload();
            Assert.False(drive.HasDisc);
            Assert.Null(drive.Disc);
        }

        [Fact]
        public void A4_ReadSpeedsOfAMedium()
        {
            Drive drive = MakeDrive("a", null);

            // Speeds come in the requested unit; in MAXKBPERSEC each DVD speed step is 1385 KB/s,
            // so 4x gives 5540.
            Assert.Equal(new double[] { 8, 16, 24, 32, 40, 48 }, drive.GetReadSpeeds(Types.MediumType.CD_RW, Types.DriveSpeedUnits.XSPEED));
            Assert.Equal(new double[] { 4 * 1385, 8 * 1385, 12 * 1385, 16 * 1385 },
                drive.GetReadSpeeds(Types.MediumType.DVD_PLUS_R, Types.DriveSpeedUnits.MAXKBPERSEC));
            // A NONE medium gives an empty list rather than an error.
            Assert.Empty(drive.GetReadSpeeds(Types.MediumType.NONE, Types.DriveSpeedUnits.XSPEED));
        }

        [Fact]
        public void A5_MixedModeDiscGivesItsAudioAndDataLayout()
        {
            Drive drive = MakeDrive("a", "CD-ROM\naudio 750 150 Intro / Band\naudio 1500 150 Song / Singer\ndata 3000 150\n");
            MixedModeDisc disc = Assert.IsType<MixedModeDisc>(drive.Disc);

            Assert.Equal(2, disc.TrackCountAudio);
            Assert.Equal("Song", disc.GetMetaDataAudio(1).Title);
            Assert.Equal("Singer", disc.GetMetaDataAudio(1).Artist);
            // Track 0 starts at block 0 and is 750 blocks long, and 750 / 75 gives 10 seconds.
            Assert.Equal(new long[] { 0, 750, 10 }, new long[] { disc.GetStartBlockAudio(0), disc.GetLengthBlocksAudio(0), disc.GetLengthSecondsAudio(0) });
            // Track 1 starts after track 0 plus its own pregap, 0 + 750 + 150 = 900, and 1500 / 75
            // gives 20 seconds.
            Assert.Equal(new long[] { 900, 1500, 150, 20 },
                new long[] { disc.GetStartBlockAudio(1), disc.GetLengthBlocksAudio(1), disc.GetPregapAudio(1), disc.GetLengthSecondsAudio(1) });
            // The data track follows the same rule, 900 + 1500 + 150 = 2550.
            Assert.Equal(new long[] { 2550, 3000, 150 }, new long[] { disc.GetStartBlockData(), disc.GetLengthBlocksData(), disc.GetPregapData() });
        }

        [Fact]
        public void A6_DataProjectRefusesAMissingSourceAndATakenName()
        {
            DataProject project = new DataProject();
            // Folder paths on the virtual disc are absolute and rooted at /.
            Folder folder = project.RootFolder.CreateFolder("docs");
            folder.AddFile(MakeSource("one.bin", 10), "one.bin");

            Assert.Equal("/docs", folder.Path);
            // The message is the name of the engine's last error as a Types.Results value; a
            // missing source gives NOTFOUND.
            Assert.Equal("NOTFOUND", Assert.Throws<ADAVException>(() => folder.AddFile(Path.Combine(root, "missing"), "two.bin")).Message);
            // A second file under a name already in use fails even when its source exists.
            Assert.Equal("ALREADYEXISTS", Assert.Throws<ADAVException>(() => folder.AddFile(MakeSource("two.bin", 10), "one.bin")).Message);
            Assert.Equal("ALREADYEXISTS", Assert.Throws<ADAVException>(() => project.RootFolder.CreateFolder("docs")).Message);
        }

        [Fact]
        public void A7_WritesAFinalizedDataDiscAndVerifiesIt()
        {
            Drive drive = MakeDrive("a", "CD-R\n");
            DataProject project = new DataProject();
            Folder folder = project.RootFolder.CreateFolder("docs");
            folder.AddFile(MakeSource("one.bin", 5000), "one.bin");
            folder.AddFile(MakeSource("two.bin", 100), "two.bin");
            project.SetDestDisc(drive.Disc);

            DiscWriter writer = new DiscWriter(project);
            List<(Types.Actions, double)> progress = new List<(Types.Actions, double)>();
            // Returning true lets the write go on; every progress call is recorded as its action
            // and percent.
            writer.ProgressCallback += (action, percent) => { progress.Add((action, percent)); return true; };
            writer.FinalizePolicy = true;
            // With OpenTray set, the drive is left open after the write, so HasDisc stays false
            // until Close.
            writer.OpenTray = true;
            writer.Write();

            Assert.True(writer.OpenTray);
            Assert.Contains((Types.Actions.PROJECTWRITE, 100.0), progress);
            // Written files land under files/ in the drive folder, at their project path.
            Assert.Equal(File.ReadAllBytes(Path.Combine(root, "one.bin")), File.ReadAllBytes(DrivePath("a", "files", "docs", "one.bin")));
            Assert.True(File.Exists(DrivePath("a", "files", "docs", "two.bin")));
            drive.Reload();
            Assert.False(drive.HasDisc);
            drive.Close();
            DataDisc disc = Assert.IsType<DataDisc>(drive.Disc);
            // With 2048-byte data blocks, 5000 bytes round up to 3 blocks and 100 bytes to 1,
            // giving 3 + 1.
            Assert.Equal(3 + 1, disc.GetLengthBlocks());
            // FinalizePolicy closes the disc, which shows as a last "closed" line in the disc
            // file.
            Assert.EndsWith("closed\n", File.ReadAllText(DrivePath("a", "disc")));

            writer.Verify();
            Assert.Contains((Types.Actions.PROJECTVERIFYWRITE, 100.0), progress);
            File.WriteAllText(DrivePath("a", "files", "docs", "two.bin"), "changed");
            // Changing a written file makes Verify fail with PROJECTNOTWRITTEN.
            Assert.Equal("PROJECTNOTWRITTEN", Assert.Throws<ADAVException>(() => writer.Verify()).Message);
        }

        // A7: a closed or a ROM disc can't be written to; a callback that returns false leaves the disc as it was
        [Theory]
        [InlineData("CD-R\ndata 10 150\nclosed\n", true, "DISCNOTWRITABLE")]
        [InlineData("DVD-ROM\n", true, "DISCNOTWRITABLE")]
        [InlineData("CD-R\n", false, "ABORTED")]
        public void A7_WriteFailsAndLeavesTheDisc(string discText, bool goOn, string error)
        {
            Drive drive = MakeDrive("a", discText);
            DataProject project = new DataProject();
            project.RootFolder.AddFile(MakeSource("one.bin", 10), "one.bin");
            project.SetDestDisc(drive.Disc);
            DiscWriter writer = new DiscWriter(project);
            // The callback answers every progress call with goOn.
            writer.ProgressCallback += (action, percent) => goOn;

            Assert.Equal(error, Assert.Throws<ADAVException>(() => writer.Write()).Message);
            Assert.Equal(discText, File.ReadAllText(DrivePath("a", "disc")));
            Assert.False(Directory.Exists(DrivePath("a", "files")));
        }

        [Fact]
        public void A8_ErasesARewritableDiscAndRefusesAWriteOnceOne()
        {
            Drive drive = MakeDrive("a", "CD-RW\ndata 10 150\nclosed\n");
            // A leftover files folder stands for content already written, and erasing must remove
            // it.
            Directory.CreateDirectory(DrivePath("a", "files", "docs"));
            EraseProject project = new EraseProject();
            project.SetDestDisc(drive.Disc);
            DiscEraser eraser = new DiscEraser(project);
            double last = -1;
            eraser.ProgressCallback += (action, percent) => { last = percent; return true; };
            eraser.OpenTray = true;
            eraser.Erase();

            Assert.Equal(100, last);
            // Erasing strips the tracks and the closed mark, leaving only the medium line.
            Assert.Equal("CD-RW\n", File.ReadAllText(DrivePath("a", "disc")));
            Assert.False(Directory.Exists(DrivePath("a", "files")));
            drive.Reload();
            Assert.False(drive.HasDisc);
            drive.Close();
            Assert.IsType<EmptyDisc>(drive.Disc);

            Drive writeOnce = MakeDrive("b", "CD-R\ndata 10 150\n");
            // Setting a new destination on the same project points the existing eraser at drive b.
            project.SetDestDisc(writeOnce.Disc);
            // A write-once CD-R cannot be erased.
            Assert.Equal("DISCNOTERASABLE", Assert.Throws<ADAVException>(() => eraser.Erase()).Message);
        }
    }
}
