/*
 * Converts a bitmap to grayscale in place: Filter locks its pixels as 24-bit RGB, writes one
 * weighted luminance value into each pixel's three channels, and returns the same bitmap, while
 * the other overrides do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PluginGraphicFilter;
using System.Drawing.Imaging;

namespace GrayscalePluginFilter
{
    [Serializable]
    public class GrayscalePluginFilter : AbstractPluginGrapchiFilter
    {
        public static string GetFilterName()
        {
            return "グレイスケールフィルター";
        }

        public override void OwnedForm(Form form)
        {
        }

        public override Bitmap Filter(Bitmap bitmap)
        {
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            System.Drawing.Imaging.BitmapData bmpData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            
            IntPtr ptr = bmpData.Scan0;
            int stride = bmpData.Stride;
            unsafe
            {
                byte* p = (byte*)(void*)ptr;
                // Padding bytes after each row's last pixel, since stride is rounded up; a width
                // of 5 gives 15 pixel bytes in a 16-byte stride, so 1.
                int offset = stride - bmpData.Width * 3;

                for(int y=0;y<bmpData.Height;y++)
                {
                    // Bytes run blue, green, red, so p+2 is red, weighted 0.299, and the result
                    // goes into all three channels.
                    for(int x=0;x<bmpData.Width;x++)
                    {
                        *p = *(p+1) = *(p+2) = (byte)(0.299 * *(p+2) + 0.587 * *(p+1) + 0.114 * *p);
                        p += 3;
                    }
                    p += offset;
                }
            }
            bitmap.UnlockBits(bmpData);
            return bitmap;
        }

        public override void ShowSettingForm()
        {
            //表示する設定フォームがないので特になにもしない
        }

        public override void Dispose()
        {
        }

        public override void Init()
        {
        }
    }
}
