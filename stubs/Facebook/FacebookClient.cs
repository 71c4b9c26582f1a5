/*
 * Small replacement for the Facebook C# SDK, which no package registry here serves: only the
 * calls that ValvoLio's FacebookClass makes. It builds the login dialog's address, reads the
 * access token or the error from the redirect, and sends real HTTPS requests to the Graph API,
 * returning the JSON answer as a JsonObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace Facebook
{
    public class FacebookClient
    {
        private const string DialogUrl = "https://www.facebook.com/dialog/oauth";
        private const string GraphUrl = "https://graph.facebook.com/";
        private readonly string _accessToken;

        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            _accessToken = accessToken;
        }

        /// <summary>
        /// The login dialog's address with each of the given fields as a query parameter.
        /// </summary>
        public Uri GetLoginUrl(object parameters)
        {
            return new Uri(DialogUrl + "?" + ToQuery(ToDictionary(parameters)));
        }

        /// <summary>
        /// True when the address carries an access token or an error, in its fragment or query.
        /// </summary>
        public bool TryParseOAuthCallbackUrl(Uri url, out FacebookOAuthResult facebookOAuthResult)
        {
            var fields = new Dictionary<string, string>();
            foreach (string part in (url.Query.TrimStart('?') + "&" + url.Fragment.TrimStart('#')).Split('&'))
            {
                int equals = part.IndexOf('=');
                if (equals > 0)
                    fields[part.Substring(0, equals)] = Uri.UnescapeDataString(part.Substring(equals + 1).Replace('+', ' '));
            }

            facebookOAuthResult = null;
            if (!fields.ContainsKey("access_token") && !fields.ContainsKey("error"))
                return false;

            string value;
            facebookOAuthResult = new FacebookOAuthResult
            {
                AccessToken = fields.TryGetValue("access_token", out value) ? value : null,
                ErrorDescription = fields.TryGetValue("error_description", out value) ? value
                    : fields.TryGetValue("error", out value) ? value : null
            };
            return true;
        }

        public object Get(string path)
        {
            // Created without a token, _accessToken is null and Uri.EscapeDataString throws
            // ArgumentNullException here, unlike the SDK, which sends the request with no access
            // token.
            var request = (HttpWebRequest)WebRequest.Create(GraphUrl + path + "?access_token=" + Uri.EscapeDataString(_accessToken));
            return ReadAnswer(request);
        }

        /// <summary>
        /// Posts the parameters' fields; a FacebookMediaObject among them is sent as a file in a
        /// multipart form.
        /// </summary>
        public object Post(string path, object parameters)
        {
            var fields = ToDictionary(parameters);
            fields["access_token"] = _accessToken;

            var request = (HttpWebRequest)WebRequest.Create(GraphUrl + path);
            request.Method = "POST";
            byte[] body;
            if (fields.Values.OfType<FacebookMediaObject>().Any())
            {
                string boundary = "----" + Guid.NewGuid().ToString("N");
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                var stream = new MemoryStream();
                foreach (var field in fields)
                {
                    var media = field.Value as FacebookMediaObject;
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"";
                    head += media == null ? "\r\n\r\n" : "; filename=\"" + media.FileName + "\"\r\nContent-Type: " + media.ContentType + "\r\n\r\n";
                    Write(stream, Encoding.UTF8.GetBytes(head));
                    Write(stream, media == null ? Encoding.UTF8.GetBytes(Convert.ToString(field.Value)) : media.GetValue());
                    Write(stream, Encoding.UTF8.GetBytes("\r\n"));
                }
                Write(stream, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                body = stream.ToArray();
            }
            else
            {
                request.ContentType = "application/x-www-form-urlencoded";
                body = Encoding.UTF8.GetBytes(ToQuery(fields));
            }

            using (Stream requestStream = request.GetRequestStream())
            {
                Write(requestStream, body);
            }
            return ReadAnswer(request);
        }

        private static object ReadAnswer(HttpWebRequest request)
        {
            // A Graph API error status makes GetResponse throw WebException, unlike the SDK, which
            // throws a FacebookApiException, such as FacebookOAuthException, that carries the
            // Graph error.
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                object answer = new JavaScriptSerializer().DeserializeObject(reader.ReadToEnd());
                var fields = answer as IDictionary<string, object>;
                return fields == null ? answer : new JsonObject(fields);
            }
        }

        private static Dictionary<string, object> ToDictionary(object parameters)
        {
            var fields = parameters as IDictionary<string, object>;
            if (fields != null)
                return new Dictionary<string, object>(fields);
            return parameters.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(parameters));
        }

        private static string ToQuery(Dictionary<string, object> fields)
        {
            return string.Join("&", fields.Select(
                p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class FacebookOAuthResult
    {
        public string AccessToken { get; set; }

        public string ErrorDescription { get; set; }

        public bool IsSuccess
        {
            get { return !string.IsNullOrEmpty(AccessToken); }
        }
    }

    /// <summary>A JSON object of the Graph API's answer, by field name.</summary>
    public class JsonObject : Dictionary<string, object>
    {
        public JsonObject(IDictionary<string, object> fields) : base(fields)
        {
        }
    }

    public class FacebookMediaObject
    {
        private byte[] _value;

        public string ContentType { get; set; }

        public string FileName { get; set; }

        public FacebookMediaObject SetValue(byte[] value)
        {
            _value = value;
            return this;
        }

        internal byte[] GetValue()
        {
            return _value;
        }
    }
}
