using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PluginGraphicFilter;
using SOLTATOR.FPWAF;
using SOLTATOR.SusieControl;

namespace FilerStudio
{
    /// <summary>
    /// イメージビュー画面
    /// </summary>
    /// <remarks>
    /// Shows one picture of the list at a time; the active graphic filters are applied, in the
    /// order they were chosen, to a 24bpp copy each time the picture is drawn.
    /// </remarks>
    public class FormImageView : Form
    {
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ファイルToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 名前を付けて保存ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 閉じるToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem フィルターToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBox1;

        private FilePathWithArchiveFunctions filePathWithArchiveFunctions;
        private int imageIndex = -1;
        /// <summary>
        /// 読み込んだままの画像
        /// </summary>
        private Image originalImage;
        /// <summary>
        /// 有効なフィルター(選んだ順)
        /// </summary>
        private ArrayList activeFilters = new ArrayList();
        private ArrayList pluginGraphicFilterTypes;

        public SusieCenterControl SusieCenterControl;
        public ImageControl imageControl;
        public Form TmpMdiParent;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormImageView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ファイルToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.名前を付けて保存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.閉じるToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.フィルターToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルToolStripMenuItem,
            this.フィルターToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // ファイルToolStripMenuItem
            // 
            this.ファイルToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.名前を付けて保存ToolStripMenuItem,
            this.閉じるToolStripMenuItem});
            this.ファイルToolStripMenuItem.Name = "ファイルToolStripMenuItem";
            this.ファイルToolStripMenuItem.Text = "ファイル(&F)";
            // 
            // 名前を付けて保存ToolStripMenuItem
            // 
            this.名前を付けて保存ToolStripMenuItem.Name = "名前を付けて保存ToolStripMenuItem";
            this.名前を付けて保存ToolStripMenuItem.Text = "名前を付けて保存(&A)...";
            this.名前を付けて保存ToolStripMenuItem.Click += new System.EventHandler(this.名前を付けて保存ToolStripMenuItem_Click);
            // 
            // 閉じるToolStripMenuItem
            // 
            this.閉じるToolStripMenuItem.Name = "閉じるToolStripMenuItem";
            this.閉じるToolStripMenuItem.Text = "閉じる(&C)";
            this.閉じるToolStripMenuItem.Click += new System.EventHandler(this.閉じるToolStripMenuItem_Click);
            // 
            // フィルターToolStripMenuItem
            // 
            this.フィルターToolStripMenuItem.Name = "フィルターToolStripMenuItem";
            this.フィルターToolStripMenuItem.Text = "フィルター(&T)";
            this.フィルターToolStripMenuItem.Enabled = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            // 
            // FormImageView
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormImageView";
            this.Text = "イメージビュー";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// グラフィックフィルターの型。One menu item per type, named by the type's own static
        /// GetFilterName; null leaves the menu disabled.
        /// </summary>
        public ArrayList PluginGraphicFilterTypes
        {
            get { return pluginGraphicFilterTypes; }
            set
            {
                pluginGraphicFilterTypes = value;
                this.フィルターToolStripMenuItem.DropDownItems.Clear();
                if (pluginGraphicFilterTypes == null)
                {
                    return;
                }
                foreach (Type type in pluginGraphicFilterTypes)
                {
                    // Each plug-in hides the base's static GetFilterName, so it is called on the type itself.
                    MethodInfo getFilterName = type.GetMethod("GetFilterName", BindingFlags.Public | BindingFlags.Static);
                    ToolStripMenuItem filterMenuItem = new ToolStripMenuItem();
                    filterMenuItem.Text = (string)getFilterName.Invoke(null, null);
                    filterMenuItem.Tag = type;
                    filterMenuItem.Click += new EventHandler(this.FilterMenuItem_Click);
                    this.フィルターToolStripMenuItem.DropDownItems.Add(filterMenuItem);
                }
                this.フィルターToolStripMenuItem.Enabled = this.フィルターToolStripMenuItem.DropDownItems.Count > 0;
            }
        }

        public void SetFilePathWithArchiveFunctions(FilePathWithArchiveFunctions filePathWithArchiveFunctions)
        {
            this.filePathWithArchiveFunctions = filePathWithArchiveFunctions;
        }

        /// <summary>
        /// Reads picture [index] of the list and draws it; -1 clears the picture.
        /// </summary>
        public void SetImageIndex(int index)
        {
            this.imageIndex = index;
            if (this.originalImage != null)
            {
                this.originalImage.Dispose();
                this.originalImage = null;
            }
            this.Text = "イメージビュー";
            if (index >= 0)
            {
                FilePathWithArchiveFunction fpwaf = this.filePathWithArchiveFunctions[index];
                this.Text = Path.GetFileName(fpwaf.Path) + " (" + (index + 1) + "/" + this.filePathWithArchiveFunctions.Count + ") - イメージビュー";
                ImageSet2 imageSet2 = this.imageControl.GetImageSet2NotExistMakeImageSet(fpwaf);
                if (imageSet2 != null)
                {
                    // A file that cannot be decoded is shown as no picture, so stepping can go on past it.
                    try
                    {
                        this.originalImage = Image.FromStream(new MemoryStream(imageSet2.ImageByte));
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            ReDraw();
        }

        /// <summary>
        /// The shown picture is always a fresh 24bpp copy run through every active filter, so a
        /// filter's new setting applies to the original and not on top of the last result.
        /// </summary>
        private void ReDraw()
        {
            Image oldImage = this.pictureBox1.Image;
            if (this.originalImage == null)
            {
                this.pictureBox1.Image = null;
            }
            else
            {
                Bitmap bitmap = new Bitmap(this.originalImage.Width, this.originalImage.Height, PixelFormat.Format24bppRgb);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawImage(this.originalImage, 0, 0, bitmap.Width, bitmap.Height);
                }
                foreach (AbstractPluginGrapchiFilter filter in this.activeFilters)
                {
                    bitmap = filter.Filter(bitmap);
                }
                this.pictureBox1.Image = bitmap;
            }
            if (oldImage != null)
            {
                oldImage.Dispose();
            }
        }

        /// <summary>
        /// 次の画像 Right, PageDown, Space / 前の画像 Left, PageUp, BackSpace; stepping stops at
        /// either end of the list.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            int count = (this.filePathWithArchiveFunctions == null) ? 0 : this.filePathWithArchiveFunctions.Count;
            switch (keyData)
            {
                case Keys.Right:
                case Keys.PageDown:
                case Keys.Space:
                    if (this.imageIndex + 1 < count)
                    {
                        SetImageIndex(this.imageIndex + 1);
                    }
                    return true;
                case Keys.Left:
                case Keys.PageUp:
                case Keys.Back:
                    if (this.imageIndex > 0)
                    {
                        SetImageIndex(this.imageIndex - 1);
                    }
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Clicking the picture takes the keys back from a filter's setting form; the picture box
        /// itself cannot hold the focus, and Mono does not hand it back to the form on activation.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Turns the filter on (new instance, its setting form shown) or, when it is on, off.
        /// </summary>
        private void FilterMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem filterMenuItem = (ToolStripMenuItem)sender;
            Type type = (Type)filterMenuItem.Tag;
            foreach (AbstractPluginGrapchiFilter activeFilter in this.activeFilters)
            {
                if (activeFilter.GetType() == type)
                {
                    // The redraw handler stays subscribed; the filter's Dispose closes its setting form.
                    this.activeFilters.Remove(activeFilter);
                    activeFilter.Dispose();
                    filterMenuItem.Checked = false;
                    ReDraw();
                    return;
                }
            }
            AbstractPluginGrapchiFilter filter = (AbstractPluginGrapchiFilter)Activator.CreateInstance(type);
            filter.Init();
            filter.OwnedForm(this);
            filter.UpDateScreen += new EventHandler(this.FilterUpDateScreen);
            this.activeFilters.Add(filter);
            filterMenuItem.Checked = true;
            ReDraw();
            filter.ShowSettingForm();
        }

        private void FilterUpDateScreen(object sender, EventArgs e)
        {
            ReDraw();
        }

        /// <summary>
        /// 表示している画像(フィルター適用後)をJPEGで保存する
        /// </summary>
        public void SaveImage(string filePath)
        {
            // 80 is the quality ImageCommonClass.SaveImage's comment gives as fairly high with
            // moderate compression.
            ImageCommonClass.SaveImage(this.pictureBox1.Image, filePath, 80);
        }

        private void 名前を付けて保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.pictureBox1.Image == null)
            {
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "JPEGファイル (*.jpg)|*.jpg";
            saveFileDialog.DefaultExt = "jpg";
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(this.filePathWithArchiveFunctions[this.imageIndex].Path) + ".jpg";
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveImage(saveFileDialog.FileName);
            }
        }

        private void 閉じるToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
