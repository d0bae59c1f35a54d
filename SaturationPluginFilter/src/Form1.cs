/*
 * A small setting window for the saturation filter. Each slider change writes the filter's
 * Percent, retitles the window and calls the filter's UpDateScreen. Showing or hiding the window
 * reloads the slider from Percent, and a user close only hides it. A filter must be assigned
 * before the window is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SaturationPluginFilter
{
	public class Form1 : Form
	{
		private Container components = null;
		public SaturationPluginFilter saturationPluginFilter ;
        private HScrollBar hScrollBar1;
		
		public Form1()
		{
			InitializeComponent();
		}
		
		public SaturationPluginFilter SaturationPluginFilter
		{
			get{return this.saturationPluginFilter;}
            set { this.saturationPluginFilter = value; }
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Maximum is 109 because a scroll bar's highest reachable Value is Maximum - LargeChange +
		/// 1, which gives 100 with the default LargeChange of 10.
		/// </summary>
		private void InitializeComponent()
		{
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.SuspendLayout();
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Location = new System.Drawing.Point(0, 0);
            this.hScrollBar1.Maximum = 109;
            this.hScrollBar1.Minimum = -100;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(200, 16);
            this.hScrollBar1.TabIndex = 0;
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
            this.Text = "彩度(0標準) 0%";
            this.VisibleChanged += new System.EventHandler(this.Form1_VisibleChanged);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.settingForm_Closing);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);

		}

		private void settingForm_Closing( object sender , System.ComponentModel.CancelEventArgs e )
        {
			
		}
		private void hScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			// Also fires when Value is set from code, so the filter must already be assigned.
			this.SaturationPluginFilter.Percent = this.hScrollBar1.Value ;
			// With the slider at -25, the title reads "彩度(0標準) -25%".
			this.Text = "彩度(0標準) " + this.SaturationPluginFilter.Percent + "%" ;
			this.SaturationPluginFilter.UpDateScreen(null, null);
		}
		public void SetSaturationPluginFilter( SaturationPluginFilter fp )
		{
			this.SaturationPluginFilter = fp;
		}

        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {

        }

        private void Form1_VisibleChanged(object sender, EventArgs e)
        {
            // Reloads the slider from the filter whenever visibility changes; Percent must stay
            // within -100..100 or setting Value throws.
            this.hScrollBar1.Value = this.SaturationPluginFilter.Percent;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and the window only hidden, so ShowSettingForm can show
            // the same instance again.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
            }
        }
	}
}
