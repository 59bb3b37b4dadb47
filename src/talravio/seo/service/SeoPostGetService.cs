/*
 * Sends HTTP GET and POST requests through HttpWebRequest with browser-like headers, no proxy and
 * automatic redirects. Each response body is decoded with the charset the server reports, falling
 * back to gbk. doHttpGetCookie only collects the cookies a GET sets, as a Cookie header string,
 * which doHttpGet can send back through its cookie argument. A caught exception ends in the string
 * "err_TimeOut" rather than a throw, and the bodies returned by doHttpGet and doHttpPost are
 * lowercased. sleepT waits while keeping the Windows Forms message loop running.
 */
using System.Text;
using System.Net;
using System.IO;
using System;
using System.Threading;
using System.Windows.Forms;

namespace renronix.talravio.seo.service
{
    /// <summary>
    /// post和get工具类
    /// </summary>
    class SeoPostGetService
    {
        /// <summary>
        /// get请求获取Cookie值
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string doHttpGetCookie(string url)
        {
            string returnStr = string.Empty;
            HttpWebRequest HttpWReq = null;
            HttpWebResponse HttpWResp = null;
            StreamReader stReader = null;
            try
            {
                HttpWReq = (HttpWebRequest)WebRequest.Create(url);
                // A null proxy makes the request go direct and skips proxy auto-detection.
                HttpWReq.Proxy = null;
                HttpWReq.KeepAlive = true;
                HttpWReq.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                HttpWReq.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:13.0) Gecko/20100101 Firefox/13.0.1";
                HttpWReq.Method = "GET";
                HttpWReq.Timeout = 5000;
                HttpWReq.AllowAutoRedirect = true;
                // A fresh container must be attached for the response's Set-Cookie headers to be
                // captured; without it, GetCookieHeader below would have nothing to return.
                HttpWReq.CookieContainer = new CookieContainer();

                // Cookies are matched against ResponseUri, the final address after redirects, so
                // cookies scoped to another host along the way are not included.
                HttpWResp = (HttpWebResponse)HttpWReq.GetResponse();
                //取Cookie
                returnStr = HttpWReq.CookieContainer.GetCookieHeader(HttpWResp.ResponseUri);

                //读取网页内容
                string charset = "gbk";
                // All three requests resolve the charset this way: the server's charset is
                // lowercased, except that any iso-8859 variant is read as gbk. For example,
                // "ISO-8859-1" becomes gbk and "UTF-8" stays utf-8, and an empty charset keeps the
                // gbk default.
                if (HttpWResp.CharacterSet != string.Empty)
                {
                    charset = HttpWResp.CharacterSet.ToLower();
                    if (charset.IndexOf("iso-8859") != -1)
                    {
                        charset = "gbk";
                    }
                }
                stReader = new StreamReader(HttpWResp.GetResponseStream(), Encoding.GetEncoding(charset));
                // The body is read and discarded; only the cookies are returned.
                stReader.ReadToEnd();

            }
            catch (Exception)
            {
                // Any caught failure returns this marker, not only a timeout, so callers compare
                // against it before using the result.
                return "err_TimeOut";
            }
            finally
            {
                if (HttpWResp != null)
                {
                    HttpWResp.Close();
                    HttpWResp = null;
                }
                if (stReader != null)
                {
                    stReader.Close();
                }
                if (HttpWReq != null)
                {
                    HttpWReq = null;
                }
            }
            return returnStr;
        }

