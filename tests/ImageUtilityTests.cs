/*
 * Checks that ImageUtility.ResizeImage always writes a JPEG of exactly the target size, with the
 * picture fitted and centred on WhiteSmoke and turned when its orientation differs from a
 * non-square box.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Prilevo.Util.Drawing;
using Xunit;

namespace Prilevo.Tests
{
    public class ImageUtilityTests
    {
        private static Bitmap Resize(int width, int height, Size box)
        {
            string source = Path.GetTempFileName(), dest = Path.GetTempFileName();
            using (Bitmap image = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(image))
                    g.Clear(Color.Red);
                image.Save(source, ImageFormat.Png);
            }
            ImageUtility.ResizeImage(source, dest, box);
            // Reading the bytes into a MemoryStream leaves the output file unlocked.
            Bitmap result = new Bitmap(new MemoryStream(File.ReadAllBytes(dest)));
            Assert.Equal(ImageFormat.Jpeg, result.RawFormat);
            return result;
        }

        /// <summary>
        /// JPEG compression shifts colours, so each channel may be off by up to 20.
        /// </summary>
        private static void AssertNear(Color expected, Color actual)
        {
            Assert.InRange(actual.R, expected.R - 20, expected.R + 20);
            Assert.InRange(actual.G, expected.G - 20, expected.G + 20);
            Assert.InRange(actual.B, expected.B - 20, expected.B + 20);
        }

        [Fact]
        public void LandscapeImageIsRotatedIntoAPortraitBoxAndCentredOnWhiteSmoke()
        {
            // Turned, the 400×100 image is 100×400 and fits the 100×200 box as a strip 50 wide at
            // x 25–75, so x 5 is padding and x 50 is red; unturned, it would be a 25-high band
            // through y 100 and x 5 would be red.
            using (Bitmap result = Resize(400, 100, new Size(100, 200)))
            {
                Assert.Equal(new Size(100, 200), result.Size);
                AssertNear(Color.WhiteSmoke, result.GetPixel(5, 100));
                AssertNear(Color.Red, result.GetPixel(50, 10));
            }
        }

        [Fact]
        public void SquareBoxNeverRotates()
        {
            // Unturned, it fits as 100×25 centred near y 50, so the top edge is padding and the
            // left edge at mid-height is red.
            using (Bitmap result = Resize(400, 100, new Size(100, 100)))
            {
                AssertNear(Color.WhiteSmoke, result.GetPixel(50, 5));
                AssertNear(Color.Red, result.GetPixel(5, 50));
            }
        }
    }
}
