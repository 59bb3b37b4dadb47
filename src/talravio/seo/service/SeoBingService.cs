/*
 * Finds where a URL ranks in Bing results for a keyword. getBingRank fetches result pages ten at a
 * time through SeoPostGetService and pauses between requests. It converts each page's HTML to XML
 * with SeoHtmlXmlService and asks isExist for the link's position on that page. getNextPage
 * separately reads a pager link from a page's XML.
 */
using System;
using System.IO;
using renronix.talravio.seo.utils;
using System.Xml.XPath;

namespace renronix.talravio.seo.service
{
    class SeoBingService
    {
        public int getBingRank(String userUrl, String keyword, int page)
        {
            //默认排名为未找到
            int ret = 1000000;
            SeoPostGetService service = new SeoPostGetService();
            SeoHtmlXmlService xmlService = new SeoHtmlXmlService();
            String httpGetUrl = null;
            // Up to 250 pages are checked, and first=c*10+1 starts them at results 1, 11, 21 and
            // so on.
            for (int c = 0; c < 250; c++)
            {
                httpGetUrl = "http://cn.bing.com/search?q=" + SeoCommonUtils.getUtf8Str(keyword) + "&go=&qs=bs&first=" + (c * 10 + 1) + "&FORM=PERE";
                String htmlstr = service.doHttpGet(httpGetUrl, null, null);
                //延时
                service.sleepT(SeoParUtils.persearch);
                string htmlXML = xmlService.htmlToXml(htmlstr);
                ret = isExist(htmlXML, userUrl);
                // Both 1000000 (empty XML) and -1 (no match or parse failure) mean try the next
                // page; a hit at position 3 with c=2 returns 3+20=23.
                if (ret != 1000000 && ret != -1)
                {
                    return ret + c * 10;
                }
            }
            // Reached only without a hit, so this is the last page's -1 or 1000000.
            return ret;
        }

        //获得下一页链接
        public string getNextPage(String xml)
        {
            string url = string.Empty;
            try
            {
                string xpath = "//body//p[@id=\"page\"]//a[@class=\"n\"]";
                XPathDocument reader = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = reader.CreateNavigator();
                XPathNodeIterator iterator = navigator.Select(xpath);
                while (iterator.MoveNext())
                {
                    // Each match overwrites url, so the last pager anchor wins.
                    url = iterator.Current.GetAttribute("href", "");
                    if (!url.StartsWith("http://"))
                    {
                        url = "http://cn.bing.com/" + url;
                    }
                }
            }
            catch (Exception)
            {
            }
            return url;
        }

        /**
      * 判断xml文件中是否是网站链接，返回最高排名
      * @param xml
      * @param userUrl
      * @return
      */
        public int isExist(String xml, String userUrl)
        {
            if (xml == null || xml == string.Empty)
            {
                return 1000000;
            }
            try
            {
                string xpath = "//body//div[@id=\"results\"]//div[@class=\"sb_tlst\"]//h3//a";
                XPathDocument reader = new XPathDocument(new StringReader(xml));
                XPathNavigator navigator = reader.CreateNavigator();
                XPathNodeIterator iterator = navigator.Select(xpath);
                string itemUrl = "";
                int sum = 0;
                bool flag = false;
                while (iterator.MoveNext())
                {
                    sum++;
                    itemUrl = iterator.Current.GetAttribute("href", "");
                    // A substring test, so userUrl anywhere in the href counts; sum is the 1-based
                    // position among title links.
                    if (itemUrl.IndexOf(userUrl) != -1)
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    return sum;
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }
    }
}
