/*
 * Hosts three child forms as tab pages in one window: a filer, a tree-view text editor and a
 * settings form. They share static objects: the Susie control, the image control, the favorites
 * list, the graphic filter plug-in types and the application setting. On Load, SettingLoad
 * prepares the Susie folder and scans the filter DLLs. It then reads five SOAP files from the save
 * folder, using a default for any that fail, and builds the tabs in the fixed order filer, editor,
 * settings. Most methods find a child by that tab index and cast the page Tag. Selecting a tab
 * decides which child has its shortcuts enabled, and closing saves all settings before the editor
 * can veto the close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Collections;
using System.IO;
using System.Reflection;

namespace FilerStudio
{
    /// <summary>
    /// MainForm の概要
    /// </summary>
    /// <remarks>
    /// 論理名 :  MainForm<br></br>
    /// 文字コード :  UTF-8<br></br>
    /// </remarks>
    public class MainForm : Form
    {
        /// <summary>
        /// saveFavoriteの項目名
        /// </summary>
        public const string saveFavorite = "saveFavorite.xml";
        /// <summary>
        /// saveFormの項目名
        /// </summary>
        public const string saveFormPath = "mainForm.xml";
        /// <summary>
        /// saveimageControlの項目名
        /// </summary>
        public const string saveimageControlPath = "imageControl.xml";
        /// <summary>
        /// saveCompressの項目名
        /// </summary>
        public const string saveCompressSetting = "compressSetting.xml";
        /// <summary>
        /// saveFormTextEditorの項目名
        /// </summary>
        public const string SaveFormTextEditor = "FormTextEditor.xml";
        /// <summary>
        /// FilerStudioの項目名
        /// </summary>
        public const string SaveFilerStudio = "FilerStudio.xml";
        /// <summary>
        /// Holds the three pages; each page's Tag carries its child form so later code can get the
        /// form back from the page.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        /// <summary>
        /// The menu is built with Visible false; SetShortcut gives its three items their shortcut
        /// keys from _filerStudioSetting, and each item selects a tab by index.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem ファイラーToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ファイラーToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem タブテキストエディターToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 設定ToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainForm()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ファイラーToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ファイラーToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.タブテキストエディターToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(651, 503);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイラーToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(651, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // ファイラーToolStripMenuItem
            // 
            this.ファイラーToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイラーToolStripMenuItem1,
            this.タブテキストエディターToolStripMenuItem,
            this.設定ToolStripMenuItem});
            this.ファイラーToolStripMenuItem.Name = "ファイラーToolStripMenuItem";
            this.ファイラーToolStripMenuItem.Size = new System.Drawing.Size(75, 20);
            this.ファイラーToolStripMenuItem.Text = "ショートカット";
            // 
            // ファイラーToolStripMenuItem1
            // 
            this.ファイラーToolStripMenuItem1.Name = "ファイラーToolStripMenuItem1";
            this.ファイラーToolStripMenuItem1.Size = new System.Drawing.Size(167, 22);
            this.ファイラーToolStripMenuItem1.Text = "ファイラー";
            this.ファイラーToolStripMenuItem1.Click += new System.EventHandler(this.ファイラーToolStripMenuItem1_Click);
            // 
            // タブテキストエディターToolStripMenuItem
            // 
            this.タブテキストエディターToolStripMenuItem.Name = "タブテキストエディターToolStripMenuItem";
            this.タブテキストエディターToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.タブテキストエディターToolStripMenuItem.Text = "タブテキストエディター";
            this.タブテキストエディターToolStripMenuItem.Click += new System.EventHandler(this.タブテキストエディターToolStripMenuItem_Click);
            // 
            // 設定ToolStripMenuItem
            // 
            this.設定ToolStripMenuItem.Name = "設定ToolStripMenuItem";
            this.設定ToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.設定ToolStripMenuItem.Text = "設定";
            this.設定ToolStripMenuItem.Click += new System.EventHandler(this.設定ToolStripMenuItem_Click_1);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(651, 503);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "FilerStudio";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MouseEnter += new System.EventHandler(this.MainForm_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.MainForm_MouseLeave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// One instance is shared by the filer, the editor and every image viewer; SettingLoad
        /// calls Init on it before any of them are created.
        /// </summary>
        public static SOLTATOR.SusieControl.SusieCenterControl SusieCenterControl = new SOLTATOR.SusieControl.SusieCenterControl();

        /// <summary>
        /// Shared with the filer and image viewers; its setting is replaced in SettingLoad and
        /// again when SettingOkPushed accepts an edited copy.
        /// </summary>
        public static ImageControl ImageControl = new ImageControl();

        /// <summary>
        /// Starts empty and is replaced by the deserialized list in SettingLoad; Save writes the
        /// filer's favorite reference, not this field.
        /// </summary>
        public static SOLTATOR.FPWAF.FilePathWithArchiveFunctions favorites = new SOLTATOR.FPWAF.FilePathWithArchiveFunctions();

        /// <summary>
        /// Null until LoadGraphicFilter runs, and stays null when the GraphicFilter folder is
        /// absent; the same reference, possibly null, is handed to the filer and to image viewers.
        /// </summary>
        public static ArrayList PluginGraphicFilterTypes;

        /// <summary>
        /// Holds the window size and the three menu shortcut keys; loaded in SettingLoad, kept
        /// current by MainForm_Resize and written by Save.
        /// </summary>
        public static FilerStudioSetting _filerStudioSetting = new FilerStudioSetting();

        void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// テキストエディタ追加
        /// </summary>
        public FormTreeViewTextEditor AddTextEditor()
        {
            // ２番目のタブ
            TabPage tabTextEditor = new TabPage();
            // Must be the second tab added, because SendToTabTextEditor, Save, FormClosing and the
            // View methods read the editor from TabPages[1].
            FormTreeViewTextEditor formTextEditor = new FormTreeViewTextEditor();
            tabTextEditor.Text = "タブ式テキストエディター";
            formTextEditor.SusieCenterControl = SusieCenterControl;
            // A Form must have TopLevel false before it can be added to another control's
            // Controls, otherwise WinForms throws.
            formTextEditor.TopLevel = false;
            tabTextEditor.Controls.Add(formTextEditor);
            formTextEditor.Dock = DockStyle.Fill;
            formTextEditor.FormBorderStyle = FormBorderStyle.None;
            // Starts with shortcuts off; ViewTabTextEditor turns them on only when this tab
            // becomes active.
            formTextEditor.ShortCutEnabled(false);
            tabTextEditor.Tag = formTextEditor;
            tabControl1.TabPages.Add(tabTextEditor);

            // The handler decides whether a double-clicked file opens in an image viewer and
            // reports that back through the CancelEventArgs.
            formTextEditor.formTreeViewTextEditorDoubleClick += new FormTreeViewTextEditor.FormTreeViewTextEditorDoubleClick
                (formTreeViewTextEditorDoubleClick);
            return formTextEditor;
        }

        /// <summary>
        /// ファイラー追加
        /// </summary>
        public Form1 AddFiler()
        {

            // １番目のタブ
            TabPage tabFiler = new TabPage();
            // Must be the first tab added, since Save, FormClosing and the View methods read the
            // filer from TabPages[0].
            Form1 formFilet = new Form1();

            tabFiler.Text = "ファイラー";
            formFilet.TopLevel = false;
            formFilet.SusieCenterControl = SusieCenterControl;
            formFilet.ImageControl = ImageControl;
            // Each filer gets its own empty filter table, while the plug-in type list (possibly
            // null) is shared.
            formFilet.GraphicFilters = new Hashtable();
            formFilet.pluginGraphicFilterTypes = PluginGraphicFilterTypes;
            formFilet.favorite = favorites;

            FilerStudioMenuItem filerStudioMenuItem = new FilerStudioMenuItem();
            // SendToTabTextEditor casts the event sender to a FilePathWithArchiveFunctions list,
            // so the filer must raise this event with that list as the sender.
            filerStudioMenuItem.EventFilerStudioMenuItem += new EventHandler(SendToTabTextEditor);
            filerStudioMenuItem.Name = "タブ式テキストエディターに送る";
            formFilet.FilerStudioMenuItems.Add(filerStudioMenuItem);

            tabFiler.Controls.Add(formFilet);
            formFilet.Dock = DockStyle.Fill;
            formFilet.FormBorderStyle = FormBorderStyle.None;
            tabFiler.Tag = formFilet;
            tabControl1.TabPages.Add(tabFiler);
            return formFilet;
        }

        public void SendToTabTextEditor(object o, EventArgs e)
        {
            // The sender carries the paths; each one becomes a tab in the editor on page 1.
            SOLTATOR.FPWAF.FilePathWithArchiveFunctions fpwaflist = o as SOLTATOR.FPWAF.FilePathWithArchiveFunctions;
            FormTreeViewTextEditor form = tabControl1.TabPages[1].Tag as FormTreeViewTextEditor;
            foreach (SOLTATOR.FPWAF.FilePathWithArchiveFunction fpwaf in fpwaflist)
            {
                form.AddTabPage(fpwaf);
            }

            //タブをテキストエディターに切り替える
            tabControl1.SelectedTab = tabControl1.TabPages[1];
        }

        /// <summary>
        /// 設定追加
        /// </summary>
        public FormMainSetting AddFormMainSetting()
        {
            // ３番目のタブ
            TabPage tabFormMainSetting = new TabPage();
            FormMainSetting formMainSetting = new FormMainSetting();
            tabFormMainSetting.Text = "設定";
            formMainSetting.TopLevel = false;
            // Gives the settings form a reference back to this window.
            formMainSetting._mainForm = this;
            tabFormMainSetting.Controls.Add(formMainSetting);
            formMainSetting.Dock = DockStyle.Fill;
            formMainSetting.FormBorderStyle = FormBorderStyle.None;
            tabFormMainSetting.Tag = formMainSetting;
            tabControl1.TabPages.Add(tabFormMainSetting);
            return formMainSetting;
        }

        /// <summary>
        /// 設定読み込み
        /// </summary>
        private void SettingLoad()
        {
            // The Susie folder sits next to the executable and is created when missing, so Init
            // always gets an existing directory.
            string location = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\Susie";
            if (!System.IO.Directory.Exists(location))
            {
                System.IO.Directory.CreateDirectory(location);
            }
            SusieCenterControl.Init(location);
            // Runs before any tab is built, because AddFiler copies the PluginGraphicFilterTypes
            // reference at creation time.
            PluginGraphicFilterTypes = LoadGraphicFilter();

            // A default is set first so that a missing or unreadable imageControl.xml leaves a
            // usable setting; that block's catches are empty for this reason.
            ImageControl.ImageControlSettingValue = new ImageControl.ImageControlSetting();
            ImageControl.SusieCenterControl = SusieCenterControl;

            Form1.Form1Setting form1Setting;
            // Same folder that Save writes to, with a trailing separator so the file constants can
            // be appended directly.
            string fileLocation = Application.StartupPath + "\\save\\";
            System.Runtime.Serialization.Formatters.Soap.SoapFormatter soapFormatter = new
                System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
            // The outer catch handles a file that cannot be opened, such as on first run with no
            // save folder; the inner one handles content that fails to deserialize or cast; both
            // fall back to a new default.
            try
            {
                using (System.IO.Stream stream = new System.IO.FileStream(fileLocation + saveFormPath,
                   System.IO.FileMode.Open))
                {
                    try
                    {
                        form1Setting = (Form1.Form1Setting)soapFormatter.Deserialize(stream);
                    }
                    catch
                    {
                        form1Setting = new Form1.Form1Setting();
                    }
                }
            }
            catch
            {
                form1Setting = new Form1.Form1Setting();
            }

            FormTreeViewTextEditor.FormTreeViewTextEditorSetting FormTreeViewTextEditorSetting;

            try
            {
                using (System.IO.Stream stream = new System.IO.FileStream(fileLocation + saveimageControlPath,
                   System.IO.FileMode.Open))
                {
                    try
                    {
                        ImageControl.ImageControlSettingValue = (ImageControl.ImageControlSetting)soapFormatter.Deserialize(stream);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            try
            {
                using (System.IO.Stream stream = new System.IO.FileStream(fileLocation + saveFavorite,
                   System.IO.FileMode.Open))
                {
                    try
                    {
                        // Replaces the static list created at field initialization; AddFiler later
                        // hands this instance to the filer.
                        favorites = (SOLTATOR.FPWAF.FilePathWithArchiveFunctions)soapFormatter.Deserialize(stream);
                    }
                    catch
                    {
                        favorites = new SOLTATOR.FPWAF.FilePathWithArchiveFunctions();
                    }
                }
            }
            catch
            {
                favorites = new SOLTATOR.FPWAF.FilePathWithArchiveFunctions();
            }
            try
            {
                using (System.IO.Stream stream = new System.IO.FileStream(fileLocation + SaveFormTextEditor,
                   System.IO.FileMode.Open))
                {
                    try
                    {
                        FormTreeViewTextEditorSetting = (FormTreeViewTextEditor.FormTreeViewTextEditorSetting)
                            soapFormatter.Deserialize(stream);
                    }
                    catch
                    {
                        FormTreeViewTextEditorSetting = new FormTreeViewTextEditor.FormTreeViewTextEditorSetting();
                    }
                }
            }
            catch
            {
                FormTreeViewTextEditorSetting = new FormTreeViewTextEditor.FormTreeViewTextEditorSetting();
            }

            try
            {
                using (System.IO.Stream stream = new System.IO.FileStream(fileLocation + SaveFilerStudio,
                   System.IO.FileMode.Open))
                {
                    try
                    {
                        // On success this replaces the window size and shortcuts used later by
                        // SetShortcut and the Size assignment.
                        _filerStudioSetting = (FilerStudioSetting)soapFormatter.Deserialize(stream);
                    }
                    catch
                    {
                        _filerStudioSetting = new FilerStudioSetting();
                    }
                }
            }
            catch
            {
                _filerStudioSetting = new FilerStudioSetting();
            }


            // １番目のタブ
            Form1 formFilet = AddFiler();
            // Applied after AddFiler has created the filer and its tab page, and before Show.
            formFilet.Form1SettingValue = form1Setting;
            formFilet.favorite = favorites;
            // A form with TopLevel false stays hidden inside its tab page until Show is called.
            formFilet.Show();

            // ２番目のタブ
            FormTreeViewTextEditor formTextEditor = AddTextEditor();
            formTextEditor.FormTreeViewTextEditorSettingValue = FormTreeViewTextEditorSetting;
            formTextEditor.Show();

            // ３番目のタブ
            FormMainSetting formMainSetting = AddFormMainSetting();
            formMainSetting.Show();

            tabControl1.TabPages[1].Show();
            // Mono's TabControl hides only the page it leaves, so the shown page would cover the others.
            tabControl1.TabPages[1].Hide();


            // Must follow the load of _filerStudioSetting so the menu gets the saved shortcut keys
            // rather than defaults.
            SetShortcut();
            // Setting Size raises Resize, whose handler writes the size straight back into
            // _filerStudioSetting.WindowSize.
            Size = _filerStudioSetting.WindowSize;

        }
        private void Save()
        {
            // Matches the folder SettingLoad reads from; it is created if absent so the
            // FileStreams below can open.
            string location = System.Windows.Forms.Application.StartupPath + "\\save";
            System.Runtime.Serialization.Formatters.Soap.SoapFormatter soapFormatter = new
                System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
            if (!System.IO.Directory.Exists(location))
            {
                System.IO.Directory.CreateDirectory(location);
            }

            // Each file is deleted first because OpenOrCreate does not truncate, so a shorter new
            // payload would otherwise leave old bytes at its end; File.Delete does nothing when
            // the file does not exist.
            System.IO.File.Delete(location + "\\" + saveFormPath);
            System.IO.File.Delete(location + "\\" + saveimageControlPath);
            System.IO.File.Delete(location + "\\" + saveFavorite);
            System.IO.File.Delete(location + "\\" + SaveFormTextEditor);
            System.IO.File.Delete(location + "\\" + SaveFilerStudio);

            // Relies on the tab order set in SettingLoad: filer at 0, editor at 1.
            Form1 formFiler = tabControl1.TabPages[0].Tag as Form1;
            FormTreeViewTextEditor formTextEditor = tabControl1.TabPages[1].Tag as FormTreeViewTextEditor;

            //お気に入りを保存する
            lock (typeof(Form1))
            {
                using (System.IO.Stream stream = new System.IO.FileStream(location + "\\" + saveFavorite,
                   System.IO.FileMode.OpenOrCreate))
                {
                    // Writes the filer's current favorite reference, so replacing the list inside
                    // the filer is still saved.
                    soapFormatter.Serialize(stream, formFiler.favorite);
                }
            }

            lock (typeof(Form1))
            {
                using (System.IO.Stream stream = new System.IO.FileStream(location + "\\" + saveFormPath,
                   System.IO.FileMode.OpenOrCreate))
                {
                    soapFormatter.Serialize(stream, formFiler.Form1SettingValue);
                }
            }

            lock (typeof(Form1))
            {
                using (System.IO.Stream stream = new System.IO.FileStream(location + "\\" + saveimageControlPath,
                   System.IO.FileMode.OpenOrCreate))
                {
                    soapFormatter.Serialize(stream, ImageControl.ImageControlSettingValue);
                }
            }

            lock (typeof(Form1))
            {
                using (System.IO.Stream stream = new System.IO.FileStream(location + "\\" + SaveFormTextEditor,
                   System.IO.FileMode.OpenOrCreate))
                {
                    soapFormatter.Serialize(stream, formTextEditor.FormTreeViewTextEditorSettingValue);
                }
            }

            // The application setting is written last and without the lock; any exception during
            // Save propagates out of FormClosing.
            using (System.IO.Stream stream = new System.IO.FileStream(location + "\\" + SaveFilerStudio,
               System.IO.FileMode.OpenOrCreate))
            {
                soapFormatter.Serialize(stream, _filerStudioSetting);
            }
        }

        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Saving happens before the editor is asked to close, so settings are written even
            // when the close is then cancelled.
            Save();

            Form formFiler = tabControl1.TabPages[0].Tag as Form;
            FormTreeViewTextEditor formTextEditor = tabControl1.TabPages[1].Tag as FormTreeViewTextEditor;

            // The editor may refuse to close, and it reports this through CancelFlag, which is
            // read right after Close returns.
            formTextEditor.Close();

            if (formTextEditor.CancelFlag)
            {
                // Cancelling keeps the main window open and leaves the filer unclosed.
                e.Cancel = true;
                return;
            }

            // The filer is closed only after the editor has agreed to close.
            formFiler.Close();
        }

        private void formTreeViewTextEditorDoubleClick(object o, CancelEventArgs e)
        {
            // The editor passes the clicked item as sender; its path extension decides whether it
            // is an image.
            SOLTATOR.FPWAF.FilePathWithArchiveFunction fpwaf = o as SOLTATOR.FPWAF.FilePathWithArchiveFunction;
            string fileFullPath = fpwaf.Path;
            foreach (string ext in SusieCenterControl.AllImportExtension)
            {
                // The extension is lowercased, so entries in AllImportExtension must be lowercase
                // and include the dot; for "a.JPG" the value ".jpg" matches only an entry of
                // exactly ".jpg".
                if (Path.GetExtension(fileFullPath).ToLower() == ext)
                {
                    // The single file is wrapped in a one-item list so the viewer can open it at
                    // index 0.
                    SOLTATOR.FPWAF.FilePathWithArchiveFunctions fpwafs = new SOLTATOR.FPWAF.FilePathWithArchiveFunctions();
                    fpwafs.AppendFilePathWithArchiveFunction(fpwaf);
                    ShowFormImageView(fpwafs, 0);
                    // Cancel true tells the editor the double-click was handled here; Cancel false
                    // at the end leaves it to the editor.
                    e.Cancel = true;
                    return;
                }
            }
            e.Cancel = false;
        }

        /// <summary>
        /// Static, so any code can open a viewer over the shared Susie control, image control and
        /// filter types; imageIndex is a position in the given list.
        /// </summary>
        public static void ShowFormImageView(SOLTATOR.FPWAF.FilePathWithArchiveFunctions filePathWithArchiveFunctions, int imageIndex)
        {
            FormImageView formImageView = new FormImageView();
            formImageView.SusieCenterControl = SusieCenterControl;
            formImageView.imageControl = ImageControl;
            formImageView.SetFilePathWithArchiveFunctions(filePathWithArchiveFunctions);
            formImageView.PluginGraphicFilterTypes = PluginGraphicFilterTypes;

            formImageView.Show();
            // The starting image is chosen after the viewer has been shown, once its list is
            // already set.
            formImageView.SetImageIndex(imageIndex);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            SettingLoad();
        }

        /// <summary>
        /// Returns null when the GraphicFilter folder is missing, but an empty list when the folder
        /// exists and holds no matching types.
        /// </summary>
        static ArrayList LoadGraphicFilter()
        {
            ArrayList pluginGraphicFilterTypes = new ArrayList();
            string location = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\GraphicFilter";
            if (!System.IO.Directory.Exists(location))
            {
                return null;
            }
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(location);
            foreach (System.IO.FileInfo file in directoryInfo.GetFiles())
            {
                // Only files ending in .dll, in any letter case, are loaded; subfolders are not
                // searched.
                if (System.IO.Path.GetExtension(file.FullName).ToLower() == ".dll")
                {
                    // Exceptions from LoadFrom are not caught here, so they leave this method and
                    // SettingLoad.
                    Assembly assembly = Assembly.LoadFrom(file.FullName);
                    // Types that fail to load come back as null and are skipped with interfaces
                    // (no base type); the other types and plug-ins still load.
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types; }

                    foreach (Type type in types)
                    {
                        // Only the direct base type is checked, and only by its simple name, so a
                        // class deriving through an intermediate class is not collected.
                        if (type != null && type.BaseType != null && type.BaseType.Name == @"AbstractPluginGrapchiFilter")
                        {
                            pluginGraphicFilterTypes.Add(type);
                        }
                    }
                }
            }
            return pluginGraphicFilterTypes;
        }

        private void 設定ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void イメージバッファ設定ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog edits a clone, so the live setting stays untouched until OK replaces it;
            // Cancel just drops the clone.
            FormCommonSetting formCommonSetting = new FormCommonSetting();
            ImageControl.ImageControlSetting imageControlSetting = ImageControl.ImageControlSettingValue.Clone() as ImageControl.ImageControlSetting;
            formCommonSetting.SelectedObject = imageControlSetting;
            formCommonSetting.OkPushed += new EventHandler(SettingOkPushed);
            formCommonSetting.CancelPushed += new EventHandler(SettingCancelPushed);

            formCommonSetting.Show();
        }

        private void SettingOkPushed(object sender, EventArgs arg)
        {
            // SelectedObject is the clone the dialog edited; assigning it makes it the shared
            // image control setting.
            ImageControl.ImageControlSettingValue = (ImageControl.ImageControlSetting)((FormCommonSetting)sender).SelectedObject;
            ((FormCommonSetting)sender).Close();
        }

        private void SettingCancelPushed(object sender, EventArgs arg)
        {
            ((FormCommonSetting)sender).Close();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        private void menuStrip1_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void MainForm_MouseEnter(object sender, EventArgs e)
        {
        }

        private void MainForm_MouseLeave(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The active child is found by the Tag type of the selected page rather than its index.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // Mono raises Selected when the first tab is added, before the other two exist.
            if (tabControl1.TabPages.Count < 3) return;
            TabPage tabPage = tabControl1.SelectedTab;
            if (tabPage.Tag is FormTreeViewTextEditor)
            {
                ViewTabTextEditor();
            }
            else if (tabPage.Tag is Form1)
            {
                ViewFiler();
            }
            else if (tabPage.Tag is FormMainSetting)
            {
                ViewSetting();
            }
        }

        /// <summary>
        /// Exactly one of the filer and editor has shortcuts enabled at a time; ViewSetting turns
        /// both off.
        /// </summary>
        public void ViewFiler()
        {
            Form1 form1 = tabControl1.TabPages[0].Tag as Form1;
            form1.ShortCutEnabled(true);
            FormTreeViewTextEditor formTextEditor = tabControl1.TabPages[1].Tag as FormTreeViewTextEditor;
            formTextEditor.ShortCutEnabled(false);
        }
        public void ViewTabTextEditor()
        {
            Form1 form1 = tabControl1.TabPages[0].Tag as Form1;
            form1.ShortCutEnabled(false);
            FormTreeViewTextEditor formTextEditor = tabControl1.TabPages[1].Tag as FormTreeViewTextEditor;
            formTextEditor.ShortCutEnabled(true);
        }
        public void ViewSetting()
        {
            Form1 form1 = tabControl1.TabPages[0].Tag as Form1;
            form1.ShortCutEnabled(false);
            FormTreeViewTextEditor formTextEditor = tabControl1.TabPages[1].Tag as FormTreeViewTextEditor;
            formTextEditor.ShortCutEnabled(false);
        }
        /// <summary>
        /// Copies the three saved Keys values onto the menu items; the values are read again on
        /// each call.
        /// </summary>
        public void SetShortcut()
        {
            ファイラーToolStripMenuItem1.ShortcutKeys = _filerStudioSetting.FilerShortCut;
            タブテキストエディターToolStripMenuItem.ShortcutKeys = _filerStudioSetting.TabTextEditorShortcut;
            設定ToolStripMenuItem.ShortcutKeys = _filerStudioSetting.FilerStudioSettingShortcut;
        }
        /// <summary>
        /// The explicit ViewFiler call switches shortcuts even when the tab was already selected
        /// and no Selected event fires.
        /// </summary>
        private void ファイラーToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabControl1.TabPages[0];
            ViewFiler();
        }

        /// <summary>
        /// Same pattern as the filer item, for the editor on page 1.
        /// </summary>
        private void タブテキストエディターToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabControl1.TabPages[1];
            ViewTabTextEditor();
        }

        /// <summary>
        /// Same pattern as the filer item, for the settings tab on page 2, which turns off both
        /// children's shortcuts.
        /// </summary>
        private void 設定ToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabControl1.TabPages[2];
            ViewSetting();
        }

        /// <summary>
        /// Runs on every resize, including the one caused by the Size assignment in SettingLoad, so
        /// WindowSize always holds the last non-minimized size.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            // A minimized window's size is not kept, so the next start is not a tiny window.
            if (this.WindowState != FormWindowState.Minimized)
                _filerStudioSetting.WindowSize = this.Size;
        }

    }
}
