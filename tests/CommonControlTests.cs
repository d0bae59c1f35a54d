/*
 * Drives the file list, the tree and the favourites drop against a temporary folder holding plain
 * files, a sub folder and two small zip archives. Each test sets a path or root on a control and
 * reads back the item texts and the FilePathWithArchiveFunction kept in each Tag. xUnit makes a
 * new instance for every test, so the constructor rebuilds the tree and Dispose deletes it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using FilerStudio;
using SOLTATOR.CommonClass;
using SOLTATOR.CommonControl;
using SOLTATOR.FPWAF;
using Xunit;

namespace Tests
{
    public class CommonControlTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "ccTest" + Guid.NewGuid().ToString("N"));

        // dir: sub/ (with inner.zip, note.txt), a.txt, b.log, z.zip (in/x.txt, top.txt)
        public CommonControlTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "aaa");
            File.WriteAllText(Path.Combine(dir, "b.log"), "b");
            File.WriteAllText(Path.Combine(dir, "sub", "note.txt"), "n");
            MakeZip(Path.Combine(dir, "z.zip"));
            MakeZip(Path.Combine(dir, "sub", "inner.zip"));
        }

        static void MakeZip(string path)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // No separate "in/" entry is written, so the folder "in" that the list and tree
                // show later comes from this entry's path alone.
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("in/x.txt").Open())) w.Write("x");
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("top.txt").Open())) w.Write("top");
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        FileFolderListView3 MakeList()
        {
            FileFolderListView3 list = new FileFolderListView3();
            list.View = View.Details;
            list.VisibleFolder = true;
            // With an empty extension filter, the listing test expects a.txt, b.log and z.zip all
            // to appear.
            list.DisplayExtensionsString = "";
            return list;
        }

        static string[] Texts(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
        }

        static ListViewItem Item(ListView list, string text)
        {
            // A folder's text may end in '/', so it is trimmed before matching a bare name.
            return list.Items.Cast<ListViewItem>().First(i => i.Text.TrimEnd('/') == text);
        }

        [Fact]
        public void ListShowsFolderArchiveAndFolderInsideArchiveWithTags()
        {
            FileFolderListView3 list = MakeList();
            list.FilePathWithArchiveFunctionValue = FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir);
            Assert.Equal(new[] { "a.txt", "b.log", "sub", "z.zip" }, Texts(list));
            // z.zip appears as an item whose Tag holds the archive's full path, so the archive can
            // be opened like a folder below.
            FilePathWithArchiveFunction zip = (FilePathWithArchiveFunction)Item(list, "z.zip").Tag;
            Assert.Equal(Path.Combine(dir, "z.zip"), zip.Path);
            Assert.Equal(TTFACCFileType.FolderType, ((FilePathWithArchiveFunction)Item(list, "sub").Tag).TTFACCFileType);
            Assert.Equal("aaa".Length, ((FilePathWithArchiveFunction)Item(list, "a.txt").Tag).FileSize);

            // Assigning the archive's own value lists its top level: top.txt plus the folder "in",
            // two items in all, each with the archive as LibraryPath.
            list.FilePathWithArchiveFunctionValue = zip;
            Assert.Equal(2, list.Items.Count);
            FilePathWithArchiveFunction top = (FilePathWithArchiveFunction)Item(list, "top.txt").Tag;
            Assert.Equal(zip.Path, top.LibraryPath);
            FilePathWithArchiveFunction inFolder = (FilePathWithArchiveFunction)Item(list, "in").Tag;
            Assert.Equal(TTFACCFileType.FolderType, inFolder.TTFACCFileType);

            list.FilePathWithArchiveFunctionValue = inFolder;
            FilePathWithArchiveFunction x = (FilePathWithArchiveFunction)Assert.Single(list.Items.Cast<ListViewItem>()).Tag;
            // Inside the archive, Path is the entry name "in/x.txt" rather than a disk path, and
            // the disk file stays in LibraryPath.
            Assert.Equal("in/x.txt", x.Path);
            Assert.Equal(zip.Path, x.LibraryPath);
        }

        [Fact]
        public void EachItemRaisesInsertThenUpdateAndTheReloadEndsWithUpDatedListView()
        {
            FileFolderListView3 list = MakeList();
            List<string> calls = new List<string>();
            // This handler adds a sub-item, so the update that follows sees two: the text sub-item
            // plus this one.
            list.afterInsert += (s, e) => { calls.Add("insert " + ((ListViewItem)s).Text); ((ListViewItem)s).SubItems.Add(""); };
            list.afterItemUpdate += (s, e) => calls.Add("update " + ((ListViewItem)s).Text + " " + ((ListViewItem)s).SubItems.Count);
            list.UpDatedListView += (s, e) => calls.Add("updated " + (s == list) + " " + list.Items.Count);
            list.FilePathWithArchiveFunctionValue = FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir);

            // Each of the four items gives an insert and then an update, 4 x 2 = 8 calls, and one
            // closing UpDatedListView makes 9.
            Assert.Equal(9, calls.Count);
            for (int i = 0; i < 4; i++)
            {
                string name = list.Items[i].Text;
                Assert.Equal("insert " + name, calls[2 * i]);
                Assert.Equal("update " + name + " 2", calls[2 * i + 1]);
            }
            // The sender is the list itself, and all four items are in place when it fires.
            Assert.Equal("updated True 4", calls[8]);
            Assert.Equal("名前", list.Columns[0].Text);
        }

        [Fact]
        public void VisibleFolderAndDisplayExtensionsStringFilterTheList()
        {
            FileFolderListView3 list = MakeList();
            list.VisibleFolder = false;
            list.DisplayExtensionsString = "txt,zip";
            list.FilePathWithArchiveFunctionValue = FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir);
            // Hiding folders drops sub, and the txt,zip filter drops b.log, leaving a.txt and
            // z.zip.
            Assert.Equal(new[] { "a.txt", "z.zip" }, Texts(list));

            list.VisibleFolder = true;
            list.DisplayExtensionsString = "";
            // Lists the same folder again under the restored settings, which brings back sub and
            // b.log.
            list.SetListView();
            Assert.Equal(new[] { "a.txt", "b.log", "sub", "z.zip" }, Texts(list));
        }

        class EditableList : FileFolderListView3
        {
            /// <summary>
            /// Calls ListView's protected OnAfterLabelEdit directly, so a rename runs without an
            /// edit box or user input; the returned args show whether the edit was cancelled.
            /// </summary>
            public LabelEditEventArgs Edit(int index, string label)
            {
                LabelEditEventArgs e = new LabelEditEventArgs(index, label);
                OnAfterLabelEdit(e);
                return e;
            }
        }

        [Fact]
        public void LabelEditRenamesOnDiskAndAnUnusableNameKeepsTheOld()
        {
            EditableList list = new EditableList();
            list.View = View.Details;
            list.LabelEdit = true;
            list.FilePathWithArchiveFunctionValue = FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir);
            int a = Item(list, "a.txt").Index;
            int sub = Item(list, "sub").Index;

            // An accepted rename moves the file on disk and updates the item's Tag to the new
            // path, and the item keeps its index.
            Assert.False(list.Edit(a, "c.txt").CancelEdit);
            Assert.True(File.Exists(Path.Combine(dir, "c.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "a.txt")));
            Assert.Equal(Path.Combine(dir, "c.txt"), ((FilePathWithArchiveFunction)list.Items[a].Tag).Path);

            Assert.False(list.Edit(sub, "sub2").CancelEdit);
            Assert.True(File.Exists(Path.Combine(dir, "sub2", "note.txt")));

            // An existing name, a name with a separator and an empty name are each refused with
            // CancelEdit, and neither b.log nor c.txt is touched.
            Assert.True(list.Edit(a, "b.log").CancelEdit);
            Assert.True(list.Edit(a, "d/e.txt").CancelEdit);
            Assert.True(list.Edit(a, "").CancelEdit);
            Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "b.log")));
            Assert.True(File.Exists(Path.Combine(dir, "c.txt")));
        }

        // Dragging from the list hands its selected entries over as one FilePathWithArchiveFunctions,
        // allowing Copy and Move; Form1's お気に入り drop, given them (Form1 cannot load beside the test
        // runner, which lacks PlainFolder3.ico), appends them. Under Mono a drag started with no button
        // held asks QueryContinueDrag as the pointer moves, and its Drop drops there.
        [Fact]
        public void DragHandsTheSelectedEntriesToTheFavouritesDrop()
        {
            using (Form form = new Form())
            using (Form1 form1 = new Form1())
            {
                FileFolderListView3 list = MakeList();
                list.FilePathWithArchiveFunctionValue = FilePathControl.GetFilePathWithArchiveFunctionFromPath(dir);
                Item(list, "sub").Selected = true;
                Item(list, "a.txt").Selected = true;
                list.AllowDrop = true;
                form.Controls.Add(list);
                form.Show();
                DragEventArgs dropped = null;
                // Accepting whatever the source allows lets the drop happen and records those
                // effects in the captured args.
                list.DragEnter += (s, e) => e.Effect = e.AllowedEffect;
                list.DragDrop += (s, e) => dropped = e;
                list.QueryContinueDrag += (s, e) => e.Action = DragAction.Drop;
                // These two queued cursor moves run only once the drag's own message loop starts
                // pumping, giving it pointer motion over the list.
                list.BeginInvoke(new MethodInvoker(() => Cursor.Position = list.PointToScreen(new System.Drawing.Point(20, 20))));
                list.BeginInvoke(new MethodInvoker(() => Cursor.Position = list.PointToScreen(new System.Drawing.Point(30, 30))));
                // OnItemDrag is protected on ListView, so reflection raises it as if item 0 were
                // dragged with the left button while sub and a.txt are selected.
                typeof(ListView).GetMethod("OnItemDrag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { new ItemDragEventArgs(MouseButtons.Left, list.Items[0]) });
                Application.DoEvents();
                Assert.Equal(DragDropEffects.Copy | DragDropEffects.Move, dropped.AllowedEffect);

                form1.favorite = new FilePathWithArchiveFunctions();
                // RenewalFavorite is a static event of Form1; the form's private
                // RenewalFavoriteFunc is hooked just for this drop and unhooked right after, so no
                // handler outlives the test.
                EventHandler renewal = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form1, "RenewalFavoriteFunc");
                Form1.RenewalFavorite += renewal;
                // The private drop handler is called directly, with no sender and with the args
                // captured from the list's drop.
                typeof(Form1).GetMethod("fileFolderListView21_DragDrop_1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form1, new object[] { null, dropped });
                Form1.RenewalFavorite -= renewal;
                // Both selected entries are appended to the empty favourites.
                Assert.Equal(new[] { "a.txt", "sub" }, form1.favorite.Cast<FilePathWithArchiveFunction>().Select(f => f.FileName).OrderBy(t => t).ToArray());
            }
        }

        [Fact]
        public void TreeShowsTheRootAndExpandsFoldersAndArchivesWithSelectExtensionsString()
        {
            // A new tree fills its root nodes as it is constructed, and each of them has a single
            // "dummy" child.
            FileFolderTreeView tree = new FileFolderTreeView();
            // The drives, デスクトップ when the host has one, and マイ ネットワーク last.
            Assert.Equal("マイ ネットワーク", tree.Nodes[tree.Nodes.Count - 1].Text);
            Assert.Equal(DriveInfo.GetDrives()[0].Name, ((FilePathWithArchiveFunction)tree.Nodes[0].Tag).Path);
            foreach (TreeNode n in tree.Nodes)
            {
                Assert.IsType<FilePathWithArchiveFunction>(n.Tag);
                Assert.Equal("dummy", Assert.Single(n.Nodes.Cast<TreeNode>()).Text);
            }

            // Each item is a regular expression, hence the escaped dots; besides folders, only
            // files matching one of the patterns are shown.
            tree.SelectExtensionsString = ".*\\.zip,.*\\.lzh";
            tree.VisbleFile = true;
            tree.RootPath = dir;
            Assert.Equal(new[] { "sub", "z.zip" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t).ToArray());
            TreeNode subNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "sub");
            // Expanding loads the contents of sub: inner.zip matches a pattern and note.txt does
            // not.
            subNode.Expand();
            Assert.Equal("inner.zip", Assert.Single(subNode.Nodes.Cast<TreeNode>()).Text);
            TreeNode zipNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "z.zip");
            // The archive expands into its folder "in", and top.txt, which matches neither
            // pattern, is left out.
            zipNode.Expand();
            TreeNode inNode = Assert.Single(zipNode.Nodes.Cast<TreeNode>());
            Assert.Equal(Path.Combine(dir, "z.zip"), ((FilePathWithArchiveFunction)inNode.Tag).LibraryPath);

            tree.VisbleFile = false;
            // With files hidden, setting RootPath again relists the root with folders only.
            tree.RootPath = dir;
            Assert.Equal("sub", Assert.Single(tree.Nodes.Cast<TreeNode>()).Text);
        }
    }
}
