/*
 * Shows a slider that writes its value into the owning filter's Brightness, updates the window
 * title and calls UpDateScreen. Closing only hides the form so it can be shown again, and showing
 * or hiding it pulls the slider back to the filter's current value.
 */
namespace BrightnessPluginFilter {
	public class Form1 : System.Windows.Forms.Form {
		/// <summary>
		/// This must be set, which Init does, before the slider or visibility changes, because
		/// every handler dereferences it.
		/// </summary>
		public BrightnessPluginFilter brightnessPluginFilter;

		public Form1() {
			//
			// Windows フォーム デザイナ サポートに必要な処理
			//
			InitializeComponent();
		}

		public BrightnessPluginFilter BrightnessPluginFilter {
			get { return brightnessPluginFilter; }
			set { brightnessPluginFilter = value; }
		}

		private System.Windows.Forms.HScrollBar hScrollBar1;

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		private System.ComponentModel.Container components = null;

		/// デザイナ サポートに必要なメソッドです。
		private void InitializeComponent() {
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.SuspendLayout();
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Location = new System.Drawing.Point(0, 0);
			this.hScrollBar1.Maximum = 264;
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(200, 16);
			this.hScrollBar1.TabIndex = 0;
			this.hScrollBar1.Value = 127;
			this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(202, 19);
			this.Controls.Add(this.hScrollBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Form1";
			this.Text = "明るさ設定 (127標準) 127 ";
			this.VisibleChanged += new System.EventHandler(this.Form1_VisibleChanged);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.settingForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		private void settingForm_Closing(object sender,
			  System.ComponentModel.CancelEventArgs e) {
			// The close is cancelled so that the filter's Dispose, not the close button, ends the
			// form's life.
			e.Cancel = true;
			this.Visible = false;
		}

		public void SetMdiForm(System.Windows.Forms.Form frm) {
			MdiParent = frm;
		}

		private void hScrollBar1_ValueChanged(object sender, System.EventArgs e) {
			brightnessPluginFilter.Brightness = hScrollBar1.Value;
			this.Text = "明るさ設定 (127標準)" + brightnessPluginFilter.Brightness;
			brightnessPluginFilter.UpDateScreen(null, null);
		}

		public int GetBrightness() {
			return brightnessPluginFilter.Brightness;
		}

		public void SetbrightnessPluginFilter(BrightnessPluginFilter fp) {
			brightnessPluginFilter = fp;
		}

		private void hScrollBar1_Scroll(object sender,
			  System.Windows.Forms.ScrollEventArgs e) {
		}

		private void Form1_VisibleChanged(object sender, System.EventArgs e) {
			// Setting a different value raises ValueChanged, so this also refreshes the screen.
			hScrollBar1.Value = brightnessPluginFilter.Brightness;
		}

	}
}
