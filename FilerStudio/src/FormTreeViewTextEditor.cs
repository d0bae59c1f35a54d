/*
 * Runs a tabbed text editor window. A folder tree and file list on the left pick files, and each
 * file opens into a tab that holds a RichTextBox plus a TabTagData record of its path and saved
 * state. LoadFile reads files from disk, or for archive members as bytes through the Susie
 * control, decoding them with a code page from the nested settings class; every successful load
 * also updates a five-entry history shown in the File menu. Saving writes CRLF text with the save
 * code page, and closing a tab or the form asks about unsaved tabs. Search and replace run through
 * one FormReferenceWord dialog made in Load. The settings object and SusieCenterControl must both
 * be set before the form loads, because Load, AddTabPage and LoadFile read them.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SOLTATOR.CommonClass;
using SOLTATOR.CommonControl;
using SOLTATOR.FPWAF;
using SOLTATOR.SusieControl;
using SOLTATOR.Win32;

namespace FilerStudio
{
	public class FormTreeViewTextEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sent with zero wParam and lParam to each tab's RichTextBox in the TabTagData
		/// constructor, so every tab gets the same language options.
		/// </summary>
		const int EM_SETLANGOPTIONS = 0x0400 + 120; 
		
		/// <summary>
		/// Prefix of every status-bar message written by SetTitle; Load also makes it the window
		/// caption.
		/// </summary>
		const string title = "ツリービューテキストエディター 画面";
		/// <summary>
		/// Raised from fileFolderListView1_DoubleClick with the clicked entry before the editor
		/// decides whether to open it; a handler that sets Cancel stops the editor from opening the
		/// file.
		/// </summary>
		public delegate void FormTreeViewTextEditorDoubleClick (FilePathWithArchiveFunction fPWAF,System.ComponentModel.CancelEventArgs e);
 		public event FormTreeViewTextEditorDoubleClick formTreeViewTextEditorDoubleClick;

		/// <summary>
		/// The one search and replace dialog, made in Load and reused for the life of the form; the
		/// search menu, F3, Shift+F3 and CloseTab all use it, so they depend on Load having run.
		/// </summary>
		FormReferenceWord formReferenceWord;
		/// <summary>
		/// Reset to false at the start of each closing attempt and set to true when a tab refuses
		/// to close, so code that calls Close can check afterwards whether the form stayed open.
		/// </summary>
		bool _CancelFlag = false;
		public bool CancelFlag
		{
			set 
			{
				_CancelFlag = value;
			}
			get
			{
				return _CancelFlag;
			}
		}
	
		/// <summary>
		/// Archive reader used by LoadFile for files inside archives and handed to the tree and
		/// list in Load; it must be set before Load, which reads its archiveExtensions.
		/// </summary>
		SusieCenterControl susieCenterControl;
		public SusieCenterControl SusieCenterControl
		{
			set 
			{
				susieCenterControl = value;
			}
			get
			{
				return susieCenterControl;
			}
		}

		public FileFolderListView3 FileFolderListViewValue
		{
			get
			{
				return fileFolderListView1;
			}
		}

		/// <summary>
		/// The settings in force; AddTabPage, LoadFile, SaveFile and the history methods all read
		/// it, so it must be assigned through the property before the form loads.
		/// </summary>
		FormTreeViewTextEditorSetting formTreeViewTextEditorSetting;

		public FormTreeViewTextEditorSetting FormTreeViewTextEditorSettingValue
		{
			set
			{
				// The setter both stores and applies: window position and size, the left pane
				// sizes, and the colors and font of every open editor.
				formTreeViewTextEditorSetting = value;
				this.Location = value.Location;
				this.Size = value.WindowSize;
				this.fileFolderTreeView1.Height = value.TreeViewHeight;
				this.panel1.Width = value.LeftWidth;

				// Display settings are applied to every open tab, not only to new ones.
				foreach(System.Windows.Forms.TabPage tabPage in tabControl1.TabPages)
				{
					// Every page's Tag holds its TabTagData, set in AddTabPage; this cast and the
					// ones in the edit and search methods depend on that.
					TabTagData tabTagData = (TabTagData)tabPage.Tag;
					tabTagData.RichTextBox.ForeColor = formTreeViewTextEditorSetting.ForeColor;
					tabTagData.RichTextBox.BackColor = formTreeViewTextEditorSetting.BackColor;
					tabTagData.RichTextBox.Font = formTreeViewTextEditorSetting.Font;
				}
			}
			get
			{
				// The getter first copies the current window and panel layout into the settings,
				// so saved settings reflect what is on screen.
				formTreeViewTextEditorSetting.LeftWidth = this.panel1.Width;
				formTreeViewTextEditorSetting.TreeViewHeight = this.fileFolderTreeView1.Height;
				formTreeViewTextEditorSetting.Location = this.Location;
				formTreeViewTextEditorSetting.WindowSize = this.Size;
				return formTreeViewTextEditorSetting;
			}
		}

		/// <summary>
		/// Per-tab state kept in TabPage.Tag: the editor control, the file it shows and whether its
		/// text is saved; ChangeFileName lets the form retitle the tab when the file changes.
		/// </summary>
		public class TabTagData
		{
			public event EventHandler ChangeFileName;
			/// <summary>
			/// A new tab starts as saved, so an untouched new tab closes without a prompt.
			/// </summary>
			bool saveFlag = true;

			/// <summary>
			/// TextChanged handler for this tab's RichTextBox, wired in the constructor.
			/// </summary>
			void SaveFlagFalse(object sender,EventArgs e)
			{
				saveFlag = false;
			}
			public bool SaveFlag
			{
				set 
				{
					saveFlag = value;
				}
				get
				{
					return saveFlag;
				}
			}
			/// <summary>
			/// A fresh tab already has a local-disk entry from the constructor, so this is not null
			/// for new tabs and newFile can set its FileName directly.
			/// </summary>
			FilePathWithArchiveFunction fPWAF;
			public FilePathWithArchiveFunction FilePathWithArchiveFunction
			{
				set 
				{

					// Setting the path raises ChangeFileName so the tab title is updated; newFile
					// assigns the same object back to itself to raise it.
					fPWAF = value;
					if(ChangeFileName != null)
					{
						ChangeFileName(this,EventArgs.Empty);
					}
				}
				get
				{
					return fPWAF;
				}
			}
			System.Windows.Forms.TabPage tabPage;
			public System.Windows.Forms.TabPage TabPage
			{
				set 
				{
					tabPage = value;
				}
				get
				{
					return tabPage;
				}
			}

			System.Windows.Forms.RichTextBox richTextBox;
			public System.Windows.Forms.RichTextBox RichTextBox
			{
				set
				{
					richTextBox = value;
				}
				get
				{
					return richTextBox;
				}
			}

			public TabTagData()
			{
				// Only the control is made here; docking, colors, font, drag handlers and its
				// place on the page are set later in AddTabPage.
				this.richTextBox = new System.Windows.Forms.RichTextBox();
				// EM_SETLANGOPTIONS is WM_USER + 120; the zero options are sent once the control's
				// handle exists.
				WindowsAPI.SendMessage(this.richTextBox.Handle , EM_SETLANGOPTIONS, 0, 0); 
				// Any text edit clears SaveFlag; AddTabPage sets it back to true after loading the
				// file.
				this.richTextBox.TextChanged += new EventHandler(SaveFlagFalse);
				this.richTextBox.AcceptsTab = true;
				this.richTextBox.DetectUrls = false;

				// Default entry for a tab with no file; newFile only gives it a file name, and
				// menuItem5_Click treats both a null and an empty Path as never saved.
				fPWAF = new FilePathWithArchiveFunction();
				fPWAF.TTFACCFileType = TTFACCFileType.LOCALDISK;
			}
		}

		System.Windows.Forms.Form tmpMdiParentForm;
		public System.Windows.Forms.Form TmpMdiParentForm
		{
			get
			{
				return tmpMdiParentForm;
			}
			set
			{
				tmpMdiParentForm = value;
			}
		}

		private System.Windows.Forms.Panel panel1;
		private SOLTATOR.CommonControl.FileFolderTreeView fileFolderTreeView1;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ContextMenuStrip contextMenu1;
		private System.Windows.Forms.ToolStripMenuItem menuItem17;
		private System.Windows.Forms.ToolStripMenuItem menuItem18;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.ContextMenuStrip contextMenu2;
		/// <summary>
		/// The five history items are made once with the form and reused; MakeHistory only changes
		/// their Text, and MakeMenuHistoryFilePaths adds them to the File menu.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem historyMenuItem1 = new ToolStripMenuItem();
		private System.Windows.Forms.ToolStripMenuItem historyMenuItem2 = new ToolStripMenuItem();
		private System.Windows.Forms.ToolStripMenuItem historyMenuItem3 = new ToolStripMenuItem();
		private System.Windows.Forms.ToolStripMenuItem historyMenuItem4 = new ToolStripMenuItem();
		private System.Windows.Forms.ToolStripMenuItem historyMenuItem5 = new ToolStripMenuItem();

		private System.Windows.Forms.MainMenu mainMenu2;
		private SOLTATOR.CommonControl.FileFolderListView3 fileFolderListView1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem ファイルFToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 編集EToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 検索ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 表示ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 設定ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 切り取りToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem コピーToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 貼り付けToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem アンドゥToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem リドゥToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 検索ToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem 次を検索ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 前を検索ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 置換ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 表示切替ToolStripMenuItem;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		public FormTreeViewTextEditor()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("A:\\", new System.Windows.Forms.TreeNode[] {
																														 treeNode2});
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTreeViewTextEditor));
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("C:\\", new System.Windows.Forms.TreeNode[] {
																														 treeNode4});
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("D:\\", new System.Windows.Forms.TreeNode[] {
																														 treeNode6});
			System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("E:\\", new System.Windows.Forms.TreeNode[] {
																														 treeNode8});
			System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("G:\\", new System.Windows.Forms.TreeNode[] {
																														 treeNode10});
			System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("O:\\", new System.Windows.Forms.TreeNode[] {
																														  treeNode12});
			System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Z:\\", new System.Windows.Forms.TreeNode[] {
																														  treeNode14});
			System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("デスクトップ", new System.Windows.Forms.TreeNode[] {
																																   treeNode16});
			System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("dummy");
			System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("マイ ネットワーク", new System.Windows.Forms.TreeNode[] {
																																	 treeNode18});
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.fileFolderListView1 = new SOLTATOR.CommonControl.FileFolderListView3();
			this.contextMenu1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItem17 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem18 = new System.Windows.Forms.ToolStripMenuItem();
			this.fileFolderTreeView1 = new SOLTATOR.CommonControl.FileFolderTreeView();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.contextMenu2 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mainMenu2 = new System.Windows.Forms.MainMenu(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.ファイルFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.編集EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.切り取りToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.コピーToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.貼り付けToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.アンドゥToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.リドゥToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.検索ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.検索ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.次を検索ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.前を検索ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.置換ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.表示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.表示切替ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.panel1.SuspendLayout();
			this.contextMenu1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.splitter3);
			this.panel1.Controls.Add(this.fileFolderListView1);
			this.panel1.Controls.Add(this.fileFolderTreeView1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(128, 298);
			this.panel1.TabIndex = 0;
			// 
			// splitter3
			// 
			this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter3.Location = new System.Drawing.Point(0, 120);
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(128, 3);
			this.splitter3.TabIndex = 4;
			this.splitter3.TabStop = false;
			// 
			// fileFolderListView1
			// 
			this.fileFolderListView1.AllowDrop = true;
			this.fileFolderListView1.ContextMenuStrip = this.contextMenu1;
			this.fileFolderListView1.DisplayExtensionsString = "";
			this.fileFolderListView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileFolderListView1.FilePathWithArchiveFunctionValue = null;
			this.fileFolderListView1.FolderOrArchivePath = null;
			this.fileFolderListView1.LabelEdit = true;
			this.fileFolderListView1.Location = new System.Drawing.Point(0, 120);
			this.fileFolderListView1.Name = "fileFolderListView1";
			this.fileFolderListView1.Size = new System.Drawing.Size(128, 178);
			this.fileFolderListView1.SusieCenterControl = null;
			this.fileFolderListView1.TabIndex = 3;
			this.fileFolderListView1.UseCompatibleStateImageBehavior = false;
			this.fileFolderListView1.View = System.Windows.Forms.View.Details;
			this.fileFolderListView1.VisibleFolder = false;
			this.fileFolderListView1.DoubleClick += new System.EventHandler(this.fileFolderListView1_DoubleClick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem17,
            this.menuItem18});
			this.contextMenu1.Name = "contextMenu1";
			this.contextMenu1.Size = new System.Drawing.Size(185, 48);
			// 
			// menuItem17
			// 
			this.menuItem17.Name = "menuItem17";
			this.menuItem17.Size = new System.Drawing.Size(184, 22);
			this.menuItem17.Text = "テキストファイルとして開く";
			this.menuItem17.Click += new System.EventHandler(this.menuItem17_Click);
			// 
			// menuItem18
			// 
			this.menuItem18.Name = "menuItem18";
			this.menuItem18.Size = new System.Drawing.Size(184, 22);
			this.menuItem18.Text = "アプリケーションから開く";
			this.menuItem18.Click += new System.EventHandler(this.menuItem18_Click);
			// 
			// fileFolderTreeView1
			// 
			this.fileFolderTreeView1.AllowDrop = true;
			this.fileFolderTreeView1.Dock = System.Windows.Forms.DockStyle.Top;
			this.fileFolderTreeView1.ExpandCancelFlag = false;
			this.fileFolderTreeView1.Location = new System.Drawing.Point(0, 0);
			this.fileFolderTreeView1.Name = "fileFolderTreeView1";
			treeNode2.Name = "";
			treeNode2.Text = "dummy";
			treeNode1.Name = "";
			treeNode1.Tag = resources.GetObject("treeNode2.Tag");
			treeNode1.Text = "A:\\";
			treeNode4.Name = "";
			treeNode4.Text = "dummy";
			treeNode3.Name = "";
			treeNode3.Tag = resources.GetObject("treeNode4.Tag");
			treeNode3.Text = "C:\\";
			treeNode6.Name = "";
			treeNode6.Text = "dummy";
			treeNode5.Name = "";
			treeNode5.Tag = resources.GetObject("treeNode6.Tag");
			treeNode5.Text = "D:\\";
			treeNode8.Name = "";
			treeNode8.Text = "dummy";
			treeNode7.Name = "";
			treeNode7.Tag = resources.GetObject("treeNode8.Tag");
			treeNode7.Text = "E:\\";
			treeNode10.Name = "";
			treeNode10.Text = "dummy";
			treeNode9.Name = "";
			treeNode9.Tag = resources.GetObject("treeNode10.Tag");
			treeNode9.Text = "G:\\";
			treeNode12.Name = "";
			treeNode12.Text = "dummy";
			treeNode11.Name = "";
			treeNode11.Tag = resources.GetObject("treeNode12.Tag");
			treeNode11.Text = "O:\\";
			treeNode14.Name = "";
			treeNode14.Text = "dummy";
			treeNode13.Name = "";
			treeNode13.Tag = resources.GetObject("treeNode14.Tag");
			treeNode13.Text = "Z:\\";
			treeNode16.Name = "";
			treeNode16.Text = "dummy";
			treeNode15.Name = "";
			treeNode15.Tag = resources.GetObject("treeNode16.Tag");
			treeNode15.Text = "デスクトップ";
			treeNode18.Name = "";
			treeNode18.Text = "dummy";
			treeNode17.Name = "";
			treeNode17.Tag = resources.GetObject("treeNode18.Tag");
			treeNode17.Text = "マイ ネットワーク";
			this.fileFolderTreeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																							treeNode1,
																							treeNode3,
																							treeNode5,
																							treeNode7,
																							treeNode9,
																							treeNode11,
																							treeNode13,
																							treeNode15,
																							treeNode17});
			this.fileFolderTreeView1.RootPath = "";
			this.fileFolderTreeView1.SelectExtensionsString = "";
			this.fileFolderTreeView1.Size = new System.Drawing.Size(128, 120);
			this.fileFolderTreeView1.SusieCenterControl = null;
			this.fileFolderTreeView1.TabIndex = 10;
			this.fileFolderTreeView1.VisbleFile = true;
			this.fileFolderTreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.fileFolderTreeView1_AfterSelect);
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(128, 24);
			this.splitter2.MinExtra = 0;
			this.splitter2.MinSize = 0;
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(8, 298);
			this.splitter2.TabIndex = 1;
			this.splitter2.TabStop = false;
			// 
			// tabControl1
			// 
			this.tabControl1.AllowDrop = true;
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(136, 24);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(447, 298);
			this.tabControl1.TabIndex = 2;
			this.tabControl1.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControl1_DragDrop);
			this.tabControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabControl1_MouseUp);
			this.tabControl1.DragEnter += new System.Windows.Forms.DragEventHandler(this.tabControl1_DragEnter);
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.FileName = "doc1";
			// 
			// contextMenu2
			// 
			this.contextMenu2.Name = "contextMenu2";
			this.contextMenu2.Size = new System.Drawing.Size(61, 4);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルFToolStripMenuItem,
            this.編集EToolStripMenuItem,
            this.検索ToolStripMenuItem,
            this.表示ToolStripMenuItem,
            this.設定ToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(583, 24);
			this.menuStrip1.TabIndex = 3;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// ファイルFToolStripMenuItem
			// 
			this.ファイルFToolStripMenuItem.Name = "ファイルFToolStripMenuItem";
			this.ファイルFToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
			this.ファイルFToolStripMenuItem.Text = "ファイル(&F)";
			// 
			// 編集EToolStripMenuItem
			// 
			this.編集EToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.切り取りToolStripMenuItem,
            this.コピーToolStripMenuItem,
            this.貼り付けToolStripMenuItem,
            this.アンドゥToolStripMenuItem,
            this.リドゥToolStripMenuItem});
			this.編集EToolStripMenuItem.Name = "編集EToolStripMenuItem";
			this.編集EToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
			this.編集EToolStripMenuItem.Text = "編集(&E)";
			// 
			// 切り取りToolStripMenuItem
			// 
			this.切り取りToolStripMenuItem.Name = "切り取りToolStripMenuItem";
			this.切り取りToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
			this.切り取りToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
			this.切り取りToolStripMenuItem.Text = "切り取り";
			this.切り取りToolStripMenuItem.Click += new System.EventHandler(this.切り取りToolStripMenuItem_Click);
			// 
			// コピーToolStripMenuItem
			// 
			this.コピーToolStripMenuItem.Name = "コピーToolStripMenuItem";
			this.コピーToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
			this.コピーToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
			this.コピーToolStripMenuItem.Text = "コピー";
			this.コピーToolStripMenuItem.Click += new System.EventHandler(this.コピーToolStripMenuItem_Click);
			// 
			// 貼り付けToolStripMenuItem
			// 
			this.貼り付けToolStripMenuItem.Name = "貼り付けToolStripMenuItem";
			this.貼り付けToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
			this.貼り付けToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
			this.貼り付けToolStripMenuItem.Text = "貼り付け";
			this.貼り付けToolStripMenuItem.Click += new System.EventHandler(this.貼り付けToolStripMenuItem_Click);
			// 
			// アンドゥToolStripMenuItem
			// 
			this.アンドゥToolStripMenuItem.Name = "アンドゥToolStripMenuItem";
			this.アンドゥToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control)));
			this.アンドゥToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
			this.アンドゥToolStripMenuItem.Text = "アンドゥ";
			this.アンドゥToolStripMenuItem.Click += new System.EventHandler(this.アンドゥToolStripMenuItem_Click);
			// 
			// リドゥToolStripMenuItem
			// 
			this.リドゥToolStripMenuItem.Name = "リドゥToolStripMenuItem";
			this.リドゥToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)));
			this.リドゥToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
			this.リドゥToolStripMenuItem.Text = "リドゥ";
			this.リドゥToolStripMenuItem.Click += new System.EventHandler(this.リドゥToolStripMenuItem_Click);
			// 
			// 検索ToolStripMenuItem
			// 
			this.検索ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.検索ToolStripMenuItem1,
            this.次を検索ToolStripMenuItem,
            this.前を検索ToolStripMenuItem,
            this.置換ToolStripMenuItem});
			this.検索ToolStripMenuItem.Name = "検索ToolStripMenuItem";
			this.検索ToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.検索ToolStripMenuItem.Text = "検索";
			// 
			// 検索ToolStripMenuItem1
			// 
			this.検索ToolStripMenuItem1.Name = "検索ToolStripMenuItem1";
			this.検索ToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
			this.検索ToolStripMenuItem1.Size = new System.Drawing.Size(163, 22);
			this.検索ToolStripMenuItem1.Text = "検索";
			this.検索ToolStripMenuItem1.Click += new System.EventHandler(this.menuItem5_Click_1);
			// 
			// 次を検索ToolStripMenuItem
			// 
			this.次を検索ToolStripMenuItem.Name = "次を検索ToolStripMenuItem";
			this.次を検索ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
			this.次を検索ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.次を検索ToolStripMenuItem.Text = "次を検索";
			this.次を検索ToolStripMenuItem.Click += new System.EventHandler(this.menuItem6_Click_1);
			// 
			// 前を検索ToolStripMenuItem
			// 
			this.前を検索ToolStripMenuItem.Name = "前を検索ToolStripMenuItem";
			this.前を検索ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F3 | System.Windows.Forms.Keys.Shift)));
			this.前を検索ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.前を検索ToolStripMenuItem.Text = "前を検索";
			this.前を検索ToolStripMenuItem.Click += new System.EventHandler(this.menuItem7_Click_1);
			// 
			// 置換ToolStripMenuItem
			// 
			this.置換ToolStripMenuItem.Name = "置換ToolStripMenuItem";
			this.置換ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control)));
			this.置換ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.置換ToolStripMenuItem.Text = "置換";
			this.置換ToolStripMenuItem.Click += new System.EventHandler(this.menuItem14_Click);
			// 
			// 表示ToolStripMenuItem
			// 
			this.表示ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.表示切替ToolStripMenuItem});
			this.表示ToolStripMenuItem.Name = "表示ToolStripMenuItem";
			this.表示ToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.表示ToolStripMenuItem.Text = "表示";
			// 
			// 表示切替ToolStripMenuItem
			// 
			this.表示切替ToolStripMenuItem.Name = "表示切替ToolStripMenuItem";
			this.表示切替ToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
			this.表示切替ToolStripMenuItem.Text = "表示切替";
			this.表示切替ToolStripMenuItem.Click += new System.EventHandler(this.menuItem22_Click);
			// 
			// 設定ToolStripMenuItem
			// 
			this.設定ToolStripMenuItem.Name = "設定ToolStripMenuItem";
			this.設定ToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.設定ToolStripMenuItem.Text = "設定";
			this.設定ToolStripMenuItem.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 322);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(583, 22);
			this.statusStrip1.TabIndex = 4;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(37, 17);
			this.toolStripStatusLabel1.Text = "sdfsdf";
			// 
			// FormTreeViewTextEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(583, 344);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.statusStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "FormTreeViewTextEditor";
			this.Text = "タブ式テキストエディター画面";
			this.Load += new System.EventHandler(this.FormTreeViewTextEditor_Load);
			this.Closed += new System.EventHandler(this.FormTreeViewTextEditor_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormTreeViewTextEditor_Closing);
			this.panel1.ResumeLayout(false);
			this.contextMenu1.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion

		// アップデート
		private void MakeHistory()
		{
			// Refreshes the five history captions from the settings list; Load calls it and so
			// does every successful LoadFile. For example, with two entries, items 1 and 2 show
			// those file names and items 3 to 5 show "<null>".
			ArrayList history = formTreeViewTextEditorSetting.HistoryFilePaths;

			// All five entries are reset first, so slots past the end of a shorter history show
			// "<null>".
			historyMenuItem1.Text = "<null>";
			historyMenuItem2.Text = "<null>";
			historyMenuItem3.Text = "<null>";
			historyMenuItem4.Text = "<null>";
			historyMenuItem5.Text = "<null>";

			if(history.Count > 0)
			{
				// A first entry that is a string means the saved history has an unexpected shape,
				// so the whole list is replaced with an empty one and every entry keeps "<null>".
				if(history[0] is string)
				{
					formTreeViewTextEditorSetting.HistoryFilePaths = new System.Collections.ArrayList();
					return;
				}

				// The menu shows only the file name; HistoryLoadFile uses the full entry.
				historyMenuItem1.Text = ((FilePathWithArchiveFunction)history[0]).FileName;
			}
			
			if(history.Count > 1)
			{
				historyMenuItem2.Text = ((FilePathWithArchiveFunction)history[1]).FileName;
			}

			if(history.Count > 2)
			{
				historyMenuItem3.Text = ((FilePathWithArchiveFunction)history[2]).FileName;
			}

			if(history.Count > 3)
			{
				historyMenuItem4.Text = ((FilePathWithArchiveFunction)history[3]).FileName;
			}

			if(history.Count > 4)
			{
				historyMenuItem5.Text = ((FilePathWithArchiveFunction)history[4]).FileName;
			}
		}

		/// <summary>
		/// Wires all five history items to the one HistoryLoadFile handler, which tells them apart
		/// by sender, then adds them at the end of the given menu. Load calls it once, after
		/// MakeMenu; each further call would add another Click handler to every item.
		/// </summary>
		private void MakeMenuHistoryFilePaths(ToolStripItemCollection menuItems)
		{			
			historyMenuItem1.Click += new EventHandler(HistoryLoadFile);
			historyMenuItem2.Click += new EventHandler(HistoryLoadFile);
			historyMenuItem3.Click += new EventHandler(HistoryLoadFile);
			historyMenuItem4.Click += new EventHandler(HistoryLoadFile);
			historyMenuItem5.Click += new EventHandler(HistoryLoadFile);

			menuItems.Add(historyMenuItem1);
			menuItems.Add(historyMenuItem2);
			menuItems.Add(historyMenuItem3);
			menuItems.Add(historyMenuItem4);
			menuItems.Add(historyMenuItem5);
		}

		/// <summary>
		/// Builds the file commands into the given collection. Load calls it twice, for the File
		/// menu and for the tab context menu, and each call makes new item objects because a
		/// ToolStripItem can belong to only one collection at a time.
		/// </summary>
		private void MakeMenu(ToolStripItemCollection menuItems)
		{
			ToolStripMenuItem newMenu = new ToolStripMenuItem();
			newMenu.ShortcutKeys = Keys.Control | Keys.N;
			newMenu.Text = "新規作成(&N)";
			newMenu.Click+=new EventHandler(menuItem4_Click);

			ToolStripMenuItem openMenu = new ToolStripMenuItem();
			openMenu.ShortcutKeys = Keys.Control | Keys.O;
			openMenu.Text = "開く(&O)";
			openMenu.Click+=new EventHandler(menuItem7_Click);
			
			ToolStripMenuItem saveMenu = new ToolStripMenuItem();
			saveMenu.ShortcutKeys = Keys.Control | Keys.S;
			saveMenu.Text = "上書き保存(&S)";
			saveMenu.Click+=new EventHandler(menuItem5_Click);
			
			ToolStripMenuItem saveAsMenu = new ToolStripMenuItem();
			saveAsMenu.Text = "名前を書いて保存(&A)";
			saveAsMenu.Click+=new EventHandler(menuItem6_Click);
			
			ToolStripMenuItem closeMenu = new ToolStripMenuItem();
			closeMenu.ShortcutKeys = Keys.Control | Keys.W;
			closeMenu.Text = "閉じる(&C)";
			closeMenu.Click+=new EventHandler(menuItem16_Click);
			
			ToolStripSeparator separatorItem1 = new ToolStripSeparator();
			
			ToolStripMenuItem reLoadMenuItem = new ToolStripMenuItem();
			reLoadMenuItem.Text = "再ロード";
			reLoadMenuItem.Click+=new EventHandler(menuItem15_Click);

			ToolStripSeparator separatorItem2 = new ToolStripSeparator();
			
			ToolStripMenuItem exitMenu = new ToolStripMenuItem();
			exitMenu.Text = "終了";
			exitMenu.Click+=new EventHandler(menuItem20_Click);
			
			// In the File menu this separator divides the commands from the history items that
			// MakeMenuHistoryFilePaths adds after it.
			ToolStripSeparator separatorItem = new ToolStripSeparator();

			menuItems.Add(newMenu);
			menuItems.Add(openMenu);
			menuItems.Add(saveMenu);
			menuItems.Add(saveAsMenu);
			menuItems.Add(closeMenu);
			menuItems.Add(separatorItem1);
			menuItems.Add(reLoadMenuItem);
			menuItems.Add(separatorItem2);
			menuItems.Add(exitMenu);
			menuItems.Add(separatorItem);

			// Builds the encoding submenu under reload; reLoadMenuItem's own Click handler does
			// nothing.
			MakeEncodingMenu(reLoadMenuItem);
		}

		/// <summary>
		/// Reopens the chosen entry in a new tab through AddTabPage, decoded with LoadEncodingType;
		/// the AddHistory run inside LoadFile finds the path already listed and leaves the order
		/// unchanged.
		/// </summary>
		private void HistoryLoadFile(object sender, EventArgs e)
		{
			ArrayList history = formTreeViewTextEditorSetting.HistoryFilePaths;

			// Each menu item maps by position to one history entry; a click on a slot with no
			// entry does nothing.
			if(sender == historyMenuItem1 && history.Count > 0)
			{
				AddTabPage( (FilePathWithArchiveFunction)history[0] );
			}

			if(sender == historyMenuItem2 && history.Count > 1)
			{
				AddTabPage( (FilePathWithArchiveFunction)history[1] );
			}

			if(sender == historyMenuItem3 && history.Count > 2)
			{
				AddTabPage( (FilePathWithArchiveFunction)history[2] );
			}

			if(sender == historyMenuItem4 && history.Count > 3)
			{
				AddTabPage( (FilePathWithArchiveFunction)history[3] );
			}

			if(sender == historyMenuItem5 && history.Count > 4)
			{
				AddTabPage( (FilePathWithArchiveFunction)history[4] );
			}

		}

		/// <summary>
		/// Rereads the selected tab's file into the same tab with the encoding named by the clicked
		/// submenu item, leaving the path and tab title unchanged.
		/// </summary>
		private void ReLoadFile(object sender, EventArgs e)
		{			
			ToolStripMenuItem senderMenu = (ToolStripMenuItem)sender;

			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = tabPage.Tag as TabTagData;
			// An empty path means there is no file to reread. Any other bad path fails inside
			// LoadFile and shows the message below.
			if(tabTagData.FilePathWithArchiveFunction.Path == "")
			{
				return;
			}

			// The menu text is an EncodingType name, and its numeric value is passed to LoadFile
			// as a code page, for example UTF8 gives 65001.
			string  loadString = LoadFile(tabTagData.FilePathWithArchiveFunction, (int)Enum.Parse(typeof(FormTreeViewTextEditorSetting.EncodingType), senderMenu.Text));
			
			// A successful reload also passes through AddHistory and MakeHistory inside LoadFile.
			if(loadString == null)
			{
				MessageBox.Show("ファイルを開けません。または存在しません");
				return;
			}
	
			// The reloaded text replaces the tab contents; TextChanged then marks the tab as
			// unsaved.
			tabTagData.RichTextBox.Text = loadString;
		}

		/// <summary>
		/// One drop-down item is made per EncodingType name, and ReLoadFile reads the chosen
		/// encoding back from the item text.
		/// </summary>
		private void MakeEncodingMenu(ToolStripMenuItem menuItem)
		{
			// Enum.GetNames returns the names in order of their values, so the submenu lists
			// ShiftJIS, JIS, EUC and UTF8 in that order.
			string[] menuNames = Enum.GetNames(typeof(FormTreeViewTextEditorSetting.EncodingType));			

			foreach(string menuName in menuNames)
			{
				ToolStripItem item = menuItem.DropDownItems.Add(menuName);
				item.Click+=new EventHandler(ReLoadFile);
			}
		}

		/// <summary>
		/// Goes through the property setter so the window layout and all open editors pick up the
		/// edited copy, which replaces the old settings object.
		/// </summary>
		private void SettingOkPushed(object sender,EventArgs arg)
		{
			this.FormTreeViewTextEditorSettingValue = (FormTreeViewTextEditorSetting)((FormCommonSetting)sender).SelectedObject;
			((FormCommonSetting)sender).Close();
		}
		/// <summary>
		/// Only closes the dialog, so the copy made in menuItem2_Click is dropped and the live
		/// settings stay as they were.
		/// </summary>
		private void SettingCancelPushed(object sender,EventArgs arg)
		{
			((FormCommonSetting)sender).Close();
		}

		/// <summary>
		/// Runs whenever a TabTagData path is set; a non-null LibraryPath marks a file inside an
		/// archive.
		/// </summary>
		private void ChangeFileName(object sender,EventArgs e)
		{
			TabTagData tabTagData = sender as TabTagData;

			if(tabTagData.FilePathWithArchiveFunction.LibraryPath == null)
			{
				tabTagData.TabPage.Text = tabTagData.FilePathWithArchiveFunction.FileName;
			}
			else
			{
				// The mark " *" is added to the title only for a file inside an archive.
				tabTagData.TabPage.Text = tabTagData.FilePathWithArchiveFunction.FileName +" *";
			}
		}

		/// <summary>
		/// Adds a blank, selected tab with a fixed new-file title. SaveFlag is still true from
		/// TabTagData, so the tab closes without a prompt until something is typed into it.
		/// </summary>
		private void newFile()
		{
			System.Windows.Forms.TabPage tabPage = AddTabPage();

			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.FilePathWithArchiveFunction.FileName = "新規作成";
			tabTagData.FilePathWithArchiveFunction =tabTagData.FilePathWithArchiveFunction;
			tabControl1.SelectedTab = tabPage;
		}

		/// <summary>
		/// Duplicates are detected by Path alone, so another object with the same path is not
		/// added. For example, history [a,b,c,d,e] plus a new file f becomes [f,a,b,c,d,e], and the
		/// RemoveAt below trims it to [f,a,b,c,d].
		/// </summary>
		private void AddHistory(FilePathWithArchiveFunction fPWAF)
		{
			foreach(FilePathWithArchiveFunction historyEntry in formTreeViewTextEditorSetting.HistoryFilePaths)
			{
				if(historyEntry.Path == fPWAF.Path)
				{
					return;
				}
			}
			
			// New entries go to the front; a path already listed is left at its place and not
			// moved up.
			formTreeViewTextEditorSetting.HistoryFilePaths.Insert(0,fPWAF);

			// The history holds at most five entries to match the five menu items; the oldest, at
			// index 5, is dropped.
			if(formTreeViewTextEditorSetting.HistoryFilePaths.Count > 5)
			{
				formTreeViewTextEditorSetting.HistoryFilePaths.RemoveAt(5);
			}
		}

		/// <summary>
		/// Each entry goes through AddTabPage on its own, so a file that fails shows its own
		/// message and the rest still open.
		/// </summary>
		private void AddTabFromFilePaths(FilePathWithArchiveFunctions fPWAFs)
		{
			foreach(FilePathWithArchiveFunction fPWAF in fPWAFs)
			{
				AddTabPage(fPWAF);
			}
		}

		/// <summary>
		/// Returns true when the tab was removed and false when it stays;
		/// FormTreeViewTextEditor_Closing uses false to cancel closing the form.
		/// </summary>
		public bool CloseTab(System.Windows.Forms.TabPage tabPage)
		{
			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			// An unchanged tab closes at once; a changed one asks whether to save, and Cancel or a
			// cancelled save dialog keeps it open.
			if(tabTagData.SaveFlag)
			{
				// In each closing branch the editor is disposed before its page is removed from
				// tabControl1.
				tabTagData.RichTextBox.Dispose();
				tabControl1.TabPages.Remove(tabPage);
				// Mono's TabControl does not show the page it selects in place of a removed one.
				if(tabControl1.SelectedTab != null) tabControl1.SelectedTab.Show();
				this.SetTitle(tabTagData.FilePathWithArchiveFunction.FileName+" タブを閉じました");
				// With no tabs left the search dialog is hidden, since it acts on the selected
				// tab.
				if(tabControl1.TabPages.Count == 0)
				{
					formReferenceWord.Visible = false;
				}
				return true;
			}

			System.Windows.Forms.DialogResult res =
				MessageBox.Show(tabTagData.FilePathWithArchiveFunction.FileName+"が変更されています保存しますか？",
				"ファイルの保存",MessageBoxButtons.YesNoCancel);

			switch(res)
			{
				case DialogResult.Yes:
					// Saving here always goes through the Save As dialog, even for a tab that
					// already has a path on disk.
					if(this.SaveFile(tabTagData) == DialogResult.OK)
					{
						this.SetTitle(tabTagData.FilePathWithArchiveFunction.FileName+" 保存してタブを閉じました");
						tabTagData.RichTextBox.Dispose();
						tabControl1.TabPages.Remove(tabPage);
						if(tabControl1.SelectedTab != null) tabControl1.SelectedTab.Show();
						if(tabControl1.TabPages.Count == 0)
						{
							formReferenceWord.Visible = false;
						}
						return true;
					}			
					return false;

				case DialogResult.No:
					this.SetTitle(tabTagData.FilePathWithArchiveFunction.FileName+" 保存せずにタブを閉じました");
					tabTagData.RichTextBox.Dispose();
					tabControl1.TabPages.Remove(tabPage);
					if(tabControl1.SelectedTab != null) tabControl1.SelectedTab.Show();
					if(tabControl1.TabPages.Count == 0)
					{
						formReferenceWord.Visible = false;
					}
					return true;

				case DialogResult.Cancel:
					return false;
			}

			return false;
		}

		/// <summary>
		/// Overwrites the file at path (append is false) using the given code page, with no check
		/// of the path here.
		/// </summary>
		public void SaveFile(string path,string saveText,int encodingType)
		{
			StreamWriter sw = new StreamWriter(
				path , false , Encoding.GetEncoding( encodingType ));
			// 改行コードの入れ替え
			saveText = saveText.Replace("\n" , "\r\n");
			// The finally block closes the writer even if Write throws, and the exception still
			// reaches the caller.
			try
			{
				sw.Write( saveText );					
			}
			finally
			{
				sw.Close( );
			}
			// Lets waiting window messages run after the write.
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Always shows the save dialog. A local file suggests its own path; a tab with a null path
		/// suggests the file-list folder plus the tab's name; an archive member with a path sets no
		/// name, so the dialog keeps its previous FileName. SaveFlag is left for the caller to set.
		/// </summary>
		public DialogResult SaveFile(TabTagData tabTagData)
		{
			if(tabTagData.FilePathWithArchiveFunction.Path != null)
			{
				if(tabTagData.FilePathWithArchiveFunction.LibraryPath == null)
				{
					saveFileDialog1.FileName = tabTagData.FilePathWithArchiveFunction.Path;
				}
			}
			else if(this.fileFolderListView1.FilePathWithArchiveFunctionValue != null)
			{
				// Suggests a name in the folder shown in the list, adding a backslash only when
				// the path does not already end with one.
				if(fileFolderListView1.FilePathWithArchiveFunctionValue.Path[fileFolderListView1.FilePathWithArchiveFunctionValue.Path.Length-1] == '\\')
				{
					// For example, folder "C:\" and name "a.txt" give "C:\a.txt", and folder
					// "C:\docs" gives "C:\docs\a.txt" through the else branch.
					saveFileDialog1.FileName = fileFolderListView1.FilePathWithArchiveFunctionValue.Path+tabTagData.FilePathWithArchiveFunction.FileName;
				}
				else
				{
					saveFileDialog1.FileName = fileFolderListView1.FilePathWithArchiveFunctionValue.Path+"\\"+tabTagData.FilePathWithArchiveFunction.FileName;
				}
			}
			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// Always writes with SaveEncodingType, whatever encoding the text was loaded with.
				SaveFile(saveFileDialog1.FileName,tabTagData.RichTextBox.Text,(int)this.formTreeViewTextEditorSetting.SaveEncodingType);
				// After a save the tab points at the new file on disk, which also changes the tab
				// title.
				tabTagData.FilePathWithArchiveFunction = FilePathControl.GetFilePathWithArchiveFunctionFromFilePath(saveFileDialog1.FileName);
				return DialogResult.OK;
			}		
			return DialogResult.Cancel;
		}

		/// <summary>
		/// Returns the decoded text, or null on any failure; every exception is swallowed,
		/// including one from an unknown code page.
		/// </summary>
		public string LoadFile(FilePathWithArchiveFunction fPWAF,int encodingType)
		{
			string loadText;

			try
			{
				if(fPWAF.LibraryPath == null)
				{
					// This StreamReader constructor also detects byte order marks, so a file with
					// a UTF-8 BOM is read as UTF-8 whatever code page is passed.
					using(StreamReader sr = new StreamReader(fPWAF.Path,Encoding.GetEncoding( encodingType ) ))
					{
						loadText = sr.ReadToEnd( ); 
					}
				}
				else
				{
					// Files inside an archive are read into memory through the Susie control, and
					// a null result counts as a failure.
					byte[] tmp = FilePathControl.GetByteFromFilePathWithArchiveFunction(fPWAF,this.susieCenterControl);
					if(tmp == null)
					{
						return null;
					}					
					// Closing the reader below also closes the memory stream it wraps.
					MemoryStream ms = new MemoryStream(tmp);
					StreamReader sr = new StreamReader( ms,Encoding.GetEncoding( encodingType ) ); 
					loadText = sr.ReadToEnd( ); 
					sr.Close( );
				}

			}
			catch
			{
				return null;
			}

			// History is updated only after a successful read, so files that fail to open are
			// never added.
			this.AddHistory(fPWAF);
			MakeHistory();

			return loadText;
		}

		/// <summary>
		/// Opens a new tab on every call, so the same file opened twice gets two tabs. The order is
		/// load, then create, set the text, set the path, reset SaveFlag and select.
		/// </summary>
		public void AddTabPage(FilePathWithArchiveFunction fPWAF)
		{
			string loadText = LoadFile(fPWAF,(int)this.formTreeViewTextEditorSetting.LoadEncodingType);

			if(loadText == null)
			{
				MessageBox.Show("ファイルを開けません。または存在しません");
				return;
			}	
			// The tab is made only after a successful load, so a failed open leaves no empty tab.
			System.Windows.Forms.TabPage tabPage = AddTabPage();

			TabTagData tabTagData = tabPage.Tag as TabTagData;
			tabTagData.RichTextBox.Text = loadText;
			// Setting the path raises ChangeFileName, which sets the tab title.
			tabTagData.FilePathWithArchiveFunction = fPWAF;
			// Set after the text is assigned, because that assignment raises TextChanged and
			// clears the flag.
			tabTagData.SaveFlag = true;
			tabControl1.SelectedTab = tabPage;
		}
		/// <summary>
		/// Returns an empty page that is already in tabControl1 but not selected; both callers
		/// select it themselves.
		/// </summary>
		public System.Windows.Forms.TabPage AddTabPage()
		{
			TabTagData tabTagData = new TabTagData();
			tabTagData.ChangeFileName +=new EventHandler(ChangeFileName);
			System.Windows.Forms.TabPage tPage = new System.Windows.Forms.TabPage();

			tPage.Tag = tabTagData;
			tabTagData.TabPage = tPage;
			// The page is added to the control before the RichTextBox is placed on it.
			tabControl1.TabPages.Add( tPage );
			
			tabTagData.RichTextBox.Dock = DockStyle.Fill;
			tabTagData.RichTextBox.ForeColor = formTreeViewTextEditorSetting.ForeColor;
			tabTagData.RichTextBox.BackColor = formTreeViewTextEditorSetting.BackColor;
			tabTagData.RichTextBox.Font = formTreeViewTextEditorSetting.Font;
			tabTagData.RichTextBox.AllowDrop = true;
			// Dropping files on the editor opens them as new tabs instead of inserting their text,
			// the same as a drop on the tab strip.
			tabTagData.RichTextBox.DragEnter += new DragEventHandler(RichText_DragEnter);
			tabTagData.RichTextBox.DragDrop += new DragEventHandler(RichText_DragDrop);
			tabTagData.RichTextBox.Multiline = true;
			tPage.Controls.Add( tabTagData.RichTextBox );

			return tPage;
		}
		
		/// <summary>
		/// Cut, Copy, Paste, Undo and Redo act only on the selected tab's editor and do nothing
		/// when no tab is open.
		/// </summary>
		private void Cut()
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.RichTextBox.Cut();
		}

		private void Copy()
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.RichTextBox.Copy();
		}

		private void Paste()
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}

			// Mono's GetDataObject is null on an empty clipboard, and its RTF paste fails or adds a line
			// break at the end of the text; the editor holds plain text, so it is pasted as text.
			if(!Clipboard.ContainsText())
			{
				return;
			}

			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			// Asking for UnicodeText pastes plain text only, with no formatting.
			tabTagData.RichTextBox.Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
		}

		private void Undo()
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.RichTextBox.Undo();
		}

		/// <summary>
		/// Bound to Ctrl+R in the designer code.
		/// </summary>
		private void Redo()
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.RichTextBox.Redo();
		}

		/// <summary>
		/// Called for F3 in the dialog. It focuses the editor and then always searches forward,
		/// whatever direction the dialog has set.
		/// </summary>
		public void F3Pushed(object sender,EventArgs e)
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}

			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.RichTextBox.Focus();

			Reference(formReferenceWord,false);
		}

		public void SF3Pushed(object sender,EventArgs e)
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}

			TabTagData tabTagData = (TabTagData)tabPage.Tag;
			tabTagData.RichTextBox.Focus();

			Reference(formReferenceWord,true);
		}

		/// <summary>
		/// Replaces one match, using the dialog passed as sender rather than the field.
		/// </summary>
		public void Substitution(object sender,EventArgs e)
			{
				System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
				if(tabPage == null)
				{
					return;
				}
				TabTagData tabTagData = (TabTagData)tabPage.Tag;
				FormReferenceWord formReferenceWord;

				formReferenceWord = sender as FormReferenceWord;
				if(formReferenceWord == null)
				{
					return;
				}

				string  referenceWord = formReferenceWord.ReferenceWord;
				string  substitution  = formReferenceWord.Substitution;

				System.Windows.Forms.RichTextBox richTextBox = tabTagData.RichTextBox;
				// MakeRegex escapes the word unless RegBool is set; an invalid pattern gives null
				// after a message box.
				Regex regex = MakeRegex(referenceWord,formReferenceWord.RegBool,formReferenceWord.IgnoreCase,formReferenceWord.ReferenceRightToLeft);
				if(regex == null)
				{
					return;
				}


				Match m; // m 見つかった文字データ 

				// Only the current selection is tested; when it matches it is replaced, otherwise
				// the next match is selected, so a later press replaces that one.
				m = regex.Match(richTextBox.SelectedText );

				// Match succeeds if the pattern appears anywhere in the selection, and then the
				// whole selection is replaced. For example, with "foo bar" selected and the word
				// "bar", all of "foo bar" becomes the replacement.
				if(m.Success == true) // もし見つかったら選択部分と置換
				{
					// The replacement goes in as literal text, not as a regex replacement pattern,
					// so "$1" is inserted as typed; assigning SelectedText also raises TextChanged
					// and marks the tab unsaved.
					richTextBox.SelectedText = substitution;
				}
				else // もなかったら
				{
					Reference(formReferenceWord);
				}
		}

		public void AllSubstitution(object sender,EventArgs e)
		{
			// Stores the sender in the form's field as well, so later F3 and menu searches use
			// this dialog.
			formReferenceWord = sender as FormReferenceWord;

			string  referenceWord = formReferenceWord.ReferenceWord;
			string  substitution  = formReferenceWord.Substitution;

			// 置換前と置換後が同じならなにもしない
			if(referenceWord == substitution)
			{
				return;
			}

			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = (TabTagData)tabPage.Tag;

			// For example, text "aaa", word "a" and replacement "b": each pass finds the next "a"
			// directly after the last insertion, giving "baa", "bba" and then "bbb", and the
			// status bar shows 3.
			int count = 0;

			System.Windows.Forms.RichTextBox richTextBox = tabTagData.RichTextBox;

			// Replace-all starts from the top of the text with no selection and always searches
			// forward, whatever direction is set on the dialog.
			richTextBox.Select(0,0);

			while (Reference(formReferenceWord,false)== true)
			{
				count++;
				int length = richTextBox.SelectionLength;
				richTextBox.SelectedText = substitution;
				// The next search starts right after the inserted text, so a match directly after
				// it is found too; each found match is replaced and counted once. After an empty
				// match it starts one further, so that match is not found again, and the end of
				// the text ends it. Select keeps the length 0 (Mono's SelectionStart setter brings
				// back the replaced match's length).
				if(length == 0 && richTextBox.SelectionStart >= richTextBox.TextLength)
				{
					break;
				}
				richTextBox.Select(richTextBox.SelectionStart+(length == 0 ? 1 : 0),0);
			}
			// The count appears only in the status bar.
			SetTitle(count+"回置換しました");
		}

		/// <summary>
		/// Handler for the dialog's search button. It ignores senders that are not a
		/// FormReferenceWord and searches in the dialog's own direction.
		/// </summary>
		public void Reference(object sender,EventArgs e)
		{
			FormReferenceWord formReferenceWord;

			formReferenceWord = sender as FormReferenceWord;

			if(formReferenceWord == null)
			{
				return;
			}

			Reference(formReferenceWord);
		}

		public bool Reference(FormReferenceWord formReferenceWord)
		{
			return Reference(formReferenceWord,formReferenceWord.ReferenceRightToLeft);
		}

		/// <summary>
		/// Takes the pattern, regex flag and case setting from the dialog, but the direction from
		/// the parameter, so F3 and Shift+F3 can force a direction. Returns false when there is no
		/// tab, the pattern is invalid or nothing matches.
		/// </summary>
		public bool Reference(FormReferenceWord formReferenceWord,bool rightToLeft)
		{

			// メニューからダイアログアイテムから押せる項目押されていた場合参照を行う
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return false;
			}
			TabTagData tabTagData = (TabTagData)tabPage.Tag;

			bool regBool = formReferenceWord.RegBool;
			string   referenceWord = formReferenceWord.ReferenceWord;
			bool ignoreCase = formReferenceWord.IgnoreCase;
			
			return  ReferenceSelectWord(tabTagData.RichTextBox,referenceWord,regBool,ignoreCase,rightToLeft);
		}

		/// <summary>
		/// Selects the next match in the editor and returns whether one was found. Forward searches
		/// the text from the caret, backward searches only the text before the caret, and an
		/// invalid pattern shows its error and returns false.
		/// </summary>
		public bool ReferenceSelectWord(System.Windows.Forms.RichTextBox richTextBox,string referenceWord,bool regBool,bool ignoreCase,bool rightToLeft)
		{
			if(regBool == false) // 正規表現しないなら文字の正規表現用にエスケープにする
			{
				referenceWord = System.Text.RegularExpressions.Regex.Escape(referenceWord);
			}

			System.Text.RegularExpressions.Regex regex;
			System.Text.RegularExpressions.Match m;

			switch(rightToLeft)
			{
				case true:
					try // 検索文字列の作成
					{
						// The regex is built with IgnoreCase only when ignoreCase is true.
						if(ignoreCase == false)
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.Compiled|System.Text.RegularExpressions.RegexOptions.RightToLeft );
						}
						else
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.Compiled|System.Text.RegularExpressions.RegexOptions.RightToLeft);
						}
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
						return false;
					}
					
					// 選択位置より前の文字列から検索する
					m = regex.Match(richTextBox.Text.Substring(0,richTextBox.SelectionStart)); 

					if (m.Success == false)
					{
						return false;
					}
					// The substring starts at 0, so m.Index is already a position in the whole
					// text.
					richTextBox.SelectionStart = m.Index;
					richTextBox.SelectionLength = m.Length;
					richTextBox.Focus();
					return true;

				case false:
					
					try // 検索文字列の作成
					{
						if(ignoreCase == false)
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.Compiled);
						}
						else
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.Compiled);
						}
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
						return false;
					}

					// With a selection, the start moves one character forward so the next search
					// does not find the same match again at the same position.
					if(richTextBox.SelectionLength != 0)
					{
						richTextBox.SelectionStart +=1;				
					}

					// Searches only the text after the caret, so m.Index is relative to that
					// substring; the assignment below adds SelectionStart back to get the position
					// in the whole text.
					m = regex.Match(richTextBox.Text.Substring(richTextBox.SelectionStart));     

					if (m.Success == false) // もし見つからなかったら
					{
						// On failure the one-character step made above is undone, so the caret
						// stays where it was.
						if(richTextBox.SelectionLength != 0)
						{
							richTextBox.SelectionStart -=1;
						}
						return false;
					}

					// For example, "abcabc" with the first "abc" selected: start moves to 1,
					// "bcabc" matches at 2, and 2 + 1 gives 3, selecting the second "abc".
					richTextBox.SelectionStart = m.Index + richTextBox.SelectionStart;
					richTextBox.SelectionLength = m.Length;

					richTextBox.Focus();
					return true;
			}
			return true;
		}

		/// <summary>
		/// Builds the regex with the same option rules as ReferenceSelectWord, but returns it
		/// instead of searching; after showing the error for an invalid pattern it returns null.
		/// </summary>
		public System.Text.RegularExpressions.Regex MakeRegex(string referenceWord,bool regBool,bool ignoreCase,bool rightToLeft)
		{
			if(regBool == false) // 正規表現しないなら文字の正規表現用にエスケープにする
			{
				referenceWord = System.Text.RegularExpressions.Regex.Escape(referenceWord);
			}

			System.Text.RegularExpressions.Regex regex;

			switch(rightToLeft)
			{
				case true:
					try // 検索文字列の作成
					{
						// The ignoreCase flag maps to the options the same way as in
						// ReferenceSelectWord: true builds with IgnoreCase.
						if(ignoreCase == false)
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.Compiled|System.Text.RegularExpressions.RegexOptions.RightToLeft );
						}
						else
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.Compiled|System.Text.RegularExpressions.RegexOptions.RightToLeft);
						}
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
						return null;
					}
					return regex;

				case false:
					
					try // 検索文字列の作成
					{
						if(ignoreCase == false)
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.Compiled);
						}
						else
						{
							regex = new System.Text.RegularExpressions.Regex(referenceWord,
								System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.Compiled);
						}
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
						return null;
					}

					return regex;
			}
			return null;
		}

		/// <summary>
		/// Writes to the status-bar label, prefixed with the title, not to the window caption.
		/// </summary>
		private void SetTitle(string text)
		{
			this.toolStripStatusLabel1.Text = title+" "+text;
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Finishes setup once the injected settings and Susie control are present: tree filter,
		/// pane sizes, both menu copies, the history, the search dialog and a first blank tab.
		/// </summary>
		private void FormTreeViewTextEditor_Load(object sender, System.EventArgs e)
		{
			// Builds a comma-separated list of regex patterns for archive extensions and then
			// drops the final comma.
			string fileWildCard = ".*\\.zip,.*\\.lzh,";

			foreach(string ext in this.susieCenterControl.archiveExtensions)
			{
				fileWildCard +=".*\\"+ext+",";
			}

			// The string always ends with a comma, so this cut is safe. With no extra archive
			// extensions ".*\.zip,.*\.lzh," becomes ".*\.zip,.*\.lzh".
			fileWildCard = fileWildCard.Substring(0,fileWildCard.Length -1);

			this.fileFolderTreeView1.SelectExtensionsString = fileWildCard;
			this.fileFolderTreeView1.SusieCenterControl = susieCenterControl;
			fileFolderListView1.SusieCenterControl = susieCenterControl;

			this.Text=title;
			// The saved sizes were measured after the form's auto scaling, which ran again on them just
			// before Load (Mono's fonts are not the designer's 5x12); set them back so they do not grow at
			// each start.
			this.fileFolderTreeView1.Height = formTreeViewTextEditorSetting.TreeViewHeight;
			this.panel1.Width = formTreeViewTextEditorSetting.LeftWidth;

			// The File menu gets the commands first and the history items after them; the tab
			// context menu gets the commands only.
			MakeMenu(this.ファイルFToolStripMenuItem.DropDownItems);
			MakeMenu(this.contextMenu2.Items);	
			MakeMenuHistoryFilePaths(this.ファイルFToolStripMenuItem.DropDownItems);
			MakeHistory();

			// Made once and owned by this form, so it stays above the editor. Later code shows and
			// hides it through Visible instead of making it again.
			formReferenceWord = new FormReferenceWord();
			formReferenceWord.Owner = this;
			formReferenceWord.ReferencePushed += new EventHandler(this.Reference);
			formReferenceWord.SubstitutionPushed += new EventHandler(this.Substitution);
			formReferenceWord.AllSubstitutionPushed += new EventHandler(this.AllSubstitution);
			formReferenceWord.F3Pushed += new EventHandler(this.F3Pushed);
			formReferenceWord.SF3Pushed += new EventHandler(this.SF3Pushed);
			// A blank tab is always opened at start, so the editor never starts with no tabs.
			newFile();
			tabControl1.SelectedTab = tabControl1.TabPages[0];
		}

		/// <summary>
		/// A node whose Tag is not a FilePathWithArchiveFunction gives the list null.
		/// </summary>
		private void fileFolderTreeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.fileFolderListView1.FilePathWithArchiveFunctionValue = e.Node.Tag as FilePathWithArchiveFunction;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Opens the settings editor without blocking; its OK and Cancel events decide whether the
		/// copy is applied.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			FormCommonSetting formCommonSetting = new FormCommonSetting();
			// Edits are made on a copy and apply only when OK is pressed.
			formCommonSetting.SelectedObject = this.FormTreeViewTextEditorSettingValue.Clone();
			formCommonSetting.OkPushed +=new EventHandler(SettingOkPushed);
			formCommonSetting.CancelPushed +=new EventHandler(SettingCancelPushed);
			formCommonSetting.Show();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			newFile();
		}

		/// <summary>
		/// Overwrites the selected tab's file. An archive member is refused, and a tab with no path
		/// is sent to the save dialog instead.
		/// </summary>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = tabPage.Tag as TabTagData;
			
			// Files inside an archive cannot be overwritten in place; Save As is still available.
			if(tabTagData.FilePathWithArchiveFunction.LibraryPath != null)
			{
				SetTitle("書庫ファイル内のファイルは上書き保存できません");
				return;
			}

			// A tab that has never been saved has an empty or null path and goes through the Save
			// As dialog.
			if(tabTagData.FilePathWithArchiveFunction.Path == "" || tabTagData.FilePathWithArchiveFunction.Path == null)
			{
				if(SaveFile(tabTagData) == System.Windows.Forms.DialogResult.OK)
				{
					SetTitle(tabTagData.FilePathWithArchiveFunction.FileName+" 名前を付けて保存しました");
					tabTagData.SaveFlag = true;
				}				
				return;
			}
			else
			{
				// No dialog is shown here; the text is written straight back to the tab's path
				// with SaveEncodingType.
				SaveFile(tabTagData.FilePathWithArchiveFunction.Path,tabTagData.RichTextBox.Text,(int)this.formTreeViewTextEditorSetting.SaveEncodingType);
				tabTagData.SaveFlag = true;
				SetTitle(tabTagData.FilePathWithArchiveFunction.FileName+" 上書き保存しました");
			}
		}

		/// <summary>
		/// Always asks for a name, archive members included. Afterwards the tab points at the new
		/// local file, so a later overwrite goes there.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			TabTagData tabTagData = tabPage.Tag as TabTagData;

			if(SaveFile(tabTagData) == System.Windows.Forms.DialogResult.OK)
			{
				SetTitle(tabTagData.FilePathWithArchiveFunction.FileName+" 名前を付けて保存しました");
				tabTagData.SaveFlag = true;
			}		
		}

		private void fileFolderListView1_DoubleClick(object sender, System.EventArgs e)
		{
			FileFolderListView3 fileFolderListView = (FileFolderListView3)sender;
			ListViewItem item = fileFolderListView.SelectedItems[0];			

			FilePathWithArchiveFunction fPWAF = item.Tag as FilePathWithArchiveFunction;

			// Subscribers may take over the double-click by setting Cancel; otherwise only files
			// whose extension is in TextOpenExtensions open as text.
			if(this.formTreeViewTextEditorDoubleClick != null)
			{
				System.ComponentModel.CancelEventArgs cancelArgs = new System.ComponentModel.CancelEventArgs();
				this.formTreeViewTextEditorDoubleClick(fPWAF,cancelArgs);
				if(cancelArgs.Cancel == true)
				{
					return;
				}
			}
			// Files with other extensions do nothing on double-click unless a subscriber handles
			// them.
			foreach(CharSplitString ext in this.formTreeViewTextEditorSetting.TextOpenExtensions)
			{
				// Lower-cased extension with its dot is compared to "." plus each setting entry,
				// for example ".TXT" matches "txt".
				if(Path.GetExtension(fPWAF.Path).ToLower()== "."+ext.SplitString)
				{
					this.AddTabPage(fPWAF);
					return;
				}
			}
		}

		// ファイルから読み込む処理
		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			// Only Cancel stops here; the chosen local path is turned into an entry and opened in
			// a new tab.
			if(this.openFileDialog1.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			this.AddTabPage(FilePathControl.GetFilePathWithArchiveFunctionFromFilePath(this.openFileDialog1.FileName));
		}

		private void fileFolderListView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void fileFolderListView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
		}

		private void menuItem15_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Closes only the selected tab, with the usual prompt if it has changes.
		/// </summary>
		private void menuItem16_Click(object sender, System.EventArgs e)
		{
			if(this.tabControl1.SelectedTab == null)
			{
				return;
			}

			this.CloseTab(this.tabControl1.SelectedTab);
		}

		private void FormTreeViewTextEditor_Closed(object sender, System.EventArgs e)
		{
		}

		private void FormTreeViewTextEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			
			// File watching stops before the prompts start and is turned back on through
			// SetListView only when closing is cancelled.
			this.fileFolderListView1.FileSystemWatcher.EnableRaisingEvents = false;

			// After each CloseTab that removes a page, SelectedTab moves to another page or
			// becomes null once none are left, which ends the loop.
			CancelFlag = false;
			// Tabs are closed one at a time until none are left; the first one the user keeps open
			// cancels closing the form.
			while(tabControl1.SelectedTab != null)
			{
				if(CloseTab(tabControl1.SelectedTab) == false)
				{
					e.Cancel = true;
					CancelFlag = true;
					break;
				}
			}

			if(e.Cancel == true)
			{
				this.fileFolderListView1.SetListView();
			}
		}

		/// <summary>
		/// Opens the selected list item as text whatever its extension, unlike a double-click,
		/// which checks the extension list.
		/// </summary>
		private void menuItem17_Click(object sender, System.EventArgs e)
		{
			if(this.fileFolderListView1.SelectedItems.Count==0)
			{
				return;
			}

			this.AddTabPage(fileFolderListView1.SelectedItems[0].Tag as FilePathWithArchiveFunction);
		}

		/// <summary>
		/// Opens the selected item with its associated program. It first sets the process-wide
		/// current directory to the file's folder and leaves it there; any error is shown in a
		/// message box.
		/// </summary>
		private void menuItem18_Click(object sender, System.EventArgs e)
		{
			if(this.fileFolderListView1.SelectedItems.Count==0)
			{
				return;
			}

			FilePathWithArchiveFunction selectFilePathWithArchiveFunction = fileFolderListView1.SelectedItems[0].Tag as FilePathWithArchiveFunction;

			try
			{
				System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(selectFilePathWithArchiveFunction.Path));
				System.Diagnostics.Process.Start(selectFilePathWithArchiveFunction.Path);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Closes the form returned by ParentForm, not just this window.
		/// </summary>
		private void menuItem20_Click(object sender, System.EventArgs e)
		{
			this.ParentForm.Close();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
		}
		/// <summary>
		/// The check reads the list's Visible property, which is false whenever its parent panel is
		/// hidden, so it tracks the panel toggled here.
		/// </summary>
		private void menuItem22_Click(object sender, System.EventArgs e)
		{
			// The left pane is shown or hidden as a whole together with its splitter.
			if(this.fileFolderListView1.Visible == true)
			{
				this.panel1.Visible = false;
				this.splitter2.Visible = false;
			}
			else
			{
				this.panel1.Visible = true;
				this.splitter2.Visible = true;
			}
		}

		/// <summary>
		/// A right-click shows the second copy of the file menu at the pointer, in tabControl1
		/// coordinates.
		/// </summary>
		private void tabControl1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				System.Drawing.Point point = new System.Drawing.Point(e.X,e.Y);
				this.contextMenu2.Show(this.tabControl1,point);
			}
		}

		/// <summary>
		/// Accepts Explorer file lists and archive-aware entry lists as a copy; for any other data
		/// the effect is not set here, so the drop is refused.
		/// </summary>
		private void tabControl1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent(DataFormats.FileDrop) ||
				e.Data.GetDataPresent(typeof(FilePathWithArchiveFunctions)))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void tabControl1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
			
			// File paths dropped from Explorer are checked before the archive-aware object type.
			if(e.Data.GetDataPresent(DataFormats.FileDrop) == true) //たまにオブジェクトタイプ取れない場合がある
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				foreach(string file in files)
				{
					fPWAFs.AppendFilePathWithArchiveFunction(FilePathControl.GetFilePathWithArchiveFunctionFromFilePath(file));
				}
			}
			else if(e.Data.GetDataPresent(typeof(FilePathWithArchiveFunctions)) == true)
			{
				fPWAFs = (FilePathWithArchiveFunctions)e.Data.GetData(typeof(FilePathWithArchiveFunctions));
			}
			// If neither format is present the collection stays empty and no tab opens.
			this.AddTabFromFilePaths(fPWAFs);
		}

		private void RichText_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent(DataFormats.FileDrop) ||
				e.Data.GetDataPresent(typeof(FilePathWithArchiveFunctions)))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Handles a drop on an editor the same way as a drop on the tab strip.
		/// </summary>
		private void RichText_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
			
			if(e.Data.GetDataPresent(DataFormats.FileDrop) == true) //たまにオブジェクトタイプ取れない場合がある
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				foreach(string file in files)
				{
					fPWAFs.AppendFilePathWithArchiveFunction(FilePathControl.GetFilePathWithArchiveFunctionFromFilePath(file));
				}
			}
			else if(e.Data.GetDataPresent(typeof(FilePathWithArchiveFunctions)) == true)
			{
				fPWAFs = (FilePathWithArchiveFunctions)e.Data.GetData(typeof(FilePathWithArchiveFunctions));
			}
			this.AddTabFromFilePaths(fPWAFs);
		}

		/// <summary>
		/// Shows the search dialog only when a tab is open.
		/// </summary>
		private void menuItem5_Click_1(object sender, EventArgs e)
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			this.formReferenceWord.Visible = true;
		}

		/// <summary>
		/// F3 in the menu searches forward with the dialog's current pattern.
		/// </summary>
		private void menuItem6_Click_1(object sender, EventArgs e)
		{
			Reference(this.formReferenceWord,false);
		}

		/// <summary>
		/// Shift+F3 searches backward.
		/// </summary>
		private void menuItem7_Click_1(object sender, EventArgs e)
		{
			Reference(this.formReferenceWord,true);
		}

		/// <summary>
		/// Replace opens the same dialog as search; the dialog's own buttons choose between
		/// replacing one match and replacing all.
		/// </summary>
		private void menuItem14_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.TabPage tabPage = this.tabControl1.SelectedTab;
			if(tabPage == null)
			{
				return;
			}
			this.formReferenceWord.Visible = true;
		}

		private void 切り取りToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Cut();
		}

		private void コピーToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Copy();
		}

		private void 貼り付けToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Paste();
		}

		private void アンドゥToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Undo();
		}

		private void リドゥToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Redo();
		}

		/// <summary>
		/// False disables the Edit and Search menu items along with their shortcut keys, and true
		/// turns them all back on; the File menu is left alone.
		/// </summary>
		public void ShortCutEnabled(bool b)
		{
			if(b == false)
			{
				this.切り取りToolStripMenuItem.Enabled = false;
				this.コピーToolStripMenuItem.Enabled = false;
				this.貼り付けToolStripMenuItem.Enabled = false;
				this.アンドゥToolStripMenuItem.Enabled = false;
				this.リドゥToolStripMenuItem.Enabled = false;
				this.検索ToolStripMenuItem1.Enabled = false;
				this.次を検索ToolStripMenuItem.Enabled = false;
				this.前を検索ToolStripMenuItem.Enabled = false;
				this.置換ToolStripMenuItem.Enabled = false;
			}
			else if(b == true)
			{
				this.切り取りToolStripMenuItem.Enabled = true;
				this.コピーToolStripMenuItem.Enabled = true;
				this.貼り付けToolStripMenuItem.Enabled = true;
				this.アンドゥToolStripMenuItem.Enabled = true;
				this.リドゥToolStripMenuItem.Enabled = true;
				this.検索ToolStripMenuItem1.Enabled = true;
				this.次を検索ToolStripMenuItem.Enabled = true;
				this.前を検索ToolStripMenuItem.Enabled = true;
				this.置換ToolStripMenuItem.Enabled = true;
			}
		}

		/// <summary>
		/// Serializable settings, edited in a property grid through the Category and Description
		/// attributes; members marked Browsable(false) are hidden from that grid.
		/// </summary>
		[Serializable]
		public class FormTreeViewTextEditorSetting : ICloneable
		{
			/// <summary>
			/// The values are Windows code pages passed to Encoding.GetEncoding, so names and
			/// numbers must stay in step.
			/// </summary>
			public enum EncodingType
			{
				ShiftJIS = 932, 
				JIS = 50220, 
				EUC = 51932, 
				UTF8 = 65001, 
			}

			/// <summary>
			/// These defaults match the designer's 128-pixel left panel and 120-pixel tree.
			/// </summary>
			private int leftWidth = 128;
			private int treeViewHeight = 120;
			/// <summary>
			/// Holds FilePathWithArchiveFunction entries, newest first, kept to at most five by
			/// AddHistory.
			/// </summary>
			[Browsable(false)]
			public System.Collections.ArrayList HistoryFilePaths
			{
				set
				{
					historyFilePaths = value;
				}
				get
				{
					return historyFilePaths;
				}
			}

			[Category("表示"),
			Description("左のファイルの一覧の横幅")]
			public int LeftWidth
			{
				set 
				{
				    leftWidth = value;
				}
				get
				{
					return leftWidth;
				}
			}

			[Category("表示"),
			Description("ツリービューの高さ")]
			public int TreeViewHeight
			{
				set 
				{
				    treeViewHeight = value;
				}
				get
				{
					return treeViewHeight;
				}
			}
			System.Collections.ArrayList historyFilePaths = new System.Collections.ArrayList();
			private Font font = new Font("ＭＳ ゴシック",12);
			private Color backColor = Color.White;
			private Color foreColor = Color.Black;

			[Category("表示"),
			Description("フォント")]
			public Font Font
			{
				set 
				{
				    font = value;
				}
				get
				{
					return font;
				}
			}

			[Category("表示"),
			Description("全景色")]
			public Color ForeColor
			{
				set 
				{
				    foreColor = value;
				}
				get
				{
					return foreColor;
				}
			}

			[Category("表示"),
			Description("全景色")]
			public Color BackColor
			{
				set 
				{
				    backColor = value;
				}
				get
				{
					return backColor;
				}
			}

			/// <summary>
			/// The parsed form of TextOpenExtensionsString. It has no setter and is replaced as a
			/// whole only when that string is set.
			/// </summary>
			[Browsable(false)]
			public CharSplitStrings TextOpenExtensions
			{
				get
				{
					return this.textOpenExtensions;
				}
			}

			private CharSplitStrings textOpenExtensions = new CharSplitStrings();

			/// <summary>
			/// Sets the defaults through the property so the parsed list is built too; the
			/// double-click check compares each entry with "." in front, such as ".txt".
			/// </summary>
			public FormTreeViewTextEditorSetting()
			{
				this.TextOpenExtensionsString = "txt,ini,doc,bat,html,htm,shtml";
			}

			string textOpenExtensionString = "";
			[Category("全般設定"),
			Description("ファイルをダブルクリックしたときにテキストファイルとして開く拡張子")]
			public string TextOpenExtensionsString
			{
				get 
				{
					return this.textOpenExtensionString;
				}
				set 
				{
					// The new value is parsed before it is stored, so a bad format throws and
					// keeps the old list.
					CharSplitStrings tmp = new CharSplitStrings();
					if(tmp.SetCharSplitStringsString(value) == false)
					{
						throw new Exception("書式が間違っています");
					}
					this.textOpenExtensionString = value;
					this.textOpenExtensions = tmp;

				}
			}
			/// <summary>
			/// Loading and saving both default to the ShiftJIS code page.
			/// </summary>
			private EncodingType saveEncodingType = EncodingType.ShiftJIS;		
			private EncodingType loadEncodingType = EncodingType.ShiftJIS;

			[Category("全般設定"),
			Description("読み込み文字コード")]
			public EncodingType LoadEncodingType
			{
				set 
				{
				    loadEncodingType = value;
				}
				get
				{
					return loadEncodingType;
				}
			}

			[Category("全般設定"),
			Description("保存文字コード")]
			public EncodingType SaveEncodingType
			{
				set 
				{
				    saveEncodingType = value;
				}
				get
				{
					return saveEncodingType;
				}
			}

			/// <summary>
			/// The form's settings setter applies these defaults, which place a 640 by 480 window
			/// at the top-left of the screen.
			/// </summary>
			Point location = new Point(0,0);
			[Category("配置"),
			Description("表示位置")]
			public Point Location
			{
				set 
				{
				    location = value;
				}
				get
				{
					return location;
				}
			}
			Size windowSize = new Size(640,480);
			[Category("配置"),
			Description("ウインドウのサイズ")]
			public Size WindowSize
			{
				set 
				{
				    windowSize = value;
				}
				get
				{
					return windowSize;
				}
			}

			// ディープコピー
			public object Clone()
			{ 
				// Starts from a new instance, whose constructor fills in the default extension
				// list before the copy below replaces it.
				FormTreeViewTextEditorSetting tmp = new FormTreeViewTextEditorSetting();
				tmp.windowSize = windowSize;
				tmp.location = location;
				tmp.saveEncodingType = saveEncodingType;
				tmp.loadEncodingType = loadEncodingType;
				// Set through the property so the parsed extension list is built again for the
				// copy.
				tmp.TextOpenExtensionsString = TextOpenExtensionsString;
				tmp.foreColor = foreColor;
				tmp.backColor = backColor;
				// The Font reference is shared, not copied.
				tmp.Font = font;
				// ArrayList.Clone is shallow, so both settings share the same history entries.
				tmp.historyFilePaths = (System.Collections.ArrayList)historyFilePaths.Clone();
				tmp.treeViewHeight = treeViewHeight;
				tmp.leftWidth = leftWidth;
				return tmp;
			}
		}
	}
}
