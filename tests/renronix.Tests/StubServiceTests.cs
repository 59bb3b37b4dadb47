using System.IO;
using renronix.talravio.seo.service;
using renronix.talravio.seo.utils;
using Xunit;

namespace renronix.Tests
{
    /// <summary>
    /// 搜索引擎、网站和升级文件的服务,由 stubs/ 的替身服务器回答
    /// </summary>
    public class StubServiceTests
    {
        private string siteUrl = "http://www.demo-site.example";

        [Fact]
        public void baiduRankOnSecondPage()
        {
            Assert.Equal(12, new SeoBaiDuService().getBaiDuRank(siteUrl, "网站优化", 0));
            Assert.Equal(12, new SeoBaiDuService().getBaiDuRank("https://www.demo-site.example", "网站优化", 0));
        }

        [Fact]
        public void bingRankOnSecondPage()
        {
            Assert.Equal(12, new SeoBingService().getBingRank(siteUrl, "网站优化", 0));
        }

        [Fact]
        public void sosoRankOnSecondPage()
        {
            Assert.Equal(12, new SeoSoSoService().getSoSoRank(siteUrl, "网站优化", 0));
        }

        [Fact]
        public void emptyPageAndMissingSiteAreToldApart()
        {
            SeoBaiDuService service = new SeoBaiDuService();
            string page = new SeoHtmlXmlService().htmlToXml(new SeoPostGetService().doHttpGet("http://www.baidu.com/s?wd=seo", null, null));
            Assert.Equal(1000000, service.isExist("", "www.demo-site.example"));
            Assert.Equal(-1, service.isExist(page, "www.missing.example"));
            Assert.Equal(1, service.isExist(page, "www.seo-tools.example"));
        }

        [Fact]
        public void baiduSuggestionsWithCookie()
        {
            string cookie = new SeoPostGetService().doHttpGetCookie("http://www.baidu.com/");
            Assert.Matches("^BAIDUID=[0-9A-F]{32}:FG=1$", cookie);
            string result = new SeoBaiDuService().doBaiDuSuggestURL("seo", "http://www.baidu.com/", cookie);
            Assert.Contains("s:[\"seo\",\"seo工具\",\"seo教程\",\"seo优化\"]", result);
        }

        [Fact]
        public void siteKeywordsFromItsPage()
        {
            SeoHtmlXmlService service = new SeoHtmlXmlService();
            string html = new SeoPostGetService().doHttpGet(siteUrl, null, null);
            Assert.Equal(new[] { "网站优化", "", "seo优化", "关键词排名", "百度下拉框" }, service.getKeywordsByXml(service.htmlToXml(html)));
        }

        [Fact]
        public void liveUpdateAppliesServedSettings()
        {
            string tempXml = Path.GetTempFileName();
            SeoParUtils.persearch = 50;
            SeoParUtils.rankstart = "6:00:00";
            using (MessageBoxCloser closer = new MessageBoxCloser())
            {
                Assert.Null(new SeoLiveUpdateService().checkLiveUpdate("1.0.0", tempXml, 1, 0));
                Assert.Empty(closer.Messages);
            }
            Assert.Equal(10, SeoParUtils.persearch);
            Assert.Equal("7:00:00", SeoParUtils.rankstart);
            Assert.Contains("<serverurl>http://seo.talravio.cn/zcseows/</serverurl>", File.ReadAllText(tempXml));
            File.Delete(tempXml);
        }
    }
}
