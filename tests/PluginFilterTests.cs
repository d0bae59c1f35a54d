using System;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace Tests
{
    public class PluginFilterTests
    {
        // Width 5 at 24bpp gives 15 data bytes in a 16-byte stride, so every row has padding.
        static Bitmap MakeBitmap(Color color)
        {
            Bitmap bitmap = new Bitmap(5, 3, PixelFormat.Format24bppRgb);
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 5; x++)
                    bitmap.SetPixel(x, y, color);
            return bitmap;
        }

        [Fact]
        public void GrayscaleUsesLumaWeightsOnEveryPixel()
        {
            Bitmap bitmap = new GrayscalePluginFilter.GrayscalePluginFilter().Filter(MakeBitmap(Color.FromArgb(200, 100, 50)));
            int gray = (int)(0.299 * 200 + 0.587 * 100 + 0.114 * 50);
            Assert.Equal(Color.FromArgb(gray, gray, gray).ToArgb(), bitmap.GetPixel(4, 2).ToArgb());
            Assert.Equal(Color.FromArgb(gray, gray, gray).ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
        }
    }
}
