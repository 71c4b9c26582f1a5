using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ValvoLio.Share
{
    /// <summary>
    /// Signs in to the chosen social network inside its browser, then shares the equalizer picture
    /// with a text.
    /// </summary>
    public partial class ShareProfileWindow : Window
    {
        public enum SocialMedia
        {
            Facebook,
            Twitter
        }

        private readonly SocialMediaClass _socialMedia;
        private string _imagePath;

        public ShareProfileWindow(SocialMedia socialMedia)
        {
            InitializeComponent();

            _socialMedia = socialMedia == SocialMedia.Facebook ? (SocialMediaClass)new FacebookClass() : new TwitterClass();
            webBrowser.Navigated += _socialMedia.WebLogin_Navigated;
            webBrowser.LoadCompleted += _socialMedia.WebLogin_LoadCompleted;
            _socialMedia.Initialize(webBrowser);
        }

        /// <summary>
        /// Hides the browser and shows the share panel with the user's name and the picture.
        /// </summary>
        public void LoginSucceed(string userName, string imagePath)
        {
            _imagePath = imagePath;
            webBrowser.Visibility = Visibility.Collapsed;
            sharePanel.Visibility = Visibility.Visible;
            userNameText.Text = userName;

            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(imagePath, UriKind.Absolute);
            bitmap.EndInit();
            thumbnail.Source = bitmap;
        }

        private void Thumbnail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            new ImagePreviewWindow(_imagePath) { Owner = this }.ShowDialog();
        }

        private void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            _socialMedia.Share(profileNameBox.Text, postTextBox.Text);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Deletes the temporary pictures made for the sign-in and for the share.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            foreach (string path in new[] { _imagePath, _socialMedia.imagePath })
            {
                if (path != null)
                {
                    File.Delete(path);
                }
            }
            base.OnClosed(e);
        }
    }
}
