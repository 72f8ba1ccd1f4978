/*
 * Defines the contract for exchanging data with a factory host (recipe lookup, check-in,
 * check-out), plus a helper that sends form-encoded POST requests. Implementations call
 * HttpClient.HttpPost and treat its empty-string result as failure, so any network or HTTP error
 * reaches them only as an empty reply.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;

namespace Torrozo.Core.MES
{
    /// <summary>
    /// In JCFabAuto these calls share state through fields, so GetRecipeByLot must run before
    /// CheckIn, and CheckIn before CheckOut.
    /// </summary>
    public abstract class FabAutoComm
    {
        public abstract string GetRecipeByLot(List<string> list);
        public abstract bool CheckIn();
        public abstract bool CheckOut();

    }

    class HttpClient
    {
        public static string HttpPost(string url, IDictionary<string, string> para)
        {
            try
            {
                Encoding encode = Encoding.UTF8;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.Accept = "text/html, application/xhtml+xml, */*";
                req.ContentType = "application/x-www-form-urlencoded ";
                // The timeout is in milliseconds, so a host that takes longer than one second
                // makes GetResponse throw, and the method then returns an empty string.
                req.Timeout = 1000;

                StringBuilder builder = new StringBuilder();
                int i = 0;
                foreach (var key in para.Keys)
                {
                    if (i > 0)
                        builder.AppendFormat("&{0}={1}", key, WebUtility.UrlEncode(para[key]));
                    else
                        builder.AppendFormat("{0}={1}", key, WebUtility.UrlEncode(para[key]));
                    i++;
                }
                byte[] data = encode.GetBytes(builder.ToString());
                req.ContentLength = data.Length;
                req.GetRequestStream().Write(data, 0, data.Length);
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                return "";
            }
        }
    }
}
