using System;
using System.Collections.Generic;
using System.Data;
using renronix.talravio.seo.bean;
using renronix.talravio.seo.service;
using renronix.talravio.seo.utils;
using Xunit;

namespace renronix.Tests
{
    /// <summary>
    /// 排名任务、下拉框任务、日志和汇总,由 stubs/ 的替身任务服务器回答;每个测试用自己的用户名
    /// </summary>
    public class TaskTests
    {
        private SeoRankTaskService rankService = new SeoRankTaskService();
        private SeoSuggestTaskService suggestService = new SeoSuggestTaskService();
        private SeoHtmlXmlService htmlXmlService = new SeoHtmlXmlService();

        public TaskTests()
        {
            SeoParUtils.fusername = "test" + Guid.NewGuid().ToString("N");
        }

        private SeoTaskBean newTask(string keyword, string keyword2)
        {
            SeoTaskBean stb = new SeoTaskBean();
            stb.Furl = "http://www.demo-site.example";
            stb.Fkeyword = keyword;
            stb.Fkeyword2 = keyword2;
            stb.Fsearch = "baidu";
            stb.Fmaxclick = 100;
            stb.Fstarttime = "6:00:00";
            stb.Fendtime = "22:49:59";
            stb.Frank = 12;
            stb.Fstate = "1";
            return stb;
        }

        [Fact]
        public void rankTaskPublishedListedAndRefused()
        {
            using (MessageBoxCloser closer = new MessageBoxCloser())
            {
                Assert.True(rankService.addRankTask(new List<SeoTaskBean> { newTask("网站优化", null) }));
                Assert.False(rankService.addRankTask(new List<SeoTaskBean> { newTask("网站优化", null) }));
                Assert.False(rankService.addRankTask(new List<SeoTaskBean> { newTask("", null) }));
                Assert.Equal(new[] { "此任务已经存在", "操作失败" }, closer.Messages.GetRange(1, 2));
            }
            string xml = rankService.searchRankTask("网站", "baidu", 0, 20);
            Assert.Equal(1, rankService.analXmlRankDataCount(xml));
            DataRow row = htmlXmlService.xmlToDataTable(rankService.analXmlRankData(xml)).Rows[0];
            Assert.Equal(new object[] { "网站优化", "百度", "开启", "12", "2", "100", "6:00:00" },
                new[] { row["关键字"], row["搜索引擎"], row["状态"], row["当前排名"], row["当前优化数"], row["日最大优化数"], row["开始时间"] });
            Assert.Equal(0, rankService.analXmlRankDataCount(rankService.searchRankTask("网站", "bing", 0, 20)));
        }

        [Fact]
        public void taskTextWithFormAndMarkupCharactersKept()
        {
            SeoTaskBean stb = newTask("c++ & <seo>", null);
            stb.Furl = "http://www.demo-site.example/?a=1&b=2";
            using (MessageBoxCloser closer = new MessageBoxCloser())
            {
                Assert.True(rankService.addRankTask(new List<SeoTaskBean> { stb }));
            }
            string xml = rankService.searchRankTask("c++ &", "baidu", 0, 20);
            DataRow row = htmlXmlService.xmlToDataTable(rankService.analXmlRankData(xml)).Rows[0];
            Assert.Equal(new object[] { stb.Fkeyword, stb.Furl }, new[] { row["关键字"], row["网址"] });
            SeoSummaryTaskService service = new SeoSummaryTaskService();
            row = htmlXmlService.xmlToDataTable(service.analXmlSummaryData(service.searchSummaryTask("c++ &", "", 0, 20))).Rows[0];
            Assert.Equal(new object[] { stb.Fkeyword, stb.Furl }, new[] { row["关键字"], row["网址"] });
        }

        [Fact]
        public void rankLogInDateRange()
        {
            string xml = rankService.searchRankTaskLogs("网站优化", "", 0, 20, "2026-12-01", "2026-12-02");
            Assert.Equal(2, rankService.analXmlRankDataCount(xml));
            DataTable table = htmlXmlService.xmlToDataTable(rankService.analXmlRankLogsData(xml));
            Assert.Equal("2026-12-02 15:02:11", table.Rows[1]["优化时间"]);
            Assert.Equal("12", table.Rows[1]["优化时排名"]);
        }

        [Fact]
        public void suggestTaskPublishedAndListed()
        {
            using (MessageBoxCloser closer = new MessageBoxCloser())
            {
                Assert.True(suggestService.addSuggestTask(new List<SeoTaskBean> { newTask("seo", "seo优化") }));
            }
            string xml = suggestService.searchSuggestTask("seo", "", 0, 20);
            Assert.Equal(1, suggestService.analXmlSuggestDataCount(xml));
            DataRow row = htmlXmlService.xmlToDataTable(suggestService.analXmlSuggestData(xml)).Rows[0];
            Assert.Equal(new object[] { "seo", "seo优化", "百度", "2" }, new[] { row["关键字"], row["引导词"], row["搜索引擎"], row["当前优化数"] });
        }

        [Fact]
        public void suggestLog()
        {
            string xml = suggestService.searchSuggestTaskLogs("seo", "baidu", 1, 20, "2026-12-01", "2026-12-31");
            Assert.Equal(2, suggestService.analXmlSuggestDataCount(xml));
            DataRow row = htmlXmlService.xmlToDataTable(suggestService.analXmlSuggestLogsData(xml)).Rows[0];
            Assert.Equal(new object[] { "2", "seo优化", "198.51.100.8" }, new[] { row["行号"], row["引导词"], row["IP"] });
        }

        [Fact]
        public void summaryFillsMyRankList()
        {
            using (MessageBoxCloser closer = new MessageBoxCloser())
            {
                rankService.addRankTask(new List<SeoTaskBean> { newTask("网站优化", null) });
                suggestService.addSuggestTask(new List<SeoTaskBean> { newTask("seo", "seo优化") });
            }
            SeoSummaryTaskService service = new SeoSummaryTaskService();
            string xml = service.searchSummaryTask("", "", 0, 20);
            Assert.Equal(2, service.analXmlDataCount(xml, "c"));
            DataTable table = htmlXmlService.xmlToDataTable(service.analXmlSummaryData(xml));
            Assert.Equal(new object[] { "排名任务", "下拉框任务", "seo优化", "全天" }, new[] { table.Rows[0]["类型"], table.Rows[1]["类型"], table.Rows[1]["引导词"], table.Rows[1]["开始时间"] });
            SeoTaskBean stb = Assert.Single(SeoParUtils.MyRankList);
            Assert.Equal(new object[] { "网站优化", "baidu", -1, 12 }, new object[] { stb.Fkeyword, stb.Fsearch, stb.Frank, stb.Fprank });
        }
    }
}
