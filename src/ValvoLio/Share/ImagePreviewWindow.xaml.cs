/*
 * Shows an image from an absolute file path in a preview window.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System;
namespace ValvoLio.Share
{
    /// <summary>
    /// Interaction logic for ImagePreviewWindow.xaml
    /// </summary>
    public partial class ImagePreviewWindow : Window
    {
        public ImagePreviewWindow(string imagePath)
        {
            InitializeComponent();
            // 打开图片
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad reads the whole file into memory at EndInit, so the window does not keep the
            // file open.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(imagePath,UriKind.Absolute);
            bitmap.EndInit();
            image.Source = bitmap;

        }
    }
}
