/*
 * Shares to Twitter through the out-of-band OAuth 1.0a sign-in. Initialize gets a request token
 * and opens the authorize page in the browser. WebLogin_LoadCompleted reads the PIN shown on that
 * page and trades it for an access token and a screen name. Share then uploads the picture and
 * posts a status with it. Each request goes through Post, which signs with whatever _token and
 * _tokenSecret hold at that moment, so the three steps must run in that order; ParseAnswer reads
 * the form-encoded token answers.
 */
using mshtml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ValvoLio.Share
{
    public class TwitterClass : SocialMediaClass
    {
        private const string ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        private const string ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        private const string RequestTokenUrl = "https://api.twitter.com/oauth/request_token";
        private const string AuthorizeUrl = "https://api.twitter.com/oauth/authorize";
        private const string AccessTokenUrl = "https://api.twitter.com/oauth/access_token";
        private const string UploadUrl = "https://upload.twitter.com/1.1/media/upload.json";
        private const string UpdateUrl = "https://api.twitter.com/1.1/statuses/update.json";
        // 请求令牌，登录后换成访问令牌
        private string _token;
        /// <summary>
        /// Null until Initialize succeeds; Post then signs with an empty token secret in its key.
        /// </summary>
        private string _tokenSecret;

        /// <summary>
        /// Any failure, such as a network error or a missing answer field, is swallowed, leaving
        /// the browser where it was and _token possibly null.
        /// </summary>
        public override void Initialize(WebBrowser wb)
        {
            try
            {
                webBrowser = wb;
                // oauth_callback=oob asks the service to show a PIN instead of redirecting. The
                // field is both signed and sent in the Authorization header.
                var answer = ParseAnswer(Post(RequestTokenUrl, new Dictionary<string, string> { { "oauth_callback", "oob" } },
                    new Dictionary<string, string>()));
                // A missing key throws KeyNotFoundException, which the empty catch below swallows.
                _token = answer["oauth_token"];
                _tokenSecret = answer["oauth_token_secret"];
                // 通过webBrowser登录twitter账户，页面上显示PIN码
                webBrowser.Navigate(AuthorizeUrl + "?oauth_token=" + Uri.EscapeDataString(_token));
            }
            catch (Exception)
            {
            }
        }

        // 从授权页面读取PIN码，换取访问令牌
        public override void WebLogin_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // userName is set only after a successful exchange, so pages that load later do
            // nothing.
            if (userName != null)
            {
                return;
            }
            try
            {
                dynamic document = webBrowser.Document;
                IHTMLElementCollection codes = document.getElementsByTagName("code");
                // Only the first element with non-blank text is used; the return below ends the
                // loop whether or not the picture exists.
                foreach (IHTMLElement code in codes)
                {
                    string pin = code.innerText;
                    if (string.IsNullOrWhiteSpace(pin))
                    {
                        continue;
                    }
                    // The request token still in _token and _tokenSecret signs this exchange, and
                    // the access token from the answer then replaces it.
                    var answer = ParseAnswer(Post(AccessTokenUrl,
                        new Dictionary<string, string> { { "oauth_verifier", pin.Trim() } }, new Dictionary<string, string>()));
                    _token = answer["oauth_token"];
                    _tokenSecret = answer["oauth_token_secret"];
                    userName = answer["screen_name"];

                    imagePath = GetShareImageClass.GetShareImagePath(null);
                    // LoginSucceed runs only when the picture file exists; otherwise userName
                    // stays set, so later loads return early.
                    if (File.Exists(imagePath))
                    {
                        LoginSucceed(userName);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public override void Share(string ProfileName, string PostText)
        {
            try
            {
                // 待分享的图片
                imagePath = GetShareImageClass.GetShareImagePath(ProfileName);

                if (File.Exists(imagePath))
                {
                    // The file is read and encoded on the calling thread, so a missing or locked
                    // file fails here and is caught by the outer catch.
                    string mediaData = Convert.ToBase64String(File.ReadAllBytes(imagePath));
                    // 先上传图片，再发送带图片的推文，在后台线程进行，界面不被卡住
                    Task.Run(() =>
                    {
                        try
                        {
                            string media = Post(UploadUrl, new Dictionary<string, string>(), new Dictionary<string, string>
                            {
                                { "media_data", mediaData }
                            });
                            // An answer containing "media_id_string":"12345" yields 12345. When
                            // nothing matches, Groups[1].Value is an empty string and is posted as
                            // it is.
                            string mediaId = Regex.Match(media, "\"media_id_string\"\\s*:\\s*\"(\\d+)\"").Groups[1].Value;
                            Post(UpdateUrl, new Dictionary<string, string>(), new Dictionary<string, string>
                            {
                                { "status", PostText }, { "media_ids", mediaId }
                            });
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
            // Runs right after the task is started, without waiting for it, and also after a
            // failure.
            CloseWindow();
        }

        /// <summary>
        /// Sends a form POST signed with OAuth 1.0a (HMAC-SHA1) by the consumer and the current token.
        /// </summary>
        private string Post(string url, Dictionary<string, string> oauthFields, Dictionary<string, string> form)
        {
            // Adds to the caller's dictionary, and every field in it at the end, including the
            // signature, goes into the header.
            oauthFields["oauth_consumer_key"] = ConsumerKey;
            oauthFields["oauth_nonce"] = Guid.NewGuid().ToString("N");
            oauthFields["oauth_signature_method"] = "HMAC-SHA1";
            // Whole seconds since the Unix epoch in UTC, with the fraction truncated.
            oauthFields["oauth_timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            oauthFields["oauth_version"] = "1.0";
            if (_token != null)
            {
                oauthFields["oauth_token"] = _token;
            }

            // Keys and values are escaped first, then sorted by key with ordinal comparison and by
            // value for equal keys; for example b=2, a=1, a=0 becomes a=0&a=1&b=2.
            string parameters = string.Join("&", oauthFields.Concat(form)
                .Select(p => new { Key = Escape(p.Key), Value = Escape(p.Value) })
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value));
            // oauth_signature is added only after this base string is built, so it is never part
            // of what it signs.
            string signatureBase = "POST&" + Escape(url) + "&" + Escape(parameters);
            // With consumer secret S and no token secret, the key is "S&"; the ?? keeps Escape
            // from receiving null.
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(ConsumerSecret) + "&" + Escape(_tokenSecret ?? ""))))
            {
                oauthFields["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
            }

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Headers[HttpRequestHeader.Authorization] =
                "OAuth " + string.Join(", ", oauthFields.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));
            // The body holds only the form fields; the OAuth fields travel only in the header.
            byte[] body = Encoding.ASCII.GetBytes(string.Join("&", form.Select(p => Escape(p.Key) + "=" + Escape(p.Value))));
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            // GetResponse throws WebException on an error status, so callers see a failed request
            // as an exception.
            using (WebResponse response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        private static Dictionary<string, string> ParseAnswer(string answer)
        {
            // Example: "a=1&b=x%20y&c" gives a→1, b→"x y" and c→"". A repeated key throws
            // ArgumentException, and text after a second '=' in an entry is dropped.
            return answer.Split('&').Select(t => t.Split('='))
                .ToDictionary(t => Uri.UnescapeDataString(t[0]), t => t.Length > 1 ? Uri.UnescapeDataString(t[1]) : "");
        }

        private static string Escape(string value)
        {
            // Uri.EscapeDataString throws ArgumentNullException on null.
            return Uri.EscapeDataString(value);
        }
    }
}
