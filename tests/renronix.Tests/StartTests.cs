using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using renronix.talravio.seo.biz;
using renronix.talravio.seo.utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace renronix.Tests
{
    /// <summary>
    /// 程序启动和本地配置文件
    /// </summary>
    public class StartTests
    {
        private string localXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seoconfig.xml");

        [Fact]
        public void mainWindowReadsConfigOnStart()
        {
            SeoParUtils.fquestionurl = "";
            using (MessageBoxCloser closer = new MessageBoxCloser())
            using (FormSeoMain form = new FormSeoMain())
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.Empty(closer.Messages);
            }
            XmlDocument config = new XmlDocument();
            config.Load(localXml);
            Assert.Equal(config.SelectSingleNode("/config/questionurl").InnerText, SeoParUtils.fquestionurl);
            Assert.Equal("http://seo.talravio.cn/zcseows/", SeoParUtils.fserverUrl);
        }

        [Fact]
        public void configRoundTripAndMissingFile()
        {
            string tempXml = Path.GetTempFileName();
            try
            {
                SeoInitUtils.updateAllConfig(tempXml, "w/", "s/", "r/", "p/", "a/", "g/", "q/");
                SeoInitUtils.initConfig(tempXml);
                SeoInitUtils.initConfig(tempXml + ".missing");
                Assert.Equal(new[] { "w/", "s/", "r/", "p/", "a/", "g/", "q/" }, new[] { SeoParUtils.fweburl, SeoParUtils.fserverUrl,
                    SeoParUtils.fregurl, SeoParUtils.fpayurl, SeoParUtils.fadurl, SeoParUtils.fguideurl, SeoParUtils.fquestionurl });
            }
            finally
            {
                File.Delete(tempXml);
                SeoInitUtils.initConfig(localXml);
            }
        }
    }
}
