/*
 * Lets the user name a profile, preview it and save the rendered GEQ image as a PNG. Typing
 * updates the preview control. Save asks for a target file, starting in the remembered folder,
 * renders the image there and stores that file's folder for next time. The folder is kept in the
 * current user's registry and read back by the SaveToDiskFolder property.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.IO;
using Microsoft.Win32;
namespace ValvoLio.Share
{
    /// <summary>
    /// Interaction logic for SaveEQWindow.xaml
    /// </summary>
    public partial class SaveEQWindow : Window
    {
        public SaveEQWindow()
        {
            InitializeComponent();
            ProfileName.Focus();
        }
        // 升级控件显示的ProfileName
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the on-screen preview's profile name in step with the text box.
            myEQ.ProfileName = (sender as TextBox).Text;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog SaveToDiskDialog = new Microsoft.Win32.SaveFileDialog();
            SaveToDiskDialog.InitialDirectory = SaveToDiskFolder;
            SaveToDiskDialog.FileName = "MyTuning";
            SaveToDiskDialog.DefaultExt = ".png";
            SaveToDiskDialog.Filter = "PNG|*.png";
            bool? result = SaveToDiskDialog.ShowDialog();
            if (result == true)
            {
                try
                {
                    Controls.CreateGEQImage image = new Controls.CreateGEQImage();
                    image.ProfileName = ProfileName.Text;
                    image.CreateImage(SaveToDiskDialog.FileName);
                    // Stores everything before the last backslash, so D:\Tunes\MyTuning.png gives
                    // D:\Tunes. This runs only after the image has been written.
                    SaveToDiskFolder = SaveToDiskDialog.FileName.Substring(0, SaveToDiskDialog.FileName.LastIndexOf("\\"));
                    this.Close();
                }
                catch(Exception ex)
                {
                    // If rendering fails, the window stays open so the user can retry.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        // 获取和设置保存图片的目录
        private string SaveToDiskFolder
        {
            get
            {
                // 默认保存到图片文件夹下
                string defaultPath=Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

                Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Fentetia\\DAX2");
                // The key is created on first use, so a missing key never makes the read fail.
                if (myKey == null)
                {
                    myKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Fentetia\\DAX2");
                }
                if (myKey.GetValue("SaveToDiskFolder") != null)
                {
                    string curpath = myKey.GetValue("SaveToDiskFolder").ToString();
                    // A stored folder that no longer exists is ignored and My Pictures is used
                    // instead.
                    if(System.IO.Directory.Exists(curpath))
                    {
                        defaultPath = myKey.GetValue("SaveToDiskFolder").ToString();
                    }
                }
                myKey.Close();
                return defaultPath;
            }
            set
            {
                // Opened writable here, because SetValue needs write access.
                Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Fentetia\\DAX2", true);
                if (myKey == null)
                {
                    myKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Fentetia\\DAX2");
                }
                myKey.SetValue("SaveToDiskFolder", value);
                myKey.Close();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
