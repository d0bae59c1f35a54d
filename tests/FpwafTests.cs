using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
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

            Assert.Equal(2, list.Count);
            FilePathWithArchiveFunction sub = Find(list, "sub");
            Assert.Equal(TTFACCFileType.FolderType, sub.TTFACCFileType);
            Assert.Equal(Path.Combine(dir, "sub"), sub.Path);
            Assert.Null(sub.LibraryPath);
            FilePathWithArchiveFunction a = Find(list, "a.jpg");
            Assert.Equal(TTFACCFileType.ArchiveType, a.TTFACCFileType);
            Assert.Equal(7, a.FileSize);
            Assert.Equal(dir, Path.GetDirectoryName(a.Path));
            // Going into the sub folder lists its file.
            Assert.Equal(3, FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(sub, null)[0].FileSize);
        }

        // Form1's お気に入りの削除 removes from the favourites inside its own foreach over them.
        [Fact]
        public void RemovingInsideForeachRemovesTheSelectedEntry()
        {
            FilePathWithArchiveFunctions favorite = new FilePathWithArchiveFunctions();
            FilePathWithArchiveFunction[] items = new FilePathWithArchiveFunction[3];
            for (int i = 0; i < 3; i++)
            {
                items[i] = new FilePathWithArchiveFunction();
                items[i].Path = "p" + i;
                favorite.AppendFilePathWithArchiveFunction(items[i]);
            }
            foreach (FilePathWithArchiveFunction nfpwaf in new[] { items[0], items[2] })
            {
                foreach (FilePathWithArchiveFunction fpwaf in favorite)
                {
                    if (nfpwaf == fpwaf)
                        favorite.Remove(nfpwaf);
                }
            }
            Assert.Equal(1, favorite.Count);
            Assert.Same(items[1], favorite[0]);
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

            SoapFormatter binaryFormatter = new SoapFormatter();
            MemoryStream stream = new MemoryStream();
            binaryFormatter.Serialize(stream, favorite);
            stream.Position = 0;
            FilePathWithArchiveFunctions favorites = (FilePathWithArchiveFunctions)binaryFormatter.Deserialize(stream);

            Assert.Equal(2, favorites.Count);
            Assert.Equal(dir, favorites[0].Path);
            Assert.Equal(TTFACCFileType.FolderType, favorites[0].TTFACCFileType);
            Assert.Equal(entry.LibraryPath, favorites[1].LibraryPath);
            Assert.Equal("a/b.jpg", favorites[1].Path);
            Assert.Equal(5, favorites[1].FileSize);
        }
    }
}
