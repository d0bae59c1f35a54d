/*
 * Brightens or darkens a 24-bit bitmap in place by mapping every colour byte through a 256-entry
 * table scaled from Brightness, and it drives a settings form. Init must run before
 * ShowSettingForm or Dispose, because both use the form that Init creates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using PluginGraphicFilter;

namespace BrightnessPluginFilter {
	[Serializable()]
	public class BrightnessPluginFilter : AbstractPluginGrapchiFilter {
		//フィルタ設定用フォーム
		[NonSerializedAttribute]
		private Form1 form1 = null;

		[NonSerializedAttribute]
		private System.Windows.Forms.Form ownedForm = null;

		/// <summary>
		/// This value is serialized, unlike both forms. A value of 128 gives a factor of exactly 1,
		/// and the default of 127 gives about 0.988.
		/// </summary>
		private int brightness = 127;

		public int Brightness {
			get { return brightness; }
			set { this.brightness = value; }
		}

		//フィルタ名を取得する
		public static string GetFilterName() {
			return "明るさフィルター";
		}

		//フィルタ実行に必要なフォームをセットする
		public override void OwnedForm(System.Windows.Forms.Form form) {
            this.ownedForm = form;
		}

		//フィルター
		public override Bitmap Filter(Bitmap bitmap) {
			BitmapData bitmapData = bitmap.LockBits(
				new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			IntPtr scan0 = bitmapData.Scan0;
			double times = 0;

			unsafe {
				byte* p = (byte*)(void*)scan0;

				int stride = bitmapData.Stride;
				// These are the padding bytes after each row's pixels. For example, width 5 fills
				// 15 bytes of a 16-byte stride, so 1 byte is skipped.
				int nOffset = stride - bitmapData.Width * 3;
				int wWidth = bitmapData.Width;
				int hHeight = bitmapData.Height;
				byte[] gmTbl = new byte[256];

				// The factor is 0 at brightness 0, which makes the image all black, and it grows
				// without bound as brightness nears 256. The clamp below caps table entries at
				// 255.
				times = Math.Tan(brightness / 256.0 * Math.PI / 2);

				for (int i = 0; i < 256; i++) {
					int val = (int)(i*times);
					if (val < 0) {
						val = 0;
					}
					if (255 < val) {
						val = 255;
					}
					gmTbl[i] = ((byte)(val & 0xff));
				}

				for (int y = 0; y < hHeight; y++) {
					for (int x = 0; x < wWidth; x++) {
						//青
						*(p) = gmTbl[*(p)];
						p++;
						
						//緑
						*(p) = gmTbl[*(p)];
						p++;
						
						//赤
						*(p) = gmTbl[*(p)];
						p++;
						
					}
					p += nOffset;
				}
			}

			// The same bitmap object is returned, now altered.
			bitmap.UnlockBits(bitmapData);

			return bitmap;
		}

		public override void ShowSettingForm() {
			if (ownedForm != null) {
				ownedForm.AddOwnedForm(form1);
			}
			form1.Show();
		}

		public override void Dispose() {
			form1.Close();
			form1.Dispose();
		}

		public override void Init() {
			form1 = new Form1();
			form1.BrightnessPluginFilter = this;
		}
	}
}
