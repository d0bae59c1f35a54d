/*
 * Writes small single-colour pictures into a per-test temp folder, hands them to a viewer subclass
 * through an ImageControl and a path list, and checks the centre-ish pixel of the shown picture
 * after key presses, filter menu choices, slider moves and a save. Each test calls Open first;
 * Shown, ShownPixel, ChooseFilter and Slider all read the form that Open has shown. xUnit builds a
 * new instance per test, so each test gets a fresh folder and view, and Dispose closes the view
 * and removes the folder.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FilerStudio;
using SOLTATOR.FPWAF;
using SOLTATOR.SusieControl;
using Xunit;

namespace Tests
{
    public class FormImageViewTests : IDisposable
    {
        // Reaches the form's own key handling.
        class KeyedFormImageView : FormImageView
        {
            /// <summary>
            /// Passes the key straight to the protected ProcessCmdKey with an empty Message, so the
            /// view's key handling runs without a real window message.
            /// </summary>
            public void Press(Keys key)
            {
                Message message = new Message();
                ProcessCmdKey(ref message, key);
            }
        }

        /// <summary>
        /// The Guid suffix keeps folders of concurrent or leftover runs apart.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "FormImageViewTests" + Guid.NewGuid().ToString("N"));
        KeyedFormImageView view = new KeyedFormImageView();

        public FormImageViewTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Closing the view first and then deleting the folder removes everything Open and
            // SaveImage wrote.
            view.Close();
            Directory.Delete(folder, true);
        }

        // One single-colour picture per colour, alternating PNG and BMP files, opened as the filer opens them.
        void Open(int index, params Color[] colors)
        {
            FilePathWithArchiveFunctions list = new FilePathWithArchiveFunctions();
            for (int i = 0; i < colors.Length; i++)
            {
                // Even indexes become PNG and odd ones BMP, e.g. three colours give p0.png,
                // p1.bmp, p2.png, so stepping crosses both formats.
                string path = Path.Combine(folder, "p" + i + (i % 2 == 0 ? ".png" : ".bmp"));
                // 4 by 3 pixels, so the pixel (1,1) read by ShownPixel lies inside every picture.
                using (Bitmap bitmap = new Bitmap(4, 3))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                        graphics.Clear(colors[i]);
                    bitmap.Save(path, i % 2 == 0 ? ImageFormat.Png : ImageFormat.Bmp);
                }
                FilePathWithArchiveFunction item = new FilePathWithArchiveFunction();
                item.Path = path;
                // The picture is a plain file, so no archive path is set.
                item.LibraryPath = null;
                list.AppendFilePathWithArchiveFunction(item);
            }
            ImageControl imageControl = new ImageControl();
            imageControl.ImageControlSettingValue = new ImageControl.ImageControlSetting();
            imageControl.SusieCenterControl = new SusieCenterControl();
            // The view and the ImageControl share one SusieCenterControl.
            view.SusieCenterControl = imageControl.SusieCenterControl;
            view.imageControl = imageControl;
            view.SetFilePathWithArchiveFunctions(list);
            // Three filter types; ChooseFilter finds the filter menu by its count of exactly three
            // items, so this list and that lookup must stay in step.
            view.PluginGraphicFilterTypes = new ArrayList { typeof(BrightnessPluginFilter.BrightnessPluginFilter), typeof(GrayscalePluginFilter.GrayscalePluginFilter), typeof(SaturationPluginFilter.SaturationPluginFilter) };
            view.Show();
            view.SetImageIndex(index);
        }

        Image Shown()
        {
            // Single throws unless the form has exactly one PictureBox among its direct children.
            return view.Controls.OfType<PictureBox>().Single().Image;
        }

        int ShownPixel()
        {
            // Compared as an ARGB integer so a named colour and an equal unnamed one match.
            return ((Bitmap)Shown()).GetPixel(1, 1).ToArgb();
        }

        void ChooseFilter(string name)
        {
            // The only top-level menu with exactly three drop-down items is taken as the filter
            // menu; the filter is then picked by its display text.
            ToolStripMenuItem filters = view.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.DropDownItems.Count == 3);
            filters.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text == name).PerformClick();
        }

        HScrollBar Slider<TSettingForm>()
        {
            // The filter's setting window is an owned form of the view; exactly one of that type
            // must be open, and its single HScrollBar is the slider.
            return view.OwnedForms.OfType<TSettingForm>().Cast<Form>().Single().Controls.OfType<HScrollBar>().Single();
        }

        [Fact]
        public void KeysStepToNextAndPreviousPictureAndStopAtTheEnds()
        {
            // Right and Space step forward, PageDown on the last picture stays on blue, Left steps
            // back, and Back then PageUp from lime end on red at the first picture.
            Open(0, Color.Red, Color.Lime, Color.Blue);
            Assert.Equal(Color.Red.ToArgb(), ShownPixel());
            view.Press(Keys.Right);
            Assert.Equal(Color.Lime.ToArgb(), ShownPixel());
            view.Press(Keys.Space);
            Assert.Equal(Color.Blue.ToArgb(), ShownPixel());
            view.Press(Keys.PageDown);
            Assert.Equal(Color.Blue.ToArgb(), ShownPixel());
            view.Press(Keys.Left);
            Assert.Equal(Color.Lime.ToArgb(), ShownPixel());
            view.Press(Keys.Back);
            view.Press(Keys.PageUp);
            Assert.Equal(Color.Red.ToArgb(), ShownPixel());
            // An index of -1 leaves the PictureBox without an image.
            view.SetImageIndex(-1);
            Assert.Null(Shown());
        }

        [Fact]
        public void FiltersApplyInTheOrderChosenAndTurnOffWhenChosenAgain()
        {
            // Only green is 1, so the brightness gain shows in one channel.
            Open(0, Color.FromArgb(0, 1, 0));
            ChooseFilter(BrightnessPluginFilter.BrightnessPluginFilter.GetFilterName());
            Slider<BrightnessPluginFilter.Form1>().Value = 255;
            // Brightness 255 multiplies by tan(255/256 * pi/2) = 162.97: green 1 becomes 162.
            Assert.Equal(Color.FromArgb(0, 162, 0).ToArgb(), ShownPixel());
            ChooseFilter(GrayscalePluginFilter.GrayscalePluginFilter.GetFilterName());
            // Grayscale after brightness: 0.587 * 162 = 95 (grayscale first would give 0).
            Assert.Equal(Color.FromArgb(95, 95, 95).ToArgb(), ShownPixel());
            // Choosing grayscale a second time removes it while brightness stays on.
            ChooseFilter(GrayscalePluginFilter.GrayscalePluginFilter.GetFilterName());
            Assert.Equal(Color.FromArgb(0, 162, 0).ToArgb(), ShownPixel());
        }

        [Fact]
        public void SaturationSliderRedrawsThePicture()
        {
            Open(0, Color.FromArgb(200, 100, 50));
            ChooseFilter(SaturationPluginFilter.SaturationPluginFilter.GetFilterName());
            // Just choosing saturation, before the slider moves, leaves the colour as it was.
            Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), ShownPixel());
            Slider<SaturationPluginFilter.Form1>().Value = -100;
            // -100% leaves only the weighted grey: 200*0.3086 + 100*0.6094 + 50*0.0820 = 126.76.
            Assert.Equal(Color.FromArgb(126, 126, 126).ToArgb(), ShownPixel());
        }

        [Fact]
        public void SaveWritesTheFilteredPictureAsJpeg()
        {
            Open(0, Color.FromArgb(200, 100, 50));
            // Grey from 0.299*200 + 0.587*100 + 0.114*50 = 59.8 + 58.7 + 5.7 = 124.2.
            ChooseFilter(GrayscalePluginFilter.GrayscalePluginFilter.GetFilterName());
            string path = Path.Combine(folder, "saved.jpg");
            view.SaveImage(path);
            using (Bitmap saved = new Bitmap(path))
            {
                // The file's format is checked through its Guid.
                Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
                Color pixel = saved.GetPixel(1, 1);
                // Grey 124 from the filter; JPEG may shift it slightly.
                Assert.InRange(pixel.R, 120, 128);
                Assert.InRange(pixel.B, 120, 128);
            }
        }
    }
}
