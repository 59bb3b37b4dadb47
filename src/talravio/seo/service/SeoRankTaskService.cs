using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.Net;
using System.Security;
using renronix.talravio.seo.utils;
using renronix.talravio.seo.bean;

namespace renronix.talravio.seo.service
{
    class SeoRankTaskService
    {
        /// <summary>
        /// 添加排名任务
        /// </summary>
        /// <param name="ranklist"></param>
        public bool addRankTask(List<SeoTaskBean> ranklist)
        {
            bool b = false;
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            xml += "<user>";
            xml += "<un>" + SeoParUtils.fusername + "</un>";
            xml += "<up>" + SeoParUtils.fuserPass + "</up>";
            xml += "<ut>2</ut>";
            xml += "</user>";
            foreach (SeoTaskBean stb in ranklist)
            {
                xml += "<t>";
                xml += "<furl>" + SecurityElement.Escape(stb.Furl) + "</furl>";
                xml += "<fkeyword>" + SecurityElement.Escape(stb.Fkeyword) + "</fkeyword>";
                xml += "<fsearch>" + stb.Fsearch + "</fsearch>";
                xml += "<fmaxclick>" + stb.Fmaxclick + "</fmaxclick>";
                xml += "<fstarttime>" + stb.Fstarttime + "</fstarttime>";
                xml += "<fendtime>" + stb.Fendtime + "</fendtime>";
                xml += "<frank>" + stb.Frank + "</frank>";
                xml += "<fstate>" + stb.Fstate + "</fstate>";
                xml += "</t>";
            }
            xml += "</ts>";
            xml = "data=" + WebUtility.UrlEncode(xml) + "&t=" + DateTime.Now.Millisecond;
            SeoPostGetService seoPostGet = new SeoPostGetService();
            String serverUrl = SeoParUtils.fserverUrl;
            SeoCommonUtils.showProcessBar("数据处理中", "数据处理中,请稍候...");
            string resultStr = seoPostGet.doHttpPost(serverUrl, xml, null, null, 0);
            SeoCommonUtils.closeProcessBar();
            if (("err_TimeOut").Equals(resultStr) || string.IsNullOrEmpty(resultStr))
            {
                MessageBox.Show("网络异常,连接服务器超时.", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                b = false;
            }
            else if (("ok").Equals(resultStr))
            {
                MessageBox.Show("操作成功,(提示：持续优化3-5天您的关键字排名将会有显著提升。)", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                b = true;
            } else if (("error").Equals(resultStr)) {
                MessageBox.Show("操作失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                b = false;
            }
            else if (("exist").Equals(resultStr))
            {
                MessageBox.Show("此任务已经存在", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                b = false;
            }
            else {
                MessageBox.Show("操作失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                b = false;
            }
            return b;
        }

        /// <summary>
        /// /搜索排名任务
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="search">排名引擎</param>
        /// <param name="start">开始条数</param>
        /// <param name="limit">返回记录数</param>
        /// <returns>字符串</returns>
        public string searchRankTask(string keyword, string search, int start, int limit)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            xml += "<user>";
            xml += "<un>" + SeoParUtils.fusername + "</un>";
            xml += "<up>" + SeoParUtils.fuserPass + "</up>";
            xml += "<ut>23</ut>";
            xml += "<kd>" + SecurityElement.Escape(keyword) + "</kd>";
            xml += "<search>" + search + "</search>";
            xml += "<start>" + start + "</start>";
            xml += "<limit>" + limit + "</limit>";
            xml += "</user>";
            xml += "</ts>";
            xml = "data=" + WebUtility.UrlEncode(xml) + "&t=" + DateTime.Now.Millisecond;
            SeoPostGetService seoPostGet = new SeoPostGetService();
            String serverUrl = SeoParUtils.fserverUrl;
            string resultStr = seoPostGet.doHttpPost(serverUrl, xml, null, null,0);
            return resultStr;
        }

        /// <summary>
        /// //解析查询排名任务返回背部，提取总条数
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public int analXmlRankDataCount(String xml)
        {
            int c = 0;
            SeoHtmlXmlService htmlXmlService = new SeoHtmlXmlService();
            XmlDocument xmldoc = htmlXmlService.analXmlStr(xml);
            XmlNodeList xmlNodeList = xmldoc.SelectNodes("/ts/count");
            if (xmlNodeList != null)
            {
                foreach (XmlNode node in xmlNodeList)
                {
                    try
                    {
                        XmlNode n = node.SelectSingleNode("c");
                        c = SeoCommonUtils.strToInt(n.InnerText, 0);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// /解析查询排名任务任务返回值,返回显示窗口指定格式值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string analXmlRankData(String xml)
        {
            string xmlstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            SeoHtmlXmlService htmlXmlService = new SeoHtmlXmlService();
            XmlDocument xmldoc = htmlXmlService.analXmlStr(xml);
            XmlNodeList xmlNodeList = xmldoc.SelectNodes("/ts/data/t");
            if (xmlNodeList != null)
            {
                foreach (XmlNode node in xmlNodeList)
                {
                    try
                    {
                        XmlNode t1 = node.SelectSingleNode("t1");
                        XmlNode t2 = node.SelectSingleNode("t2");
                        XmlNode t3 = node.SelectSingleNode("t3");
                        XmlNode t4 = node.SelectSingleNode("t4");
                        XmlNode t5 = node.SelectSingleNode("t5");
                        XmlNode t6 = node.SelectSingleNode("t6");
                        XmlNode t7 = node.SelectSingleNode("t7");
                        XmlNode t8 = node.SelectSingleNode("t8");
                        XmlNode t9 = node.SelectSingleNode("t9");
                        XmlNode t10 = node.SelectSingleNode("t10");
                        XmlNode t11 = node.SelectSingleNode("t11");

                        XmlNode t12 = node.SelectSingleNode("t12");
                        xmlstr += "<t>";
                        xmlstr += "<行号>" + t1.InnerText + "</行号>";
                        xmlstr += "<状态>" + SeoCommonUtils.stateStrToChinese(t6.InnerText) + "</状态>";
                        xmlstr += "<关键字>" + SecurityElement.Escape(t2.InnerText) + "</关键字>";
                        xmlstr += "<搜索引擎>" + SeoCommonUtils.searchStrToChinese(t3.InnerText) + "</搜索引擎>";
                        xmlstr += "<网址>" + SecurityElement.Escape(t4.InnerText) + "</网址>";
                        xmlstr += "<当前排名>" + t5.InnerText + "</当前排名>";
                        xmlstr += "<设置时间>" + SeoCommonUtils.dateSubStr(t7.InnerText) + "</设置时间>";
                        xmlstr += "<当前优化数>" + t8.InnerText + "</当前优化数>";
                        xmlstr += "<日最大优化数>" + t9.InnerText + "</日最大优化数>";
                        xmlstr += "<开始时间>" + SeoCommonUtils.dateSubStr(t10.InnerText) + "</开始时间>";
                        xmlstr += "<结束时间>" + SeoCommonUtils.dateSubStr(t11.InnerText) + "</结束时间>";
                        xmlstr += "<ID>" + t12.InnerText + "</ID>";
                        xmlstr += "</t>";
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            xmlstr += "</ts>";
            return xmlstr;
        }


        /// <summary>
        /// /搜索排名任务日志
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="search">排名引擎</param>
        /// <param name="start">开始条数</param>
        /// <param name="limit">返回记录数</param>
        /// <param name="sdate">开始日期</param>
        /// <param name="edate">结束日期</param>
        /// <returns></returns>
        public string searchRankTaskLogs(string keyword, string search, int start, int limit,string sdate,string edate)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            xml += "<user>";
            xml += "<un>" + SeoParUtils.fusername + "</un>";
            xml += "<up>" + SeoParUtils.fuserPass + "</up>";
            xml += "<ut>27</ut>";
            xml += "<kd>" + SecurityElement.Escape(keyword) + "</kd>";
            xml += "<search>" + search + "</search>";
            xml += "<start>" + start + "</start>";
            xml += "<limit>" + limit + "</limit>";
            xml += "<sdate>" + sdate + "</sdate>";
            xml += "<edate>" + edate + "</edate>";
            xml += "</user>";
            xml += "</ts>";
            xml = "data=" + WebUtility.UrlEncode(xml) + "&t=" + DateTime.Now.Millisecond;
            SeoPostGetService seoPostGet = new SeoPostGetService();
            String serverUrl = SeoParUtils.fserverUrl;
            string resultStr = seoPostGet.doHttpPost(serverUrl, xml, null, null,0);
            return resultStr;
        }
        /// <summary>
        /// /解析排名任务日志返回值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string analXmlRankLogsData(String xml)
        {
            string xmlstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            SeoHtmlXmlService htmlXmlService = new SeoHtmlXmlService();
            XmlDocument xmldoc = htmlXmlService.analXmlStr(xml);
            XmlNodeList xmlNodeList = xmldoc.SelectNodes("/ts/data/t");
            if (xmlNodeList != null)
            {
                foreach (XmlNode node in xmlNodeList)
                {
                    try
                    {
                        XmlNode t1 = node.SelectSingleNode("t1");
                        XmlNode t2 = node.SelectSingleNode("t2");
                        XmlNode t3 = node.SelectSingleNode("t3");
                        XmlNode t4 = node.SelectSingleNode("t4");
                        XmlNode t5 = node.SelectSingleNode("t5");
                        XmlNode t6 = node.SelectSingleNode("t6");
                        XmlNode t7 = node.SelectSingleNode("t7");
                        xmlstr += "<t>";
                        xmlstr += "<行号>" + t1.InnerText + "</行号>";
                        xmlstr += "<关键字>" + SecurityElement.Escape(t2.InnerText) + "</关键字>";
                        xmlstr += "<搜索引擎>" + SeoCommonUtils.searchStrToChinese(t7.InnerText) + "</搜索引擎>";
                        xmlstr += "<网址>" + SecurityElement.Escape(t3.InnerText) + "</网址>";
                        xmlstr += "<优化时排名>" + t6.InnerText + "</优化时排名>";
                        xmlstr += "<IP>" + t4.InnerText + "</IP>";
                        xmlstr += "<优化时间>" + SeoCommonUtils.dateSubStr(t5.InnerText) + "</优化时间>";
                        xmlstr += "</t>";
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            xmlstr += "</ts>";
            return xmlstr;
        }

    }
}
