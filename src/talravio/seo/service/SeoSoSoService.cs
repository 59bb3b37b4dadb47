/*
 * Finds a site's position in SoSo web results for a keyword. getSoSoRank builds each result-page
 * URL directly from a page number and the GBK-encoded keyword. It fetches and pauses through
 * SeoPostGetService, converts the HTML to XML with SeoHtmlXmlService, and scores each page with
 * isExist. It uses the same sentinels as the Baidu service: 1000000 for an empty page and -1 for
 * not found. getNextPage pulls a pager link out of a page but takes no part in that loop.
 */
using System.Linq;
using System.Xml.XPath;
using System.IO;
using renronix.talravio.seo.utils;
using renronix.talravio.seo.bean;

namespace renronix.talravio.seo.service
{
    class SeoSoSoService
    {
    

        public int getSoSoRank(string userUrl, string keyword, int page)
        {
            //最大的组数
            int rankCount = 1000000;

            SeoPostGetService seoPostGetService = new SeoPostGetService();

            SeoHtmlXmlService seoHtmlXmlService = new SeoHtmlXmlService();


            //第一页
            string searchUrl = null;

            // Pages are numbered from 1 in the pg parameter, so up to 249 pages are tried, each
            // asking for num=10 results.
            for (int i = 1; i < 250; i++)
            {

                searchUrl = "http://www.soso.com/q?w=" + SeoCommonUtils.getGBKStr(keyword) + "&lr=&sc=web&ch=w.p.b&num=10&gid=&cin=&site=&sf=0&sd=0&nf=0&pg=" + i;

                string html = seoPostGetService.doHttpGet(searchUrl, null,null);

                seoPostGetService.sleepT(SeoParUtils.persearch);


                string xml = seoHtmlXmlService.htmlToXml(html);
                rankCount = isExist(xml, userUrl);

                // Converts the position within the page to an overall rank. For example, the
                // fourth match on pg=3 gives 4 + (3 - 1) * 10 = 24.
                if (rankCount != 1000000 && rankCount != -1)
                {
                    return rankCount + (i - 1) * 10;
                }

            }

            // After the last page without a match, it returns that page's sentinel.
            return rankCount;
        }


        /// <summary>
        /// 从xml中判断URL是否存在
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="userUrl"></param>
        /// <returns></returns>
        public int isExist(string xml, string userUrl)
        {

            if (xml == null || xml == string.Empty)
            {
                return 1000000;
            }

            try
            {
                // Every link under an h3 in the result div counts as one result. The site is
                // searched for in the link's href, not in its text.
                string xPath = "//body//div[@id=\"result\"]//h3//a";
                XPathDocument xdoc = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = xdoc.CreateNavigator();

                XPathNodeIterator nodeIterator = navigator.Select(xPath);

                string url = "";
                int rankCount = 0;
                bool isExists = false;
                while (nodeIterator.MoveNext())
                {
                    rankCount++;
                    url = nodeIterator.Current.GetAttribute("href", "");
                    // Substring match on the href, so any URL containing userUrl anywhere counts.
                    // The first hit's counter is the 1-based rank.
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
            // Covers both "no match" and "XML failed to parse", which cannot be told apart here.
            return -1;
        }

        public string getNextPage(string xml)
        {

            string nextPageUrl = string.Empty;
            try
            {
                string xPath = "//body//p[@id=\"page\"]//a[@class=\"n\"]";
                XPathDocument xdoc = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = xdoc.CreateNavigator();
                XPathNodeIterator nodeIterator = navigator.Select(xPath);



                while (nodeIterator.MoveNext())
                {
                    nextPageUrl = nodeIterator.Current.GetAttribute("href", "");

                    if (!nextPageUrl.StartsWith("http://"))
                    {
                        nextPageUrl = "http://www.soso.com/" + nextPageUrl;
                    }

                }



            }
            catch (System.Exception)
            {
            }
            return nextPageUrl;
        }
    }
}
