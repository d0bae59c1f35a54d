using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FilerStudio;
using SOLTATOR.CommonClass;
using SOLTATOR.FPWAF;
using Xunit;

namespace Tests
{
    public class FilerStudioTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "filerstudio" + Guid.NewGuid().ToString("N"));

        public FilerStudioTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T) return (T)c;
                T found = Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        static Form OpenForm<T>()
        {
            foreach (Form f in Application.OpenForms) if (f is T) return f;
            return null;
        }

        // フォルダ計算: Form1 runs CalcFolderSize on its own thread and reads the sizes back per path.
        [Fact]
        public void FolderSizeCalcSumsSubFoldersOnAThread()
        {
            string sub = Path.Combine(dir, "sub");
            Directory.CreateDirectory(Path.Combine(sub, "deeper"));
            File.WriteAllBytes(Path.Combine(dir, "a"), new byte[10]);
            File.WriteAllBytes(Path.Combine(sub, "b"), new byte[20]);
            File.WriteAllBytes(Path.Combine(sub, "deeper", "c"), new byte[5]);

            FolderSizeCalc calc = new FolderSizeCalc();
            ManualResetEvent end = new ManualResetEvent(false);
            int starts = 0;
            calc.CalculateStart += delegate { starts++; };
            calc.CalculateEnd += delegate { end.Set(); };
            Assert.Null(calc.GetItemFromPath(dir));
            calc.FolderPaths = new System.Collections.ArrayList { dir };
            new Thread(new ThreadStart(calc.CalcFolderSize)).Start();
            Assert.True(end.WaitOne(10000));

            Assert.Equal(1, starts);
            Assert.Equal(35, calc.GetItemFromPath(dir).fileSize);
            Assert.Equal(3, calc.GetItemFromPath(dir).fileNum);
            // The list shows sub-folders of the calculated folder too, with % of their parent.
            Assert.Equal(25, calc.GetItemFromPath(sub).fileSize);
            Assert.Equal(2, calc.GetItemFromPath(sub).fileNum);
        }

        // The up button and Backspace: folders with '/' go up to "/" then to the root; inside an
        // archive up goes one '/' level, then out to the archive, then to its folder; the tab takes
        // the name of the folder ("d"), then of the archive.
        [Fact]
        public void UpFolderFromFoldersAndInsideAnArchive()
        {
            using (Form1 form1 = new Form1())
            {
                string sub = Path.Combine(dir, "sub");
                Directory.CreateDirectory(sub);
                FilePathWithArchiveFunction up = form1.GetUpFolderFilePathWithArchiveFunction(FilePathControl.GetFilePathWithArchiveFunctionFromPath(sub));
                Assert.Equal(dir, up.Path);
                Assert.Equal(TTFACCFileType.FolderType, up.TTFACCFileType);

                up = form1.GetUpFolderFilePathWithArchiveFunction(FilePathControl.GetFilePathWithArchiveFunctionFromPath("/tmp"));
                Assert.Equal("/", up.Path);
                up = form1.GetUpFolderFilePathWithArchiveFunction(up);
                Assert.Equal("", up.Path);
                Assert.Equal(TTFACCFileType.RootFolderType, up.TTFACCFileType);
                Assert.Null(form1.GetUpFolderFilePathWithArchiveFunction(up));

                string zip = Path.Combine(dir, "a.zip");
                FilePathWithArchiveFunction inside = new FilePathWithArchiveFunction();
                inside.Path = "d/e/";
                inside.LibraryPath = zip;
                inside.TTFACCFileType = TTFACCFileType.FolderType;
                up = form1.GetUpFolderFilePathWithArchiveFunction(inside);
                Assert.Equal("d/", up.Path);
                Assert.Equal("d", up.FileName);
                Assert.Equal(zip, up.LibraryPath);
                up = form1.GetUpFolderFilePathWithArchiveFunction(up);
                Assert.Equal(zip, up.Path);
                Assert.Null(up.LibraryPath);
                Assert.Equal(TTFACCFileType.ArchiveType, up.TTFACCFileType);
                Assert.Equal("a.zip", up.FileName);
                up = form1.GetUpFolderFilePathWithArchiveFunction(up);
                Assert.Equal(dir, up.Path);
                Assert.Equal(TTFACCFileType.FolderType, up.TTFACCFileType);
            }
        }

        // 切り取り then 貼り付け moves the file: the paste reads the drop effect the cut left on
        // the clipboard (under Mono the stream came back at its end and every paste copied).
        [Fact]
        public void PasteAfterCutMovesTheFile()
        {
            string from = Path.Combine(dir, "from"), to = Path.Combine(dir, "to");
            Directory.CreateDirectory(from);
            Directory.CreateDirectory(to);
            File.WriteAllText(Path.Combine(from, "a.txt"), "a");
            using (Form1 form1 = new Form1())
            {
                Form1.TagTabPage ttp = new Form1.TagTabPage();
                ttp.Fflv3 = new SOLTATOR.CommonControl.FileFolderListView3();
                ttp.Fflv3.FilePathWithArchiveFunctionValue = FilePathControl.GetFilePathWithArchiveFunctionFromPath(to);
                TabPage page = new TabPage();
                page.Tag = ttp;
                form1.TabControl.TabPages.Add(page);
                StaticFunctions.FileCopyCut(2, new string[] { Path.Combine(from, "a.txt") });
                // The shell reads the drop effect as a four-byte value.
                Assert.Equal(new byte[] { 2, 0, 0, 0 }, ((MemoryStream)Clipboard.GetDataObject().GetData("Preferred DropEffect")).ToArray());
                typeof(Form1).GetMethod("toolStripMenuItem8_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form1, new object[] { null, null });
            }
            Assert.True(File.Exists(Path.Combine(to, "a.txt")));
            Assert.False(File.Exists(Path.Combine(from, "a.txt")));
        }

        // 検索と置換: the dialog's buttons drive the editor's replace on the file opened in a tab
        // (as "タブ式テキストエディターに送る" opens it); "大文字と小文字を区別する" feeds IgnoreCase,
        // its opposite; すべて置換 after 検索 has selected the first match still replaces that one and
        // one right after a replaced one; 置換 with 正規表現 off takes the word as plain text.
        [Fact]
        public void ReplaceAllThroughTheSearchDialogHonoursMatchCase()
        {
            string file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "abc ABC Abc abcabc");
            using (FormTreeViewTextEditor editor = new FormTreeViewTextEditor())
            using (FormReferenceWord formReferenceWord = new FormReferenceWord())
            {
                editor.FormTreeViewTextEditorSettingValue = new FormTreeViewTextEditor.FormTreeViewTextEditorSetting();
                editor.AddTabPage(FilePathControl.GetFilePathWithArchiveFunctionFromPath(file));
                RichTextBox richTextBox = Find<RichTextBox>(editor);
                Assert.Equal("abc ABC Abc abcabc", richTextBox.Text);
                Assert.True(editor.ReferenceSelectWord(richTextBox, "ABC", false, true, false));
                Assert.Equal(0, richTextBox.SelectionStart);

                formReferenceWord.ReferencePushed += new EventHandler(editor.Reference);
                formReferenceWord.SubstitutionPushed += new EventHandler(editor.Substitution);
                formReferenceWord.AllSubstitutionPushed += new EventHandler(editor.AllSubstitution);
                formReferenceWord.Show();
                formReferenceWord.Controls["textBoxReferenceWord"].Text = "abc";
                formReferenceWord.Controls["textBoxSubstitution"].Text = "x";
                ((CheckBox)formReferenceWord.Controls["checkBoxMatchCase"]).Checked = true;
                ((Button)formReferenceWord.Controls["buttonReference"]).PerformClick();
                Assert.Equal(3, richTextBox.SelectionLength);
                ((Button)formReferenceWord.Controls["buttonAllSubstitution"]).PerformClick();
                Assert.Equal("x ABC Abc xx", richTextBox.Text);

                ((CheckBox)formReferenceWord.Controls["checkBoxMatchCase"]).Checked = false;
                ((Button)formReferenceWord.Controls["buttonAllSubstitution"]).PerformClick();
                Assert.Equal("x x x xx", richTextBox.Text);

                richTextBox.Text = "ab a.";
                richTextBox.Select(0, 2);
                formReferenceWord.Controls["textBoxReferenceWord"].Text = "a.";
                ((Button)formReferenceWord.Controls["buttonSubstitution"]).PerformClick();
                ((Button)formReferenceWord.Controls["buttonSubstitution"]).PerformClick();
                Assert.Equal("ab x", richTextBox.Text);
            }
        }

        // The editor's 設定 menu: OK applies the edited copy, Cancel leaves the setting alone.
        [Fact]
        public void EditorSettingsOkAppliesAndCancelDoesNot()
        {
            using (FormTreeViewTextEditor editor = new FormTreeViewTextEditor())
            {
                editor.FormTreeViewTextEditorSettingValue = new FormTreeViewTextEditor.FormTreeViewTextEditorSetting();
                ToolStripMenuItem settingMenu = null;
                foreach (ToolStripItem item in Find<MenuStrip>(editor).Items) if (item.Text == "設定") settingMenu = (ToolStripMenuItem)item;
                System.Drawing.Color foreColor = editor.FormTreeViewTextEditorSettingValue.ForeColor;

                settingMenu.PerformClick();
                FormCommonSetting dialog = (FormCommonSetting)OpenForm<FormCommonSetting>();
                ((FormTreeViewTextEditor.FormTreeViewTextEditorSetting)dialog.SelectedObject).ForeColor = System.Drawing.Color.Red;
                ((Button)dialog.Controls["buttonCancel"]).PerformClick();
                Assert.Null(OpenForm<FormCommonSetting>());
                Assert.Equal(foreColor, editor.FormTreeViewTextEditorSettingValue.ForeColor);

                settingMenu.PerformClick();
                dialog = (FormCommonSetting)OpenForm<FormCommonSetting>();
                ((FormTreeViewTextEditor.FormTreeViewTextEditorSetting)dialog.SelectedObject).ForeColor = System.Drawing.Color.Red;
                ((Button)dialog.Controls["buttonOK"]).PerformClick();
                Assert.Null(OpenForm<FormCommonSetting>());
                Assert.Equal(System.Drawing.Color.Red, editor.FormTreeViewTextEditorSettingValue.ForeColor);
            }
        }

        // 設定: a key that is no shortcut (a plain letter) is refused with a message and the valid key
        // stays (under Mono it was taken, and typing the letter then switched tabs).
        [Fact]
        public void ShortcutSettingRefusesALetterAndKeepsTheValidKey()
        {
            FilerStudioSetting setting = new FilerStudioSetting();
            setting.TabTextEditorShortcut = Keys.Control | Keys.E;
            int messages = 0;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate { foreach (Form f in Application.OpenForms) if (f.Modal) { messages++; f.Close(); return; } };
                timer.Start();
                setting.TabTextEditorShortcut = Keys.A;
            }
            Assert.Equal(1, messages);
            Assert.Equal(Keys.Control | Keys.E, setting.TabTextEditorShortcut);
        }

        // Settings come back at the next start: the saved pane sizes are not auto-scaled again when
        // the editor loads (Mono's font is not the designer's 5x12, so they grew at each start).
        [Fact]
        public void EditorKeepsTheSavedPaneSizesWhenItLoads()
        {
            using (FormTreeViewTextEditor editor = new FormTreeViewTextEditor())
            {
                FormTreeViewTextEditor.FormTreeViewTextEditorSetting setting = new FormTreeViewTextEditor.FormTreeViewTextEditorSetting();
                setting.LeftWidth = 200;
                setting.TreeViewHeight = 150;
                editor.SusieCenterControl = new SOLTATOR.SusieControl.SusieCenterControl();
                editor.FormTreeViewTextEditorSettingValue = setting;
                editor.Show();
                Assert.Equal(200, editor.FormTreeViewTextEditorSettingValue.LeftWidth);
                Assert.Equal(150, editor.FormTreeViewTextEditorSettingValue.TreeViewHeight);
            }
        }

        // サムネイル: every filer window listens to the one shared ImageControl; a batch one window
        // asked for fills that window's cell, and another window showing a picture keeps its own.
        [Fact]
        public void ThumbnailBatchFillsOnlyTheWindowThatAskedForIt()
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(8, 8)) bitmap.Save(Path.Combine(dir, "a.png"));
            ImageControl imageControl = new ImageControl();
            imageControl.ImageControlSettingValue = new ImageControl.ImageControlSetting();
            imageControl.SusieCenterControl = new SOLTATOR.SusieControl.SusieCenterControl();
            Form1[] forms = { new Form1(), new Form1() };
            Form1.PictureBoxTextBox[] cells = new Form1.PictureBoxTextBox[2];
            Form1.TagTabPage[] tabs = new Form1.TagTabPage[2];
            for (int i = 0; i < 2; i++)
            {
                forms[i].ImageControl = imageControl;
                tabs[i] = new Form1.TagTabPage();
                tabs[i].Fflv3 = new SOLTATOR.CommonControl.FileFolderListView3();
                tabs[i].VScrollBar1 = new VScrollBar();
                tabs[i].FilePathWithArchiveFunctions.AppendFilePathWithArchiveFunction(FilePathControl.GetFilePathWithArchiveFunctionFromPath(Path.Combine(dir, "a.png")));
                cells[i] = new Form1.PictureBoxTextBox();
                cells[i].PictureBox = new PictureBox();
                cells[i].TextBox = new TextBox();
                tabs[i].PictureBoxTextBoxs.Add(cells[i]);
                TabPage page = new TabPage();
                page.Tag = tabs[i];
                forms[i].TabControl.TabPages.Add(page);
                Assert.NotEqual(IntPtr.Zero, forms[i].Handle);
                // As Form1_Load does.
                imageControl.EndThread += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), forms[i], "EndThread");
            }
            ManualResetEvent end = new ManualResetEvent(false);
            imageControl.EndThread += delegate { end.Set(); };
            typeof(Form1).GetMethod("PictureBoxsSet", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(forms[0], new object[] { 0, tabs[0] });
            for (int t = 0; t < 1000 && !end.WaitOne(10); t++) Application.DoEvents();
            Assert.NotNull(cells[0].Image);
            Assert.Null(cells[1].Image);
            foreach (Form1 form in forms) form.Dispose();
        }
    }
}
