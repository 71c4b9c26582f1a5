/*
 * Base for social-network sharing. The virtual hooks do nothing by default and are overridden for
 * each network, while the shared helpers find the window that hosts webBrowser in order to close
 * it or hand it the login result.
 */
using Facebook;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
namespace ValvoLio.Share
{
    public class SocialMediaClass
    {
        /// <summary>
        /// Set by Initialize; both helpers do nothing while it is null.
        /// </summary>
        public WebBrowser webBrowser { get; set; }
        // 分享图片的路径
        public string imagePath { get; set; }
        // 登陆社交网络的用户名
        public string userName { get; set; }

        public virtual void Initialize(WebBrowser wb)
        {
        }

        public virtual void WebLogin_Navigated(object sender, NavigationEventArgs e)
        {
        }

        public virtual void WebLogin_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

        public virtual void Share(string ProfileName, string PostText)
        {
        }

        protected void CloseWindow()
        {
            if(webBrowser!=null)
            { 
                // Walks up the visual tree from the browser to the first Window ancestor and
                // closes it.
                DependencyObject ParentObject = VisualTreeHelper.GetParent(webBrowser);
                //找到parent为window  
                while (!(ParentObject is Window))
                {
                    ParentObject = VisualTreeHelper.GetParent(ParentObject);
                }
                (ParentObject as Window).Close();
            }
        }

        // 登陆成功
        protected void LoginSucceed(string userName)
        {
            if (webBrowser != null)
            {
                DependencyObject ParentObject = VisualTreeHelper.GetParent(webBrowser);
                //找到parent为window  
                while (!(ParentObject is Window))
                {
                    ParentObject = VisualTreeHelper.GetParent(ParentObject);
                }
                // The hosting window must be a ShareProfileWindow. It is shown again and given the
                // user name and the imagePath set before this call.
                ShareProfileWindow shareWindow = ParentObject as ShareProfileWindow;
                shareWindow.Visibility = Visibility.Visible;
                shareWindow.LoginSucceed(userName, imagePath);
            }
        }
    }
}
