/*
 * A settings dialog with two tabs, each holding a property grid bound to a settings object that
 * the caller assigns through one of the two properties. The caller reads the same objects back
 * afterwards. OK and Cancel only set DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// ファイラーとイメージの設定をプロパティグリッドで編集するダイアログ。
    /// 渡された設定を直接書き換え、OK なら DialogResult.OK、キャンセルなら DialogResult.Cancel で閉じる。
    /// </summary>
    public class FormSetting : Form
    {
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private PropertyGrid propertyGrid1;
        private PropertyGrid propertyGrid2;
        private Button buttonOK;
        private Button buttonCancel;

        public FormSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assign this before showing the dialog. The getter casts whatever the grid holds, so it
        /// returns null if nothing was assigned.
        /// </summary>
        public Form1.Form1Setting Form1Setting
        {
            get { return (Form1.Form1Setting)this.propertyGrid1.SelectedObject; }
            set { this.propertyGrid1.SelectedObject = value; }
        }

        public ImageControl.ImageControlSetting ImageControlSetting
        {
            get { return (ImageControl.ImageControlSetting)this.propertyGrid2.SelectedObject; }
            set { this.propertyGrid2.SelectedObject = value; }
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.propertyGrid1 = new PropertyGrid();
            this.propertyGrid2 = new PropertyGrid();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new Point(8, 8);
            this.tabControl1.Size = new Size(376, 380);
            // 
            // tabPage1
            // 
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Controls.Add(this.propertyGrid1);
            this.tabPage1.Text = "ファイラー";
            // 
            // tabPage2
            // 
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Controls.Add(this.propertyGrid2);
            this.tabPage2.Text = "イメージ";
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Dock = DockStyle.Fill;
            // 
            // propertyGrid2
            // 
            this.propertyGrid2.Name = "propertyGrid2";
            this.propertyGrid2.Dock = DockStyle.Fill;
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(228, 396);
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(309, 396);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            // 
            // FormSetting
            // 
            this.Name = "FormSetting";
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(392, 428);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "設定";
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
