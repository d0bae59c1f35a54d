/*
 * Runs one file-manager window. The left side holds a folder tree and a favourites list. The right
 * side has one tab per open folder or archive, each with a path box, an up button, a detail list
 * and a scrollable grid of image thumbnails. SetPath and SetPathAndImage point a tab's list at a
 * location; SetPathAndImage also gathers the images there, ResizePanel2 lays out the grid, and
 * PictureBoxsSet asks the shared ImageControl for one page of thumbnails, which come back through
 * EndThread on the UI thread. While a batch is out, the list, tree and tab clicks are disabled,
 * and GetPictureThreadNum lets only the newest batch fill the grid. Layout, colours and each tab's
 * location live in Form1Setting behind Form1SettingValue, and the favourites collection and the
 * static RenewalFavorite event are shared with the other windows.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Data;
using SOLTATOR.CommonClass;
using SOLTATOR.CommonControl;
using SOLTATOR.FPWAF;
using System.Text;
using SOLTATOR.SusieControl;
using SOLTATOR.Win32;
using SOLTATOR.Compress;
using System.Threading;
using System.Xml.Serialization;

namespace FilerStudio
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Holds a window's layout, list colours, thumbnail grid geometry, compression options and
        /// the location of each open tab. The Category and Description attributes label the
        /// properties in a property grid, and Browsable(false) keeps CompressSetting, FPWAFs,
        /// ListViewSort and SplitterDistance out of it.
        /// </summary>
        [Serializable]
        public class Form1Setting : ICloneable
        {
            /// <summary>
            /// Defaults used by the constructor and the field initialisers: a 700×480 window and
            /// 160×120 thumbnails spaced 20 pixels apart both ways.
            /// </summary>
            public static int defaultWidth = 700;
            public static int defaultHeight = 480;
            public static int defaultPictureBoxWidth = 160;
            public static int defaultPictureBoxHeight = 120;
            public static int defaultPictureBoxHorizontalspace = 20;
            public static int defaultPictureBoxVerticalspace = 20;
            public static bool defaultImageRatioFlag = true;

            private bool mdiFlag = true;

            /// <summary>
            /// Null until Form1_Load fills it with the form's own font; AddTabPage applies it to a
            /// new list only when it is set.
            /// </summary>
            private Font _ListViewFont;
            private Size windowSize;
           private bool imageRatioFlag = defaultImageRatioFlag;
            /// <summary>
            /// Keeps the last sort column and direction, so a second click on the same header
            /// reverses the order the first one gave.
            /// </summary>
            private ListViewSort listViewSort = new ListViewSort();
            private Color _LibraryFileColor = Color.Blue;
            private Color _ExtensionColor = Color.Red;
            private Color _ForeColor = Color.Black;
            private Color _BackColor = Color.White;

            private bool visibleTreeViewFlag = true;
            private Size pictureBoxSize;
            private int pictureBoxHorizontalspace = defaultPictureBoxHorizontalspace;
           private int pictureBoxVerticalspace = defaultPictureBoxVerticalspace;
            /// <summary>
            /// Widths of the name, size, percent, file count and time columns, in that order;
            /// AddTabPage applies them to each new tab's list.
            /// </summary>
            private int colum1Width = 150;
            private int colum2Width = 100;
            private int colum3Width = 100;
            private int colum4Width = 100;
            private int colum5Width = 100;
            /// <summary>
            /// Height of a tab's upper panel (path box and list). SplitterMoved updates it whenever
            /// any tab's splitter is dragged, so new tabs open with the same split.
            /// </summary>
            private int splitterDistance = 250;
            [XmlArrayItem(typeof(FilePathWithArchiveFunction))]
            private ArrayList fPWAFs = new ArrayList();

            private CompressSetting compressSetting = new CompressSetting();

            /// <summary>
            /// Copies the setting for the settings dialog, so the dialog edits a copy and not the
            /// live object. The font and the compression setting are cloned, but FPWAFs is the same
            /// list object in both; the copy gets a new ListViewSort, so its sort column and
            /// direction start over.
            /// </summary>
            public object Clone()
            {
                Form1Setting form1Setting = new Form1Setting();
                form1Setting._ListViewFont = this._ListViewFont.Clone() as Font;
                form1Setting.windowSize = this.windowSize;
                form1Setting.ImageRatioFlag = this.ImageRatioFlag;
                form1Setting.MdiFlag = this.MdiFlag;
                form1Setting.PictureBoxSize = this.PictureBoxSize;
                form1Setting.PictureBoxHorizontalspace = this.PictureBoxHorizontalspace;
                form1Setting.PictureBoxVerticalspace = this.PictureBoxVerticalspace;
                form1Setting.visibleTreeViewFlag = this.visibleTreeViewFlag;
                form1Setting.colum1Width = this.colum1Width;
                form1Setting.colum2Width = this.colum2Width;
                form1Setting.colum3Width = this.colum3Width;
                form1Setting.colum4Width = this.colum4Width;
                form1Setting.colum5Width = this.colum5Width;
                form1Setting.splitterDistance = this.splitterDistance;
                form1Setting.FPWAFs = this.FPWAFs;
                form1Setting.compressSetting = this.CompressSetting.Clone() as CompressSetting;
                form1Setting.BackColor = this.BackColor;
                form1Setting.ForeColor = this.ForeColor;
                form1Setting._ExtensionColor = this._ExtensionColor;
                form1Setting._LibraryFileColor = this._LibraryFileColor;
                return form1Setting;
            }

            [Browsable(false)]
            public CompressSetting CompressSetting
            {
                set
                {
                    compressSetting = value;
                }
                get
                {
                    return compressSetting;
                }
            }
            
            [Browsable(false)]
            public ArrayList FPWAFs
            {
                get
                {
                    return fPWAFs;
                }
                set
                {
                    fPWAFs = value;
                }
            }

            /// <summary>
            /// Read-only: the same sorter instance stays with the setting, and ColumnClick changes
            /// it in place.
            /// </summary>
            [Browsable(false)]
            public ListViewSort ListViewSort
            {
                get
                {
                    return listViewSort;
                }
            }
            
            [Browsable(false)]
            public int SplitterDistance
            {
                get
                {
                    return splitterDistance;
                }
                set
                {
                    splitterDistance = value;
                }
            }

            #region リストビュー設定
            [Category("カラム")]
            [Description("名前カラムの幅")]
            public int Colum1Width
            {
                get
                {
                    return colum1Width;
                }
                set
                {
                    colum1Width = value;
                }
            }

            [Category("カラム")]
            [Description("ファイルサイズの幅")]
            public int Colum2Width
            {
                get
                {
                    return colum2Width;
                }
                set
                {
                    colum2Width = value;
                }
            }

            [Category("カラム")]
            [Description("%の幅")]
            public int Colum3Width
            {
                get
                {
                    return colum3Width;
                }
                set
                {
                    colum3Width = value;
                }
            }

            [Category("カラム")]
            [Description("ファイル数の幅")]
            public int Colum4Width
            {
                get
                {
                    return colum4Width;
                }
                set
                {
                    colum4Width = value;
                }
            }

            [Category("カラム")]
            [Description("更新日時の幅")]
            public int Colum5Width
            {
                get
                {
                    return colum5Width;
                }
                set
                {
                    colum5Width = value;
                }
            }

            [Category("リストビュー設定")]
            [Description("ファイラーのフォント設定")]
            public Font ListViewFont
            {
                get
                {
                    return _ListViewFont;
                }
                set
                {
                    _ListViewFont = value;
                }
            }
            #endregion

            #region 全般設定
            /// <summary>
            /// When false, the Form1SettingValue setter hides the folder tree; the getter reads the
            /// tree's current visibility back.
            /// </summary>
            [Category("全般設定")]
            [Description("ファイルフォルダツリービューを表示する")]
            public bool VisibleTreeViewFlag
            {
                set
                {
                    visibleTreeViewFlag = value;
                }
                get
                {
                    return visibleTreeViewFlag;
                }
            }

            /// <summary>
            /// When true, PictureBoxPaint2 centres each thumbnail in its box, and PictureBoxsSet
            /// passes the flag on to the thumbnail loader; when false the image is drawn from the
            /// box's top-left corner.
            /// </summary>
            [Category("全般設定")]
            [Description("イメージの比率をあわせる")]
            public bool ImageRatioFlag
            {
                set
                {
                    imageRatioFlag = value;
                }
                get
                {
                    return imageRatioFlag;
                }
            }
            #endregion
            #region 配置
            [Category("配置")]
            [Description("ウインドウのサイズ")]
            public Size WindowSize
            {
                get
                {
                    return windowSize;
                }

                set
                {
                    windowSize = value;
                }
            }
            [Category("配置")]
            [Description("MDI")]
            public bool MdiFlag
            {
                get
                {
                    return mdiFlag;
                }

                set
                {
                    mdiFlag = value;
                }
            }
            #endregion
            #region ピクチャーボックス
            /// <summary>
            /// Size of every thumbnail box; ResizePanel2 derives the grid's column and row counts
            /// from it and the two spacings, and PictureBoxsSet asks for thumbnails of this size.
            /// </summary>
            [Category("ピクチャーボックス")]
            [Description("ピクチャーボックスのサイズ。個別設定からの設定は無視されます。")]
            public Size PictureBoxSize
            {
                get
                {
                    return pictureBoxSize;
                }

                set
                {
                    pictureBoxSize = value;
                }
            }
            /// <summary>
            /// Gap in pixels between neighbouring boxes in a row; it also enters the column count
            /// formula in ResizePanel2.
            /// </summary>
            [Category("ピクチャーボックス")]
            [Description("ウインドウ同士の横の間隔")]
            public int PictureBoxHorizontalspace
            {
                get
                {
                    return pictureBoxHorizontalspace;
                }

                set
                {
                    pictureBoxHorizontalspace = value;
                }
            }
            /// <summary>
            /// Gap between rows; the file-name box of each slot sits at the top of this gap, right
            /// under its picture.
            /// </summary>
            [Category("ピクチャーボックス")]
            [Description("ウインドウ同士の縦の間隔")]
            public int PictureBoxVerticalspace
            {
                get
                {
                    return pictureBoxVerticalspace;
                }

                set
                {
                    pictureBoxVerticalspace = value;
                }
            }
            #endregion

            /// <summary>
            /// Size is a struct, so its width and height are set part by part from the static
            /// defaults; the other fields keep the values of their initialisers.
            /// </summary>
            public Form1Setting()
            {
                windowSize.Width = defaultWidth;
                windowSize.Height = defaultHeight;
                pictureBoxSize.Width = defaultPictureBoxWidth;
                pictureBoxSize.Height = defaultPictureBoxHeight;
            }

            /// <summary>
            /// Text colour AfterItemUpdate gives to list items whose extension is .exe, in any
            /// letter case.
            /// </summary>
            [Category("リストビュー設定")]
            [Description("実行ファイルの色")]
            public Color ExtensionColor
            {
                get { return _ExtensionColor; }
                set { _ExtensionColor = value; }
            }

            /// <summary>
            /// Text colour AfterItemUpdate gives to files CheckLibraryFile reports as archives.
            /// </summary>
            [Category("リストビュー設定")]
            [Description("書庫ファイルの色")]
            public Color LibraryFileColor
            {
                get { return _LibraryFileColor; }
                set { _LibraryFileColor = value; }
            }
            
            /// <summary>
            /// Applied to each list as AddTabPage creates it; a change reaches existing tabs only
            /// when the setter rebuilds them.
            /// </summary>
            [Category("リストビュー設定")]
            [Description("フォントの色")]
            public Color ForeColor
            {
                get { return _ForeColor; }
                set { _ForeColor = value; }
            }

            [Category("リストビュー設定")]
            [Description("背景の色")]
            public Color BackColor
            {
                get { return _BackColor; }
                set { _BackColor = value; }
            }
        }

        /// <summary>
        /// One slot of a tab's thumbnail grid: the picture box, the file-name box under it, the
        /// thumbnail shown now, the entry it stands for and the slot's position. ResizePanel2
        /// creates the slots, EndThread fills Image and FPWAF, and the picture box's Tag points
        /// back to the slot so click and paint handlers can find it.
        /// </summary>
        public class PictureBoxTextBox
		{
            public PictureBox PictureBox;
            public TextBox TextBox;
            public Image Image;
            public FilePathWithArchiveFunction FPWAF;
            /// <summary>
            /// Position in the grid counted row by row from the top-left; with three columns the
            /// second row starts at 3. Adding the scroll value times the column count turns it into
            /// an index in the tab's image list.
            /// </summary>
            public int Index;
		}

        /// <summary>
        /// Everything one tab owns. It is stored in the TabPage's Tag and in both split panels'
        /// Tag, so handlers reach it from whichever control raised the event.
        /// FilePathWithArchiveFunctions holds the image entries of the tab's location, the list the
        /// grid pages through.
        /// </summary>
        public class TagTabPage : IDisposable
        {
            /// <summary>
            /// Two-second refresh timer restarted by the file watcher handlers; when it fires,
            /// TimerEvent reloads the active tab's images.
            /// </summary>
            public System.Windows.Forms.Timer Timer;
            public TabPage TabPage;
            public SplitContainer SplitContainer;

            public Button Button;
            public TextBox TextBox;
            /// <summary>
            /// Slots of the thumbnail grid, cleared and rebuilt on every ResizePanel2.
            /// </summary>
            public ArrayList PictureBoxTextBoxs = new ArrayList();
            public FileFolderListView3 Fflv3;
            public FilePathWithArchiveFunctions FilePathWithArchiveFunctions = new FilePathWithArchiveFunctions();
            public Panel Panel1;
            public Panel Panel2;
            public VScrollBar VScrollBar1;
            
            /// <summary>
            /// Frees the grid's boxes and thumbnails, the up button's icon, then the tab's controls
            /// and its refresh timer; callers remove the page from the tab control after this.
            /// </summary>
            public void Dispose()
            {
                foreach (PictureBoxTextBox pb in this.PictureBoxTextBoxs)
                {
                    pb.PictureBox.Dispose();
                    pb.TextBox.Dispose();
                    if (pb.Image != null) pb.Image.Dispose();
                }
                // The up button's icon was loaded for this tab alone.
                this.Button.Image.Dispose();
                this.Fflv3.Dispose();
                this.VScrollBar1.Dispose();
                this.TabPage.Dispose();
                this.SplitContainer.Dispose();
                this.Timer.Dispose();
            }
        }

        /// <summary>
        /// Orders list items for a clicked column. Items of different file types are ordered by the
        /// numeric value of their type in both directions, so the type groups keep their places;
        /// only items of the same type are ordered by the column, reversed when descending.
        /// </summary>
        [Serializable]
        public class ListViewSort : IComparer
        {
            public enum SortFieldType
            {
                AscendingOrder,  // 昇順
                DescendingOrder, // 降順
            }

            SortFieldType sortFieldType;
            int sortColumIndex;

            /// <summary>
            /// Setting the same column again flips the direction, and a new column starts
            /// ascending: clicking the size column three times gives ascending, descending,
            /// ascending.
            /// </summary>
            public int SortColumIndex
            {
                set
                {
                    if (this.sortColumIndex == value)
                    {
                        this.sortFieldType = sortFieldType == SortFieldType.AscendingOrder ? SortFieldType.DescendingOrder : SortFieldType.AscendingOrder;
                    }
                    else
                    {
                        this.sortFieldType = SortFieldType.AscendingOrder;
                    }
                    this.sortColumIndex = value;
                }
            }
            #region IComparer メンバ

            /// <summary>
            /// Reads the entries from the items' Tag. rc is 1 or -1 and multiplies only the
            /// same-type comparisons. Column 0 compares the item text, 1 and 2 both compare the
            /// file size, 3 the file count and 4 the write time; any other column gives 0, treating
            /// the items as equal.
            /// </summary>
            public int Compare(object x, object y)
            {
                ListViewItem item01, item02;
                FilePathWithArchiveFunction fPWAF1, fPWAF2;
                int rc = 1;

                item01 = (ListViewItem)x;
                item02 = (ListViewItem)y;
                fPWAF1 = (FilePathWithArchiveFunction)item01.Tag;
                fPWAF2 = (FilePathWithArchiveFunction)item02.Tag;


                if (this.sortFieldType == SortFieldType.DescendingOrder) rc = -1;
                switch (this.sortColumIndex)
                {
                    case 0:
                        if (fPWAF1.TTFACCFileType == fPWAF2.TTFACCFileType)
                        {
                            return item01.Text.CompareTo(item02.Text) * rc;
                        }
                        else
                        {
                            // Different types: the lower enumeration value comes first whatever
                            // the direction; the two values cannot be equal here, so -1 and 1
                            // cover every case.
                            return (int)fPWAF1.TTFACCFileType <= (int)fPWAF2.TTFACCFileType ? -1 : 1;
                        }
                    case 1:
                    case 2:
                        if (fPWAF1.TTFACCFileType == fPWAF2.TTFACCFileType)
                        {
                            return fPWAF1.FileSize.CompareTo(fPWAF2.FileSize) * rc;
                        }
                        else
                        {
                            return (int)fPWAF1.TTFACCFileType <= (int)fPWAF2.TTFACCFileType ? -1 : 1;
                        }
                    case 3:
                        if (fPWAF1.TTFACCFileType == fPWAF2.TTFACCFileType)
                        {
                            return fPWAF1.FileNum.CompareTo(fPWAF2.FileNum) * rc;
                        }
                        else
                        {
                            return (int)fPWAF1.TTFACCFileType <= (int)fPWAF2.TTFACCFileType ? -1 : 1;
                        }
                    case 4:
                        if (fPWAF1.TTFACCFileType == fPWAF2.TTFACCFileType)
                        {
                            return fPWAF1.WriteTime.CompareTo(fPWAF2.WriteTime) * rc;
                        }
                        else
                        {
                            return (int)fPWAF1.TTFACCFileType <= (int)fPWAF2.TTFACCFileType ? -1 : 1;
                        }
                }
                return 0;
            }

            #endregion
        }

        /// <summary>
        /// Win32 left-button-down message, dropped by WndProc.
        /// </summary>
        const int WM_LBUTTONDOWN = 0x0201;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private Panel panel3;
        /// <summary>
        /// Favourite items being dragged inside the favourites list; ItemDrag fills it, DragOver
        /// and DragDrop read it.
        /// </summary>
        public FilerStudio.Form1.FavoriteDragDrop favoreiteDragDrop = new FilerStudio.Form1.FavoriteDragDrop();
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem 新しいウインドウToolStripMenuItem;
        private ToolStripMenuItem 切り取りToolStripMenuItem;
        private ToolStripMenuItem コピーToolStripMenuItem;
        private ToolStripMenuItem 削除ToolStripMenuItem;
        private ToolStripMenuItem 貼り付けToolStripMenuItem;
        private ToolStripMenuItem バージョン情報ToolStripMenuItem;
        private ToolStripMenuItem ヘルプToolStripMenuItem1;
        private SplitContainer splitContainer1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem toolStripMenuItem12;
        private ToolStripMenuItem toolStripMenuItem13;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem 新たしいタブで開くToolStripMenuItem;
        private ToolStripMenuItem このタブを閉じるToolStripMenuItem;
        private TabControl tabControl2;
        private TabPage tabPage1;
        private FileFolderTreeView fileFolderTreeView1;
        private TabPage tabPage2;
        private FileFolderListView2 fileFolderListView21;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem お気に入りの削除ToolStripMenuItem;
        private ToolStripMenuItem すべて選択AToolStripMenuItem;
        private CustomTabControl tabControl1;
        private ToolStripMenuItem 新しいウインドウで開くToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem コピーToolStripMenuItem1;
        private ToolStripMenuItem 削除ToolStripMenuItem1;

        /// <summary>
        /// Extra context menu commands, each a name and a handler; AddFilerStudioMenuItems adds
        /// them to the end of every context menu, and a new window is handed the same list.
        /// </summary>
        private ArrayList _FilerStudioMenuItems = new ArrayList();

        public ArrayList FilerStudioMenuItems
        {
            get { return this._FilerStudioMenuItems; }
            set { this._FilerStudioMenuItems = value; }
        }

        /// <summary>
        /// Number of thumbnail batches asked for and not yet returned to EndThread; only the batch
        /// that brings it back to 0 fills the grid.
        /// </summary>
        private int GetPictureThreadNum = 0;
        /// <summary>
        /// Stays false until Form1_Load ends; until then ResizePanel2 builds the grid but asks for
        /// no thumbnails.
        /// </summary>
        private bool PaintOnFlag = false;

        /// <summary>
        /// Thumbnails of the batch shown now, indexed by grid slot.
        /// </summary>
        private Image[] threadImages;
        
        public ArrayList pluginGraphicFilterTypes;

        private ListViewItem beforSelectItem;

        /// <summary>
        /// Favourites shown in the left list. New windows are handed this same collection, and
        /// DragDrop and the delete command change it in place, so the change reaches each of them.
        /// </summary>
        public FilePathWithArchiveFunctions favorite;
        
        /// <summary>
        /// Static, so each open window subscribes in Form1_Load and a single Invoke refreshes the
        /// favourites list in all of them.
        /// </summary>
        public static EventHandler RenewalFavorite;

        private int dragKeyState = 0;

        private Hashtable graphicFilters;
       
        private SusieCenterControl susieCenterControl;

        /// <summary>
        /// Columns and rows of the thumbnail grid from the latest ResizePanel2. They are form
        /// fields shared by every tab, and all slot-to-image index arithmetic uses them.
        /// </summary>
        private int pictureBoxWidthNumber;
        private int pictureBoxHeightNumber;
        

        /// <summary>
        /// Live settings; the Form1SettingValue getter refreshes parts of it from the controls
        /// before handing it out.
        /// </summary>
        private Form1Setting _Form1SettingValue = new Form1Setting();

        private ImageControl imageControl;

        /// <summary>
        /// Maps each Send To menu text to the shortcut's target. It is filled as GetSendItem runs,
        /// so two shortcuts with the same file name leave only the last target.
        /// </summary>
        private Hashtable sendToMenuHash = new Hashtable();

        private int imageIndex = -1;

        /// <summary>
        /// バリュー変化しているときのキャンセルフラグ。
        /// </summary>
        private bool vScrollBar1ValueChangeCancelFlag = false;

        private FolderSizeCalc folderSizeCalc;
		public Form1()
		{
            folderSizeCalc = new FolderSizeCalc();
            //
			// Windows フォーム デザイナ サポートに必要です。
			//
            this.InitializeComponent();
            // Mono sizes the tab strip by the first tab's caption, which the root tab leaves empty
            // (about 8 px high); the strip gets its normal height here, under Mono only.
            if (Type.GetType("Mono.Runtime") != null) this.tabControl1.ItemSize = new Size(0, this.tabControl1.Font.Height + this.tabControl1.Padding.Y * 2);
        }
 


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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
            System.Windows.Forms.TreeNode treeNode73 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode74 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode75 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode76 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode77 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode78 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode79 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode80 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode81 = new System.Windows.Forms.TreeNode("dummy");
            System.Windows.Forms.TreeNode treeNode82 = new System.Windows.Forms.TreeNode("dummy");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            System.Windows.Forms.TreeNode treeNode83 = new System.Windows.Forms.TreeNode("A:\\", new System.Windows.Forms.TreeNode[] {
            treeNode73});
            System.Windows.Forms.TreeNode treeNode84 = new System.Windows.Forms.TreeNode("C:\\", new System.Windows.Forms.TreeNode[] {
            treeNode74});
            System.Windows.Forms.TreeNode treeNode85 = new System.Windows.Forms.TreeNode("D:\\", new System.Windows.Forms.TreeNode[] {
            treeNode75});
            System.Windows.Forms.TreeNode treeNode86 = new System.Windows.Forms.TreeNode("E:\\", new System.Windows.Forms.TreeNode[] {
            treeNode76});
            System.Windows.Forms.TreeNode treeNode87 = new System.Windows.Forms.TreeNode("L:\\", new System.Windows.Forms.TreeNode[] {
            treeNode77});
            System.Windows.Forms.TreeNode treeNode88 = new System.Windows.Forms.TreeNode("N:\\", new System.Windows.Forms.TreeNode[] {
            treeNode78});
            System.Windows.Forms.TreeNode treeNode89 = new System.Windows.Forms.TreeNode("U:\\", new System.Windows.Forms.TreeNode[] {
            treeNode79});
            System.Windows.Forms.TreeNode treeNode90 = new System.Windows.Forms.TreeNode("Z:\\", new System.Windows.Forms.TreeNode[] {
            treeNode80});
            System.Windows.Forms.TreeNode treeNode91 = new System.Windows.Forms.TreeNode("デスクトップ", new System.Windows.Forms.TreeNode[] {
            treeNode81});
            System.Windows.Forms.TreeNode treeNode92 = new System.Windows.Forms.TreeNode("マイ ネットワーク", new System.Windows.Forms.TreeNode[] {
            treeNode82});
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.fileFolderTreeView1 = new SOLTATOR.CommonControl.FileFolderTreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.fileFolderListView21 = new SOLTATOR.CommonControl.FileFolderListView2();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.お気に入りの削除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new FilerStudio.CustomTabControl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.すべて選択AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.新たしいタブで開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.このタブを閉じるToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.新しいウインドウで開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.新しいウインドウToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.切り取りToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.コピーToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.削除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.貼り付けToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.バージョン情報ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ヘルプToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.コピーToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.削除ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel3.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip3.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer1);
            this.panel3.Controls.Add(this.menuStrip1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(774, 556);
            this.panel3.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControl2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(774, 532);
            this.splitContainer1.SplitterDistance = 207;
            this.splitContainer1.TabIndex = 5;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage1);
            this.tabControl2.Controls.Add(this.tabPage2);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(207, 532);
            this.tabControl2.TabIndex = 6;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.fileFolderTreeView1);
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(199, 507);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "フォルダ";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // fileFolderTreeView1
            // 
            this.fileFolderTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileFolderTreeView1.ExpandCancelFlag = false;
            this.fileFolderTreeView1.Location = new System.Drawing.Point(3, 3);
            this.fileFolderTreeView1.Name = "fileFolderTreeView1";
            this.fileFolderTreeView1.SelectExtensionsString = "";
            this.fileFolderTreeView1.Size = new System.Drawing.Size(193, 501);
            this.fileFolderTreeView1.SusieCenterControl = null;
            this.fileFolderTreeView1.TabIndex = 6;
            this.fileFolderTreeView1.VisbleFile = true;
            this.fileFolderTreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.fileFolderTreeView1_AfterSelect_1);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.fileFolderListView21);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(199, 507);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "お気に入り";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // fileFolderListView21
            // 
            this.fileFolderListView21.AllowDrop = true;
            this.fileFolderListView21.ContextMenuStrip = this.contextMenuStrip2;
            this.fileFolderListView21.DisplayExtensionsString = "";
            this.fileFolderListView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileFolderListView21.Location = new System.Drawing.Point(3, 3);
            this.fileFolderListView21.Name = "fileFolderListView21";
            this.fileFolderListView21.Size = new System.Drawing.Size(193, 501);
            this.fileFolderListView21.TabIndex = 0;
            this.fileFolderListView21.UseCompatibleStateImageBehavior = false;
            this.fileFolderListView21.View = System.Windows.Forms.View.Details;
            this.fileFolderListView21.DragDrop += new System.Windows.Forms.DragEventHandler(this.fileFolderListView21_DragDrop_1);
            this.fileFolderListView21.DragEnter += new System.Windows.Forms.DragEventHandler(this.fileFolderListView21_DragEnter_1);
            this.fileFolderListView21.DoubleClick += new System.EventHandler(this.fileFolderListView21_DoubleClick);
            this.fileFolderListView21.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.fileFolderListView21_ItemDrag);
            this.fileFolderListView21.DragOver += new System.Windows.Forms.DragEventHandler(this.fileFolderListView21_DragOver);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.お気に入りの削除ToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(156, 26);
            // 
            // お気に入りの削除ToolStripMenuItem
            // 
            this.お気に入りの削除ToolStripMenuItem.Name = "お気に入りの削除ToolStripMenuItem";
            this.お気に入りの削除ToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.お気に入りの削除ToolStripMenuItem.Text = "お気に入りの削除";
            this.お気に入りの削除ToolStripMenuItem.Click += new System.EventHandler(this.お気に入りの削除ToolStripMenuItem_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(563, 532);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.DoubleClick += new System.EventHandler(this.tabControl1_DoubleClick);
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            this.tabControl1.Click += new System.EventHandler(this.tabControl1_Click);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem3,
            this.toolStripMenuItem9,
            this.toolStripMenuItem10,
            this.toolStripMenuItem11});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(774, 24);
            this.menuStrip1.TabIndex = 4;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6,
            this.toolStripMenuItem7,
            this.toolStripMenuItem8,
            this.すべて選択AToolStripMenuItem,
            this.toolStripMenuItem1,
            this.新たしいタブで開くToolStripMenuItem,
            this.このタブを閉じるToolStripMenuItem,
            this.toolStripMenuItem4,
            this.新しいウインドウで開くToolStripMenuItem});
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(41, 20);
            this.toolStripMenuItem3.Text = "操作";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(209, 6);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.toolStripMenuItem5.Size = new System.Drawing.Size(212, 22);
            this.toolStripMenuItem5.Text = "切り取り";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.toolStripMenuItem6.Size = new System.Drawing.Size(212, 22);
            this.toolStripMenuItem6.Text = "コピー";
            this.toolStripMenuItem6.Click += new System.EventHandler(this.toolStripMenuItem6_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.toolStripMenuItem7.Size = new System.Drawing.Size(212, 22);
            this.toolStripMenuItem7.Text = "削除";
            this.toolStripMenuItem7.Click += new System.EventHandler(this.toolStripMenuItem7_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.toolStripMenuItem8.Size = new System.Drawing.Size(212, 22);
            this.toolStripMenuItem8.Text = "貼り付け";
            this.toolStripMenuItem8.Click += new System.EventHandler(this.toolStripMenuItem8_Click);
            // 
            // すべて選択AToolStripMenuItem
            // 
            this.すべて選択AToolStripMenuItem.Name = "すべて選択AToolStripMenuItem";
            this.すべて選択AToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.すべて選択AToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.すべて選択AToolStripMenuItem.Text = "すべて選択(&A)";
            this.すべて選択AToolStripMenuItem.Click += new System.EventHandler(this.すべて選択AToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(209, 6);
            // 
            // 新たしいタブで開くToolStripMenuItem
            // 
            this.新たしいタブで開くToolStripMenuItem.Name = "新たしいタブで開くToolStripMenuItem";
            this.新たしいタブで開くToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.新たしいタブで開くToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.新たしいタブで開くToolStripMenuItem.Text = "新たしいタブで開く";
            this.新たしいタブで開くToolStripMenuItem.Click += new System.EventHandler(this.新たしいタブで開くToolStripMenuItem_Click);
            // 
            // このタブを閉じるToolStripMenuItem
            // 
            this.このタブを閉じるToolStripMenuItem.Name = "このタブを閉じるToolStripMenuItem";
            this.このタブを閉じるToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.このタブを閉じるToolStripMenuItem.Text = "このタブを閉じる";
            this.このタブを閉じるToolStripMenuItem.Click += new System.EventHandler(this.このタブを閉じるToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(209, 6);
            // 
            // 新しいウインドウで開くToolStripMenuItem
            // 
            this.新しいウインドウで開くToolStripMenuItem.Name = "新しいウインドウで開くToolStripMenuItem";
            this.新しいウインドウで開くToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.新しいウインドウで開くToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.新しいウインドウで開くToolStripMenuItem.Text = "新しいウインドウで開く";
            this.新しいウインドウで開くToolStripMenuItem.Click += new System.EventHandler(this.新しいウインドウで開くToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(76, 20);
            this.toolStripMenuItem9.Text = "フォルダ計算";
            this.toolStripMenuItem9.Click += new System.EventHandler(this.toolStripMenuItem9_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(41, 20);
            this.toolStripMenuItem10.Text = "設定";
            this.toolStripMenuItem10.Click += new System.EventHandler(this.toolStripMenuItem10_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem12,
            this.toolStripMenuItem13});
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(46, 20);
            this.toolStripMenuItem11.Text = "ヘルプ";
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(139, 22);
            this.toolStripMenuItem12.Text = "バージョン情報";
            this.toolStripMenuItem12.Click += new System.EventHandler(this.toolStripMenuItem12_Click);
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            this.toolStripMenuItem13.Size = new System.Drawing.Size(139, 22);
            this.toolStripMenuItem13.Text = "ヘルプ";
            this.toolStripMenuItem13.Click += new System.EventHandler(this.toolStripMenuItem13_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(181, 6);
            // 
            // 新しいウインドウToolStripMenuItem
            // 
            this.新しいウインドウToolStripMenuItem.Name = "新しいウインドウToolStripMenuItem";
            this.新しいウインドウToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.新しいウインドウToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.新しいウインドウToolStripMenuItem.Text = "新しいウインドウ";
            // 
            // 切り取りToolStripMenuItem
            // 
            this.切り取りToolStripMenuItem.Name = "切り取りToolStripMenuItem";
            this.切り取りToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.切り取りToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.切り取りToolStripMenuItem.Text = "切り取り";
            // 
            // コピーToolStripMenuItem
            // 
            this.コピーToolStripMenuItem.Name = "コピーToolStripMenuItem";
            this.コピーToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.コピーToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.コピーToolStripMenuItem.Text = "コピー";
            // 
            // 削除ToolStripMenuItem
            // 
            this.削除ToolStripMenuItem.Name = "削除ToolStripMenuItem";
            this.削除ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.削除ToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.削除ToolStripMenuItem.Text = "削除";
            // 
            // 貼り付けToolStripMenuItem
            // 
            this.貼り付けToolStripMenuItem.Name = "貼り付けToolStripMenuItem";
            this.貼り付けToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.貼り付けToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.貼り付けToolStripMenuItem.Text = "貼り付け";
            // 
            // バージョン情報ToolStripMenuItem
            // 
            this.バージョン情報ToolStripMenuItem.Name = "バージョン情報ToolStripMenuItem";
            this.バージョン情報ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.バージョン情報ToolStripMenuItem.Text = "バージョン情報";
            // 
            // ヘルプToolStripMenuItem1
            // 
            this.ヘルプToolStripMenuItem1.Name = "ヘルプToolStripMenuItem1";
            this.ヘルプToolStripMenuItem1.Size = new System.Drawing.Size(139, 22);
            this.ヘルプToolStripMenuItem1.Text = "ヘルプ";
            // 
            // contextMenuStrip3
            // 
            this.contextMenuStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.コピーToolStripMenuItem1,
            this.削除ToolStripMenuItem1});
            this.contextMenuStrip3.Name = "contextMenuStrip3";
            this.contextMenuStrip3.Size = new System.Drawing.Size(98, 48);
            // 
            // コピーToolStripMenuItem1
            // 
            this.コピーToolStripMenuItem1.Name = "コピーToolStripMenuItem1";
            this.コピーToolStripMenuItem1.Size = new System.Drawing.Size(97, 22);
            this.コピーToolStripMenuItem1.Text = "コピー";
            this.コピーToolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem6_Click);
            // 
            // 削除ToolStripMenuItem1
            // 
            this.削除ToolStripMenuItem1.Name = "削除ToolStripMenuItem1";
            this.削除ToolStripMenuItem1.Size = new System.Drawing.Size(97, 22);
            this.削除ToolStripMenuItem1.Text = "削除";
            this.削除ToolStripMenuItem1.Click += new System.EventHandler(this.削除ToolStripMenuItem1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 556);
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.panel3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "Filer Studio";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.VisibleChanged += new System.EventHandler(this.Form1_VisibleChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Leave += new System.EventHandler(this.Form1_Leave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region クラス
        /// <summary>
        /// An ArrayList subclass used only as the drag payload for reordering favourites, so the
        /// drop handler can tell it apart from file drops and entry collections by its type.
        /// </summary>
        [Serializable]
        public class FavoriteDragDrop : ArrayList
        {
            public FavoriteDragDrop()
                : base()
            { }
        }
        #endregion

        #region プロパティー
        public ArrayList PluginGraphicFilterTypes
        {
            get { return pluginGraphicFilterTypes; }
            set { pluginGraphicFilterTypes = value; }
        }

        /// <summary>
        /// Exposes the tab strip that holds one page per open location.
        /// </summary>
        public CustomTabControl TabControl
        {
            get
            {
                return tabControl1;
            }
        }

        /// <summary>
        /// Reading and writing this property both touch the live controls and the stored setting;
        /// see the getter and setter.
        /// </summary>
        public Form1Setting Form1SettingValue
        {
            set
            {
                // The widths written to the active tab come from the setting held before this
                // assignment. The tabs created below get the new widths from AddTabPage, because
                // the new value is stored before they are built.
                TagTabPage ttp = GetActiveTagTabPage();
                if (ttp != null)
                {
                    ttp.Fflv3.Columns[0].Width = this._Form1SettingValue.Colum1Width;
                    ttp.Fflv3.Columns[1].Width = this._Form1SettingValue.Colum2Width;
                    ttp.Fflv3.Columns[2].Width = this._Form1SettingValue.Colum3Width;
                    ttp.Fflv3.Columns[3].Width = this._Form1SettingValue.Colum4Width;
                    ttp.Fflv3.Columns[4].Width = this._Form1SettingValue.Colum5Width;

                    // Only the active tab gets the new split here, and that tab is disposed a few
                    // lines on; new tabs read SplitterDistance from the stored setting.
                    ttp.SplitContainer.SplitterDistance = value.SplitterDistance;
                }


                this.Width = value.WindowSize.Width;
                this.Height = value.WindowSize.Height;

                if (!value.VisibleTreeViewFlag)
                {
                    this.fileFolderTreeView1.Visible = false;
                }
                else
                {
                    this.fileFolderTreeView1.Visible = true;
                }
                // Stored before the tabs are rebuilt, because AddTabPage reads widths, colours,
                // font and split from _Form1SettingValue.
                this._Form1SettingValue = value;

                // Each tab's controls, timer and thumbnails are disposed before the pages are
                // cleared. Focus leaves the pages first: Mono moves it on from a disposed page to
                // the tab control, which then reads a page that is gone.
                this.tabControl1.Focus();
                foreach (TabPage tabPage in this.tabControl1.TabPages)
                {
                    TagTabPage tagTabPage = tabPage.Tag as TagTabPage;
                    tagTabPage.Dispose();
                }
                this.tabControl1.TabPages.Clear();

                // SetPath, not SetPathAndImage, so the rebuilt tabs only load their lists; images
                // are gathered once, for the first tab, below. When this runs before Form1_Load
                // and the list is empty, no tab remains and Form1_Load then adds a root tab.
                foreach (FilePathWithArchiveFunction filePathWithArchiveFunction in value.FPWAFs)
                {
                    TabPage tabPage = this.AddTabPage();
                    TagTabPage tagTabPage = tabPage.Tag as TagTabPage;
                    this.SetPath(filePathWithArchiveFunction, tagTabPage);
                }

                // The first tab is selected, and its images are gathered into its own grid.
                if (this.tabControl1.TabPages.Count != 0)
                {
                    TabPage tabPage = this.tabControl1.TabPages[0];
                    TagTabPage tagTabPage = tabPage.Tag as TagTabPage;

                    this.TabControl.SelectedTab = this.tabControl1.TabPages[0];

                    GetImageFileFromFPAWAF(tagTabPage.Fflv3.FilePathWithArchiveFunctionValue, tagTabPage);
                }
            }

            // Copies the active tab's column widths and upper panel height, the window size and
            // the tree's visibility into the stored setting. FPWAFs is rebuilt from each tab's
            // current location in tab order, and the same object is returned, not a copy, so every
            // read changes the stored setting.
            get
            {
                TagTabPage ttp = GetActiveTagTabPage();
                if (ttp != null)
                {
                    this._Form1SettingValue.Colum1Width = ttp.Fflv3.Columns[0].Width;
                    this._Form1SettingValue.Colum2Width= ttp.Fflv3.Columns[1].Width;
                    this._Form1SettingValue.Colum3Width= ttp.Fflv3.Columns[2].Width;
                    this._Form1SettingValue.Colum4Width= ttp.Fflv3.Columns[3].Width;
                    this._Form1SettingValue.Colum5Width = ttp.Fflv3.Columns[4].Width;
                    // The upper panel of the horizontal split is as tall as the splitter distance,
                    // so its height serves as the distance.
                    this._Form1SettingValue.SplitterDistance = ttp.Panel1.Height;
                }

                this._Form1SettingValue.WindowSize = this.Size;


                if (this.fileFolderTreeView1.Visible)
                {
                    this._Form1SettingValue.VisibleTreeViewFlag = true;
                }
                else
                {
                    this._Form1SettingValue.VisibleTreeViewFlag = false;
                }

                this._Form1SettingValue.FPWAFs = new ArrayList();
                foreach (TabPage tabPage in this.tabControl1.Controls)
                {
                    TagTabPage tagTabPage = tabPage.Tag as TagTabPage;

                    this._Form1SettingValue.FPWAFs.Add(tagTabPage.Fflv3.FilePathWithArchiveFunctionValue);
                }

                return this._Form1SettingValue;
            }
        }
        #endregion

        #region イベント
        /// <summary>
        /// The watcher raises its events on another thread, so the call is passed to the UI thread
        /// first. Restarting the timer debounces changes: a burst of deletions leads to a single
        /// reload two seconds after the last one. The timer restarted is the active tab's,
        /// whichever tab's watcher fired.
        /// </summary>
        private void FileSystemWatcherDeleted(object source,FileSystemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new FileSystemEventHandler(this.FileSystemWatcherDeleted), new object[] { source, e });
            }
            else
            {
                System.Windows.Forms.Timer timer = this.GetActiveTagTabPage().Timer;
                timer.Stop();
                timer.Start();
            }

        }

        /// <summary>
        /// Handled exactly as a deletion: the UI-thread call goes through FileSystemWatcherDeleted,
        /// which restarts the same timer.
        /// </summary>
        private void FileSystemWatcherCreated(object source, FileSystemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new FileSystemEventHandler(this.FileSystemWatcherDeleted), new object[] { source, e });
            }
            else
            {
                System.Windows.Forms.Timer timer = this.GetActiveTagTabPage().Timer;
                timer.Stop();
                timer.Start();
            }
        }
        #endregion

        #region プロパティー
        public Hashtable GraphicFilters
        {
            get
            {
                return this.graphicFilters;
            }
            set
            {
                this.graphicFilters = value;
            }
        }

        /// <summary>
        /// Supplies the extension lists used to decide what counts as an image or an archive;
        /// Form1_Load reads them, so this is set before the window loads.
        /// </summary>
        public SusieCenterControl SusieCenterControl
        {
            get
            {
                return this.susieCenterControl;
            }
            set
            {
                this.susieCenterControl = value;
            }
        }

        /// <summary>
        /// 共有したいImageViewControlをセットする。
        /// </summary>
        public ImageControl ImageControl
        {
            // Form1_Load subscribes to this control's EndThread, so it is set before the window
            // loads; windows opened from this one are handed the same instance.
            get
            {
                return this.imageControl;
            }
            set
            {
                this.imageControl = value;
            }
        }

        #endregion

        /// <summary>
        /// Builds a tab and adds it to tabControl1 without selecting it or giving it a location;
        /// callers follow with SetPath or SetPathAndImage. The upper split panel holds the path
        /// box, up button and list, and the lower one holds the thumbnail grid and its scroll bar;
        /// both panels are tagged with the TagTabPage.
        /// </summary>
        public TabPage AddTabPage()
        {
            TabPage tabPage = new TabPage();
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            TagTabPage tagTabPage = new TagTabPage();
            ColumnHeader columnHeader2 = new ColumnHeader();
            ColumnHeader columnHeader3 = new ColumnHeader();
            ColumnHeader columnHeader4 = new ColumnHeader();
            ColumnHeader columnHeader5 = new ColumnHeader();
            FileFolderListView3 fflv3 = new FileFolderListView3();
            SplitContainer splitContainer2 = new SplitContainer();

            TextBox textBox1 = new TextBox();
            Button upButton = new Button();
            VScrollBar vScrollBar1 = new VScrollBar();

            vScrollBar1.Location = new System.Drawing.Point(321, 0);
            vScrollBar1.Name = "vScrollBar1";
            vScrollBar1.Size = new System.Drawing.Size(16, 80);
            vScrollBar1.TabIndex = 0;

            // Each tab's scroll bar pages the grid by rows; PictureBoxsSet detaches this handler
            // while a batch loads and EndThread attaches it again.
            vScrollBar1.ValueChanged += new EventHandler(vScrollBar1_ValueChanged);


            splitContainer2.Panel2.Controls.Add(vScrollBar1);
            // Right-clicking the grid area opens the copy and delete menu, which acts on the
            // list's selection.
            splitContainer2.Panel2.ContextMenuStrip = this.contextMenuStrip3;
            columnHeader2.Text = "サイズ";
            columnHeader2.TextAlign = HorizontalAlignment.Right;
            columnHeader2.Width = this._Form1SettingValue.Colum2Width;

            columnHeader3.Text = "%";
            columnHeader3.Width = this._Form1SettingValue.Colum3Width;

            columnHeader4.Text = "ファイルの数";
            columnHeader4.TextAlign = HorizontalAlignment.Right;
            columnHeader4.Width = this._Form1SettingValue.Colum4Width;

            columnHeader5.Text = "更新日時";
            columnHeader5.Width = this._Form1SettingValue.Colum5Width;
            // The name column is made by FileFolderListView3 itself.
            fflv3.Columns[0].Width = this._Form1SettingValue.Colum1Width;




            // The four added headers follow the name column and take indices 1 to 4, the order
            // AfterInsert and AfterItemUpdate fill: size, percent, count, time.
            fflv3.Columns.AddRange(new ColumnHeader[] { columnHeader2, columnHeader3, columnHeader4, columnHeader5 });
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Location = new Point(3, 3);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = Orientation.Horizontal;
            splitContainer2.Panel1.Tag = tagTabPage;
            // The icon file is loaded from the program folder for each tab; TagTabPage.Dispose
            // frees it with the tab.
            upButton.Image = new Bitmap(Path.Combine(Application.StartupPath, "PlainFolder3.ico"));


            upButton.Location = new System.Drawing.Point(400, 0);
            upButton.Name = "button";
            upButton.Size = new System.Drawing.Size(32, 16);
            upButton.Click += new System.EventHandler(button1_Click);

            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(392, 19);
            textBox1.TabIndex = 0;
            textBox1.Text = "";
            textBox1.KeyPress += new KeyPressEventHandler(textBox1_KeyPress);
            // Reading Form1SettingValue runs its getter, which first copies the active tab's
            // widths and split and every tab's location into the stored setting.
            if (this.Form1SettingValue.ListViewFont != null)
            {
                fflv3.Font = this.Form1SettingValue.ListViewFont;
            }

            fflv3.AllowDrop = true;
            fflv3.DisplayExtensionsString = "";
            fflv3.FilePathWithArchiveFunctionValue = null;
            fflv3.FolderOrArchivePath = null;
            fflv3.Location = new System.Drawing.Point(0, 22);
            fflv3.Name = "fileFolderListView31";
            fflv3.Size = new System.Drawing.Size(412, 101);
            fflv3.SusieCenterControl = null;
            fflv3.TabIndex = 0;
            fflv3.UseCompatibleStateImageBehavior = false;
            fflv3.View = System.Windows.Forms.View.Details;
            fflv3.VisibleFolder = true;
            fflv3.DoubleClick += new EventHandler(fileFolderListView31_DoubleClick);
            fflv3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fileFolderListView31_KeyDown);
            // afterInsert adds the empty sub-items that afterItemUpdate then fills with size,
            // percent, count and time.
            fflv3.afterInsert += new EventHandler(this.AfterInsert);
            fflv3.afterItemUpdate += new EventHandler(this.AfterItemUpdate);
            fflv3.UpDatedListView += new EventHandler(this.UpDatedListView);
            fflv3.ColumnClick += new ColumnClickEventHandler(this.ColumnClick);
            // Items can be renamed in place; BeforLabelEdit and AfterLabelEdit switch the menu
            // shortcuts off and back on around the edit.
            fflv3.LabelEdit = true;

            fflv3.BeforeLabelEdit += new LabelEditEventHandler(this.BeforLabelEdit);
            fflv3.AfterLabelEdit += new LabelEditEventHandler(this.AfterLabelEdit);

            fflv3.ForeColor = this.Form1SettingValue.ForeColor;
            fflv3.BackColor = this.Form1SettingValue.BackColor;

            fflv3.SelectedIndexChanged += new EventHandler(this.ItemSelectChanged);
            // Keeps the selection visible when focus moves to the grid, where ItemSelectChanged
            // also marks the matching thumbnails.
            fflv3.HideSelection = false;

            splitContainer2.Panel1.Controls.Add(upButton);
            splitContainer2.Panel1.Controls.Add(textBox1);
            splitContainer2.Panel1.Controls.Add(fflv3);

            splitContainer2.Size = new Size(0, 0);
            splitContainer2.TabIndex = 0;
            splitContainer2.Panel2.Tag = tagTabPage;
            splitContainer2.Panel1.Resize += new EventHandler(this.ResizePanel1);
            splitContainer2.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            splitContainer2.Panel2.Resize += new EventHandler(this.ResizePanel2);


            #region timer
            // Created stopped; only the file watcher handlers start it, and TimerEvent stops it
            // after one tick, so it acts as a one-shot two-second delay.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer(this.components);
            timer.Tick += new EventHandler(this.TimerEvent);
            timer.Interval = 2000;
            timer.Stop();
            #endregion

            tagTabPage.Timer = timer;
            tagTabPage.Button = upButton;
            tagTabPage.TextBox = textBox1;
            tagTabPage.Fflv3 = fflv3;
            tagTabPage.Panel1 = splitContainer2.Panel1;
            tagTabPage.Panel2 = splitContainer2.Panel2;
            tagTabPage.VScrollBar1 = vScrollBar1;
            tagTabPage.SplitContainer = splitContainer2;
            tagTabPage.TabPage = tabPage;

            tabPage.Controls.Add(splitContainer2);
            tabPage.GotFocus += new EventHandler(this.TabPageGetFocus);

            tabPage.Tag = tagTabPage;

            this.tabControl1.TabPages.Add(tabPage);

            splitContainer2.SplitterMoved += new SplitterEventHandler(this.SplitterMoved);
            splitContainer2.SplitterDistance = this._Form1SettingValue.SplitterDistance;

            // Each list's own file watcher feeds the shared handlers, which restart the active
            // tab's timer.
            tagTabPage.Fflv3.fileSystemWatcher.Deleted += new FileSystemEventHandler(FileSystemWatcherDeleted);
            tagTabPage.Fflv3.fileSystemWatcher.Created += new FileSystemEventHandler(FileSystemWatcherCreated);

            return tabPage;
        }

        /// <summary>
        /// Reloads the active tab's images and the first page of its grid, then stops the timer.
        /// The reload may already request a batch through ResizePanel2; the batch count in
        /// EndThread lets only the last request fill the grid.
        /// </summary>
        private void TimerEvent(object o, EventArgs e)
        {
            TagTabPage ttp = this.GetActiveTagTabPage();
            this.GetImageFileFromFPAWAF(ttp.Fflv3.FilePathWithArchiveFunctionValue);
            this.PictureBoxsSet(0, this.GetActiveTagTabPage());
            ttp.Timer.Stop();
        }

        /// <summary>
        /// Colours a thumbnail's name box brown when its entry is selected in the list, comparing
        /// paths, and white otherwise. Slot i at scroll value v shows image i + v × columns: with 4
        /// columns, slot 5 at scroll value 2 is image 13.
        /// </summary>
        private void ItemSelectChanged(object o, EventArgs e)
        {
            TagTabPage ttp = this.GetActiveTagTabPage();
            int vBarValue = ttp.VScrollBar1.Value;
            for (int i = 0; i < ttp.PictureBoxTextBoxs.Count; i++)
            {
                PictureBoxTextBox pbtb = (PictureBoxTextBox)ttp.PictureBoxTextBoxs[i];
                int imageCounter = i + vBarValue * this.pictureBoxWidthNumber;
                TextBox textBox = pbtb.TextBox;
                textBox.BackColor = System.Drawing.Color.White;

                // Slots past the end of the image list keep the white background set just above.
                if (imageCounter > ttp.FilePathWithArchiveFunctions.Count) continue;

                foreach (ListViewItem lvi in ttp.Fflv3.SelectedItems)
                {
                    if (ttp.FilePathWithArchiveFunctions.Count <= imageCounter) return;
                    FilePathWithArchiveFunction fPWAF1 = lvi.Tag as FilePathWithArchiveFunction;
                    FilePathWithArchiveFunction fPWAF2 = ttp.FilePathWithArchiveFunctions[imageCounter];
                    if (fPWAF1.Path == fPWAF2.Path)
                    {
                        textBox.BackColor = System.Drawing.Color.Brown;
                    }
                }
            }
        }

        private void TabPageGetFocus(object o, EventArgs e)
        {
        }

        private void BeforLabelEdit(object o, LabelEditEventArgs e)
        {
            // Mono starts an edit on the press of any click on a selected item (Windows never with
            // a button held): it ate double-clicks and stayed open, shortcuts off, after a
            // right-click menu. It is ended right after the press (cancelling here crashes Mono).
            if (Control.MouseButtons != MouseButtons.None)
            {
                ListView listView = o as ListView;
                this.BeginInvoke(new MethodInvoker(delegate { listView.Focus(); }));
            }
            // Otherwise Ctrl+X, Ctrl+C, Delete and Ctrl+V would reach the main menu's file
            // commands during a rename; the keys stay cleared until AfterLabelEdit puts them back.
            this.toolStripMenuItem5.ShortcutKeys = Keys.None;
            this.toolStripMenuItem6.ShortcutKeys = Keys.None;
            this.toolStripMenuItem7.ShortcutKeys = Keys.None;
            this.toolStripMenuItem8.ShortcutKeys = Keys.None;
        }

        /// <summary>
        /// Restores the same four shortcuts the designer gave those items.
        /// </summary>
        private void AfterLabelEdit(object o, LabelEditEventArgs e)
        {
            this.toolStripMenuItem5.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.toolStripMenuItem6.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.toolStripMenuItem7.ShortcutKeys =Keys.Delete;
            this.toolStripMenuItem8.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
        }

        /// <summary>
        /// Sets the column on the shared sorter, which flips the direction on a repeated click, and
        /// sorts the active list. Assigning ListViewItemSorter sorts the items at once; setting it
        /// back to null keeps that order without re-sorting items added later. Reading
        /// Form1SettingValue here also refreshes the stored setting.
        /// </summary>
        private void ColumnClick(object sender, ColumnClickEventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            ListView listView1;
            if (tagTabPage == null) return;

            listView1 = tagTabPage.Fflv3;
            ListViewSort sorter = this.Form1SettingValue.ListViewSort;
            switch (e.Column)
            {

                case 0:
                    sorter.SortColumIndex = 0;
                    listView1.ListViewItemSorter = sorter;
                    listView1.ListViewItemSorter = null;
                    break;
                case 1:
                    sorter.SortColumIndex = 1;
                    listView1.ListViewItemSorter = sorter;
                    listView1.ListViewItemSorter = null;
                    break;
                case 2:
                    sorter.SortColumIndex = 2;
                    listView1.ListViewItemSorter = sorter;
                    listView1.ListViewItemSorter = null;
                    break;
                case 3:
                    sorter.SortColumIndex = 3;
                    listView1.ListViewItemSorter = sorter;
                    listView1.ListViewItemSorter = null;
                    break;
                case 4:
                    sorter.SortColumIndex = 4;
                    listView1.ListViewItemSorter = sorter;
                    listView1.ListViewItemSorter = null;
                    break;

            }
        }               

        /// <summary>
        /// Whichever tab's splitter moved, its distance becomes the one new tabs open with.
        /// </summary>
        private void SplitterMoved(object sender, EventArgs e)
        {
            this._Form1SettingValue.SplitterDistance = ((SplitContainer)sender).SplitterDistance;
        }

        /// <summary>
        /// Lays out a tab's upper panel: the path box takes the width left of the up button, the
        /// button sits at its right end and the list fills the panel below that row. For a 300×250
        /// panel and a 32×16 button: box 268 wide, button at x 268, list 300×229.
        /// </summary>
        private void ResizePanel1(object sender, EventArgs e)
        {
            SplitterPanel sp = sender as SplitterPanel;
            TagTabPage ttp = sp.Tag as TagTabPage;

            ttp.TextBox.Width = ttp.Panel1.Width - ttp.Button.Width;
            ttp.Button.Left = ttp.TextBox.Width;
            ttp.Fflv3.Width = ttp.Panel1.Width;
            ttp.Fflv3.Height = ttp.Panel1.Height - ttp.Button.Height-5;
        }

        /// <summary>
        /// Acts on the first selected item of the active list. Folders, network items and the
        /// network root open in this tab, or are handed to the shell when Ctrl is held and the item
        /// is outside an archive. Images open in an image viewer over all images of their folder.
        /// Other files outside archives are started through the shell, and if that throws for a
        /// known archive extension the file is extracted on a new thread instead.
        /// </summary>
        public void Execute()
        {
            TagTabPage ttp = this.GetActiveTagTabPage();
            if (ttp == null) return;
            if (ttp.Fflv3.SelectedItems.Count == 0) return;

            FilePathWithArchiveFunction fPWAF = ttp.Fflv3.SelectedItems[0].Tag as FilePathWithArchiveFunction;
            string str = fPWAF.Path;
            string folderPath = Path.GetDirectoryName(str);
            TTFACCFileType fileType = fPWAF.TTFACCFileType;
            // The network root is a RootFolderType entry whose path is the literal text マイ ネットワーク,
            // the same text GetUpFolderFilePathWithArchiveFunction produces.
            if (fileType == TTFACCFileType.FolderType || fileType == TTFACCFileType.NetworkType || (fileType == TTFACCFileType.RootFolderType && str == "マイ ネットワーク"))
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control && fPWAF.LibraryPath==null)
                {
                    System.Diagnostics.Process.Start(fPWAF.Path);
                }
                else
                {
                    SetPathAndImage(fPWAF);
                }
                return;
            }
            // For an image, the viewer gets every image in the same folder or archive folder,
            // sorted, with the start index of the one chosen.
            if (StaticFunctions.CheckExtension(Path.GetExtension(str), this.susieCenterControl.AllImportExtension))
            {
                FilePathWithArchiveFunction tmpFPWAF = fPWAF.Clone() as FilePathWithArchiveFunction;
                if (fPWAF.LibraryPath == null)
                {
                    tmpFPWAF.Path = folderPath;
                }
                else
                {
                    tmpFPWAF.Path = FilePathControl.GetDirectoryName(fPWAF.Path);
                }
                FilePathWithArchiveFunctions fPWAFs = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(tmpFPWAF, this.susieCenterControl);
                fPWAFs = ImageCommonClass.GetFilePathWithArchiveFunctionsExtractFromExtension(fPWAFs, susieCenterControl.AllImportExtension);

                fPWAFs.Sort(new ImageControl.FilePathWithArchiveFunctionSort());
                int index = ImageCommonClass.SerchIndexFromFilePathWithArchiveFunctions(fPWAFs, str);

                // -1 tells the viewer there is no start image.
                if (fPWAFs == null || fPWAFs.Count == 0) index = -1;

                this.ShowFormImageView(this, fPWAFs, this.imageControl, index, this.susieCenterControl);
                return;
            }
            // Entries inside an archive stop here; only files on disk are started.
            if (fPWAF.LibraryPath != null) return;
            try
            {
                Directory.SetCurrentDirectory(folderPath);
                System.Diagnostics.Process.Start(str);
            }
            catch (System.Exception)
            {
                // Starting failed; if the extension is one of LCTP.Extensions, compared in lower
                // case, the file is extracted on its own thread with the folder option from
                // CompressSetting.
                foreach (string extension in SOLTATOR.Compress.LCTP.Extensions)
                {
                    if (Path.GetExtension(str).ToLower() == "." + extension)
                    {
                        bool directoryMakeFlag = this.Form1SettingValue.CompressSetting.DirectoryMakeFlag;
                        SOLTATOR.Compress.ThawClass thawClass = new ThawClass();
                        thawClass.FilePath = str;
                        thawClass.DirectoryMakeFlag = directoryMakeFlag;
                        thawClass.Handle = this.Handle;
                        Thread thread = new Thread(thawClass.Thaw);
                        thread.Start();
                        return;
                    }
                }
                MessageBox.Show("このファイルはアプリケーションに関連付けされていません");
            }
        }

        /// <summary>
        /// Returns null when there is no tab, no selected tab or an untagged page; every tab made
        /// by AddTabPage carries its TagTabPage.
        /// </summary>
        private TagTabPage GetActiveTagTabPage()
        {
            if (this.tabControl1.TabPages.Count == 0) return null;
            if (this.tabControl1.SelectedTab == null) return null;
            if (this.tabControl1.SelectedTab.Tag == null) return null;
            return this.tabControl1.SelectedTab.Tag as TagTabPage;
        }

        /// <summary>
        /// Works on the active tab, whichever tab fPWAF belongs to; callers select a new tab before
        /// calling.
        /// </summary>
        private void GetImageFileFromFPAWAF(FilePathWithArchiveFunction fPWAF)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (fPWAF == null) return;
            if (tagTabPage == null) return;
            GetImageFileFromFPAWAF(fPWAF,tagTabPage);
        }

        /// <summary>
        /// Fills the tab's image list with the images directly in a folder or archive, sorted for
        /// the viewer, then rebuilds the grid through ResizePanel2, which also requests the first
        /// page once PaintOnFlag is set. Any other type, or a location with no images, leaves the
        /// list and the grid empty.
        /// </summary>
        private void GetImageFileFromFPAWAF(FilePathWithArchiveFunction fPWAF,TagTabPage tagTabPage)
        {
            if (fPWAF == null) return;
            if (tagTabPage == null) return;
            switch (fPWAF.TTFACCFileType)
            {
                case TTFACCFileType.ArchiveType:
                    FilePathWithArchiveFunctions archiveFPAWAFs = FilePathControl.GetFWAFFsFromFWAFFWithFolderArchive(fPWAF,this.susieCenterControl,false);
                    archiveFPAWAFs = ImageCommonClass.GetFilePathWithArchiveFunctionsExtractFromExtension(archiveFPAWAFs, susieCenterControl.AllImportExtension);
                    if (archiveFPAWAFs == null || archiveFPAWAFs.Count == 0)
                    {
                        // Clear keeps the tab's list object, while the success path below replaces
                        // it with the new one.
                        tagTabPage.FilePathWithArchiveFunctions.Clear();
                        this.ResizePanel2(tagTabPage.Panel2, null);
                        break;
                    }
                    archiveFPAWAFs.Sort(new ImageControl.FilePathWithArchiveFunctionSort());
                    tagTabPage.FilePathWithArchiveFunctions = archiveFPAWAFs;
                    this.ResizePanel2(tagTabPage.Panel2, null);
                    this.Invalidate();
                    break;
                case TTFACCFileType.FolderType:
                    FilePathWithArchiveFunctions fPWAFs = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(fPWAF,this.susieCenterControl);
                    fPWAFs = ImageCommonClass.GetFilePathWithArchiveFunctionsExtractFromExtension(fPWAFs, susieCenterControl.AllImportExtension);
                    if (fPWAFs == null || fPWAFs.Count == 0)
                    {
                        tagTabPage.FilePathWithArchiveFunctions.Clear();
                        this.ResizePanel2(tagTabPage.Panel2, null);
                        break;
                    }
                    fPWAFs.Sort(new ImageControl.FilePathWithArchiveFunctionSort());
                    tagTabPage.FilePathWithArchiveFunctions = fPWAFs;

                    this.ResizePanel2(tagTabPage.Panel2, null);
                    this.Invalidate();
                    break;
                default:
                    tagTabPage.FilePathWithArchiveFunctions.Clear();
                    this.ResizePanel2(tagTabPage.Panel2, null);
                    this.Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Shows the location in the path box, the list and the tab caption. Its images are then
        /// gathered for the active tab, not for tagTabPage, so the caller selects that tab first,
        /// as NewTab and the tree handler do.
        /// </summary>
        public void SetPathAndImage(FilePathWithArchiveFunction fPWAF, TagTabPage tagTabPage)
        {
            if (fPWAF == null) return;
            if (tagTabPage == null) return;
            tagTabPage.TextBox.Text = fPWAF.Path;
            tagTabPage.Fflv3.FilePathWithArchiveFunctionValue = fPWAF;
            tagTabPage.TabPage.Text = fPWAF.FileName;
            this.GetImageFileFromFPAWAF(fPWAF);
        }

        public void SetPathAndImage(FilePathWithArchiveFunction fPWAF)
        {
            if (fPWAF == null) return;
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            this.SetPathAndImage(fPWAF, tagTabPage);
        }

        /// <summary>
        /// Same as SetPathAndImage without gathering images, so the grid keeps whatever it showed
        /// before.
        /// </summary>
        public void SetPath(FilePathWithArchiveFunction fPWAF, TagTabPage tagTabPage)
        {
            if (fPWAF == null) return;
            if (tagTabPage == null) return;
            tagTabPage.TextBox.Text = fPWAF.Path;
            tagTabPage.Fflv3.FilePathWithArchiveFunctionValue = fPWAF;
            tagTabPage.TabPage.Text = fPWAF.FileName;
        }

        public void SetPath(FilePathWithArchiveFunction fPWAF)
        {
            if (fPWAF == null) return;
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            this.SetPath(fPWAF, tagTabPage);
        }

        /// <summary>
        /// Needs ImageControl and SusieCenterControl set beforehand. Builds the tree's archive
        /// pattern list, makes sure a tab exists, defaults the list font, fills the context menu
        /// once, subscribes to the shared favourites event and finally enables thumbnail loading.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            this.imageControl.EndThread += new EventHandler(EndThread);
            // Comma-separated patterns for the tree: zip and lzh first, then one per archive
            // extension appended after .*\ ; the trailing comma is cut off. With no further
            // extensions the result is .*\.zip,.*\.lzh.
            string selectStrEqualString = ".*\\.zip,.*\\.lzh,";
            foreach (string archiveExtension in this.susieCenterControl.archiveExtensions)
            {
                selectStrEqualString += ".*\\" + archiveExtension + ",";
            }
            selectStrEqualString = selectStrEqualString.Substring(0, selectStrEqualString.Length - 1);

            this.fileFolderTreeView1.SelectExtensionsString = selectStrEqualString;
            this.fileFolderTreeView1.SusieCenterControl = this.susieCenterControl;

            // No tab yet means no saved tabs were applied, so a tab at the root, whose path is
            // empty, is opened.
            if (this.tabControl1.TabCount == 0)
            {
                FilePathWithArchiveFunction fPWAF = new FilePathWithArchiveFunction();
                fPWAF.TTFACCFileType = TTFACCFileType.RootFolderType;
                fPWAF.Path = "";


                this.AddTabPage();
                this.SetPathAndImage(fPWAF);
            }

            // The font is filled in only when none was saved; reading Form1SettingValue also
            // refreshes the stored setting from the controls.
            if (this.Form1SettingValue.ListViewFont == null) this.Form1SettingValue.ListViewFont = this.Font;

            this.AddFolderSizeCalcEvents();

            // Called with null arguments to fill the menu once before its first opening.
            contextMenuStrip1_Opening(null, null);


            this.fileFolderTreeView1.Visible = true;
            Form1.RenewalFavorite += new EventHandler(this.RenewalFavoriteFunc);
            // Invoking the static event refreshes the favourites of every subscribed window, this
            // one included.
            Form1.RenewalFavorite.Invoke(null, null);

            this.PaintOnFlag = true;
        }

        private void ListViewInit()
        {
            ColumnHeader columnHeader2 = new ColumnHeader();
            ColumnHeader columnHeader3 = new ColumnHeader();
            ColumnHeader columnHeader4 = new ColumnHeader();
            ColumnHeader columnHeader5 = new ColumnHeader();

            columnHeader2.Text = "サイズ";
            columnHeader2.TextAlign = HorizontalAlignment.Right;
            columnHeader2.Width = this._Form1SettingValue.Colum2Width;

            columnHeader3.Text = "%";
            columnHeader3.Width = this._Form1SettingValue.Colum3Width;

            columnHeader4.Text = "ファイルの数";
            columnHeader4.TextAlign = HorizontalAlignment.Right;
            columnHeader4.Width = this._Form1SettingValue.Colum4Width;

            columnHeader5.Text = "更新日時";
            columnHeader5.Width = this._Form1SettingValue.Colum5Width;
        }

        #region PictureBox、TextBoxのリサイズイベント
        /// <summary>
        /// Rebuilds a tab's thumbnail grid to fit its lower panel. The old boxes and thumbnails are
        /// removed and disposed, the column and row counts recomputed, a picture box and a
        /// read-only name box made per slot, and the scroll bar set to page through the image list
        /// by rows. Picture boxes start hidden; Form1_Paint shows them.
        /// </summary>
        private void ResizePanel2(object sender, EventArgs e)
        {
            SplitterPanel sp = sender as SplitterPanel;
            TagTabPage ttp = sp.Tag as TagTabPage;

            int pbWidth = this._Form1SettingValue.PictureBoxSize.Width;
            int pbHeight = this._Form1SettingValue.PictureBoxSize.Height;

            foreach (PictureBoxTextBox pb in ttp.PictureBoxTextBoxs)
            {
                if (pb.PictureBox != null)
                {
                    ttp.Panel2.Controls.Remove(pb.PictureBox);
                    pb.PictureBox.Dispose();
                }
                if (pb.TextBox != null)
                {
                    ttp.Panel2.Controls.Remove(pb.TextBox);
                    pb.TextBox.Dispose();
                }
                if (pb.Image != null) pb.Image.Dispose();
            }

            Size sz = ttp.Panel2.ClientSize;
            ttp.VScrollBar1.Left = sz.Width - ttp.VScrollBar1.Width;
            ttp.VScrollBar1.Height = sz.Height;
            // A box counts when at least two thirds of it fits: adding one spacing allows for the
            // missing gap after the last box, and adding a third of the width admits a partly
            // visible box. Client 600 wide, bar 16, boxes 160 with gaps 20: (600 − 16 + 20 + 53) /
            // 180 = 3 columns.
            pictureBoxWidthNumber = (sz.Width - ttp.VScrollBar1.Width + this._Form1SettingValue.PictureBoxHorizontalspace + this._Form1SettingValue.PictureBoxSize.Width / 3)
                / (this._Form1SettingValue.PictureBoxSize.Width + this._Form1SettingValue.PictureBoxHorizontalspace);
            // Rows are counted the same way: height 400, boxes 120, gaps 20 gives (400 + 20 + 40)
            // / 140 = 3.
            pictureBoxHeightNumber = (sz.Height + this._Form1SettingValue.PictureBoxVerticalspace + this._Form1SettingValue.PictureBoxSize.Height / 3)
                / (this._Form1SettingValue.PictureBoxSize.Height + this._Form1SettingValue.PictureBoxVerticalspace);

            ttp.PictureBoxTextBoxs.Clear();

            // Slots are created first so the two passes below can attach their picture and name
            // boxes by the same row-major counter.
            for (int i = 0; i < this.pictureBoxWidthNumber * this.pictureBoxHeightNumber; i++)
            {
                PictureBoxTextBox pbtb = new PictureBoxTextBox();
                ttp.PictureBoxTextBoxs.Add(pbtb);
                pbtb.Index = i;
            }

            int count = 0;
            for (int j = 0; j < pictureBoxHeightNumber; j++)
            {
                for (int i = 0; i < pictureBoxWidthNumber; i++)
                {
                    pbWidth = this._Form1SettingValue.PictureBoxSize.Width;
                    pbHeight = this._Form1SettingValue.PictureBoxSize.Height;

                    PictureBox pictureBox = new PictureBox();
                    pictureBox.Size = new Size(pbWidth, pbHeight);
                    pictureBox.Left = i * (pbWidth + this._Form1SettingValue.PictureBoxHorizontalspace);
                    pictureBox.Top = j * (pbHeight + this._Form1SettingValue.PictureBoxVerticalspace);
                    pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                    pictureBox.Click += new EventHandler(this.PictureBoxClick);
                    pictureBox.Visible = false;
                    ttp.Panel2.Controls.Add(pictureBox);
                    PictureBoxTextBox pbtb = (PictureBoxTextBox)ttp.PictureBoxTextBoxs[count++];
                    pbtb.PictureBox = pictureBox;
                }
            }


            // Rows needed beyond one screen for all images, rounded up; zero or less when all fit.
            // 30 images on a 3×3 grid give ⌈21 / 3⌉ = 7.
            int extraRowNumber = (int)Math.Ceiling((ttp.FilePathWithArchiveFunctions.Count - pictureBoxWidthNumber * pictureBoxHeightNumber) / (double)pictureBoxWidthNumber);
            int counter = 0;
            for (int j = 0; j < pictureBoxHeightNumber; j++)
            {
                for (int i = 0; i < pictureBoxWidthNumber; i++)
                {
                    TextBox textBox = new TextBox();
                    textBox.Size = new Size(pbWidth, 19);
                    textBox.Left = i * (pbWidth + this._Form1SettingValue.PictureBoxHorizontalspace);
                    // The name box sits right under its picture, inside the vertical gap.
                    textBox.Top = j * (pbHeight + this._Form1SettingValue.PictureBoxVerticalspace) + pbHeight;
                    textBox.ReadOnly = true;
                    textBox.BackColor = System.Drawing.Color.White;
                    textBox.ForeColor = System.Drawing.Color.Black;
                    ttp.Panel2.Controls.Add(textBox);
                    PictureBoxTextBox pbtb = (PictureBoxTextBox)ttp.PictureBoxTextBoxs[counter++];
                    pbtb.TextBox = textBox;
                }
            }


            // Set before the scroll bar is changed so a ValueChanged raised by these changes is
            // ignored; PictureBoxsSet and EndThread clear it again.
            this.vScrollBar1ValueChangeCancelFlag = true;
            if (extraRowNumber > 0)
            {
                // A scroll bar's value can reach only Maximum − LargeChange + 1, so Maximum is the
                // extra rows plus the page height − 1. With 7 extra rows and 3 visible: Maximum 9,
                // LargeChange 3, top value 7, which shows rows 7 to 9, images 21 to 29.
                extraRowNumber = extraRowNumber + this.pictureBoxHeightNumber - 1;
                ttp.VScrollBar1.Maximum = extraRowNumber;
            }
            else
            {
                ttp.VScrollBar1.Maximum = 0;
            }
            ttp.VScrollBar1.Minimum = 0;
            ttp.VScrollBar1.LargeChange = pictureBoxHeightNumber;
            ttp.VScrollBar1.Value = 0;



            // The first page is requested only once Form1_Load has finished.
            if (this.PaintOnFlag == true) this.PictureBoxsSet(0, ttp);
        }


        /// <summary>
        /// Asks the shared ImageControl for the thumbnails of the page starting at scroll row
        /// BarValue. Until EndThread answers, tab clicks, the tree, the list, the new-tab command
        /// and the scroll handler are off, so the grid is not rebuilt under a running batch. With
        /// an empty image list nothing is requested and everything is enabled again at once.
        /// </summary>
        private void PictureBoxsSet(int BarValue, TagTabPage tagTabPage)
        {
            this.新たしいタブで開くToolStripMenuItem.Enabled = false;
            this.fileFolderTreeView1.Enabled = false;
            tagTabPage.Fflv3.Enabled = false;
            this.tabControl1.MouseLBUTTONEnabled = false;
            this.vScrollBar1ValueChangeCancelFlag = true;
            tagTabPage.VScrollBar1.ValueChanged -= new EventHandler(this.vScrollBar1_ValueChanged);
            foreach (PictureBoxTextBox pb in tagTabPage.PictureBoxTextBoxs)
            {
                // Paint and double-click handlers are removed here and added again by EndThread;
                // += adds a handler even when it is already attached, so without this a box would
                // gain one more handler per page load.
                pb.PictureBox.Paint -= new System.Windows.Forms.PaintEventHandler(PictureBoxPaint);
                pb.PictureBox.DoubleClick -= new EventHandler(this.pictureBox1_DoubleClick);
                if (pb.Image != null) pb.Image.Dispose();

            }

            this.threadImages = null;
            if (tagTabPage.FilePathWithArchiveFunctions.Count != 0)
            {
                FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
                // Page start is row times columns. With 3 columns and BarValue 2, entries from 6
                // on are taken, at most one per slot, so a 3×3 grid asks for entries 6 to 14.
                int imageIndex = BarValue * pictureBoxWidthNumber;
                for (int i = 0; i < tagTabPage.PictureBoxTextBoxs.Count; i++)
                {
                    if (imageIndex >= tagTabPage.FilePathWithArchiveFunctions.Count) break;
                    fPWAFs.AppendFilePathWithArchiveFunction(tagTabPage.FilePathWithArchiveFunctions[imageIndex]);
                    imageIndex++;

                }

                GetImagesFromMultThreadsArgument gimta = new GetImagesFromMultThreadsArgument();

                gimta.FPWAFs = fPWAFs;
                gimta.ThreadMaxNum = this.imageControl.ImageControlSettingValue.ThumbnailThreadNum;
                gimta.PictureBoxSize = this._Form1SettingValue.PictureBoxSize;
                gimta.ImageRatioFlag = this._Form1SettingValue.ImageRatioFlag;
                // The scroll value at request time; EndThread compares it with the current value
                // to spot a page that is out of date.
                gimta.TAG = tagTabPage.VScrollBar1.Value;
                // Marks the batch as this window's, since the ImageControl answers the batches of
                // every window through the same event.
                gimta.Owner = this;
                this.GetPictureThreadNum++;
                this.imageControl.SetImagesFromMultThreads(gimta);
                return;
            }

            // Nothing to load: the controls disabled above are enabled again here, as no EndThread
            // will come for this call.
            tagTabPage.VScrollBar1.ValueChanged += new EventHandler(this.vScrollBar1_ValueChanged);
            this.tabControl1.MouseLBUTTONEnabled = true;
            this.vScrollBar1ValueChangeCancelFlag = false;
            tagTabPage.Fflv3.Enabled = true;
            this.fileFolderTreeView1.Enabled = true;
            this.新たしいタブで開くToolStripMenuItem.Enabled = true;
            tagTabPage.Fflv3.Focus();
        }
        #endregion

        #region 画像ファイルをpictureBoxに挿入するイベント
        /// <summary>
        /// Called by ImageControl when a thumbnail batch finishes, possibly on a worker thread, so
        /// it re-enters itself on the UI thread. The ImageControl is shared by every window, so a
        /// batch another window asked for is left to that window.
        /// </summary>
        private void EndThread(object o, EventArgs e)
        {
            if (((GetImagesFromMultThreadsArgument)o).Owner != this) return;
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.EndThread), new object[] { o, e });
            }
            else
            {
                this.GetPictureThreadNum--;
                GetImagesFromMultThreadsArgument gimta = o as GetImagesFromMultThreadsArgument;


                // Older requests still running: only the last one to finish fills the grid, and
                // this one's images are freed.
                if (this.GetPictureThreadNum > 0)
                {
                    foreach (Image image in gimta.Images) if (image != null) image.Dispose();
                    return;
                }
                TagTabPage ttp = this.GetActiveTagTabPage();
                // The scroll bar moved since the request was made, so the loaded images are
                // freed and the current page is requested instead.
                if ((int)gimta.TAG != ttp.VScrollBar1.Value)
                {
                    foreach (Image image in gimta.Images) if (image != null) image.Dispose();
                    this.PictureBoxsSet(ttp.VScrollBar1.Value, ttp);                    
                    return;
                }

                this.threadImages = gimta.Images;

                // Slot k of the page shows image k + value × columns, and threadImages is indexed
                // by slot because the request started at that same offset.
                int vScrollBarValue = ttp.VScrollBar1.Value;
                int pictureBoxCounter = 0;

                foreach (PictureBoxTextBox pb in ttp.PictureBoxTextBoxs)
                {
                    int pictureCounter = pictureBoxCounter + vScrollBarValue * this.pictureBoxWidthNumber;
                    if (pictureCounter >= ttp.FilePathWithArchiveFunctions.Count)
                    {
                        // Slots past the end of the list are emptied.
                        pb.Image = null;
                        pb.TextBox.Text = "";
                        continue;
                    }
                    FilePathWithArchiveFunction fPWAF = ttp.FilePathWithArchiveFunctions[pictureCounter];

                    pb.FPWAF = fPWAF;

                    // A slot whose thumbnail did not load gets no image and paints black.
                    if (this.threadImages != null && this.threadImages.Length > pictureBoxCounter && this.threadImages[pictureBoxCounter] != null)
                    {
                        try
                        {
                            pb.Image = threadImages[pictureBoxCounter];
                            
                        }
                        catch (Exception ecp)
                        {
                            Console.WriteLine(ecp.GetType().FullName + "の例外が発生しました。");
                        }
                    }
                    else
                    {
                        pb.Image = null;
                    }

                    pb.PictureBox.DoubleClick += new EventHandler(this.pictureBox1_DoubleClick);
                    pb.TextBox.Text = Path.GetFileName(fPWAF.Path);
                    // The Tag lets PictureBoxClick and PictureBoxPaint2 find the slot and its
                    // entry.
                    pb.PictureBox.Tag =pb;
                    pictureBoxCounter++;
                }

                foreach (PictureBoxTextBox pb in ttp.PictureBoxTextBoxs)
                {
                    // Painting is hooked only now that every slot has its image, and the visible
                    // boxes are then redrawn.
                    pb.PictureBox.Paint+=new System.Windows.Forms.PaintEventHandler(PictureBoxPaint);
                    if (pb.PictureBox.Visible) pb.PictureBox.Invalidate();

                }

                // Re-enables what PictureBoxsSet disabled, in the same set.
                ttp.VScrollBar1.ValueChanged += new EventHandler(this.vScrollBar1_ValueChanged);
                this.tabControl1.MouseLBUTTONEnabled = true;

                this.vScrollBar1ValueChangeCancelFlag = false;
                ttp.Fflv3.Enabled = true;
                this.fileFolderTreeView1.Enabled = true;
                this.新たしいタブで開くToolStripMenuItem.Enabled = true;
                ttp.Fflv3.Focus();
            }
        }
        #endregion

        #region pictureBoxが単体クリックされた時の処理
        /// <summary>
        /// Mirrors a thumbnail click in the list, matching items by path. With Ctrl the matching
        /// items toggle. Without it, clicking the thumbnail of the only selected item deselects it;
        /// otherwise the selection is replaced by the clicked entry.
        /// </summary>
        private void PictureBoxClick(object sender, EventArgs arg)
        {
            PictureBoxTextBox pictureBoxTextBoxClicked = (PictureBoxTextBox)((PictureBox)sender).Tag;
            // The Tag is set only once a batch has filled the slot, so clicks on empty slots do
            // nothing.
            if (pictureBoxTextBoxClicked == null) return;
            TagTabPage tagTabPage =this.GetActiveTagTabPage();

            if (Control.ModifierKeys == Keys.Control)
            {
                foreach (ListViewItem lvi in tagTabPage.Fflv3.Items)
                {
                    FilePathWithArchiveFunction fPWAF =(FilePathWithArchiveFunction)lvi.Tag;
                    if (fPWAF.Path == pictureBoxTextBoxClicked.FPWAF.Path)
                    {
                        if (lvi.Selected == false)
                        {
                            lvi.Selected = true;
                        }
                        else
                        {
                            lvi.Selected = false;
                        }
                    }
                }
            }
            else
            {
                if (tagTabPage.Fflv3.SelectedItems.Count==1            
                    && ((FilePathWithArchiveFunction)tagTabPage.Fflv3.SelectedItems[0].Tag).Path == pictureBoxTextBoxClicked.FPWAF.Path)
                {
                    ListViewItem itemClicked = tagTabPage.Fflv3.SelectedItems[0];
                    // SelectedItems[0] is always selected, so this branch deselects it.
                    if (itemClicked.Selected == false)
                    {
                        itemClicked.Selected = true;
                    }
                    else
                    {
                        itemClicked.Selected = false;
                    }
                    return;

                }
                // ItemSelectChanged is detached while the old selection is cleared, so the
                // highlights are not recomputed for each deselected item; selecting the new item
                // below raises it once.
                tagTabPage.Fflv3.SelectedIndexChanged -= new EventHandler(this.ItemSelectChanged);

                foreach (ListViewItem lvi in tagTabPage.Fflv3.SelectedItems)
                {
                    lvi.Selected = false;
                }

                tagTabPage.Fflv3.SelectedIndexChanged += new EventHandler(this.ItemSelectChanged);

                foreach (ListViewItem lvi in tagTabPage.Fflv3.Items)
                {
                    FilePathWithArchiveFunction fPWAF = (FilePathWithArchiveFunction)lvi.Tag;
                    if (fPWAF.Path == pictureBoxTextBoxClicked.FPWAF.Path)
                    {
                        lvi.Selected = true;
                    }

                }
            }
        }
        #endregion

        #region pictureBoxの外側に緑の囲み表示をする
        private void PictureBoxPaint(object sender, PaintEventArgs e)
        {
            PictureBoxPaint2(e.Graphics, (PictureBox)sender);
            
        }

        /// <summary>
        /// Fills the box black and draws the slot's thumbnail at its own pixel size; the three
        /// points are the target's upper-left, upper-right and lower-left corners. With
        /// ImageRatioFlag the image is centred along the axis where it is smaller than the box,
        /// otherwise it sits in the top-left corner. Slots with no Tag keep the box's default
        /// painting.
        /// </summary>
        private void PictureBoxPaint2(Graphics g, PictureBox pictureBox)
        {
            TagTabPage tagTabPage = this.tabControl1.SelectedTab.Tag as TagTabPage;
            if (pictureBox.Tag == null) return;
            PictureBoxTextBox pbtb = pictureBox.Tag as PictureBoxTextBox;

            Image image = pbtb.Image;
            

            // No thumbnail: the box is left black.
            if (image == null)
            {
                g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, pictureBox.Width, pictureBox.Height);
                return;
            }

            Rectangle srcRect = new Rectangle();
            Point[] poins = new Point[3];
            srcRect.Width = image.Width;
            srcRect.Height = image.Height;
            srcRect.X = 0;
            srcRect.Y = 0;

            if (this._Form1SettingValue.ImageRatioFlag)
            {
                // A thumbnail as wide as the box is centred vertically: 160×90 in a 160×120 box
                // runs from y 15 to 105. Any other is drawn from the top and centred horizontally:
                // 90×120 starts at x 35.
                if (pictureBox.Width == image.Width)
                {
                    poins[0].X = 0;
                    poins[0].Y = (pictureBox.Height - image.Height) / 2;
                    poins[1].X = image.Width;
                    poins[1].Y = (pictureBox.Height - image.Height) / 2;
                    poins[2].X = 0;
                    poins[2].Y = (pictureBox.Height - image.Height) / 2 + image.Height;
                }
                else
                {
                    poins[0].X = (pictureBox.Width - image.Width) / 2;
                    poins[0].Y = 0;
                    poins[1].X = (pictureBox.Width - image.Width) / 2 + image.Width;
                    poins[1].Y = 0;
                    poins[2].X = (pictureBox.Width - image.Width) / 2;
                    poins[2].Y = image.Height;
                }
            }
            else
            {
                poins[0].X = 0;
                poins[0].Y = 0;
                poins[1].X = image.Width;
                poins[1].Y = 0;
                poins[2].X = 0;
                poins[2].Y = image.Height;
            }

        

            g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, pictureBox.Width, pictureBox.Height);
            g.DrawImage(image, poins, srcRect, GraphicsUnit.Pixel);

        }

        #endregion

        /// <summary>
        /// The double-clicked slot's image index is the slot index plus scroll value times columns:
        /// slot 4 at scroll 3 with 3 columns is image 13. The viewer gets the tab's whole image
        /// list and starts there.
        /// </summary>
        private void pictureBox1_DoubleClick(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            PictureBox pb = (PictureBox)sender;
            this.imageIndex = ((PictureBoxTextBox)pb.Tag).Index + tagTabPage.VScrollBar1.Value * this.pictureBoxWidthNumber;
            this.ShowFormImageView(this, tagTabPage.FilePathWithArchiveFunctions, this.imageControl, this.imageIndex, this.susieCenterControl);
        }

        /// <summary>
        /// Adds empty sub-items 1 to 4 to each new list item so AfterItemUpdate can write size,
        /// percent, file count and time by index.
        /// </summary>
        public void AfterInsert(object item, EventArgs e)
        {
            ListViewItem listViewItem = item as ListViewItem;
            listViewItem.SubItems.Add("");
            listViewItem.SubItems.Add("");
            listViewItem.SubItems.Add("");
            listViewItem.SubItems.Add("");
        }
        /// <summary>
        /// Fills an item's size, percent, file count and time columns and its colour. Folders on
        /// disk take size and count from the folder calculator's results, and these are written
        /// back into the entry so sorting by those columns sees them; other items show their own
        /// size and time. Values still unknown stay -1 and leave their column blank.
        /// </summary>
        public void AfterItemUpdate(object item, EventArgs e)
        {
            ListViewItem listViewItem = item as ListViewItem;
            FilePathWithArchiveFunction fPWAF = listViewItem.Tag as FilePathWithArchiveFunction;

            long fileSize = -1;
            long fileNum = -1;
            DateTime writeTime = new DateTime();
            long parentFileSize = -1;

            // The percent column compares the item with its parent folder's calculated size, when
            // the calculator has one.
            FolderSizeCalc.FolderSizeItem parentFolderSizeItem = this.folderSizeCalc.GetItemFromPath(GetUpFolderFilePathWithArchiveFunction(fPWAF).Path);
            if (parentFolderSizeItem != null)
            {
                parentFileSize = parentFolderSizeItem.fileSize;
            }


            // Only folders on disk are looked up in the calculator; folders inside archives take
            // the branch below.
            if (fPWAF.TTFACCFileType == TTFACCFileType.FolderType&&fPWAF.LibraryPath==null)
            {

                FolderSizeCalc.FolderSizeItem folderSizeItem = this.folderSizeCalc.GetItemFromPath(fPWAF.Path);
                if (folderSizeItem != null)
                {
                    fileSize = folderSizeItem.fileSize;
                    fileNum = folderSizeItem.fileNum;
                    fPWAF.FileNum = fileNum;
                    fPWAF.FileSize = fileSize;
                }
            }
            else
            {
                fileSize = fPWAF.FileSize;
                writeTime = fPWAF.WriteTime;
            }



            // A default DateTime (no time known) leaves the column blank.
            if (writeTime != new DateTime())
                listViewItem.SubItems[4].Text = writeTime.ToString();
            else
                listViewItem.SubItems[4].Text = "";

            // N0 adds digit grouping, so 1234567 shows as 1,234,567 in a culture using commas.
            // Column 1 keeps its old text when the size is unknown.
            if (fileSize != -1)
                listViewItem.SubItems[1].Text = string.Format("{0:N0}", fileSize);
            

            if (fileNum != -1)
                listViewItem.SubItems[3].Text = string.Format("{0:N0}", fileNum);
            else
                listViewItem.SubItems[3].Text = "";

            // Share of the parent's size: 2,500 bytes in a 10,000-byte folder shows 25.00.
            if (fileSize != -1 && parentFileSize != -1)
                listViewItem.SubItems[2].Text = string.Format("{0:#0.00}", ((double)fileSize / (double)parentFileSize)*100);
            else
                listViewItem.SubItems[2].Text = "";

            // Items that are neither .exe nor archives keep the list's colour.
            if (Path.GetExtension(fPWAF.Path).ToLower() == ".exe")
            {
                listViewItem.ForeColor = this.Form1SettingValue.ExtensionColor;
            }

            else if (CheckLibraryFile(fPWAF.Path))
            {
                listViewItem.ForeColor = this.Form1SettingValue.LibraryFileColor;
            }
        }

        /// <summary>
        /// A path counts as an archive when its extension is in the SusieCenterControl's archive
        /// list, or is .zip, .lzh or .rar in any letter case.
        /// </summary>
        private bool CheckLibraryFile(string path)
        {

            if (susieCenterControl != null && StaticFunctions.CheckExtension(Path.GetExtension(path), susieCenterControl.archiveExtensions))
            {
                return true;
            }
            else if (Path.GetExtension(path).ToLower() == ".zip")
            {
                return true;
            }
            else if (Path.GetExtension(path).ToLower() == ".lzh")
            {
                return true;
            }
            else if (Path.GetExtension(path).ToLower() == ".rar")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// After the list reloads, focus goes to it and its first item, and the stored sorter
        /// orders it again. The sorter is only assigned, not told a column, so the column and
        /// direction stay as the user last chose.
        /// </summary>
        private void UpDatedListView(object sender, EventArgs e)
        {
            FileFolderListView3 ffc3 = sender as FileFolderListView3;
            ffc3.Select();
            if (ffc3.Items.Count > 0)
            {
                ffc3.Items[0].Focused = true;
            }
            ffc3.ListViewItemSorter = this._Form1SettingValue.ListViewSort;
            ffc3.ListViewItemSorter = null;


        }

        /// <summary>
        /// The viewer is shown before SetImageIndex is called; an index of -1 marks an empty list.
        /// Every caller passes on the window's shared ImageControl and SusieCenterControl.
        /// </summary>
        public void ShowFormImageView(Form mdiParentForm, FilePathWithArchiveFunctions filePathWithArchiveFunctions, ImageControl imageControl, int imageIndex, SusieCenterControl susieCenterControl)
        {
            FormImageView formImageView = new FormImageView();
            formImageView.SusieCenterControl = susieCenterControl;
            formImageView.TmpMdiParent = mdiParentForm;
            formImageView.imageControl = imageControl;
            formImageView.SetFilePathWithArchiveFunctions(filePathWithArchiveFunctions);
            formImageView.PluginGraphicFilterTypes = this.pluginGraphicFilterTypes;
            formImageView.Show();
            formImageView.SetImageIndex(imageIndex);
        }

        private void AddFolderSizeCalcEvents()
        {
            this.folderSizeCalc.CalculateStart += new EventHandler(CalculateStart);
            this.folderSizeCalc.CalculateEnd += new EventHandler(CalculateEnd);
        }

        /// <summary>
        /// The menu text doubles as the calculator's state: toolStripMenuItem9_Click stops the
        /// calculation while it reads フォルダ計算停止.
        /// </summary>
        private void CalculateStart(object sender, EventArgs arg)
        {
            this.toolStripMenuItem9.Text = "フォルダ計算停止";
        }

        /// <summary>
        /// Runs on the UI thread; reloading every tab's list makes AfterItemUpdate show the new
        /// folder sizes.
        /// </summary>
        private void CalculateEnd(object sender, EventArgs arg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(CalculateEnd), new object[] { sender, EventArgs.Empty });
            }
            else
            {
                foreach (TabPage tp in this.tabControl1.TabPages)
                {
                    TagTabPage ttp = tp.Tag as TagTabPage;
                    ttp.Fflv3.SetListView();
                }
                this.toolStripMenuItem9.Text = "フォルダ計算";
            }
        }

        /// <summary>
        /// Returns a copy of the entry pointing at its parent, leaving the argument unchanged, or
        /// null for the root. On disk, an archive's parent is its folder, a server's parent is the
        /// network root, and a drive root's or the network root's parent is the root. Inside an
        /// archive the path uses '/' and ends with one; the parent is the path up to the previous
        /// '/', and at the top level it is the archive file itself.
        /// </summary>
        public FilePathWithArchiveFunction GetUpFolderFilePathWithArchiveFunction(FilePathWithArchiveFunction filePathWithArchiveFunction)
        {
            FilePathWithArchiveFunction fPWAF = filePathWithArchiveFunction.Clone() as FilePathWithArchiveFunction;
            string path = fPWAF.Path;
            if (fPWAF.LibraryPath == null)
            {
                if (fPWAF.Path == "")
                {
                    return null;
                }
                if (fPWAF.TTFACCFileType == TTFACCFileType.ArchiveType)
                {
                    // C:\a\b.zip becomes the folder C:\a, named a.
                    fPWAF.Path = Path.GetDirectoryName(path);
                    fPWAF.TTFACCFileType = TTFACCFileType.FolderType;
                    fPWAF.FileName = Path.GetFileName(fPWAF.Path);
                    return fPWAF;
                }
                if (path == "マイ ネットワーク")
                {
                    fPWAF.Path = "";
                    fPWAF.TTFACCFileType = TTFACCFileType.RootFolderType;
                    return fPWAF;
                }
                // \\server with no further backslash: its parent is the network root.
                if (path.StartsWith(@"\\") && path.IndexOf('\\', 2) == -1)
                {
                    fPWAF.Path = "マイ ネットワーク";
                    fPWAF.TTFACCFileType = TTFACCFileType.RootFolderType;
                    return fPWAF;
                }
                if (path == "")
                {
                    return fPWAF;
                }
                // A path ending in a separator is a drive root such as C:\; its parent is the
                // root.
                if (path[path.Length - 1] == Path.DirectorySeparatorChar)
                {
                    fPWAF.Path = "";
                    fPWAF.TTFACCFileType = TTFACCFileType.RootFolderType;
                    fPWAF.FileName = Path.GetFileName(fPWAF.Path);
                    return fPWAF;
                }
                int index = path.LastIndexOf(Path.DirectorySeparatorChar);
                // A separator at the end of the drive root means a first-level folder like "C:\abc"
                // (or "/abc"), whose parent is the drive root "C:\" (or "/").
                if (index == Path.GetPathRoot(path).Length - 1 && !path.StartsWith(@"\\"))
                {
                    fPWAF.Path = path.Substring(0, index + 1);
                    fPWAF.FileName = fPWAF.Path;
                    return fPWAF;
                }
                if (index == 1)
                {
                    fPWAF.Path = "";
                    fPWAF.TTFACCFileType = TTFACCFileType.RootFolderType;
                    return fPWAF;
                }
                // Ordinary case: C:\a\b becomes C:\a. A result such as \\srv, left from
                // \\srv\share, is a server and becomes a network item.
                fPWAF.Path = path.Substring(0, index);
                fPWAF.FileName = Path.GetFileName(fPWAF.Path);
                if (fPWAF.Path.StartsWith(@"\\"))
                {
                    int serverNameLength = fPWAF.Path.Substring(2).IndexOf(@"\");
                    if (serverNameLength == -1)
                    {
                        fPWAF.TTFACCFileType = TTFACCFileType.NetworkType;
                    }
                }
                return fPWAF;
            }
            // Searching from the second-last character skips the trailing '/': for sub/dir/ the
            // '/' at index 3 is found and the parent is sub/.
            int dIndex = path.LastIndexOf('/', path.Length - 2);
            // No earlier '/': the entry is at the archive's top level, so the parent is the
            // archive file on disk.
            if (dIndex == -1)
            {
                fPWAF.Path = fPWAF.LibraryPath;
                fPWAF.LibraryPath = null;
                fPWAF.TTFACCFileType = TTFACCFileType.ArchiveType;
                fPWAF.FileName = Path.GetFileName(fPWAF.Path);
                return fPWAF;
            }
            fPWAF.Path = path.Substring(0, dIndex + 1);
            fPWAF.FileName = Path.GetFileName(fPWAF.Path.TrimEnd('/'));
            return fPWAF;
        }

        /// <summary>
        /// Folders to measure: with no selection the current location (null at the root), otherwise
        /// only the selected folders, which can leave the list empty.
        /// </summary>
        private ArrayList GetFolderPathsFromListView()
        {
            ArrayList paths = new ArrayList();
            TagTabPage ttp = this.GetActiveTagTabPage();
            if (ttp == null) return paths;
            if (ttp.Fflv3.SelectedItems.Count == 0)
            {
                if (ttp.Fflv3.FilePathWithArchiveFunctionValue.Path == "") return null;
                paths.Add(ttp.Fflv3.FilePathWithArchiveFunctionValue.Path);
                return paths;
            }
            if (ttp.Fflv3.SelectedItems.Count != 0)
            {
                for (int i = 0; i < ttp.Fflv3.SelectedItems.Count; i++)
                {
                    ListViewItem listViewItem = ttp.Fflv3.SelectedItems[i];
                    FilePathWithArchiveFunction fPWAF = (FilePathWithArchiveFunction)listViewItem.Tag;
                    if (fPWAF.TTFACCFileType == TTFACCFileType.FolderType)
                        paths.Add(fPWAF.Path);
                }
            }
            else
            {
                paths.Add(ttp.Fflv3.FilePathWithArchiveFunctionValue.Path);
                return paths;
            }
            return paths;
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
        }



        #region ちらつき抑制

        private void panel1_Resize(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Each paint of the grid panel invalidates the form, whose Form1_Paint makes the grid's
        /// picture boxes visible; ResizePanel2 creates them hidden.
        /// </summary>
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            this.Invalidate();
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Loads the page for the new scroll row and recolours the name boxes for the list
        /// selection; ignored while a grid rebuild or a batch has set the cancel flag.
        /// </summary>
        private void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            if (this.vScrollBar1ValueChangeCancelFlag) return;

            TagTabPage ttp = this.GetActiveTagTabPage();
            PictureBoxsSet(ttp.VScrollBar1.Value,ttp);
            this.ItemSelectChanged(null, null);
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void ToolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void fileFolderTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            
        }

        private void 設定ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows the active tab's picture boxes, which ResizePanel2 creates hidden.
        /// </summary>
        private void Form1_Paint(object sender, PaintEventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            foreach (PictureBoxTextBox pb in tagTabPage.PictureBoxTextBoxs)
            {
                pb.PictureBox.Visible = true;
            }
            
        }

        /// <summary>
        /// Rebuilds the menu from new items each time it opens, so the enabled states match the
        /// current location and selection. Cut, delete, compress, extract, move-into-archive and
        /// Send To need a folder on disk with a selection; copy needs a selection; paste and New
        /// need a folder on disk. Without an active tab or location the previous items stay.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            ToolStripSeparator toolStripSeparatorTop = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparatorBottom = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator3 = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator4 = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator5 = new ToolStripSeparator();

            ToolStripMenuItem cutToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem copyToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem deleteToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem pasteToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem moveCompressFileToolStripMeunItem = new ToolStripMenuItem();
            ToolStripMenuItem thawtoolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem compressionToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem makeItemMenu = new ToolStripMenuItem();
            ToolStripMenuItem makeFile = new ToolStripMenuItem();
            ToolStripMenuItem makeFolder = new ToolStripMenuItem();
            ToolStripMenuItem newTab = new ToolStripMenuItem();
            ToolStripMenuItem closeTab = new ToolStripMenuItem();
            ToolStripMenuItem showImageViewFromPathsMenuItem = new ToolStripMenuItem();

            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;
            if (fPWAF == null) return;

            this.contextMenuStrip1.Items.Clear();

            if (fPWAF.LibraryPath != null)
            {
                cutToolStripMenuItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                cutToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                cutToolStripMenuItem.Enabled = false;
            }
            cutToolStripMenuItem.Click += new System.EventHandler(this.menuItem12_Click);
            // The menu items carry no shortcut keys; those keys belong to the main menu's items.
            cutToolStripMenuItem.ShortcutKeys = Keys.None;
            cutToolStripMenuItem.Text = "切り取り";

            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                copyToolStripMenuItem.Enabled = false;
            }
            copyToolStripMenuItem.Click += new System.EventHandler(this.menuItem13_Click);
            copyToolStripMenuItem.ShortcutKeys = Keys.None;
            copyToolStripMenuItem.Text = "コピー";

            if (fPWAF.LibraryPath != null)
            {
                deleteToolStripMenuItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                deleteToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                deleteToolStripMenuItem.Enabled = false;
            }
            deleteToolStripMenuItem.Click += new EventHandler(this.menuItem19_Click);
            deleteToolStripMenuItem.Text = "削除";

            if (fPWAF.LibraryPath != null)
            {
                pasteToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                pasteToolStripMenuItem.Enabled = false;
            }
            pasteToolStripMenuItem.Click += new System.EventHandler(this.menuItem14_Click);
            pasteToolStripMenuItem.ShortcutKeys = Keys.None;
            pasteToolStripMenuItem.Text = "貼り付け";

            if (fPWAF.LibraryPath != null)
            {
                compressionToolStripMenuItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                compressionToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                compressionToolStripMenuItem.Enabled = false;
            }
            compressionToolStripMenuItem.Click += new EventHandler(this.CompressionMenu);
            compressionToolStripMenuItem.Text = "圧縮";

            if (fPWAF.LibraryPath != null)
            {
                thawtoolStripMenuItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                thawtoolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                thawtoolStripMenuItem.Enabled = false;
            }
            thawtoolStripMenuItem.Click += new EventHandler(this.ThawMenu);
            thawtoolStripMenuItem.Text = "解凍";

            if (fPWAF.LibraryPath != null)
            {
                moveCompressFileToolStripMeunItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                moveCompressFileToolStripMeunItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                moveCompressFileToolStripMeunItem.Enabled = false;
            }
            moveCompressFileToolStripMeunItem.Text = "書庫ファイルの中に移動";
            moveCompressFileToolStripMeunItem.Click += new EventHandler(this.MoveCompressFile);

            if (fPWAF.LibraryPath != null)
            {
                makeItemMenu.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                makeItemMenu.Enabled = false;
            }
            makeItemMenu.Text = "新規作成";

            makeFile.Click += new EventHandler(this.MakeFile);
            makeFile.Text = "ファイル";

            makeFolder.Click += new EventHandler(this.MakeFolder);
            makeFolder.Text = "フォルダ";

            makeItemMenu.DropDownItems.Add(makeFile);
            makeItemMenu.DropDownItems.Add(makeFolder);

            newTab.Text = "新しいタブで開く (CTRL+T)";
            newTab.Click += new EventHandler(this.NewTab);
            newTab.ShortcutKeys = Keys.None;


            closeTab.Text = "このタブを閉じる";
            closeTab.Click += new EventHandler(this.CloseTab);

            showImageViewFromPathsMenuItem.Text = "選択しているファイルをイメージビュー画面で開く";
            showImageViewFromPathsMenuItem.Click += new EventHandler(this.ShowImageViewFromPaths);

            this.contextMenuStrip1.Items.Add(cutToolStripMenuItem);
            this.contextMenuStrip1.Items.Add(copyToolStripMenuItem);
            this.contextMenuStrip1.Items.Add(deleteToolStripMenuItem);
            this.contextMenuStrip1.Items.Add(pasteToolStripMenuItem);

            this.contextMenuStrip1.Items.Add(toolStripSeparatorTop);

            this.contextMenuStrip1.Items.Add(compressionToolStripMenuItem);
            this.contextMenuStrip1.Items.Add(thawtoolStripMenuItem);
            this.contextMenuStrip1.Items.Add(toolStripSeparator3);
            this.contextMenuStrip1.Items.Add(moveCompressFileToolStripMeunItem);
            this.contextMenuStrip1.Items.Add(makeItemMenu);
            // The Send To submenu is built afresh from the shell's SendTo folder on each opening.
            this.contextMenuStrip1.Items.Add(this.GetSendItem());


            this.contextMenuStrip1.Items.Add(toolStripSeparator4);

            this.contextMenuStrip1.Items.Add(newTab);
            this.contextMenuStrip1.Items.Add(closeTab);
            this.contextMenuStrip1.Items.Add(toolStripSeparator5);
            this.contextMenuStrip1.Items.Add(showImageViewFromPathsMenuItem);
            // Extra commands go at the end of the menu.
            this.AddFilerStudioMenuItems(this.contextMenuStrip1.Items);
        }

        /// <summary>
        /// Each added item keeps its handler in Tag, and FilerStudioMenuItemClick calls it.
        /// </summary>
        private void AddFilerStudioMenuItems(ToolStripItemCollection ic)
        {
            
            foreach (FilerStudioMenuItem filerStudioMenuItem in this.FilerStudioMenuItems)
            {
                ToolStripMenuItem mi = new ToolStripMenuItem();
                mi.Click += new System.EventHandler(FilerStudioMenuItemClick);
                mi.Text = filerStudioMenuItem.Name;
                mi.Tag = filerStudioMenuItem.EventFilerStudioMenuItem;
                ic.Add(mi);
            }
        }

        /// <summary>
        /// The handler gets the selected entries as its sender and no event data.
        /// </summary>
        private void FilerStudioMenuItemClick(object o, EventArgs e)
        {
            ToolStripMenuItem me = o as ToolStripMenuItem;
            EventHandler eh = me.Tag as EventHandler;
            eh(this.GetSelectFPWAFs(), EventArgs.Empty);
        }

        private FilePathWithArchiveFunctions GetSelectFPWAFs()
        {
            TagTabPage ttp = this.GetActiveTagTabPage();
            return this.GetSelectFPWAFs(ttp.Fflv3);
        }

        private FilePathWithArchiveFunctions GetSelectFPWAFs(FileFolderListView3 fflv3)
        {
            FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
            foreach (ListViewItem listViewItem in fflv3.SelectedItems)
            {
                fPWAFs.AppendFilePathWithArchiveFunction(listViewItem.Tag as FilePathWithArchiveFunction);
            }
            return fPWAFs;

        }

        /// <summary>
        /// Opens the viewer over the images chosen by GetImageFilePathWithArchiveFunctions,
        /// starting at the single selected item when it is an image, else at 0, or at -1 when there
        /// are none.
        /// </summary>
        private void ShowImageViewFromPaths(object sender, EventArgs e)
        {
            TagTabPage tagTabPage=this.GetActiveTagTabPage();
            FilePathWithArchiveFunctions fPWAFs = GetImageFilePathWithArchiveFunctions();

            int selectImageIndex = 0;
            if (tagTabPage.Fflv3.SelectedItems.Count == 1)
            {
                string path = ((FilePathWithArchiveFunction)tagTabPage.Fflv3.SelectedItems[0].Tag).Path;
                if (StaticFunctions.CheckExtension(Path.GetExtension(path), this.susieCenterControl.AllImportExtension))
                {

                    selectImageIndex = ImageCommonClass.SerchIndexFromFilePathWithArchiveFunctions(fPWAFs, path);
                }
            }

            if (fPWAFs == null || fPWAFs.Count == 0) selectImageIndex = -1;
            this.ShowFormImageView(this, fPWAFs, this.imageControl, selectImageIndex, this.susieCenterControl);
        }

        /// <summary>
        /// With no selection, the images in the current folder (null at the root); with a
        /// selection, the selected items with folders and archives expanded by FilePathControl.
        /// Only image extensions are kept and the result is sorted; null when none remain.
        /// </summary>
        private FilePathWithArchiveFunctions GetImageFilePathWithArchiveFunctions()
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return null;

            FilePathWithArchiveFunctions fPWAFs = this.GetSelectFPWAFs(tagTabPage.Fflv3);

            if (fPWAFs.Length == 0)
            {
                if (tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.Path == "") return null;
                fPWAFs = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(tagTabPage.Fflv3.FilePathWithArchiveFunctionValue, this.susieCenterControl);
            }
            else
            {
                fPWAFs = FilePathControl.GetFWAFFsFromFWAFFsWithFolderArchive(fPWAFs, this.susieCenterControl, false);
            }
            fPWAFs = ImageCommonClass.GetFilePathWithArchiveFunctionsExtractFromExtension(fPWAFs, susieCenterControl.AllImportExtension);
            if (fPWAFs == null || fPWAFs.Count == 0) return null;
            fPWAFs.Sort(new ImageControl.FilePathWithArchiveFunctionSort());
            return fPWAFs;
        }

        /// <summary>
        /// Opens the first selected item in this tab; the menu enables the command only when
        /// something is selected.
        /// </summary>
        private void MoveCompressFile(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.SelectedItems[0].Tag as FilePathWithArchiveFunction;
            if (fPWAF != null)
            {
                this.SetPathAndImage(fPWAF);
            }
        }

        private void MakeFile(object sender, EventArgs e)
        {
            this.MakeFileFolder(TTFACCFileType.ArchiveType);
        }

        private void MakeFolder(object sender, EventArgs e)
        {
            this.MakeFileFolder(TTFACCFileType.FolderType);
        }
        /// <summary>
        /// Asks for a name until it is new in the current folder or the dialog is cancelled, then
        /// creates an empty file (for ArchiveType) or a folder. A backslash is added when missing:
        /// C:\work and a.txt give C:\work\a.txt.
        /// </summary>
        private void MakeFileFolder(TTFACCFileType fileType)
        {
            FormMakeFile formMakeFile = new FormMakeFile();
            TagTabPage tgp = this.GetActiveTagTabPage();
            if (tgp == null) return;
            string path = tgp.Fflv3.FilePathWithArchiveFunctionValue.Path;
            if (fileType == TTFACCFileType.ArchiveType)
            {
                formMakeFile.Name = "ファイル名、入力";
            }
            else
            {
                formMakeFile.Name = "フォルダ名、入力";
            }
            if (path[path.Length - 1] != '\\') path += '\\';
            while (true)
            {
                formMakeFile.ShowDialog();
                if (formMakeFile.DialogResult == DialogResult.Cancel) return;
                string name = formMakeFile.NameValue;
                if (fileType == TTFACCFileType.ArchiveType)
                {
                    if (File.Exists(path + name) || Directory.Exists(path + name))
                    {
                        MessageBox.Show("すでに存在しています");
                        continue;
                    }
                    // Created and closed at once, leaving an empty file.
                    FileStream fs = File.Create(path + name);
                    fs.Close();
                    break;
                }
                if (File.Exists(path + name) || Directory.Exists(path + name))
                {
                    MessageBox.Show("すでに存在しています");
                    continue;
                }
                Directory.CreateDirectory(path + name);
                break;
            }
        }

        private string[] GetSelectPaths()
        {
            TagTabPage tgp=this.GetActiveTagTabPage();
            FileFolderListView3 fflv3 = tgp.Fflv3;
            string[] paths = new string[fflv3.SelectedItems.Count];
            if (tgp == null) return null;
            for (int i = 0; i < fflv3.SelectedItems.Count; i++)
            {
                ListViewItem lvi = fflv3.SelectedItems[i];
                FilePathWithArchiveFunction fPWAF = (FilePathWithArchiveFunction)lvi.Tag;
                paths[i] = fPWAF.Path;
            }
            return paths;
        }

        /// <summary>
        /// Puts the selected paths on the clipboard marked for moving, so a paste then moves them.
        /// </summary>
        private void menuItem12_Click(object sender, EventArgs e)
        {
            string[] paths = this.GetSelectPaths();
            StaticFunctions.FileCopyCut((int)DragDropEffects.Move, paths);
        }

        /// <summary>
        /// Copies the selection to the clipboard. Files on disk go as a plain shell copy. If any
        /// entry is inside an archive, the entries are stored under their own type with a Preferred
        /// DropEffect stream of four bytes; on a little-endian machine the first byte is the copy
        /// value, 1. toolStripMenuItem8_Click reads that byte and, finding no FileDrop, copies the
        /// entries out of their archives.
        /// </summary>
        private void menuItem13_Click(object sender, EventArgs e)
        {
            bool libFlag = false;
            TagTabPage tgp = this.GetActiveTagTabPage();
            if (tgp == null) return;
            FileFolderListView3 ffc3 = tgp.Fflv3;

            FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();

            foreach (ListViewItem lvi in ffc3.SelectedItems)
            {
                FilePathWithArchiveFunction fPWAF = (FilePathWithArchiveFunction)lvi.Tag;
                fPWAFs.AppendFilePathWithArchiveFunction(fPWAF);
                if (fPWAF.LibraryPath != null) libFlag = true;
            }

            if (libFlag == false)
            {
                string[] paths = new string[fPWAFs.Count];
                int i = 0;
                foreach (FilePathWithArchiveFunction fPWAF in fPWAFs)
                {
                    paths[i++] = fPWAF.Path;
                }
                StaticFunctions.FileCopyCut((int)DragDropEffects.Copy, paths);
                return;
            }

            DataObject data = new DataObject();
            data.SetData(typeof(FilePathWithArchiveFunctions), fPWAFs);
            MemoryStream mem = new MemoryStream();
            mem.Write(BitConverter.GetBytes((int)DragDropEffects.Copy), 0, 4);
            data.SetData("Preferred DropEffect", mem);
            Clipboard.SetDataObject(data);
        }

        private void menuItem14_Click(object sender, EventArgs e)
        {
            this.toolStripMenuItem8_Click(null, null);
        }

        private void menuItem19_Click(object sender, EventArgs e)
        {
            this.ListViewSelectItemsFileDelete();
        }

        /// <summary>
        /// Deletes the selected items through the shell's SHFileOperation, only for a folder on
        /// disk with a selection. The path list takes the form the call expects: each path ended by
        /// a null character and one more null at the end, as C:\a␀C:\b␀␀. It is copied to unmanaged
        /// memory as ANSI and freed after the call returns.
        /// </summary>
        private void ListViewSelectItemsFileDelete()
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;
            if (fPWAF.Path == "") return;
            if (fPWAF.LibraryPath != null) return;
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType) return;
            if (tagTabPage.Fflv3.SelectedItems.Count == 0) return;
            string tempStr = string.Empty;
            foreach (ListViewItem listViewItem in tagTabPage.Fflv3.SelectedItems)
                tempStr += ((FilePathWithArchiveFunction)listViewItem.Tag).Path + '\0';
            tempStr += '\0';

            SHFILEOPSTRUCT fileOp = new SHFILEOPSTRUCT();
            fileOp.hWnd = this.Handle;
            fileOp.wfunc = (int)SHFileOperationFlag.FO_DELETE;
            fileOp.pfrom = Marshal.StringToCoTaskMemAnsi(tempStr);
            WindowsAPI.SHFileOperation(ref fileOp);
            Marshal.FreeCoTaskMem(fileOp.pfrom);
        }

        /// <summary>
        /// Starts the shortcut target chosen by the item's text, with each selected path quoted and
        /// followed by a space, as "C:\a.txt" "C:\b.txt" . Start errors are shown in a message box.
        /// </summary>
        private void menuItemSendToClick(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            string execFilePath = String.Empty;
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            string fPWAFsPath = String.Empty;
            execFilePath = (string)sendToMenuHash[tsmi.Text];
                    foreach (ListViewItem li in tagTabPage.Fflv3.SelectedItems)
                    {
                        FilePathWithArchiveFunction fPWAF = li.Tag as FilePathWithArchiveFunction;
                        fPWAFsPath += @"""" + fPWAF.Path + @""" "; 
                    }
                    try
                    {
                        System.Diagnostics.Process.Start(execFilePath, fPWAFsPath);
                    }
                    catch (Exception ec)
                    {
                        MessageBox.Show(ec.Message);
                    }
        }

        /// <summary>
        /// Builds the Send To submenu from the .lnk files of the user's SendTo folder, matching the
        /// extension case-sensitively. Each shortcut resolved by util.ShellLink becomes an item
        /// named after the file, and shortcuts that fail to resolve are skipped. The submenu is
        /// disabled under the same rule as cut and delete.
        /// </summary>
        private ToolStripMenuItem GetSendItem()
        {
            string targetFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.SendTo);
            // Mono answers "" for SendTo: use the folder where Windows keeps it.
            System.IO.DirectoryInfo direc = new System.IO.DirectoryInfo(targetFolder == "" ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows", "SendTo") : targetFolder);
            ToolStripMenuItem sendMenu=new ToolStripMenuItem();

            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return sendMenu;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;
            if (fPWAF.LibraryPath != null)
            {
                sendMenu.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                sendMenu.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                sendMenu.Enabled = false;
            }
            sendMenu.Text = "送る";
            if (!direc.Exists)
            {
                return sendMenu;
            }
            else
            {
                foreach (System.IO.FileInfo file in direc.GetFiles())
                {
                    string ext = System.IO.Path.GetExtension(file.FullName);
                    if (ext == ".lnk")
                    {
                        try
                        {
                        util.ShellLink sl = new util.ShellLink(file.FullName);
                        ToolStripMenuItem tsmi = new ToolStripMenuItem();
                        tsmi.Text = Path.GetFileName(sl.ShortCutFile);
                        tsmi.Click += new EventHandler(menuItemSendToClick);
                        sendToMenuHash[tsmi.Text] = sl.Target;
                        sendMenu.DropDownItems.Add(tsmi);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return sendMenu;
        }

        private void CompressionMenu(object sender, EventArgs e)
        {
            this.CompressSelectedItems();
        }
        /// <summary>
        /// Compresses the selected items of the active list with the stored compression settings.
        /// </summary>
        private void CompressSelectedItems()
        {
            TagTabPage tgp = this.GetActiveTagTabPage();
            if (tgp == null) return;
            string[] filePaths = new string[tgp.Fflv3.SelectedItems.Count];
            for (int i = 0; i < tgp.Fflv3.SelectedItems.Count; i++)
            {
                filePaths[i] = ((FilePathWithArchiveFunction)tgp.Fflv3.SelectedItems[i].Tag).Path;
            }

            // The archive is named after the first selected item and created in the current
            // folder. Mono builds the context menu before the click clears the selection, so 圧縮
            // can come here with nothing selected: nothing is compressed then.
            if (filePaths.Length == 0) return;
            this.CompressFiles(this.Handle, filePaths, this.Form1SettingValue.CompressSetting, tgp.Fflv3.FilePathWithArchiveFunctionValue.Path, Path.GetFileNameWithoutExtension(filePaths[0]));
        }

        /// <summary>
        /// Writes the files to a Shift_JIS response list, one quoted path per line relative to
        /// currentDirectoryPath, then runs the chosen archiver with the working directory set to
        /// that folder so the relative paths resolve. makeFileName is the archive name without
        /// extension. ZIP and 7z failures are reported in a message box; an LZH failure ends the
        /// method without a message.
        /// </summary>
        public void CompressFiles(IntPtr handle, string[] filePaths, CompressSetting compressSetting, string currentDirectoryPath, string makeFileName)
        {
            string response_flpath;
            string archiveBasePath = String.Empty;
            string call_command;
            StringBuilder sb = new StringBuilder(512);

            Directory.SetCurrentDirectory(currentDirectoryPath);


            // The list file sits beside the program and FileMode.Create truncates it, so each call
            // replaces the previous list.
            response_flpath = Path.GetDirectoryName(Application.ExecutablePath) + "\\response.lst";
            System.IO.Stream responseStream = File.Open(response_flpath, FileMode.Create);
            StreamWriter responseWriter = new StreamWriter(responseStream, Encoding.GetEncoding("shift_jis"));
            string subfilepath;
            foreach (string path in filePaths)
            {
                // The relative path drops the folder prefix and its separator: in C:\work,
                // C:\work\pics\a.jpg becomes pics\a.jpg; for a root such as C:\ the separator is
                // already part of the prefix.
                if (currentDirectoryPath[currentDirectoryPath.Length - 1] == '\\')
                {
                    subfilepath = path.Substring(currentDirectoryPath.Length);
                }
                else
                {
                    subfilepath = path.Substring(currentDirectoryPath.Length + 1);
                }
                if (compressSetting.CompressionTypeValue == CompressSetting.CompressionType.ZIP)
                {
                    subfilepath = SOLTATOR.CommonClass.StaticFunctions.GetZipStringConv(subfilepath);
                }
                responseWriter.WriteLine("\"" + subfilepath + "\"");

            }

            responseWriter.Close();
            responseStream.Close();

            // archiveBasePath carries no extension; the ZIP and LZH steps below refer to the
            // archive with .zip or .lzh added.
            if (currentDirectoryPath[currentDirectoryPath.Length - 1] == '\\')
            {
                archiveBasePath = currentDirectoryPath + makeFileName;
            }
            else
            {
                archiveBasePath = currentDirectoryPath + "\\" + makeFileName;
            }


            switch (compressSetting.CompressionTypeValue)
            {
                case (CompressSetting.CompressionType.ZIP):
                    call_command = @"-r -S -" + compressSetting.ZipCompressSettingValue.ZipCompressionRate.ToString() + @" """ + archiveBasePath + @""" ""@" + response_flpath + @"""";
                    int returnIntZip = LCTP.ZIP.Zip(handle, call_command, sb, 512);
                    if (returnIntZip != 0)
                    {
                        MessageBox.Show("エラーが発生しました zip形式ではない " + makeFileName + ".zip がすでに存在しませんか？");
                        return;
                    }

                    // With the self-extract option the .zip just made goes to a second call; an
                    // existing .exe is replaced only after the user agrees.
                    if (compressSetting.ZipCompressSettingValue.ZipSelfThawFlag)
                    {
                        call_command = @"--sfx """ + archiveBasePath + @".zip""";
                        if (File.Exists(archiveBasePath + ".exe"))
                        {
                            if (MessageBox.Show("すでに" + archiveBasePath + ".exe が存在します 置き換えますか？", "",
                                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                LCTP.ZIP.Zip(handle, call_command, sb, 512);
                            }
                        }
                        else
                        {
                            LCTP.ZIP.Zip(handle, call_command, sb, 512);
                        }
                    }
                    break;
                case (CompressSetting.CompressionType.LZH):
                    call_command = @"a -d1 """ + archiveBasePath + @""" ""@" + response_flpath + @"""";
                    int returnIntLZH = LCTP.LHA.Unlha(handle, call_command, sb, 512);
                    if (returnIntLZH != 0)
                    {
                        return;
                    }
                    // With the self-extract option a second call works on the new .lzh, which is
                    // deleted once that call succeeds.
                    if (compressSetting.LhaCompressSettingValue.LhaSelfThawFlag)
                    {
                        call_command = @"s -gw """ + archiveBasePath + @".lzh""";
                        // The .lzh, the only archive made so far, is kept when this step fails.
                        if (LCTP.LHA.Unlha(handle, call_command, sb, 512) != 0)
                        {
                            break;
                        }

                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(archiveBasePath + ".lzh");
                        fileInfo.Delete();
                    }

                    break;
                case (CompressSetting.CompressionType.ZIP7):
                    call_command = @"a -r -t7z """ + archiveBasePath + @""" ""@" + response_flpath + @""" -m0=" + compressSetting.Zip7CompressSettingValue.Zip7CompressionTypeValue;
                    int returnInt7Zip = LCTP.Zip7.SevenZip(handle, call_command, sb, 512);
                    if (returnInt7Zip != 0)
                    {
                        MessageBox.Show("エラーが発生しました 7zip形式ではない " + makeFileName + ".7z がすでに存在しませんか？");
                    }
                    break;
            }
            // Returns the working directory to the program folder.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));

        }

        /// <summary>
        /// Starts one extraction thread per selected file whose lower-case extension is in
        /// LCTP.Extensions; other items are ignored. Runs only for a folder on disk.
        /// </summary>
        private void ThawMenu(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            if (tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.LibraryPath != null) return;
            if (tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.TTFACCFileType != TTFACCFileType.FolderType) return;
            foreach (ListViewItem li in tagTabPage.Fflv3.SelectedItems)
            {
                FilePathWithArchiveFunction fPWAF = li.Tag as FilePathWithArchiveFunction;
                foreach (String extension in SOLTATOR.Compress.LCTP.Extensions)
                {
                    if (Path.GetExtension(fPWAF.Path).ToLower() == "." + extension)
                    {
                        bool dirF = this.Form1SettingValue.CompressSetting.DirectoryMakeFlag;
                        SOLTATOR.Compress.ThawClass tc = new ThawClass();
                        tc.FilePath = fPWAF.Path;
                        tc.DirectoryMakeFlag = dirF;
                        tc.Handle = this.Handle;
                        Thread myThread = new Thread(tc.Thaw);
                        myThread.Start();

                    }
                }

            }
        }

        /// <summary>
        /// Opens a new tab on the active tab's location. The new tab is selected first because
        /// SetPathAndImage gathers images for the active tab.
        /// </summary>
        private void NewTab(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            TabPage tp = this.AddTabPage();
            this.tabControl1.SelectedTab = tp;
            

            this.SetPathAndImage(tagTabPage.Fflv3.FilePathWithArchiveFunctionValue, tp.Tag as TagTabPage);
        }

        /// <summary>
        /// Closes the active tab, keeping at least one open.
        /// </summary>
        private void CloseTab(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            TabPage tabPage = this.tabControl1.SelectedTab;

            if (tagTabPage == null) return;

            if (this.tabControl1.TabPages.Count == 1) return;

            // Focus leaves the page first, as in the Form1SettingValue setter (Mono).
            this.tabControl1.Focus();
            tagTabPage.Dispose();
            this.tabControl1.TabPages.Remove(tabPage);
            // Mono's TabControl does not show the page it selects in place of a removed one.
            this.tabControl1.SelectedTab.Show();
        }
        #region イベント解除

        /// <summary>
        /// Detaches from the shared folder calculator, the shared image control and the static
        /// favourites event, so a closed window is no longer called.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.folderSizeCalc.CalculateStart -= new EventHandler(CalculateStart);
            this.folderSizeCalc.CalculateEnd -= new EventHandler(CalculateEnd);
            this.imageControl.EndThread -= new EventHandler(EndThread);
            Form1.RenewalFavorite -= new EventHandler(this.RenewalFavoriteFunc);
        }


        #endregion

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void 削除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();

            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;

            if (fPWAF == null) return;
            if (fPWAF.LibraryPath != null) return;
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType) return;
            if (tagTabPage.Fflv3.SelectedItems.Count == 0) return;

            this.ListViewSelectItemsFileDelete();
        }

        private void 貼り付けToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();

            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;

            if (fPWAF == null) return;
            if (fPWAF.LibraryPath != null) return;
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType) return;


            this.menuItem14_Click(null, null);
        }

        private void 編集ToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();

            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;
            if (fPWAF == null) return;

            切り取りToolStripMenuItem.Enabled = true;
            コピーToolStripMenuItem.Enabled = true;
            削除ToolStripMenuItem.Enabled = true;
            貼り付けToolStripMenuItem.Enabled = true;

            if (fPWAF.LibraryPath != null)
            {
                切り取りToolStripMenuItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                切り取りToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                切り取りToolStripMenuItem.Enabled = false;
            }

            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                コピーToolStripMenuItem.Enabled = false;
            }

            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                削除ToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.LibraryPath != null)
            {
                削除ToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                削除ToolStripMenuItem.Enabled = false;
            }
            if (tagTabPage.Fflv3.SelectedItems.Count == 0)
            {
                削除ToolStripMenuItem.Enabled = false;
            }

            if (fPWAF.LibraryPath != null)
            {
                貼り付けToolStripMenuItem.Enabled = false;
            }
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType)
            {
                貼り付けToolStripMenuItem.Enabled = false;
            }
        }

        private void fileFolderListView31_DoubleClick(object sender, EventArgs e)
        {
            this.Execute();
        }

        /// <summary>
        /// Moves the active tab to its parent; at the root GetUpFolderFilePathWithArchiveFunction
        /// returns null and SetPathAndImage then does nothing.
        /// </summary>
        public void UpFolder()
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            this.SetPathAndImage(this.GetUpFolderFilePathWithArchiveFunction(tagTabPage.Fflv3.FilePathWithArchiveFunctionValue), tagTabPage);
            
        }

        /// <summary>
        /// Backspace goes up, Enter acts like a double-click, and F2 renames the first selected
        /// item.
        /// </summary>
        private void fileFolderListView31_KeyDown(object sender, KeyEventArgs e)
        {
            FileFolderListView3 fflv3 = sender as FileFolderListView3;
            if (e.KeyCode == Keys.Back)
            {
                this.UpFolder();
            }
            if (e.KeyCode == Keys.Return)
            {
                this.Execute();
            }
            if (e.KeyCode == Keys.F2&&fflv3.SelectedItems.Count>0)
            {
                fflv3.SelectedItems[0].BeginEdit();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.UpFolder();
        }

        /// <summary>
        /// Enter (character 13) opens the typed location in the active tab; an empty box means the
        /// root.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != 13) return;
            FilePathWithArchiveFunction fPWAF;
            string path = this.GetActiveTagTabPage().TextBox.Text;
            if (path == "")
            {
                fPWAF = new FilePathWithArchiveFunction();
                fPWAF.TTFACCFileType = TTFACCFileType.RootFolderType;
                fPWAF.Path = "";
            }
            else
            {
                fPWAF = FilePathControl.GetFilePathWithArchiveFunctionFromPath(path);
            }
            this.SetPathAndImage(fPWAF);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.UpFolder();
        }

        private void 新しいウインドウToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void バージョン情報ToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void ヘルプToolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void splitContainer1_Panel2_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Starts or stops the folder size calculation. While it runs, the menu text says so and a
        /// click stops it; otherwise the folders from GetFolderPathsFromListView are measured on a
        /// new thread, and CalculateEnd reloads the lists afterwards.
        /// </summary>
        private void toolStripMenuItem9_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            if (tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.Path == null) return;

            if (this.toolStripMenuItem9.Text == "フォルダ計算停止")
            {
                this.folderSizeCalc.ThreadStop();
                return;
            }

            ArrayList folderPaths = this.GetFolderPathsFromListView();
            if (folderPaths == null || folderPaths.Count == 0) return;
            this.folderSizeCalc.FolderPaths = folderPaths;
            Thread thread = new Thread(new ThreadStart(this.folderSizeCalc.CalcFolderSize));
            thread.Start(); 
        }

        /// <summary>
        /// Opens another window on a copy of this tab's location, sharing this window's
        /// ImageControl, SusieCenterControl, graphic filters and favourites.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            Form1 f1 = new Form1();
            f1.SusieCenterControl = this.SusieCenterControl;
            f1.ImageControl = this.imageControl;
            f1.ImageControl.SusieCenterControl = this.SusieCenterControl;
            f1.GraphicFilters = this.graphicFilters;
            f1.AddTabPage();
            FilePathWithArchiveFunction tmpFPT = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.Clone() as FilePathWithArchiveFunction;
        
            f1.SetPathAndImage(tmpFPT);
            f1.favorite = this.favorite;
            f1.Show();
        }

        /// <summary>
        /// Cut works only in a folder on disk.
        /// </summary>
        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();

            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;

            if (fPWAF == null) return;
            if (fPWAF.LibraryPath != null) return;
            if (fPWAF.TTFACCFileType != TTFACCFileType.FolderType) return;

            this.menuItem12_Click(null, null);
        }

        /// <summary>
        /// Copy needs a selection; archive entries are allowed.
        /// </summary>
        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();

            if (tagTabPage == null) return;
            FilePathWithArchiveFunction fPWAF = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue;

            if (fPWAF == null) return;
            if (tagTabPage.Fflv3.SelectedItems.Count == 0) return;

            this.menuItem13_Click(null, null);
        }

        private void toolStripMenuItem7_Click(object sender, EventArgs e)
        {
            this.ListViewSelectItemsFileDelete();
        }

        /// <summary>
        /// Pastes into the active folder on disk. The clipboard's Preferred DropEffect chooses
        /// between a shell copy and a move: a first byte of 1 means copy, 2 means move, and copy
        /// wins when both bits are set. Without FileDrop data the clipboard holds archive entries,
        /// which FilePathControl copies out.
        /// </summary>
        private void toolStripMenuItem8_Click(object sender, EventArgs e)
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            // Mono gives null while the clipboard is empty: nothing to paste.
            if (dataObject == null) return;
            SHFileOperationFlag Flag = default(SHFileOperationFlag);
            MemoryStream memo = (MemoryStream)dataObject.GetData("Preferred DropEffect");
            if (memo == null) return;
            // Mono hands the stream back at its end, which read as -1, a copy, for a cut.
            memo.Position = 0;
            int i = memo.ReadByte();
            if ((i & (int)DragDropEffects.Copy) != 0)
            {
                Flag = SHFileOperationFlag.FO_COPY;
            }
            else if ((i & (int)DragDropEffects.Move) != 0)
            {
                Flag = SHFileOperationFlag.FO_MOVE;
            }
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            if (tagTabPage == null) return;
            if (tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.LibraryPath != null) return;
            if (tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.TTFACCFileType != TTFACCFileType.FolderType) return;

            string toFileDirectoryPath = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.Path;
            string[] copyFileDirectoryPaths = (string[])dataObject.GetData(DataFormats.FileDrop);
            if (copyFileDirectoryPaths == null)
            {
                FilePathWithArchiveFunctions fromfPWAFs = (FilePathWithArchiveFunctions)dataObject.GetData(typeof(FilePathWithArchiveFunctions));
                FilePathControl.FileCopyFromfPWAF(toFileDirectoryPath, fromfPWAFs, this.susieCenterControl, this.Handle);
                return;
            }
            StaticFunctions.SHFileOperation(Handle, copyFileDirectoryPaths, toFileDirectoryPath, Flag);
        }

        private void 新たしいタブで開くToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.NewTab(null, null);
        }

        private void このタブを閉じるToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CloseTab(null, null);
        }

        /// <summary>
        /// Double-clicking the tab strip closes the active tab.
        /// </summary>
        private void tabControl1_DoubleClick(object sender, EventArgs e)
        {
            this.CloseTab(null, null);
        }

        private void toolStripMenuItem12_Click(object sender, EventArgs e)
        {
            FormVersion fv = new FormVersion();
            fv.susieCenterControl = this.susieCenterControl;
            fv.ShowDialog();
        }

        private void toolStripMenuItem13_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://help.example/soft/FilerStudio/index.html");
        }

        /// <summary>
        /// The dialog edits clones, so cancelling leaves the live settings alone. On OK the
        /// Form1SettingValue setter rebuilds every tab, the image settings are replaced and the
        /// preview cache is cleared.
        /// </summary>
        private void toolStripMenuItem10_Click(object sender, EventArgs e)
        {
            FormSetting formSetting = new FormSetting();
            formSetting.ImageControlSetting = (ImageControl.ImageControlSetting)this.imageControl.ImageControlSettingValue.Clone();
            formSetting.Form1Setting = (Form1.Form1Setting)this.Form1SettingValue.Clone();
            formSetting.ShowDialog();
            if (formSetting.DialogResult == DialogResult.OK)
            {
                this.Form1SettingValue = formSetting.Form1Setting;
                this.imageControl.ImageControlSettingValue = formSetting.ImageControlSetting;
                this.imageControl.ImagePreviewCacheClear();
            }
        }
        #region FavoriteDragDrop
        private void fileFolderListView21_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void fileFolderListView21_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the favourites list from the shared collection; RenewalFavorite calls it for
        /// every window.
        /// </summary>
        private void RenewalFavoriteFunc(object o, EventArgs e)
        {
            this.fileFolderListView21.Items.Clear();

            foreach (FilePathWithArchiveFunction fpwaf in this.favorite)
            {
                fileFolderListView21.InsertListViewItemFromFilePathWithArchiveFunction(fpwaf);
            }
        }

        /// <summary>
        /// Switching tabs stops all refresh timers, since TimerEvent always reloads the active tab.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (TabPage tp in this.tabControl1.TabPages)
            {
                TagTabPage tag =tp.Tag as TagTabPage;
                tag.Timer.Stop();
            }
        }

        /// <summary>
        /// Accepts file drops, entry collections and dragged favourites; anything else keeps the
        /// default no-drop effect. beforSelectItem is reset so DragOver starts with no marked
        /// target.
        /// </summary>
        private void fileFolderListView21_DragEnter_1(object sender, DragEventArgs e)
        {
            this.dragKeyState = e.KeyState;

            String[] formats = e.Data.GetFormats();

            if (!(e.Data.GetDataPresent(DataFormats.FileDrop))
                && !(e.Data.GetDataPresent(typeof(FilePathWithArchiveFunctions)))
                && !(e.Data.GetDataPresent(typeof(FavoriteDragDrop))))
            {
                return;
            }

            this.beforSelectItem = null;
            e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
        }

        /// <summary>
        /// Adds dropped entries or files to the favourites, or reorders dragged favourites, then
        /// refreshes every window. Dropped on empty space, new entries go at the end; dropped on an
        /// item, they go right after it: A, B, C with X dropped on B gives A, B, X, C.
        /// </summary>
        private void fileFolderListView21_DragDrop_1(object sender, DragEventArgs e)
        {
 
            if (e.Data.GetDataPresent(typeof(FilePathWithArchiveFunctions)))
            {
                Point p = this.fileFolderListView21.PointToClient(new Point(e.X, e.Y));
                ListViewItem lvi = this.fileFolderListView21.GetItemAt(p.X, p.Y);

                if (lvi == null)
                {
                    FilePathWithArchiveFunctions newFPWAFs = (FilePathWithArchiveFunctions)e.Data.GetData(typeof(FilePathWithArchiveFunctions));
                    this.favorite.AddRange(newFPWAFs);
                }
                else
                {
                    FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
                    lvi.Selected = true;
                    int num = lvi.Index;
                    for (int i = 0; i <= num; i++)
                    {
                        FilePathWithArchiveFunction cFPWAF = this.fileFolderListView21.Items[i].Tag as FilePathWithArchiveFunction;
                        fPWAFs.AppendFilePathWithArchiveFunction(cFPWAF);
                    }
                    FilePathWithArchiveFunctions newFPWAFs = (FilePathWithArchiveFunctions)e.Data.GetData(typeof(FilePathWithArchiveFunctions));
                    foreach (FilePathWithArchiveFunction fpwaf in newFPWAFs)
                    {
                        fPWAFs.AppendFilePathWithArchiveFunction(fpwaf);
                    }
                    for (int i = num + 1; i < this.fileFolderListView21.Items.Count; i++)
                    {
                        FilePathWithArchiveFunction cFPWAF = this.fileFolderListView21.Items[i].Tag as FilePathWithArchiveFunction;
                        fPWAFs.AppendFilePathWithArchiveFunction(cFPWAF);
                    }

                    // The shared collection is refilled in place, so every window that shares it
                    // gets the change.
                    this.favorite.Clear();
                    this.favorite.AddRange(fPWAFs);
                }
            }

            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {

                Point p = this.fileFolderListView21.PointToClient(new Point(e.X, e.Y));
                String[] data = (String[])e.Data.GetData(DataFormats.FileDrop);
                ListViewItem lvi = this.fileFolderListView21.GetItemAt(p.X, p.Y);
                if (lvi == null)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        FilePathWithArchiveFunction fPWAF = FilePathControl.GetFilePathWithArchiveFunctionFromPath(data[i]);
                        this.favorite.AppendFilePathWithArchiveFunction(fPWAF);
                    }
                }
                else
                {
                    FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
                    lvi.Selected = true;
                    int num = lvi.Index;
                    for (int i = 0; i <= num; i++)
                    {
                        FilePathWithArchiveFunction cFPWAF = this.fileFolderListView21.Items[i].Tag as FilePathWithArchiveFunction;
                        fPWAFs.AppendFilePathWithArchiveFunction(cFPWAF);
                    }
                    for (int i = 0; i < data.Length; i++)
                    {
                        FilePathWithArchiveFunction fPWAF = FilePathControl.GetFilePathWithArchiveFunctionFromPath(data[i]);
                        fPWAFs.AppendFilePathWithArchiveFunction(fPWAF);
                    }
                    for (int i = num + 1; i < this.fileFolderListView21.Items.Count; i++)
                    {
                        FilePathWithArchiveFunction cFPWAF = this.fileFolderListView21.Items[i].Tag as FilePathWithArchiveFunction;
                        fPWAFs.AppendFilePathWithArchiveFunction(cFPWAF);
                    }

                    this.favorite.Clear();
                    this.favorite.AddRange(fPWAFs);
                }
 

            }
            else if (e.Data.GetDataPresent(typeof(FavoriteDragDrop)))
            {
                // Reordering takes the dragged items out of their places and puts them after the
                // target: A, B, C, D with A dragged onto C gives B, C, A, D. Dropping on empty
                // space changes nothing. The items come from this window's favoreiteDragDrop,
                // filled by its ItemDrag.
                Point p = this.fileFolderListView21.PointToClient(new Point(e.X, e.Y));
                ListViewItem lvi = this.fileFolderListView21.GetItemAt(p.X, p.Y);
                if (lvi == null)
                {
                    return;
                }
                else
                {
                    lvi.Selected = true;
                    int num = lvi.Index;
                    FilePathWithArchiveFunctions fPWAFs = new FilePathWithArchiveFunctions();
                    for (int i = 0; i <= num; i++)
                    {
                        if (StaticFunctions.CheckExistObjectInIEnumerable(this.fileFolderListView21.Items[i], this.favoreiteDragDrop) == false)
                            fPWAFs.AppendFilePathWithArchiveFunction(this.fileFolderListView21.Items[i].Tag as FilePathWithArchiveFunction);
                    }
                    for (int i = 0; i < favoreiteDragDrop.Count; i++)
                    {
                        ListViewItem lvi2 = this.favoreiteDragDrop[i] as ListViewItem;
                        fPWAFs.AppendFilePathWithArchiveFunction(lvi2.Tag as FilePathWithArchiveFunction);
                    }
                    for (int i = num + 1; i < this.fileFolderListView21.Items.Count; i++)
                    {
                        ListViewItem lvi2 = this.fileFolderListView21.Items[i];
                        if (StaticFunctions.CheckExistObjectInIEnumerable(lvi2, this.favoreiteDragDrop) == false)
                            fPWAFs.AppendFilePathWithArchiveFunction(lvi2.Tag as FilePathWithArchiveFunction);
                    }

                    this.favorite.Clear();
                    this.favorite.AddRange(fPWAFs);
                }



            }
            Form1.RenewalFavorite.Invoke(null, null);
        }

        /// <summary>
        /// Starts a move drag of the selected favourites, keeping the list for DragOver and
        /// DragDrop.
        /// </summary>
        private void fileFolderListView21_ItemDrag(object sender, ItemDragEventArgs e)
        {
            this.favoreiteDragDrop.Clear();
            foreach (ListViewItem lvi in this.fileFolderListView21.SelectedItems)
            {
                this.favoreiteDragDrop.Add(lvi);
            }
            if (this.favoreiteDragDrop.Count != 0)
            {
                this.fileFolderListView21.DoDragDrop(this.favoreiteDragDrop, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Marks the item under the pointer as drop target by selecting it, and deselects the
        /// previous target unless it is one of the dragged items.
        /// </summary>
        private void fileFolderListView21_DragOver(object sender, DragEventArgs e)
        {
            Point cp = this.fileFolderListView21.PointToClient(new Point(e.X, e.Y));
            ListViewItem lvi = this.fileFolderListView21.GetItemAt(cp.X, cp.Y);
            if (lvi != null)
            {
                lvi.Selected = true;
            }
            if (this.beforSelectItem != null
                && this.beforSelectItem != lvi
                && StaticFunctions.CheckExistObjectInIEnumerable(this.beforSelectItem, this.favoreiteDragDrop) == false)
            {
                this.beforSelectItem.Selected = false;
            }
            beforSelectItem = lvi;
        }

        /// <summary>
        /// Works like Execute for a favourite, except that a folder opens in a new tab.
        /// </summary>
        private void fileFolderListView21_DoubleClick(object sender, EventArgs e)
        {
            if (this.fileFolderListView21.SelectedItems.Count == 0) return;

            FilePathWithArchiveFunction fPWAF = this.fileFolderListView21.SelectedItems[0].Tag as FilePathWithArchiveFunction;
            string str = fPWAF.Path;
            string folderPath = Path.GetDirectoryName(str);
            TTFACCFileType fileType = fPWAF.TTFACCFileType;
            if (fileType == TTFACCFileType.FolderType || fileType == TTFACCFileType.NetworkType || (fileType == TTFACCFileType.RootFolderType && str == "マイ ネットワーク"))
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control && fPWAF.LibraryPath == null)
                {
                    System.Diagnostics.Process.Start(fPWAF.Path);
                }
                else
                {

                    TagTabPage tagTabPage = this.GetActiveTagTabPage();
                    if (tagTabPage == null) return;
                    TabPage tp = this.AddTabPage();
                    this.tabControl1.SelectedTab = tp;
                    this.SetPathAndImage(fPWAF, tp.Tag as TagTabPage);

                }
                return;
            }
            if (StaticFunctions.CheckExtension(Path.GetExtension(str), this.susieCenterControl.AllImportExtension))
            {
                FilePathWithArchiveFunction tmpFPWAF = fPWAF.Clone() as FilePathWithArchiveFunction;
                if (fPWAF.LibraryPath == null)
                {
                    tmpFPWAF.Path = folderPath;
                }
                else
                {
                    tmpFPWAF.Path = FilePathControl.GetDirectoryName(fPWAF.Path);
                }
                FilePathWithArchiveFunctions fPWAFs = FilePathControl.GetFPWAFsFromFPWAFFolderWithFile(tmpFPWAF, this.susieCenterControl);
                fPWAFs = ImageCommonClass.GetFilePathWithArchiveFunctionsExtractFromExtension(fPWAFs, susieCenterControl.AllImportExtension);

                fPWAFs.Sort(new ImageControl.FilePathWithArchiveFunctionSort());
                int index = ImageCommonClass.SerchIndexFromFilePathWithArchiveFunctions(fPWAFs, str);

                if (fPWAFs == null || fPWAFs.Count == 0) index = -1;

                this.ShowFormImageView(this, fPWAFs, this.imageControl, index, this.susieCenterControl);
                return;
            }
            if (fPWAF.LibraryPath != null)
                return;
            try
            {
                Directory.SetCurrentDirectory(folderPath);
                System.Diagnostics.Process.Start(str);
            }
            catch (System.Exception)
            {
                foreach (String extension in LCTP.Extensions)
                {
                    if (Path.GetExtension(str).ToLower() == "." + extension)
                    {
                        bool dirF = this.Form1SettingValue.CompressSetting.DirectoryMakeFlag;
                        SOLTATOR.Compress.ThawClass tc = new ThawClass();
                        tc.FilePath = str;
                        tc.DirectoryMakeFlag = dirF;
                        tc.Handle = this.Handle;
                        Thread myThread = new Thread(tc.Thaw);
                        myThread.Start();
                        return;
                    }
                }
                MessageBox.Show("このファイルはアプリケーションに関連付けされていません");
            }
        }
        private void お気に入りの削除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem listViewItem in this.fileFolderListView21.SelectedItems)
            {
                FilePathWithArchiveFunction nfpwaf = listViewItem.Tag as FilePathWithArchiveFunction;
                foreach (FilePathWithArchiveFunction fpwaf in this.favorite)
                {
                    // Entries are matched by reference. The same entry can be in the list twice
                    // (dropped twice), so only one is removed for each selected item.
                    if (nfpwaf == fpwaf)
                    {
                        this.favorite.Remove(nfpwaf);
                        // The loop ends right after the removal, before the enumeration goes on
                        // over the changed collection.
                        break;
                    }
                }
            }
            Form1.RenewalFavorite.Invoke(null, null);
        }
        #endregion
 
        /// <summary>
        /// Each folder picked in the tree opens in a new tab, selected first so SetPathAndImage
        /// loads its images.
        /// </summary>
        private void fileFolderTreeView1_AfterSelect_1(object sender, TreeViewEventArgs e)
        {
            FilePathWithArchiveFunction fPWAF = e.Node.Tag as FilePathWithArchiveFunction;
            TabPage tp = this.AddTabPage();
            this.tabControl1.SelectedTab = tp;
            this.SetPathAndImage(fPWAF, tp.Tag as TagTabPage);
           
        }

        private void すべて選択AToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            foreach (ListViewItem lvi in tagTabPage.Fflv3.Items)
            {
                lvi.Selected = true;
            }
        }

        private void textBox1_TextChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Turns the main menu's file and tab commands, and with them their shortcut keys, off or
        /// on together.
        /// </summary>
        public void ShortCutEnabled(bool b)
        {
            if (!b)
            {
                this.新しいウインドウで開くToolStripMenuItem.Enabled = false;
                this.toolStripMenuItem5.Enabled = false;
                this.toolStripMenuItem6.Enabled = false;
                this.toolStripMenuItem7.Enabled = false;
                this.toolStripMenuItem8.Enabled = false;
                this.すべて選択AToolStripMenuItem.Enabled = false;
                this.新たしいタブで開くToolStripMenuItem.Enabled = false;            }
            else if (b)
            {
                this.新しいウインドウで開くToolStripMenuItem.Enabled = true;
                this.toolStripMenuItem5.Enabled = true;
                this.toolStripMenuItem6.Enabled = true;
                this.toolStripMenuItem7.Enabled = true;
                this.toolStripMenuItem8.Enabled = true;
                this.すべて選択AToolStripMenuItem.Enabled = true;
                this.新たしいタブで開くToolStripMenuItem.Enabled = true;
            }

        }

        private void Form1_VisibleChanged(object sender, EventArgs e)
        {

        }

        private void Form1_Activated(object sender, EventArgs e)
        {

        }

        private void Form1_Leave(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens another window on a copy of this tab's location, sharing this window's
        /// ImageControl, SusieCenterControl, graphic filters, favourites and extra menu commands.
        /// </summary>
        private void 新しいウインドウで開くToolStripMenuItem_Click(object sender, EventArgs e)
        {

            TagTabPage tagTabPage = this.GetActiveTagTabPage();
            Form1 f1 = new Form1();
            f1.SusieCenterControl = this.SusieCenterControl;
            f1.ImageControl = this.imageControl;
            f1.ImageControl.SusieCenterControl = this.SusieCenterControl;
            f1.GraphicFilters = this.graphicFilters;
            f1.AddTabPage();
            FilePathWithArchiveFunction tmpFPT = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue.Clone() as FilePathWithArchiveFunction;
            f1.SetPathAndImage(tmpFPT);
            f1.favorite = this.favorite;
            f1.FilerStudioMenuItems = this.FilerStudioMenuItems;
            f1.Show();
        }

        private void tabControl1_Click(object sender, EventArgs e)
        {
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            TabPage tabPage = tabControl.SelectedTab;
            if (tabPage != null)
            {
                TagTabPage tagTabPage = tabPage.Tag as TagTabPage;
                // Mono raises Selected before it shows the page, and a list reloaded while hidden
                // loses its column header there; the page is shown first (Windows has shown it).
                tabPage.Show();
                // Assigning the list's own value back to it makes the list reload; then the tab's
                // images are gathered and its grid rebuilt.
                this.GetImageFileFromFPAWAF(tagTabPage.Fflv3.FilePathWithArchiveFunctionValue = tagTabPage.Fflv3.FilePathWithArchiveFunctionValue);
            }
        }

        private void コピーToolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void 削除ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.ListViewSelectItemsFileDelete();
        }

        /// <summary>
        /// Left-button presses sent to the form's own window are dropped; controls on the form
        /// receive their own messages, so clicks on them still work.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
             

            if (msg.Msg == WM_LBUTTONDOWN)
            {
                return;
            }
            base.WndProc(ref msg);

        }
	}
}
