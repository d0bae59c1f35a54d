/*
 * The editor subscribes to the five events and, in its handlers, reads the two texts and three
 * flags through the read-only properties. These properties return the controls' values at the
 * moment they are read. Enter presses the search button, and KeyPreview lets the form see F3
 * before the focused text box does. The window stays out of the taskbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FilerStudio
{
    /// <summary>
    /// テキストエディターの検索と置換のウインドウ。ボタンは自分を sender にしてイベントを起こすだけで、
    /// 検索と置換はエディター側で行う。閉じても破棄せず隠すので、エディターは同じものを出し直せる。
    /// </summary>
    public class FormReferenceWord : Form
    {
        private Label label1;
        private Label label2;
        private TextBox textBoxReferenceWord;
        private TextBox textBoxSubstitution;
        private CheckBox checkBoxRegBool;
        private CheckBox checkBoxMatchCase;
        private CheckBox checkBoxRightToLeft;
        private Button buttonReference;
        private Button buttonSubstitution;
        private Button buttonAllSubstitution;
        private Button buttonClose;

        /// <summary>
        /// Each event passes this form as the sender, so one handler can serve several open editors
        /// by reading the sender's properties.
        /// </summary>
        public event EventHandler ReferencePushed;
        public event EventHandler SubstitutionPushed;
        public event EventHandler AllSubstitutionPushed;
        public event EventHandler F3Pushed;
        public event EventHandler SF3Pushed;

        public FormReferenceWord()
        {
            InitializeComponent();
        }

        public string ReferenceWord
        {
            get { return this.textBoxReferenceWord.Text; }
        }

        public string Substitution
        {
            get { return this.textBoxSubstitution.Text; }
        }

        public bool RegBool
        {
            get { return this.checkBoxRegBool.Checked; }
        }

        /// <summary>
        /// true のときエディターは大文字と小文字を区別せずに探すので、「大文字と小文字を区別する」の欄の逆になる。
        /// </summary>
        public bool IgnoreCase
        {
            get { return !this.checkBoxMatchCase.Checked; }
        }

        public bool ReferenceRightToLeft
        {
            get { return this.checkBoxRightToLeft.Checked; }
        }

        private void buttonReference_Click(object sender, EventArgs e)
        {
            if (ReferencePushed != null) ReferencePushed(this, EventArgs.Empty);
        }

        private void buttonSubstitution_Click(object sender, EventArgs e)
        {
            if (SubstitutionPushed != null) SubstitutionPushed(this, EventArgs.Empty);
        }

        private void buttonAllSubstitution_Click(object sender, EventArgs e)
        {
            if (AllSubstitutionPushed != null) AllSubstitutionPushed(this, EventArgs.Empty);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // The form hides instead of closing, as FormClosing does, so the typed text and check
            // states are still there the next time it is shown.
            this.Visible = false;
        }

        private void FormReferenceWord_KeyDown(object sender, KeyEventArgs e)
        {
            // Only F3 is handled here: plain F3 raises F3Pushed and Shift+F3 raises SF3Pushed.
            // Other keys pass through untouched.
            if (e.KeyCode != Keys.F3) return;
            if (e.Shift)
            {
                if (SF3Pushed != null) SF3Pushed(this, EventArgs.Empty);
            }
            else
            {
                if (F3Pushed != null) F3Pushed(this, EventArgs.Empty);
            }
            // Marking the key handled keeps the focused control from also processing F3.
            e.Handled = true;
        }

        private void FormReferenceWord_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user is turned into a hide. Closes for other reasons, such as
            // application shutdown, go ahead and destroy the form.
            if (e.CloseReason != CloseReason.UserClosing) return;
            e.Cancel = true;
            this.Visible = false;
        }

        #region Windows フォーム デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBoxReferenceWord = new TextBox();
            this.textBoxSubstitution = new TextBox();
            this.checkBoxRegBool = new CheckBox();
            this.checkBoxMatchCase = new CheckBox();
            this.checkBoxRightToLeft = new CheckBox();
            this.buttonReference = new Button();
            this.buttonSubstitution = new Button();
            this.buttonAllSubstitution = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Name = "label1";
            this.label1.Location = new Point(12, 15);
            this.label1.Size = new Size(90, 16);
            this.label1.Text = "検索する文字列";
            // 
            // label2
            // 
            this.label2.Name = "label2";
            this.label2.Location = new Point(12, 43);
            this.label2.Size = new Size(90, 16);
            this.label2.Text = "置換後の文字列";
            // 
            // textBoxReferenceWord
            // 
            this.textBoxReferenceWord.Name = "textBoxReferenceWord";
            this.textBoxReferenceWord.Location = new Point(104, 12);
            this.textBoxReferenceWord.Size = new Size(200, 19);
            // 
            // textBoxSubstitution
            // 
            this.textBoxSubstitution.Name = "textBoxSubstitution";
            this.textBoxSubstitution.Location = new Point(104, 40);
            this.textBoxSubstitution.Size = new Size(200, 19);
            // 
            // checkBoxRegBool
            // 
            this.checkBoxRegBool.Name = "checkBoxRegBool";
            this.checkBoxRegBool.Location = new Point(12, 68);
            this.checkBoxRegBool.Size = new Size(292, 20);
            this.checkBoxRegBool.Text = "正規表現";
            // 
            // checkBoxMatchCase
            // 
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.Location = new Point(12, 90);
            this.checkBoxMatchCase.Size = new Size(292, 20);
            this.checkBoxMatchCase.Text = "大文字と小文字を区別する";
            // 
            // checkBoxRightToLeft
            // 
            this.checkBoxRightToLeft.Name = "checkBoxRightToLeft";
            this.checkBoxRightToLeft.Location = new Point(12, 112);
            this.checkBoxRightToLeft.Size = new Size(292, 20);
            this.checkBoxRightToLeft.Text = "上へ検索";
            // 
            // buttonReference
            // 
            this.buttonReference.Name = "buttonReference";
            this.buttonReference.Location = new Point(316, 10);
            this.buttonReference.Size = new Size(90, 23);
            this.buttonReference.Text = "検索";
            this.buttonReference.Click += new EventHandler(this.buttonReference_Click);
            // 
            // buttonSubstitution
            // 
            this.buttonSubstitution.Name = "buttonSubstitution";
            this.buttonSubstitution.Location = new Point(316, 38);
            this.buttonSubstitution.Size = new Size(90, 23);
            this.buttonSubstitution.Text = "置換";
            this.buttonSubstitution.Click += new EventHandler(this.buttonSubstitution_Click);
            // 
            // buttonAllSubstitution
            // 
            this.buttonAllSubstitution.Name = "buttonAllSubstitution";
            this.buttonAllSubstitution.Location = new Point(316, 66);
            this.buttonAllSubstitution.Size = new Size(90, 23);
            this.buttonAllSubstitution.Text = "すべて置換";
            this.buttonAllSubstitution.Click += new EventHandler(this.buttonAllSubstitution_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Location = new Point(316, 110);
            this.buttonClose.Size = new Size(90, 23);
            this.buttonClose.Text = "閉じる";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // FormReferenceWord
            // 
            this.Name = "FormReferenceWord";
            this.AcceptButton = this.buttonReference;
            this.ClientSize = new Size(418, 144);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxReferenceWord);
            this.Controls.Add(this.textBoxSubstitution);
            this.Controls.Add(this.checkBoxRegBool);
            this.Controls.Add(this.checkBoxMatchCase);
            this.Controls.Add(this.checkBoxRightToLeft);
            this.Controls.Add(this.buttonReference);
            this.Controls.Add(this.buttonSubstitution);
            this.Controls.Add(this.buttonAllSubstitution);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.ShowInTaskbar = false;
            this.Text = "検索と置換";
            this.KeyDown += new KeyEventHandler(this.FormReferenceWord_KeyDown);
            this.FormClosing += new FormClosingEventHandler(this.FormReferenceWord_FormClosing);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
