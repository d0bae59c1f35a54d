/*
 * The form works modelessly on whatever object the caller puts in SelectedObject. The grid writes
 * edits straight into that object, so values change before OK is pressed, and any undo on cancel
 * is left to the CancelPushed handler. Neither button has a DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// 一つの設定をプロパティグリッドで編集するモードレスのウインドウ。
    /// OK とキャンセルは自分を sender にして OkPushed、CancelPushed を起こすだけで、閉じるのは受け取った側。
    /// </summary>
    public class FormCommonSetting : Form
    {
        private PropertyGrid propertyGrid1;
        private Button buttonOK;
        private Button buttonCancel;

        public event EventHandler OkPushed;
        public event EventHandler CancelPushed;

        public FormCommonSetting()
        {
            InitializeComponent();
        }

        public object SelectedObject
        {
            get { return this.propertyGrid1.SelectedObject; }
            set { this.propertyGrid1.SelectedObject = value; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // With no subscriber, pressing OK has no visible effect and the window stays open.
            if (OkPushed != null) OkPushed(this, EventArgs.Empty);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (CancelPushed != null) CancelPushed(this, EventArgs.Empty);
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.propertyGrid1 = new PropertyGrid();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propertyGrid1.Location = new Point(8, 8);
            this.propertyGrid1.Size = new Size(336, 352);
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(188, 368);
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(269, 368);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormCommonSetting
            // 
            this.Name = "FormCommonSetting";
            this.ClientSize = new Size(352, 400);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Text = "設定";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
