/*
 * The grid edits the static MainForm._filerStudioSetting, and each shown instance rebinds to it.
 * The instance field _mainForm must be set by the caller for edits to reach the shortcuts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// MainForm の「設定」タブ。MainForm の FilerStudioSetting をプロパティグリッドで編集し、
    /// 値が変わるたびに _mainForm.SetShortcut() でショートカットに反映する。
    /// </summary>
    public class FormMainSetting : Form
    {
        private PropertyGrid propertyGrid1;

        public MainForm _mainForm;

        public FormMainSetting()
        {
            InitializeComponent();
        }

        private void FormMainSetting_VisibleChanged(object sender, EventArgs e)
        {
            // 読み込みやウインドウサイズの変更で MainForm 側の設定が入れ替わるので、表示のたびに取り直す
            if (this.Visible) this.propertyGrid1.SelectedObject = MainForm._filerStudioSetting;
        }

        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // When _mainForm is null, the setting object still changes, but the shortcuts are not
            // updated.
            if (_mainForm != null) _mainForm.SetShortcut();
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.propertyGrid1 = new PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // FormMainSetting
            // 
            this.Name = "FormMainSetting";
            this.ClientSize = new Size(400, 400);
            this.Controls.Add(this.propertyGrid1);
            this.Text = "設定";
            this.VisibleChanged += new EventHandler(this.FormMainSetting_VisibleChanged);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
