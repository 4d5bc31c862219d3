/*
 * Sends a GET or a form-encoded POST request and returns the response body as a string. Get and
 * both Post overloads decode the body with the encoding GetEncoding picks from the Content-Type
 * charset. Post sends its body as UTF-8.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace UI.Lib
{
    public static class Http
    {
        public static string Get(string url)
        {
            WebResponse wrs = WebRequest.Create(url).GetResponse();
            Stream stream = wrs.GetResponseStream();
            StreamReader sr = new StreamReader(stream, Http.GetEncoding(wrs));
            string ret = sr.ReadToEnd();
            sr.Close();
            stream.Close();
            return ret;
        }

        public static Encoding GetEncoding(WebResponse res)
        {
            if (res.Headers["content-type"] != null)
            {
                // For a header such as "text/html; charset=GBK", the part " charset=GBK" splits
                // into name and value, and the value is lower-cased to "gbk".
                string[] attributes = res.Headers["content-type"].Split(';');
                foreach (string attribute in attributes)
                {
                    string[] nameValue = attribute.Split('=');
                    if (nameValue[0].Trim().Equals("charset", StringComparison.OrdinalIgnoreCase))
                    {
                        string text = nameValue[1].Trim().ToLower();
                        if (text == "utf-8")
                        {
                            return Encoding.UTF8;
                        }
                        if (text == "gbk")
                        {
                            // A declared "gbk" is read with the gb2312 encoding.
                            return Encoding.GetEncoding("gb2312");
                        }
                    }
                }
            }
            // Reached when there is no Content-Type header, no charset, or a charset other than
            // utf-8 or gbk, such as "iso-8859-1".
            return Encoding.UTF8;
        }

        public static string Post(string url, string postData)
        {
            // The ref overload only reads postData, so the caller's string is unchanged.
            return Post(url, ref postData);
        }

        public static string Post(string url, ref string postData)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            // The body is sent at once instead of waiting for a 100-Continue reply. The setting is
            // on the shared ServicePoint for this host.
            httpWebRequest.ServicePoint.Expect100Continue = false;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            // This is the UTF-8 byte count, not the character count: "a=é" is 3 characters but 4
            // bytes.
            httpWebRequest.ContentLength = bytes.Length;
            Stream requestStream = httpWebRequest.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            // The request body must be fully written and the stream closed before GetResponse
            // sends the request.
            requestStream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            Stream stream = response.GetResponseStream();
            StreamReader streamReader = new StreamReader(stream, Http.GetEncoding(response));
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            stream.Close();
            return result;
        }
    }
}