        /// <summary>
        /// get请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="referer"></param>
        /// <param name="cookie"></param>
        /// <returns></returns>
        public string doHttpGet(string url, string referer, string cookie)
        {
            string returnStr = string.Empty;
            HttpWebRequest HttpWReq = null;
            HttpWebResponse HttpWResp = null;
            StreamReader stReader = null;
            try
            {
                HttpWReq = (HttpWebRequest)WebRequest.Create(url);
                HttpWReq.Proxy = null;
                HttpWReq.KeepAlive = true;
                HttpWReq.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                HttpWReq.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:13.0) Gecko/20100101 Firefox/13.0.1";
                HttpWReq.Method = "GET";
                HttpWReq.Timeout = 5000;
                HttpWReq.AllowAutoRedirect = true;
                if (!string.IsNullOrEmpty(cookie))
                {
                    // The cookie is written as a raw header, so it must already be in "name=value;
                    // name2=value2" form, as GetCookieHeader produces.
                    HttpWReq.Headers["Cookie"] = cookie;
                    // Accept-Language is only sent together with a cookie.
                    HttpWReq.Headers["Accept-Language"]="zh-cn,zh;q=0.8,en-us;q=0.5,en;q=0.3";
                }
                if (!string.IsNullOrEmpty(referer))
                {
                    HttpWReq.Referer = referer;
                }
                
                HttpWResp = (HttpWebResponse)HttpWReq.GetResponse();
                //读取网页内容

                string charset = "gbk";
                if (HttpWResp.CharacterSet != string.Empty)
                {
                    charset = HttpWResp.CharacterSet.ToLower();
                    if (charset.IndexOf("iso-8859") != -1)
                    {
                        charset = "gbk";
                    }
                }
                stReader = new StreamReader(HttpWResp.GetResponseStream(), Encoding.GetEncoding(charset));
                // Lowercasing applies to the whole body, including text and attribute values, and
                // matches what the case-sensitive //meta[@name="keywords"] lookup expects.
                returnStr = stReader.ReadToEnd().ToLower();

            }
            catch (Exception)
            {
                return "err_TimeOut";
            }
            finally
            {
                if (HttpWResp != null)
                {
                    HttpWResp.Close();
                    HttpWResp = null;
                }
                if (stReader != null)
                {
                    stReader.Close();
                }
                if (HttpWReq != null)
                {
                    HttpWReq = null;
                }
            }
            return returnStr;
        }

        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <param name="referer"></param>
        /// <param name="cookie"></param>
        /// <param name="times">递归次数标识,请传0</param>
        /// <returns></returns>
        public string doHttpPost(string url, string postData, string referer, string cookie,int times)
        {
            string returnStr =string.Empty;
            HttpWebRequest HttpWReq = null;
            HttpWebResponse HttpWResp = null;
            StreamReader stReader = null;
            try
            {
                HttpWReq = (HttpWebRequest)WebRequest.Create(url);
                HttpWReq.Proxy = null;
                // The body is sent form-encoded as UTF-8, so postData is expected to be
                // URL-encoded key=value pairs.
                HttpWReq.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                HttpWReq.KeepAlive = true;
                HttpWReq.Accept =  "*/*";
                HttpWReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; Maxthon)";
                HttpWReq.Method = "POST";
                // Twice the GET timeout, in milliseconds.
                HttpWReq.Timeout = 10000;
                HttpWReq.AllowAutoRedirect = true;

                byte[] bs = Encoding.UTF8.GetBytes(postData);//要发送的字符串转换为byte[]
                // ContentLength is the byte count after UTF-8 encoding, not the string length; a
                // Chinese character takes three bytes.
                HttpWReq.ContentLength = bs.Length;

                //对请求填充Post

                Stream reqStream = HttpWReq.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Flush();
                reqStream.Close();

                HttpWResp = (HttpWebResponse)HttpWReq.GetResponse();
                
                //读取网页内容
                string charset ="gbk";
                if (HttpWResp.CharacterSet != string.Empty)
                {
                    charset = HttpWResp.CharacterSet.ToLower();
                    if (charset.IndexOf("iso-8859") != -1)
                    {
                        charset = "gbk";
                    }
                }
                stReader = new StreamReader(HttpWResp.GetResponseStream(), Encoding.GetEncoding(charset));
                returnStr = stReader.ReadToEnd().ToLower();

            }
            catch (Exception)
            {
                // The retry count works as follows when called with 0: the first failure recurses
                // with 1, the second with 2, and the third reaches 3 and returns err_TimeOut, so
                // at most three attempts are made. A nested call's result, including its
                // err_TimeOut, becomes this call's result.
                times++;
                if (times < 3)
                {
                    returnStr = doHttpPost(url, postData, referer, cookie,times);
                }
                else
                {
                    return "err_TimeOut";
                }
            }
            finally
            {
                // Runs after any nested retry has returned, releasing only this attempt's response
                // and reader.
                if (HttpWResp != null)
                {
                    HttpWResp.Close();
                    HttpWResp = null;
                }
                if (stReader != null)
                {
                    stReader.Close();
                }
                if (HttpWReq != null)
                {
                    HttpWReq = null;
                }
            }
            return returnStr;
        }

        /// <summary>
        /// Waits about times × 10 ms (e.g. 100 gives roughly one second) while DoEvents keeps the
        /// form repainting and handling input between sleeps. Zero or a negative count returns at
        /// once.
        /// </summary>
        public void sleepT(int times)
        {
            try
            {
                for (int i = 0; i < times; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            catch
            {
            }
        }
    }
}
