/*
 * Converts a bitmap, or a bitmap file on disk, into a WPF ImageSource by writing it as PNG into a
 * memory stream and passing that stream to ImageSourceConverter.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media;

namespace TorteMex.Tools
{
    internal class ImageHelper
    {
        public static ImageSource GetImageSource(Bitmap img)
        {
            MemoryStream ms = new MemoryStream();
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ImageSourceConverter isc = new ImageSourceConverter();
            return (ImageSource)isc.ConvertFrom(ms);
        }

        public static ImageSource GetImageSource(string bitmapPath)
        {
            // A missing file yields null rather than an exception, so a ribbon button configured
            // with a bad path just gets no image.
            if (!File.Exists(bitmapPath))
            {
                return null;
            }
            using (Bitmap bitmap = new Bitmap(bitmapPath))
            {
                return GetImageSource(bitmap);
            }
        }
    }
}
