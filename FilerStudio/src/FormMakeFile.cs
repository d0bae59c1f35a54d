/*
 * The dialog is meant for ShowDialog: the buttons carry OK and Cancel results, Enter and Esc map
 * to them, and the caller reads NameValue after it returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// 新しいファイルやフォルダの名前を入力するダイアログ。
    /// 呼び出し側が Name に入れた文("ファイル名、入力" など)を見出しに出し、入力は NameValue で返す。
    /// </summary>
    public class FormMakeFile : Form
    {
        private Label label1;
        private TextBox textBox1;
        private Button buttonOK;
        private Button buttonCancel;

        public FormMakeFile()
        {
            InitializeComponent();
        }

        public string NameValue
        {
            get { return this.textBox1.Text; }
        }

        private void FormMakeFile_Shown(object sender, EventArgs e)
        {
            // Name is read on Shown and not in the constructor, because InitializeComponent sets
            // it to the form's own name. The caller's text is assigned only after construction.
            this.label1.Text = this.Name;
            this.Text = this.Name;
            // 名前が使われていて出し直したときにすぐ打ち直せるよう、入力を選択しておく
            this.textBox1.SelectAll();
            this.textBox1.Focus();
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Name = "label1";
            this.label1.Location = new Point(12, 12);
            this.label1.Size = new Size(296, 16);
            // 
            // textBox1
            // 
            this.textBox1.Name = "textBox1";
            this.textBox1.Location = new Point(12, 32);
            this.textBox1.Size = new Size(296, 19);
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(152, 62);
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(233, 62);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            // 
            // FormMakeFile
            // 
            this.Name = "FormMakeFile";
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(320, 96);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Shown += new EventHandler(this.FormMakeFile_Shown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
