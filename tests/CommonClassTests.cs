/*
 * Exercises SOLTATOR.CommonClass helpers through their public calls: splitting a comma list into
 * trimmed items, case-blind extension checks over arrays, ArrayLists and split lists, fitting a
 * size into a box, and in-place reversal. The last test runs the shell file operation against a
 * temporary tree, which its finally block removes.
 */
using System;
using System.Collections;
using System.IO;
using SOLTATOR.CommonClass;
using SOLTATOR.Win32;
using Xunit;

namespace Tests
{
    public class CommonClassTests
    {
        [Fact]
        public void CharSplitStringsTrimsItemsAndFailsOnABlankOne()
        {
            CharSplitStrings strings = new CharSplitStrings();
            // The items are trimmed, so " .lzh" becomes ".lzh" and the list holds two.
            // CheckExtension then matches ".LZH" against it without regard to case.
            Assert.True(strings.SetCharSplitStringsString(" .zip , .lzh"));
            Assert.Equal(2, strings.Length);
            Assert.True(StaticFunctions.CheckExtension(".LZH", strings));
            // An empty item anywhere, between two commas or after a trailing one, makes the whole
            // string fail to set.
            Assert.False(new CharSplitStrings().SetCharSplitStringsString("a,,b"));
            Assert.False(new CharSplitStrings().SetCharSplitStringsString("a,b,"));
        }

        [Fact]
        public void AdjustWindowSizeKeepsTheAspectInsideTheTarget()
        {
            int width = 0, height = 0;
            // The size scales by the smaller of the two ratios: 400x200 into 100x100 uses 100/400
            // = 0.25, giving 100x50, and the tall case gives 50x100.
            StaticFunctions.adjustWindowSize(400, 200, 100, 100, ref width, ref height);
            Assert.Equal(new[] { 100, 50 }, new[] { width, height });
            StaticFunctions.adjustWindowSize(200, 400, 100, 100, ref width, ref height);
            Assert.Equal(new[] { 50, 100 }, new[] { width, height });
        }

        [Fact]
        public void CheckExtensionIgnoresCase()
        {
            Assert.True(StaticFunctions.CheckExtension(".JPG", new[] { ".png", ".jpg" }));
            Assert.True(StaticFunctions.CheckExtension(".Png", new ArrayList { ".png" }));
            Assert.False(StaticFunctions.CheckExtension(".gif", new[] { ".png", ".jpg" }));
        }

        [Fact]
        public void ReverseOrderArrayListKeepsTheMiddleOfAnOddCount()
        {
            ArrayList list = new ArrayList { 1, 2, 3, 4, 5 };
            // The reversal happens on the list itself, and with an odd count the middle item, 3,
            // ends where it began.
            StaticFunctions.ReverseOrderArrayList(list);
            Assert.Equal(new object[] { 5, 4, 3, 2, 1 }, list.ToArray());
        }

        // Japanese names reach the shell stand-in whole; a copy into its own folder gets the shell's
        // new name and leaves the original as it was.
        [Fact]
        public void SHFileOperationCopiesMovesAndDeletesFilesAndFolders()
        {
            // The Guid-named folder under the temp path keeps each run apart from any other.
            string root = Path.Combine(Path.GetTempPath(), "shfo" + Guid.NewGuid().ToString("N"));
            string from = Path.Combine(root, "from"), to = Path.Combine(root, "to");
            Directory.CreateDirectory(Path.Combine(from, "サブ"));
            Directory.CreateDirectory(to);
            File.WriteAllText(Path.Combine(from, "画像 a.txt"), "a");
            File.WriteAllText(Path.Combine(from, "サブ", "b.txt"), "b");
            try
            {
                string[] paths = { Path.Combine(from, "画像 a.txt"), Path.Combine(from, "サブ") };
                // IntPtr.Zero is passed as the window; the shell file operation shown asks before
                // deleting only when it has a window, so no step here opens a dialog.
                StaticFunctions.SHFileOperation(IntPtr.Zero, paths, to, SHFileOperationFlag.FO_COPY);
                Assert.Equal("b", File.ReadAllText(Path.Combine(to, "サブ", "b.txt")));
                Assert.True(File.Exists(paths[0]));

                // Here target equals source, so ".txt" is cut off, " - コピー" is added to the stem
                // "画像 a", and the extension is put back, giving 画像 a - コピー.txt.
                StaticFunctions.SHFileOperation(IntPtr.Zero, new[] { paths[0] }, from, SHFileOperationFlag.FO_COPY);
                Assert.Equal("a", File.ReadAllText(paths[0]));
                Assert.Equal("a", File.ReadAllText(Path.Combine(from, "画像 a - コピー.txt")));

                string moved = Path.Combine(root, "moved");
                Directory.CreateDirectory(moved);
                StaticFunctions.SHFileOperation(IntPtr.Zero, paths, moved, SHFileOperationFlag.FO_MOVE);
                Assert.Equal("a", File.ReadAllText(Path.Combine(moved, "画像 a.txt")));
                Assert.True(File.Exists(Path.Combine(moved, "サブ", "b.txt")));
                Assert.False(Directory.Exists(paths[1]));

                // The destination plays no part in a delete, so an empty string serves.
                StaticFunctions.SHFileOperation(IntPtr.Zero, new[] { Path.Combine(moved, "画像 a.txt"), Path.Combine(moved, "サブ") }, "", SHFileOperationFlag.FO_DELETE);
                Assert.Empty(Directory.GetFileSystemEntries(moved));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
