/*
 * Sends HTTP requests and returns the response body as a string: Post writes a UTF-8 form-encoded
 * body, Get issues a plain request, and both decode the reply with the encoding GetEncoding picks
 * from the Content-Type header.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace LoginTORBETRO.Lib
{
    public class Http
    {
        public static string Post(string url, string postData)
        {
            // Forwards to the ref overload, which only reads postData.
            return Post(url, ref postData);
        }

        public static string Post(string url, ref string postData)
        {
            byte[] byteArray = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            // Sends the body at once instead of first waiting for a 100 Continue reply; the
            // setting is on the ServicePoint, so it also holds for later requests to the same
            // host.
            webRequest.ServicePoint.Expect100Continue = false;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // Length in bytes, not characters: "a=中" is 3 characters but 5 UTF-8 bytes.
            webRequest.ContentLength = byteArray.Length;

            Stream newStream = webRequest.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);
            newStream.Close();

            // GetResponse throws a WebException for error status codes, so callers see failed
            // requests as exceptions.
            WebResponse webResp = webRequest.GetResponse();
            Stream webstream = webResp.GetResponseStream();
            StreamReader reader = new StreamReader(webstream, GetEncoding(webResp));
            
            string t=reader.ReadToEnd();
            reader.Close();
            webstream.Close();
            return t;
        }

        public static string Get(string url)
        {

            WebResponse webResp = HttpWebRequest.Create(url).GetResponse();
            Stream webstream = webResp.GetResponseStream();
            StreamReader reader = new StreamReader(webstream, GetEncoding(webResp));
            
            string t = reader.ReadToEnd();
            reader.Close();
            webstream.Close();
            return t;
        }
        public static Encoding GetEncoding(WebResponse res)
        {
            if (res.Headers["content-type"] != null)
            {
                string[] attributes = res.Headers["content-type"].Split(';');
                foreach (string attribute in attributes)
                {
                    // For "text/html; charset=GBK" the second part splits into " charset" and
                    // "GBK", giving "gbk" and so the gb2312 encoding.
                    string[] subAttribute = attribute.Split('=');
                    if (subAttribute[0].Trim().Equals("charset", StringComparison.OrdinalIgnoreCase))
                    {
                        string val = subAttribute[1].Trim().ToLower();
                        if (val == "utf-8")
                        {
                            return Encoding.UTF8;
                        }
                        if (val == "gbk")
                        {
                            return Encoding.GetEncoding("gb2312");
                        }
                    }
                }
            }
            // Any other charset, or none at all, falls back to UTF-8.
            return Encoding.UTF8;
        }
    }
}
