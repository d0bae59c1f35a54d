/*
 * Checks the grayscale, brightness and saturation filters pixel by pixel on small 24-bit bitmaps
 * whose rows carry padding, so any slip in walking the stride shows in later rows. Other tests
 * check that moving a filter's slider sets the filter's value and calls UpDateScreen once, and
 * that Dispose hides the brightness slider window.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class PluginFilterTests
    {
        // Width 5 at 24bpp gives 15 data bytes in a 16-byte stride, so every row has padding;
        // a filter that skips it wrongly shifts the channels of the following rows.
        static Bitmap MakeBitmap(Color color)
        {
            Bitmap bitmap = new Bitmap(5, 3, PixelFormat.Format24bppRgb);
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 5; x++)
                    bitmap.SetPixel(x, y, color);
            return bitmap;
        }

        /// <summary>
        /// Every pixel is checked, since a stride slip would show only in rows after the first.
        /// </summary>
        static void AssertEveryPixel(Bitmap bitmap, Color expected)
        {
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    Assert.Equal(expected.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void GrayscaleUsesLumaWeightsOnEveryPixel()
        {
            Bitmap bitmap = new GrayscalePluginFilter.GrayscalePluginFilter().Filter(MakeBitmap(Color.FromArgb(200, 100, 50)));
            // 59.8 + 58.7 + 5.7 = 124.2, which the int cast cuts to 124.
            int gray = (int)(0.299 * 200 + 0.587 * 100 + 0.114 * 50);
            AssertEveryPixel(bitmap, Color.FromArgb(gray, gray, gray));
        }

        [Fact]
        public void BrightnessGainTableScalesAndClampsEachChannel()
        {
            BrightnessPluginFilter.BrightnessPluginFilter filter = new BrightnessPluginFilter.BrightnessPluginFilter();
            // The highest brightness gives the largest gain, so one step from 0 shows scaling and
            // clamping.
            filter.Brightness = 255;
            // Gain tan(255/256*pi/2) is about 162.97: 1 becomes 162, 2 passes 255 and is clamped.
            AssertEveryPixel(filter.Filter(MakeBitmap(Color.FromArgb(2, 1, 0))), Color.FromArgb(255, 162, 0));
        }

        [Fact]
        public void SaturationClampsChannelsLeavingTheRange()
        {
            // Set to the extremes 100 and -100 to show clamping and full grey.
            SaturationPluginFilter.SaturationPluginFilter filter = new SaturationPluginFilter.SaturationPluginFilter();
            filter.Percent = 100;
            // Red 200 at +100% gives about 338 red and -62 green and blue: clamped to 255 and 0.
            AssertEveryPixel(filter.Filter(MakeBitmap(Color.FromArgb(200, 0, 0))), Color.FromArgb(255, 0, 0));
            filter.Percent = -100;
            // -100% gives grey from the 0.3086/0.6094/0.0820 weights.
            AssertEveryPixel(filter.Filter(MakeBitmap(Color.FromArgb(200, 0, 0))), Color.FromArgb(61, 61, 61));
        }

        [Fact]
        public void BrightnessSliderSetsTheFilterAndAsksForARedraw()
        {
            BrightnessPluginFilter.BrightnessPluginFilter filter = new BrightnessPluginFilter.BrightnessPluginFilter();
            int redraws = 0;
            // Counts calls, so the test can see the slider asks for exactly one redraw.
            filter.UpDateScreen = delegate { redraws++; };
            BrightnessPluginFilter.Form1 form = new BrightnessPluginFilter.Form1();
            form.BrightnessPluginFilter = filter;
            ((HScrollBar)form.Controls[0]).Value = 200;
            // Setting the scroll bar's Value alone, with no user input, updates Brightness.
            Assert.Equal(200, filter.Brightness);
            Assert.Equal(1, redraws);
        }

        // The viewer turns a filter off by Dispose, which closes the filter's slider window.
        [Fact]
        public void BrightnessDisposeClosesItsSettingForm()
        {
            BrightnessPluginFilter.BrightnessPluginFilter filter = new BrightnessPluginFilter.BrightnessPluginFilter();
            // Init runs before the setting form is shown, as the viewer would do it.
            filter.Init();
            filter.ShowSettingForm();
            Form form = null;
            // Looks for the slider window among all open forms, keeping the last visible match.
            foreach (Form f in Application.OpenForms) if (f is BrightnessPluginFilter.Form1 && f.Visible) form = f;
            filter.Dispose();
            Assert.False(form.Visible);
        }

        [Fact]
        public void SaturationSliderSetsTheFilterAndAsksForARedraw()
        {
            SaturationPluginFilter.SaturationPluginFilter filter = new SaturationPluginFilter.SaturationPluginFilter();
            int redraws = 0;
            filter.UpDateScreen = delegate { redraws++; };
            SaturationPluginFilter.Form1 form = new SaturationPluginFilter.Form1();
            form.SaturationPluginFilter = filter;
            ((HScrollBar)form.Controls[0]).Value = -40;
            // The negative value reaches Percent unchanged.
            Assert.Equal(-40, filter.Percent);
            Assert.Equal(1, redraws);
        }
    }
}
