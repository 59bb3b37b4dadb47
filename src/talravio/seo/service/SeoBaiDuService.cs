/*
 * Finds where a site ranks in Baidu's results for a keyword, and fetches Baidu's keyword
 * suggestions. getBaiDuRank downloads a result page through SeoPostGetService, pauses, and
 * converts the HTML to XML with SeoHtmlXmlService. It then asks isExist for the 1-based position
 * of a matching result and, if there is none, asks getNextPage for the URL of the following page.
 * A found position is offset by ten for each page already read. Two sentinels mean no rank:
 * 1000000 for an empty page and -1 for not found or unparseable. doBaiDuSuggestURL is independent:
 * one HTTP request whose lower-cased body is returned.
 */
using System.Linq;
using System.Text;
using System.Net;
using System.Xml.XPath;
using System.IO;
using renronix.talravio.seo.utils;
using renronix.talravio.seo.bean;

namespace renronix.talravio.seo.service
{
    class SeoBaiDuService
    {
        /// <summary>
        /// 获取百度排名
        /// </summary>
        /// <param name="userUrlHost"></param>
        /// <param name="keyword"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public int getBaiDuRank(string userUrlHost, string keyword, int page)
        {

            // A value starting with "http" (https included) is reduced to its host, because
            // isExist matches by substring against the result text; anything else is used
            // unchanged.
            if (userUrlHost.StartsWith("http"))
            {
                userUrlHost = SeoCommonUtils.getUrlHost(userUrlHost);
            }

            //最大的组数
            int rankCount = 1000000;

            SeoPostGetService seoPostGetService = new SeoPostGetService();

            SeoHtmlXmlService seoHtmlXmlService = new SeoHtmlXmlService();


            //第一页
            string searchUrl = null;


                    // Reads at most 100 pages. The first pass builds the URL from the keyword;
                    // every later pass uses the link that getNextPage found on the previous page.
                    for (int i = 0; i < 100; i++)
                    {

                        if (searchUrl == null)
                         {
                        searchUrl = "http://www.baidu.com/s?wd=" + SeoCommonUtils.getUtf8Str(keyword) + "&pn=0&ie=utf-8";

                         }


                        string html = seoPostGetService.doHttpGet(searchUrl, null, null);
                        seoPostGetService.sleepT(SeoParUtils.persearch);

                        string xml = seoHtmlXmlService.htmlToXml(html);
                        rankCount = isExist(xml, userUrlHost);

                        // A positive count is a real position. For example, the third match on the
                        // second page (i = 1) returns 3 + 1 * 10 = 13, which assumes ten results
                        // per page.
                        if (rankCount != 1000000 && rankCount != -1)
                        {
                            return rankCount + i * 10;
                        }
                        searchUrl = getNextPage(xml);
                    }
            
            
            
            // Reached after 100 pages with no match. It returns the last page's sentinel: -1, or
            // 1000000 if that page came back empty.
            return rankCount;
        }


        public string getNextPage(string xml)
        {

            string nextPageUrl = string.Empty;
            try
            {
                // Selects the "n" class links inside the pager paragraph. The loop keeps only the
                // last match in document order.
                string xPath = "//body//p[@id=\"page\"]//a[@class=\"n\"]";
                XPathDocument xdoc = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = xdoc.CreateNavigator();
                XPathNodeIterator nodeIterator = navigator.Select(xPath);



                while (nodeIterator.MoveNext())
                {
                    nextPageUrl = nodeIterator.Current.GetAttribute("href", "");

                    if (!nextPageUrl.StartsWith("http://"))
                    {

                        if (nextPageUrl.StartsWith("/"))
                        {
                            nextPageUrl = "http://www.baidu.com" + nextPageUrl;
                        }
                        else
                        {
                            nextPageUrl = "http://www.baidu.com/" + nextPageUrl;
                        }

                    }

                }



            }
            catch (System.Exception)
            {
            }
            return nextPageUrl;
        }



        /// <summary>
        /// 从xml中判断URL是否存在
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="userUrl"></param>
        /// <returns></returns>
        public int isExist(string xml, string userUrl)
        {

            // An empty page returns 1000000 rather than -1, so the caller can tell "nothing
            // downloaded" apart from "not listed".
            if (xml == null || xml == string.Empty)
            {
                return 1000000;
            }

            try
            {
                //寻找百度自然优化内容
                string xPath = "//body//table[@class=\"result\"]//span[@class=\"g\"]";
                XPathDocument xdoc = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = xdoc.CreateNavigator();
                XPathNodeIterator nodeIterator = navigator.Select(xPath);

                string url = "";
                int rankCount = 0;
                bool isExists = false;
                while (nodeIterator.MoveNext())
                {
                    rankCount++;
                    url = nodeIterator.Current.Value;

                    if (url.IndexOf(userUrl) != -1)
                    {

                        isExists = true;
                        break;

                    }
                }

                if (isExists)
                {
                    return rankCount;
                }
            }
            catch (System.Exception)
            {
               
            }
            return -1;
        }


        /// <summary>
        /// 关键词提示(百度)
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="referer"></param>
        /// <param name="cookie"></param>
        /// <returns></returns>
        public string doBaiDuSuggestURL(string keyword, string referer, string cookie)
        {
            string strResult = string.Empty;
            HttpWebRequest myHttpWebRequest = null;
            HttpWebResponse myHttpWebResponse = null;
            StreamReader responseStream = null;
            try
            {

                // The URL asks for a callback named window.bdsug.sug. It appends the current
                // milliseconds so that each request URL differs.
                string url = "http://suggestion.baidu.com/su?wd=" + SeoCommonUtils.getUtf8Str(keyword) + "&p=3&cb=window.bdsug.sug&t=" + SeoCommonUtils.getMilliseconds();

                myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                myHttpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; SV1; Maxthon)";
                // Gives up after 2000 ms; a timeout raises an exception and lands in the catch
                // below.
                myHttpWebRequest.Timeout = 2000;
                myHttpWebRequest.Accept = "*/*";
                myHttpWebRequest.AllowAutoRedirect = true;
                myHttpWebRequest.Referer = referer;
                myHttpWebRequest.Headers["Cookie"] = cookie;


                myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();

                // Decodes as GBK when the server names no charset or names an ISO-8859 one.
                // Otherwise the declared charset is used.
                string coding = "gbk";
                if (myHttpWebResponse.CharacterSet != string.Empty)
                {
                    coding = myHttpWebResponse.CharacterSet.ToLower();
                    if (coding.IndexOf("iso-8859") != -1)
                    {
                        coding = "gbk";
                    }
                }

                responseStream = new StreamReader(myHttpWebResponse.GetResponseStream(), Encoding.GetEncoding(coding));

                strResult = responseStream.ReadToEnd().ToLower();


            }
            catch (System.Exception)
            {
                // Every failure returns this same marker, whatever its cause (timeout, network
                // error, unknown encoding). Callers must compare against it before using the
                // result.
                return "err_TimeOut";

            }
            finally
            {
                // Closes the response and the reader on every path, including the early return
                // from the catch.
                if (myHttpWebResponse != null)
                {
                    myHttpWebResponse.Close();
                    myHttpWebResponse = null;
                }

                if (responseStream != null)
                {
                    responseStream.Close();
                }

                if (myHttpWebRequest != null)
                {
                    myHttpWebRequest = null;
                }
            }

            return strResult;
        }
    }
}
