/*
 * Shows the program version and, when a SusieCenterControl has been assigned to the public field
 * before the form loads, one list line for each image extension and each archive extension it
 * reports.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// バージョン情報。プログラムのバージョンと、読み込んだ Susie プラグインが扱う拡張子を出す。
    /// </summary>
    public class FormVersion : Form
    {
        private Label label1;
        private ListBox listBox1;
        private Button buttonOK;

        public SOLTATOR.SusieControl.SusieCenterControl susieCenterControl;

        public FormVersion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on Load, so susieCenterControl must be set before ShowDialog. Image extensions are
        /// listed before archive extensions.
        /// </summary>
        private void FormVersion_Load(object sender, EventArgs e)
        {
            this.label1.Text = "FilerStudio バージョン " + Application.ProductVersion;
            // Without a SusieCenterControl the list stays empty, without even the no-plugin
            // message below.
            if (this.susieCenterControl == null) return;
            foreach (string ext in this.susieCenterControl.susieImportExtensions)
            {
                this.listBox1.Items.Add("画像 " + ext);
            }
            foreach (string ext in this.susieCenterControl.archiveExtensions)
            {
                this.listBox1.Items.Add("書庫 " + ext);
            }
            // The message appears only when a control is set but reports no extensions of either
            // kind.
            if (this.listBox1.Items.Count == 0)
            {
                this.listBox1.Items.Add("Susie プラグインは読み込まれていません");
            }
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.listBox1 = new ListBox();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Name = "label1";
            this.label1.Location = new Point(12, 12);
            this.label1.Size = new Size(296, 16);
            // Mono draws nothing in a label shorter than a line of its font, here taller than 16 px.
            this.label1.AutoSize = true;
            // 
            // listBox1
            // 
            this.listBox1.Name = "listBox1";
            this.listBox1.Location = new Point(12, 36);
            this.listBox1.Size = new Size(296, 136);
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(233, 180);
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            // 
            // FormVersion
            // 
            this.Name = "FormVersion";
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new Size(320, 212);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "バージョン情報";
            this.Load += new EventHandler(this.FormVersion_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
