/*
 * Adjusts image saturation in place by a signed percentage, as a plugin filter with a settings
 * form. Init creates that form and gives it a reference to this filter, so Init must run before
 * ShowSettingForm or Dispose. Filter applies a luminance-weighted colour matrix to each 24bpp
 * pixel and returns the same bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;

using PluginGraphicFilter;


namespace SaturationPluginFilter
{
	[Serializable]
	public unsafe class SaturationPluginFilter : AbstractPluginGrapchiFilter
	{
		[NonSerialized]
		private Form1 form1;
		private int percent = 0 ;
		[NonSerialized]
		private Form ownedForm;

		public int Percent
		{
			get{return this.percent;}
			set{this.percent = value;}
		}

		public static string GetFilterName()
		{
			return "彩度フィルター" ;
		}

        public override void OwnedForm(Form form)
		{
			this.ownedForm = form ;
		}

		public override Bitmap Filter(Bitmap bitmap)
		{
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				ImageLockMode.ReadWrite , PixelFormat.Format24bppRgb);
			IntPtr scan0 = bitmapData.Scan0;
            // The factor is s = 1 + percent/100. With percent 0, s is 1 and r, g and b are 0, so
            // pixels stay unchanged. With percent -100, s is 0 and each channel becomes the same
            // weighted gray.
            double 彩度 = 1 + (((double)this.percent) / 100);
            double r = 0.3086 * (1 - 彩度);
            double g = 0.6094 * (1 - 彩度);
            double b = 0.0820 * (1 - 彩度);
			byte* p = (byte*)(void*)scan0;
			int stride = bitmapData.Stride;
			// This counts the padding bytes at the end of each row, skipped after width*3 pixel
			// bytes.
			int nOffset = stride - bitmapData.Width * 3;
			const int w = 3;
			int width = bitmapData.Width * w;
			int height = bitmapData.Height;
            double[] d = new double[] { r, g, b, 彩度, 0, 0, 0 };
			for(int y=0 ; y < height ; ++y)
			{
				for(int x=0 ; x < width ; x+=w )
				{
					// In memory, 24bpp pixels are ordered blue, green, red.
					d[6] = p[0];
					d[5] = p[1];
					d[4] = p[2];
					// Each channel is a weighted sum shared by all three channels, plus s times
					// its own value.
					double R0 = (d[4] * (d[0]+d[3]) + d[5]  * d[1] + d[6] * d[2]) ;
					double G0 = (d[4] * (d[0]) + d[5]  * (d[1]+d[3]) + d[6] * d[2]) ;
					double B0 = (d[4] * (d[0]) + d[5]  * (d[1]) + d[6] * (d[2]+d[3])) ;
					// The value is clamped so the cast to byte stays in range.
					if(R0  < 0) 
					{
						R0 = 0;
					}
					else if(R0  > 255)
					{
						R0 = 255 ;
					}
                    byte R = (byte) R0;
					if(G0 < 0) 
					{
						G0  = 0;
					}
					else if(G0 > 255)
					{
						G0 = 255 ;
					}
                    byte G = (byte) G0;
					if(B0 < 0) 
					{
						B0  = 0;
					}
					else if(B0 > 255)
					{
						B0 = 255 ;
					}
                    byte B = (byte)B0;
					*(p++) = B;
					*(p++) = G;
					*(p++) = R;
				}
				p += nOffset;
			}
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}

		public override void ShowSettingForm()
		{
			if(ownedForm != null)
			{
				ownedForm.AddOwnedForm(form1);
			}
			this.form1.Show();
		}

		public override void Dispose()
		{
			this.form1.Close();
			this.form1.Dispose();
		}

		public override void Init()
		{
			this.form1 = new Form1();
			this.form1.saturationPluginFilter = this ;
		}
	}
}
