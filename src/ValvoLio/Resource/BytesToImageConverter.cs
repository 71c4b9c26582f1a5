/*
 * Converts a byte array bound from the view into a BitmapImage decoded from an in-memory stream.
 * Any value that is not a non-empty byte array yields null, and converting back throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ValvoLio.Resource
{
    /// <summary>
    /// Turns a device picture's bytes into an image; empty bytes give no image.
    /// </summary>
    public class BytesToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = value as byte[];
            if (bytes == null || bytes.Length == 0)
                return null;

            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the image no longer depends on
            // the MemoryStream afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(bytes);
            image.EndInit();
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
