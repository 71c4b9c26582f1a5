/*
 * Logs a user into Facebook through an embedded WebBrowser and posts a generated image with a
 * message to the user's photos. Initialize builds the OAuth login URL and navigates the browser to
 * it. WebLogin_Navigated watches each navigation for the token callback, stores an authenticated
 * client and reports success through the base class. Share must run after that callback, because
 * it posts with the client created there.
 */
using Facebook;
using System;
using System.IO;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Controls;
using System.Dynamic;
using System.Threading.Tasks;

namespace ValvoLio.Share
{
    public class FacebookClass : SocialMediaClass
    {
        /// <summary>
        /// Unauthenticated client used only to build the login URL and parse the callback URL; fb
        /// holds the token-bearing client.
        /// </summary>
        private readonly FacebookClient fbClient = new FacebookClient();

        private const string AppID = "YOUR_FACEBOOK_APP_ID";
        // 添加权限可以发送Post
        private const string _ExtendedPermission = "user_about_me,publish_actions";
        private Uri _loginUrl;
        private FacebookClient fb;

        public override void Initialize(WebBrowser wb)
        {
            try
            {
                webBrowser = wb;
                dynamic d = new ExpandoObject();
                d.client_id = AppID;
                d.redirect_uri = "https://www.facebook.com/connect/login_success.html";
                // The token response type makes the access token come back in the redirect URL,
                // which WebLogin_Navigated parses.
                d.response_type = "token";
                d.display = "popup";

                if (!string.IsNullOrWhiteSpace(_ExtendedPermission))
                    d.scope = _ExtendedPermission;

                _loginUrl = fbClient.GetLoginUrl(d);
                // 通过webBrowser登录facebook账户
                webBrowser.Navigate(_loginUrl.AbsoluteUri);
               
            }
            catch (Exception)
            {
            }
        }

        // 用于判断是否已登录
        public override void WebLogin_Navigated(object sender, NavigationEventArgs e)
        {
            // The user refused the permission prompt, so the login window is closed without
            // further parsing.
            if (e.Uri.ToString().Contains("error=access_denied"))
            {
                // 退出
                CloseWindow();
                return;
            }
            FacebookOAuthResult oauthResult;
            try
            {
                // Intermediate login pages are not OAuth callbacks, so they are ignored and the
                // handler waits for a later navigation.
                if (!fbClient.TryParseOAuthCallbackUrl(e.Uri, out oauthResult))
                {
                    return;
                }
                string accessToken = oauthResult.AccessToken;
                fb = new FacebookClient(accessToken);

                if (oauthResult.IsSuccess)
                {
                    // Invoke blocks until the profile lookup and image rendering have finished on
                    // the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            // 获取用户信息，判断是否已经登录成功
                            object responseData = fb.Get("me");
                            JsonObject resData = responseData as JsonObject;
                            userName = resData["name"].ToString();

                            //不管在哪里打开或者未登录的情况首先需要获取GEQ的信息
                            imagePath = GetShareImageClass.GetShareImagePath(null);
                            
                            // Success is reported only when the image file was written, because
                            // LoginSucceed passes imagePath on.
                            if (File.Exists(imagePath))
                            {
                                LoginSucceed(userName);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    });

                }
                else
                {
                    MessageBox.Show(oauthResult.ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public override void Share(string ProfileName, string PostText)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    // 待分享的图片
                    imagePath = GetShareImageClass.GetShareImagePath(ProfileName);

                    if (File.Exists(imagePath))
                    {
                        // 将文本信息加到分享参数中
                        var parameters = new
                        {
                            message = PostText,
                            file = new FacebookMediaObject
                            {
                                ContentType = "image/png",
                                FileName = @"Share"
                            }.SetValue(File.ReadAllBytes(imagePath))
                        };
                        // 分享，上传在后台线程进行，界面不被卡住
                        Task.Run(() =>
                        {
                            try
                            {
                                fb.Post("me/photos", parameters);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
            // This runs as soon as Invoke returns, so the window closes without waiting for the
            // upload task to finish.
            CloseWindow();
        }
    }
}
