/*
 * Scales an image file to fit a target box and saves the result as a JPEG. If the box is not
 * square and the image's orientation (wider than tall or not) differs from the box's, the image is
 * first turned 90 degrees. The image is then centered on a WhiteSmoke canvas of exactly the target
 * size. ResizeImage asks GetEncoderInfo for the JPEG codec so it can set quality 90, and falls
 * back to the plain JPEG format when no codec matches.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Prilevo.Util.Drawing
{
    /// <summary>
    /// Utility class for working with images
    /// </summary>
    public static class ImageUtility
    {
        /// <summary>
        /// Resizes an image to fit inside of the given size, while also keeping the same aspect ratio of the original image
        /// </summary>
        /// <param name="sourceFile">Assigns the source image file path/name</param>
        /// <param name="destFile">Assigns the keep image file path/name</param>
        /// <param name="newSize">Assigns the new size to fix inside a target rectangular bound</param>
        public static void ResizeImage(string sourceFile, string destFile, Size newSize)
        {
            using (Image srcImg = Image.FromFile(sourceFile))
            {
                int srcWidth = srcImg.Width;
                int srcHeight = srcImg.Height;
                // Ratio above 1 means landscape; a ratio of exactly 1 counts as not landscape in
                // the rotation check below.
                double srcRatio = (double)srcWidth / srcHeight;

                int newWidth = newSize.Width;
                int newHeight = newSize.Height;
                double newRatio = (double)newWidth / newHeight;

                bool needsRotation = false;
                if (newWidth != newHeight)
                {
                    // The XOR is true only when one side is landscape and the other is not, e.g. a
                    // 400x200 source into a 200x300 box.
                    needsRotation = (srcRatio > 1.0) ^ (newRatio > 1.0);
                }

                if (needsRotation)
                {
                    // This rotates only the in-memory copy; the source file is left unchanged.
                    srcImg.RotateFlip(RotateFlipType.Rotate90FlipNone);

                    // Width and height swap after rotation, so they and the ratio are read again
                    // before fitting.
                    srcWidth = srcImg.Width;
                    srcHeight = srcImg.Height;
                    srcRatio = (double)srcWidth / srcHeight;
                }

                // The side that is relatively wider fills the box and the other side shrinks by
                // integer division. E.g. 400x200 into 300x300 gives newHeight = 300*200/400 = 150.
                if (srcRatio > newRatio)
                {
                    newHeight = (newWidth * srcHeight) / srcWidth;
                }
                else
                {
                    newWidth = (newHeight * srcWidth) / srcHeight;
                }

                // The canvas always has the full target size, so unfilled bands stay WhiteSmoke.
                using (Bitmap newImg = new Bitmap(newSize.Width, newSize.Height))
                {
                    Graphics grap = Graphics.FromImage(newImg);
                    grap.Clear(Color.WhiteSmoke);
                    grap.SmoothingMode = SmoothingMode.HighQuality;
                    grap.CompositingQuality = CompositingQuality.HighQuality;
                    grap.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    grap.PixelOffsetMode = PixelOffsetMode.HighQuality;

                    // When the width fills, the image is centered vertically: the example gives
                    // Rectangle(0, 75, 300, 150).
                    Rectangle destRect = (newSize.Width == newWidth) ?
                        new Rectangle(0, (newSize.Height - newHeight) / 2, newWidth, newHeight) :
                        new Rectangle((newSize.Width - newWidth) / 2, 0, newWidth, newHeight);

                    grap.DrawImage(srcImg, destRect, 0, 0, srcWidth, srcHeight, GraphicsUnit.Pixel);
                    grap.Dispose();

                    // save
                    EncoderParameters ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);
                    var encoder = GetEncoderInfo("image/jpeg");
                    if (encoder != null)
                    {
                        newImg.Save(destFile, encoder, ep);
                    }
                    else
                    {
                        newImg.Save(destFile, ImageFormat.Jpeg);
                    }
                }
            }
        }

        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            var encoders = ImageCodecInfo.GetImageEncoders();
            foreach (var encoder in encoders)
            {
                // The comparison is ordinal-like and case-sensitive, and the first matching
                // encoder is used.
                if (encoder.MimeType.Equals(mimeType, StringComparison.InvariantCulture))
                {
                    return encoder;
                }
            }
            return null;
        }
    }
}
