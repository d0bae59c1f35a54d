/*
 * Packs a small folder into zip, lzh and 7z archives through Form1.CompressFiles, lists the result
 * with LCTP, reads each entry back and then extracts the archive with ThawClass. Zip and lzh
 * entries are read through the image viewer's loader, and 7z entries through 7-Zip's in-memory
 * extraction. The remaining tests cover extraction without a folder of its own, a zip call onto a
 * file that is not a zip, and the Susie control with no plugins.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using FilerStudio;
using SOLTATOR.Compress;
using SOLTATOR.FPWAF;
using SOLTATOR.SusieControl;
using Xunit;

namespace Tests
{
    public class CompressTests
    {
        // A folder holding files to pack: a name with "[" (zip's wildcard conversion), a sub folder
        // and a Japanese name (Shift_JIS list).
        static string MakeFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "compress" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "hello");
            File.WriteAllText(Path.Combine(dir, "b[1].txt"), "bracket");
            File.WriteAllText(Path.Combine(dir, "sub", "c.txt"), "deep");
            File.WriteAllText(Path.Combine(dir, "日本語.txt"), "日本");
            return dir;
        }

        /// <summary>
        /// The expected entry list in ordinal order, with the sub folder as its own "sub/" entry.
        /// </summary>
        static readonly string[] Names = { "a.txt", "b[1].txt", "sub/", "sub/c.txt", "日本語.txt" };

        static string Read(string ext, string arc, LCTP.ArchiveEntry e)
        {
            FilePathWithArchiveFunction f = new FilePathWithArchiveFunction();
            f.Path = e.Name;
            f.LibraryPath = arc;
            f.FileSize = e.Size;
            if (ext == "7z")
            {
                byte[] buffer = new byte[e.Size];
                // "x -so" extracts the single named entry to standard output, which lands in the
                // buffer sized from the entry's listed size; 0 means success.
                Assert.Equal(0, LCTP.Zip7.SevenZipExtractMem(IntPtr.Zero, "x -so \"" + arc + "\" \"" + e.Name + "\"", buffer, (uint)buffer.Length, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
                return Encoding.UTF8.GetString(buffer);
            }
            // zip and lzh entries are read the way the image viewer reads them.
            ImageControl imageControl = new ImageControl();
            // A default setting is enough for the loader, which returns the entry's bytes in
            // ImageByte.
            imageControl.ImageControlSettingValue = new ImageControl.ImageControlSetting();
            return Encoding.UTF8.GetString(imageControl.GetImageSetNotExistMake(f).ImageByte);
        }

        // With the LZH self-extract setting, the self-extracting step fails here (stubs/) and the
        // .lzh is kept.
        [Theory]
        [InlineData(CompressSetting.CompressionType.ZIP, "zip", false)]
        [InlineData(CompressSetting.CompressionType.LZH, "lzh", false)]
        [InlineData(CompressSetting.CompressionType.LZH, "lzh", true)]
        [InlineData(CompressSetting.CompressionType.ZIP7, "7z", false)]
        public void CompressFilesMakesArchiveThatReadsBackAndThaws(CompressSetting.CompressionType type, string ext, bool lhaSelfThaw)
        {
            string dir = MakeFolder();
            CompressSetting setting = new CompressSetting();
            setting.CompressionTypeValue = type;
            setting.LhaCompressSettingValue.LhaSelfThawFlag = lhaSelfThaw;
            string[] paths = { Path.Combine(dir, "a.txt"), Path.Combine(dir, "b[1].txt"), Path.Combine(dir, "sub"), Path.Combine(dir, "日本語.txt") };
            // "out" is the base name inside dir, and the archive's extension follows the chosen
            // type, as arc below shows.
            new Form1().CompressFiles(IntPtr.Zero, paths, setting, dir, "out");

            string arc = Path.Combine(dir, "out." + ext);
            LCTP.ArchiveEntry[] entries = LCTP.GetEntries(arc);
            Assert.Equal(Names, entries.Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());
            // Folder entries end in "/" and have no contents to compare.
            foreach (LCTP.ArchiveEntry e in entries.Where(e => !e.Name.EndsWith("/")))
                Assert.Equal(File.ReadAllText(Path.Combine(dir, e.Name)), Read(ext, arc, e));

            ThawClass thaw = new ThawClass();
            thaw.FilePath = arc;
            // With DirectoryMakeFlag set, the archive is extracted into a new folder named after
            // its base name, dir/out.
            thaw.DirectoryMakeFlag = true;
            thaw.Thaw();
            Assert.Equal("deep", File.ReadAllText(Path.Combine(dir, "out", "sub", "c.txt")));
            Assert.Equal("日本", File.ReadAllText(Path.Combine(dir, "out", "日本語.txt")));
            Assert.Equal("bracket", File.ReadAllText(Path.Combine(dir, "out", "b[1].txt")));
        }

        [Fact]
        public void ThawWithoutDirectoryMakeFlagExtractsBesideArchive()
        {
            string dir = MakeFolder();
            string arc = Path.Combine(Path.GetTempPath(), "thaw" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(arc);
            ZipFile.CreateFromDirectory(dir, Path.Combine(arc, "x.zip"));
            ThawClass thaw = new ThawClass();
            thaw.FilePath = Path.Combine(arc, "x.zip");
            thaw.Thaw();
            Assert.Equal("deep", File.ReadAllText(Path.Combine(arc, "sub", "c.txt")));
            // Without the flag, the contents land beside x.zip and no folder x is made.
            Assert.False(Directory.Exists(Path.Combine(arc, "x")));
        }

        // Form1.CompressFiles shows its message on a non-zero answer, so LCTP gets its command line here.
        [Fact]
        public void ZipOntoExistingNonZipGivesNonZeroAndLeavesIt()
        {
            string dir = MakeFolder();
            File.WriteAllText(Path.Combine(dir, "out.zip"), "not a zip");
            string list = Path.Combine(dir, "response.lst");
            // The list is written in code page 932, one quoted name per CRLF line, and its names
            // are relative, hence the switch of working directory to dir, undone in finally.
            File.WriteAllText(list, "\"a.txt\"\r\n", Encoding.GetEncoding(932));
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try
            {
                // The call must answer non-zero, and out.zip, which holds plain text, must come
                // through unchanged.
                Assert.NotEqual(0, LCTP.ZIP.Zip(IntPtr.Zero, "-r -S -6 \"" + dir + "\\out\" \"@" + list + "\"", new StringBuilder(512), 512));
            }
            finally { Directory.SetCurrentDirectory(cwd); }
            Assert.Equal("not a zip", File.ReadAllText(Path.Combine(dir, "out.zip")));
        }

        [Fact]
        public void SusieInitOnEmptyFolderGivesBuiltInExtensions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "susie" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SusieCenterControl susie = new SusieCenterControl();
            susie.Init(dir);
            // With no plugins in the folder, only the built-in image extensions are known and
            // there are no archive ones.
            Assert.Equal(ImageControl.ImageExtension, susie.AllImportExtension.Cast<string>().ToArray());
            Assert.Empty(susie.archiveExtensions);
            // With no plugin loaded, this header of 16 zero bytes gets -1.
            Assert.Equal(-1, susie.ImportIsSupportes(Path.Combine(dir, "a.jpg"), new byte[16]));
        }
    }
}
