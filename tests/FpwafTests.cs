/*
 * Tests how FilePathControl lists, reads and copies FilePathWithArchiveFunction items for a plain
 * folder and for a zip archive, then how Form1 deletes favourites and how the favourites list
 * survives SoapFormatter. Each test gets its own temp folder from the constructor, and Dispose
 * deletes it. MakeZip builds the same three-entry zip for three tests, so entry names and contents
 * asserted there follow from it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using System.Windows.Forms;
using FilerStudio;
using SOLTATOR.CommonClass;
using SOLTATOR.FPWAF;
using Xunit;

namespace Tests
{
    public class FpwafTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "fpwaf" + Guid.NewGuid().ToString("N"));

        public FpwafTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Returns the first item whose FileName matches, or null when none does.
        /// </summary>
        static FilePathWithArchiveFunction Find(FilePathWithArchiveFunctions fPWAFs, string fileName)
        {
            foreach (FilePathWithArchiveFunction f in fPWAFs) if (f.FileName == fileName) return f;
            return null;
        }

        // What the file list and the thumbnails of a folder get (Form1.GetImageFileFromFPAWAF, FolderType).
        [Fact]
        public void FolderListsFoldersAndFilesWithTypesAndSizes()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllBytes(Path.Combine(dir, "a.jpg"), new byte[7]);
            File.WriteAllBytes(Path.Combine(dir, "sub", "b.jpg"), new byte[3]);

            FilePathWithArchiveFunction folder = FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir);
            Assert.Equal(TTFACCFileType.FolderType, folder.TTFACCFileType);
            FilePathWithArchiveFunctions list = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(folder, null);

            // Only the direct children sub and a.jpg are listed; b.jpg inside sub is not.
            Assert.Equal(2, list.Count);
            FilePathWithArchiveFunction sub = Find(list, "sub");
            Assert.Equal(TTFACCFileType.FolderType, sub.TTFACCFileType);
            Assert.Equal(Path.Combine(dir, "sub"), sub.Path);
            Assert.Null(sub.LibraryPath);
            FilePathWithArchiveFunction a = Find(list, "a.jpg");
            // A plain file in a folder is typed ArchiveType here, the same value the zip itself
            // gets below.
            Assert.Equal(TTFACCFileType.ArchiveType, a.TTFACCFileType);
            Assert.Equal(7, a.FileSize);
            Assert.Equal(dir, Path.GetDirectoryName(a.Path));
            // Going into the sub folder lists its file.
            Assert.Equal(3, FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(sub, null)[0].FileSize);
        }

        string MakeZip()
        {
            // A fixed name is enough since each test has its own folder and calls MakeZip once.
            string zip = Path.Combine(dir, "t.zip");
            using (ZipArchive za = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                // No folder entry for "d/": the folder is only implied by the file paths.
                foreach (string name in new[] { "a.jpg", "d/b.jpg", "d/e/c.txt" })
                    using (StreamWriter w = new StreamWriter(za.CreateEntry(name).Open())) w.Write("data of " + name);
            }
            return zip;
        }

        // A zip typed in the path box: its thumbnails (Form1.GetImageFileFromFPAWAF, ArchiveType),
        // its top-level list, and an entry's bytes as the text editor reads them.
        [Fact]
        public void ZipListsEntriesAndReadsAnEntry()
        {
            FilePathWithArchiveFunction zip = FilePathControl.GetFilePathWithArchiveFunctionFromPath(MakeZip());
            Assert.Equal(TTFACCFileType.ArchiveType, zip.TTFACCFileType);

            // Every file entry, folders left out.
            FilePathWithArchiveFunctions images = FilePathControl.GetFWAFFsFromFWAFFWithFolderArchive(zip, null, false);
            // Sorting gives a fixed order before the list is read by index: a.jpg, d/b.jpg,
            // d/e/c.txt.
            images.Sort(new ImageControl.FilePathWithArchiveFunctionSort());
            Assert.Equal(3, images.Count);
            Assert.Equal("a.jpg", images[0].Path);
            Assert.Equal("d/b.jpg", images[1].Path);
            Assert.Equal("d/e/c.txt", images[2].Path);
            // An entry keeps the zip's path in LibraryPath and its own name inside the zip in
            // Path.
            Assert.Equal(zip.Path, images[1].LibraryPath);
            // StreamWriter wrote UTF-8, so the entry's bytes equal the UTF-8 bytes of its text.
            Assert.Equal(Encoding.UTF8.GetBytes("data of d/b.jpg"), FilePathControl.GetByteFromFilePathWithArchiveFunction(images[1], null));

            // The top level shows a.jpg and the folder d, which is made up from the "d/" prefix of
            // the entry names.
            FilePathWithArchiveFunctions top = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(zip, null);
            Assert.Equal(2, top.Count);
            FilePathWithArchiveFunction d = Find(top, "d");
            // A folder inside an archive keeps its trailing '/'.
            Assert.Equal("d/", d.Path);
            Assert.Equal(TTFACCFileType.FolderType, d.TTFACCFileType);
            Assert.Equal(13, Find(top, "a.jpg").FileSize);
            // A folder inside an archive has no bytes to read, so null comes back.
            Assert.Null(FilePathControl.GetByteFromFilePathWithArchiveFunction(d, null));
        }

        // Form1.Execute on an image inside an archive: its folder through GetDirectoryName, that
        // folder's list, holding the image under the same Path.
        [Fact]
        public void ImageInsideArchiveOpensWithItsFolder()
        {
            FilePathWithArchiveFunction zip = FilePathControl.GetFilePathWithArchiveFunctionFromPath(MakeZip());
            // Walks zip, then d, then b.jpg, as a user opening folders in the list would.
            FilePathWithArchiveFunction d = Find(FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(zip, null), "d");
            FilePathWithArchiveFunction fPWAF = Find(FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(d, null), "b.jpg");

            // A clone is changed so the found item keeps its own Path for the comparison further
            // down.
            FilePathWithArchiveFunction tmpFPWAF = fPWAF.Clone() as FilePathWithArchiveFunction;
            // "d/b.jpg" becomes "d/".
            tmpFPWAF.Path = FilePathControl.GetDirectoryName(fPWAF.Path);
            Assert.Equal("d/", tmpFPWAF.Path);
            FilePathWithArchiveFunctions fPWAFs = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(tmpFPWAF, null);
            // d holds b.jpg and the folder e.
            Assert.Equal(2, fPWAFs.Count);
            Assert.Equal("d/e/", Find(fPWAFs, "e").Path);
            Assert.Equal(fPWAF.Path, Find(fPWAFs, "b.jpg").Path);

            // Archive paths go up one '/' level and keep the trailing '/'; a top-level name or
            // folder gives "".
            Assert.Equal("d/", FilePathControl.GetDirectoryName("d/e/"));
            Assert.Equal("", FilePathControl.GetDirectoryName("d/"));
            Assert.Equal("", FilePathControl.GetDirectoryName("a.jpg"));
        }

        // Paste of entries copied from inside an archive (Form1 toolStripMenuItem8_Click).
        [Fact]
        public void PasteFromArchiveExtractsFilesAndFolders()
        {
            FilePathWithArchiveFunction zip = FilePathControl.GetFilePathWithArchiveFunctionFromPath(MakeZip());
            string to = Path.Combine(dir, "to");
            Directory.CreateDirectory(to);
            // The top-level list holds a.jpg and folder d; copying d brings out its whole tree,
            // down to d/e/c.txt.
            FilePathControl.FileCopyFromfPWAF(to, FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(zip, null), null, IntPtr.Zero);
            Assert.Equal("data of a.jpg", File.ReadAllText(Path.Combine(to, "a.jpg")));
            Assert.Equal("data of d/e/c.txt", File.ReadAllText(Path.Combine(to, "d", "e", "c.txt")));
            Assert.True(File.Exists(Path.Combine(to, "d", "b.jpg")));
        }

        // Form1's お気に入りの削除 with p2 and the second p0 selected: p0 was dropped twice, so it is in
        // the favourites twice, and only one of them goes.
        [Fact]
        public void DeletingFavouritesRemovesOnlyTheSelectedEntries()
        {
            FilePathWithArchiveFunction[] items = new FilePathWithArchiveFunction[3];
            for (int i = 0; i < 3; i++)
            {
                items[i] = new FilePathWithArchiveFunction();
                // Plain names, enough to tell the items apart in the favourites list.
                items[i].Path = "p" + i;
            }
            using (Form1 form1 = new Form1())
            {
                form1.favorite = new FilePathWithArchiveFunctions();
                // The favourites ListView is a private field, so it is reached by reflection.
                ListView listView = (ListView)typeof(Form1).GetField("fileFolderListView21", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form1);
                // Mono's ListView gives its selected items only once it has a handle.
                Assert.NotEqual(IntPtr.Zero, listView.Handle);
                // Adds p0, p1, p2, p0; an item is selected once the count passes 2, so only the
                // third (p2) and the fourth (the second p0) are selected.
                foreach (int i in new[] { 0, 1, 2, 0 })
                {
                    form1.favorite.AppendFilePathWithArchiveFunction(items[i]);
                    ListViewItem item = listView.Items.Add(items[i].Path);
                    item.Tag = items[i];
                    item.Selected = listView.Items.Count > 2;
                }
                // The event is static and outlives this form, so the handler is attached only for
                // the click and removed in finally.
                EventHandler renewal = delegate { };
                Form1.RenewalFavorite += renewal;
                try
                {
                    typeof(Form1).GetMethod("お気に入りの削除ToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form1, new object[] { null, null });
                }
                finally { Form1.RenewalFavorite -= renewal; }
                // Left are p1 and the first p0, in that order and as the same objects.
                Assert.Equal(2, form1.favorite.Count);
                Assert.Same(items[1], form1.favorite[0]);
                Assert.Same(items[0], form1.favorite[1]);
            }
        }

        // MainForm saves the favourites with SoapFormatter and reads them back at start.
        [Fact]
        public void FavouritesRoundTripThroughSoapFormatter()
        {
            FilePathWithArchiveFunctions favorite = new FilePathWithArchiveFunctions();
            favorite.AppendFilePathWithArchiveFunction(FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir));
            FilePathWithArchiveFunction entry = new FilePathWithArchiveFunction();
            entry.LibraryPath = Path.Combine(dir, "x.zip");
            entry.Path = "a/b.jpg";
            entry.FileSize = 5;
            entry.TTFACCFileType = TTFACCFileType.ArchiveType;
            favorite.AppendFilePathWithArchiveFunction(entry);

            SoapFormatter soapFormatter = new SoapFormatter();
            MemoryStream stream = new MemoryStream();
            soapFormatter.Serialize(stream, favorite);
            // Rewinds the stream so Deserialize reads from the start of what Serialize wrote.
            stream.Position = 0;
            FilePathWithArchiveFunctions favorites = (FilePathWithArchiveFunctions)soapFormatter.Deserialize(stream);

            Assert.Equal(2, favorites.Count);
            Assert.Equal(dir, favorites[0].Path);
            // The folder type set when the path was read comes back with it.
            Assert.Equal(TTFACCFileType.FolderType, favorites[0].TTFACCFileType);
            Assert.Equal(entry.LibraryPath, favorites[1].LibraryPath);
            Assert.Equal("a/b.jpg", favorites[1].Path);
            Assert.Equal(5, favorites[1].FileSize);
        }
    }
}
