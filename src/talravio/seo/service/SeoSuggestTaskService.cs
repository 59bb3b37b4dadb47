/*
 * Sends dropdown-suggestion task data to the server and turns the server's XML replies into
 * display XML. Each request method builds a small XML document by string concatenation, with a
 * user node carrying the stored credentials and a numeric ut code. It then URL-encodes the
 * document as the form field data and posts it to SeoParUtils.fserverUrl through
 * SeoPostGetService. The search methods return the raw reply unchanged. The anal* methods are then
 * given that reply: one reads the total row count, and the others rebuild each row under Chinese
 * element names for display.
 */
using System;
using System.Collections.Generic;
using renronix.talravio.seo.bean;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Security;
using renronix.talravio.seo.utils;

namespace renronix.talravio.seo.service
{
    /// <summary>
    /// 下拉框任务服务
    /// </summary>
    class SeoSuggestTaskService
    {
        /// <summary>
        /// 新增下拉框任务
        /// </summary>
        /// <param name="suglist"></param>
        /// <returns></returns>
        public bool addSuggestTask(List<SeoTaskBean> suglist)
        {

            // The result starts as false and becomes true only when the server answers exactly
            // "ok".
            bool retVal = false;
            String xmlPar = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";

            //构建用户节点
            xmlPar += ("<user>");
            // The credentials come from static SeoParUtils fields, so a login must have filled
            // them before any method here is called.
            xmlPar += ("<un>" + SeoParUtils.fusername + "</un>");
            xmlPar += ("<up>" + SeoParUtils.fuserPass + "</up>");
            // The ut value is the only part of the user node that differs between this call (3),
            // searchSuggestTask (24) and searchSuggestTaskLogs (28).
            xmlPar += ("<ut>3</ut>");
            xmlPar += ("</user>");
            foreach (SeoTaskBean bean in suglist)
            {
                xmlPar += ("<t>");
                // Free-text fields are passed through SecurityElement.Escape, so characters like &
                // and < become entities; the search, click and state values are inserted as they
                // are.
                xmlPar += ("<furl>" + SecurityElement.Escape(bean.Furl) + "</furl>");
                xmlPar += ("<fkeyword>" + SecurityElement.Escape(bean.Fkeyword) + "</fkeyword>");
                xmlPar += ("<fkeyword2>" + SecurityElement.Escape(bean.Fkeyword2) + "</fkeyword2>");
                xmlPar += ("<fsearch>" + bean.Fsearch + "</fsearch>");
                xmlPar += ("<fmaxclick>" + bean.Fmaxclick + "</fmaxclick>");
                xmlPar += ("<fstate>" + bean.Fstate + "</fstate>");
                xmlPar += ("</t>");
            }

            // The finished document is URL-encoded into the data form field; the extra t field is
            // only the millisecond part of the current time (0 to 999).
            xmlPar += ("</ts>");

            //post上传数据
            xmlPar = "data=" + WebUtility.UrlEncode(xmlPar) + "&t=" + DateTime.Now.Millisecond;
            SeoPostGetService pgService = new SeoPostGetService();
            string strUrl = SeoParUtils.fserverUrl;

            // The progress dialog runs on its own thread, so the post below still runs on the
            // caller's thread and blocks it until it returns.
            SeoCommonUtils.showProcessBar("数据处理中", "数据处理中,请稍候...");
            string result = pgService.doHttpPost(strUrl, xmlPar, null, null, 0);
            SeoCommonUtils.closeProcessBar();
            // An empty reply and the literal "err_TimeOut" both count as a timeout; any reply
            // other than exactly "ok" counts as a failure; every branch shows a message box before
            // returning.
            if ("err_TimeOut".Equals(result)
                || string.IsNullOrEmpty(result))
            {
                MessageBox.Show("网络异常,连接服务器超时.", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                retVal = false;
            }
            else if ("ok".Equals(result))
            {
                MessageBox.Show("操作成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                retVal = true;
            }
            else
            {
                MessageBox.Show("操作失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// 获取下拉框任务
        /// </summary>
        /// <param name="start"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public string searchSuggestTask(string keyword, string search,int start, int limit)
        {
            // The keyword, engine and paging values go inside the user node, next to the
            // credentials, and no task rows are sent.
            string xmlPar = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            //构建用户节点
            xmlPar += ("<user>");
            xmlPar += ("<un>" + SeoParUtils.fusername + "</un>");
            xmlPar += ("<up>" + SeoParUtils.fuserPass + "</up>");
            xmlPar += ("<ut>24</ut>");
            xmlPar += ("<kd>" + SecurityElement.Escape(keyword) + "</kd>");
            // Only the keyword is escaped; search and the two integers are written in as they are.
            xmlPar += ("<search>" + search + "</search>");
            xmlPar += ("<start>" + start + "</start>");
            xmlPar += ("<limit>" + limit + "</limit>");
            xmlPar += ("</user>");
            xmlPar += ("</ts>");

            //post上传数据
            xmlPar = "data=" + WebUtility.UrlEncode(xmlPar) + "&t=" + DateTime.Now.Millisecond;
            SeoPostGetService pgService = new SeoPostGetService();
            string strUrl = SeoParUtils.fserverUrl;

            // Unlike addSuggestTask, no progress bar or message box is shown, and timeout or error
            // strings go back to the caller as the result.
            string result = pgService.doHttpPost(strUrl, xmlPar, null, null, 0);

            return result;
        }
        /// <summary>
        /// 分析返回的下拉框任务总数
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public int analXmlSuggestDataCount(string xml)
        {
            // The count stays 0 if the reply has no /ts/count node or its c text does not parse;
            // if several count nodes exist, the last one that parses wins.
            int count = 0;
            SeoHtmlXmlService hxs = new SeoHtmlXmlService();
            XmlDocument xmlObj = hxs.analXmlStr(xml);
            XmlNodeList nodeList = xmlObj.SelectNodes("/ts/count");
            if (null != nodeList)
            {
                foreach (XmlNode node in nodeList)
                {
                    try
                    {
                        // A count node without a c child makes InnerText throw; the catch below
                        // swallows it and keeps the previous count.
                        XmlNode subNode1 = node.SelectSingleNode("c");
                        count = SeoCommonUtils.strToInt(subNode1.InnerText, 0);
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// 分析返回的预览内容
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string analXmlSuggestData(string xml)
        {
            // The output is a new document whose rows use Chinese tag names, one t element per
            // /ts/data/t in the reply, in reply order.
            string xmlPar = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            SeoHtmlXmlService hxs = new SeoHtmlXmlService();
            XmlDocument xmlObj = hxs.analXmlStr(xml);
            XmlNodeList nodeList = xmlObj.SelectNodes("/ts/data/t");
            if (null != nodeList)
            {
                foreach (XmlNode node in nodeList)
                {
                    try
                    {
                        // Fields are read by position: t1 row number, t2 guide word, t3 keyword,
                        // t4 engine code, t5 URL, t6 state, t7 set time, t8 current count, t9
                        // daily maximum, t10 ID.
                        XmlNode subNode1 = node.SelectSingleNode("t1");
                        XmlNode subNode2 = node.SelectSingleNode("t2");
                        XmlNode subNode3 = node.SelectSingleNode("t3");
                        XmlNode subNode4 = node.SelectSingleNode("t4");
                        XmlNode subNode5 = node.SelectSingleNode("t5");
                        XmlNode subNode6 = node.SelectSingleNode("t6");
                        XmlNode subNode7 = node.SelectSingleNode("t7");
                        XmlNode subNode8 = node.SelectSingleNode("t8");
                        XmlNode subNode9 = node.SelectSingleNode("t9");
                        XmlNode subNode10 = node.SelectSingleNode("t10");

                        xmlPar += ("<t>");
                        // Numeric fields are copied verbatim, while text fields are re-escaped
                        // because InnerText has already decoded their entities.
                        xmlPar += ("<行号>" + subNode1.InnerText + "</行号>");
                        // The state is written before the guide word even though it is field t6;
                        // stateStrToChinese maps only "1" to the running label and anything else
                        // to paused.
                        xmlPar += ("<状态>" + SeoCommonUtils.stateStrToChinese(subNode6.InnerText) + "</状态>");
                        xmlPar += ("<引导词>" + SecurityElement.Escape(subNode2.InnerText) + "</引导词>");
                        xmlPar += ("<关键字>" + SecurityElement.Escape(subNode3.InnerText) + "</关键字>");
                        xmlPar += ("<搜索引擎>" + SeoCommonUtils.searchStrToChinese(subNode4.InnerText) + "</搜索引擎>");
                        xmlPar += ("<网址>" + SecurityElement.Escape(subNode5.InnerText) + "</网址>");
                        // dateSubStr deletes every ".0" in the text, so a time such as 12:30:45.0
                        // becomes 12:30:45.
                        xmlPar += ("<设置时间>" + SeoCommonUtils.dateSubStr(subNode7.InnerText) + "</设置时间>");
                       
                        xmlPar += ("<当前优化数>" + subNode8.InnerText + "</当前优化数>");
                        xmlPar += ("<日最大优化数>" + subNode9.InnerText + "</日最大优化数>");
                        xmlPar += ("<ID>" + subNode10.InnerText + "</ID>");
                        xmlPar += ("</t>");
                    }
                    catch (Exception) {
                    }
                }
            }
            // The root is closed even when no rows were found, giving an empty ts element.
            xmlPar += ("</ts>");
            return xmlPar;
        }

       /// <summary>
        /// 查询日志
       /// </summary>
       /// <param name="keyword"></param>
       /// <param name="search"></param>
       /// <param name="start"></param>
       /// <param name="limit"></param>
       /// <returns></returns>
        public string searchSuggestTaskLogs(string keyword, string search, int start, int limit,string sdate,string edate)
        {
            // Same request as searchSuggestTask with ut 28 and an added date range; sdate and
            // edate are inserted unescaped and in whatever format the caller passes.
            string xmlPar = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            //构建用户节点
            xmlPar += ("<user>");
            xmlPar += ("<un>" + SeoParUtils.fusername + "</un>");
            xmlPar += ("<up>" + SeoParUtils.fuserPass + "</up>");
            xmlPar += ("<ut>28</ut>");
            xmlPar += ("<kd>" + SecurityElement.Escape(keyword) + "</kd>");
            xmlPar += ("<search>" + search + "</search>");
            xmlPar += ("<start>" + start + "</start>");
            xmlPar += ("<limit>" + limit + "</limit>");
            xmlPar+=("<sdate>"+sdate+"</sdate>");
            xmlPar+=("<edate>"+edate+"</edate>");
            xmlPar += ("</user>");
            xmlPar += ("</ts>");

            //post上传数据
            xmlPar = "data=" + WebUtility.UrlEncode(xmlPar) + "&t=" + DateTime.Now.Millisecond;
            SeoPostGetService pgService = new SeoPostGetService();
            string strUrl = SeoParUtils.fserverUrl;

            string result = pgService.doHttpPost(strUrl, xmlPar, null, null, 0);

            return result;
        }
        /// <summary>
        /// 分析日志返回的xml数据,返回重新拼装好的xml
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string analXmlSuggestLogsData(string xml)
        {
            // Log replies use a different field order than task replies, so this mapping cannot
            // share code with analXmlSuggestData.
            string xmlPar = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            SeoHtmlXmlService hxs = new SeoHtmlXmlService();
            XmlDocument xmlObj = hxs.analXmlStr(xml);
            XmlNodeList nodeList = xmlObj.SelectNodes("/ts/data/t");
            if (null != nodeList)
            {
                foreach (XmlNode node in nodeList)
                {
                    try
                    {
                        // Here t2 is the keyword and t3 the guide word (the reverse of the task
                        // listing), t4 is the URL, t5 the IP, t6 the optimisation time and t7 the
                        // engine code.
                        XmlNode subNode1 = node.SelectSingleNode("t1");
                        XmlNode subNode2 = node.SelectSingleNode("t2");
                        XmlNode subNode3 = node.SelectSingleNode("t3");
                        XmlNode subNode4 = node.SelectSingleNode("t4");
                        XmlNode subNode5 = node.SelectSingleNode("t5");
                        XmlNode subNode6 = node.SelectSingleNode("t6");
                        XmlNode subNode7 = node.SelectSingleNode("t7");
                        xmlPar += ("<t>");
                        xmlPar += ("<行号>" + subNode1.InnerText + "</行号>");
                        xmlPar += ("<引导词>" + SecurityElement.Escape(subNode3.InnerText) + "</引导词>");
                        xmlPar += ("<关键字>" + SecurityElement.Escape(subNode2.InnerText) + "</关键字>");
                        // The engine code is translated to a Chinese name; an unrecognised code
                        // becomes the unknown label.
                        xmlPar += ("<搜索引擎>" + SeoCommonUtils.searchStrToChinese(subNode7.InnerText) + "</搜索引擎>");
                        xmlPar += ("<网址>" + SecurityElement.Escape(subNode4.InnerText) + "</网址>");
                        xmlPar += ("<IP>" + subNode5.InnerText + "</IP>");
                        xmlPar += ("<优化时间>" + SeoCommonUtils.dateSubStr(subNode6.InnerText) + "</优化时间>");
                        xmlPar += ("</t>");
                    }
                    catch (Exception ) { }
                }
            }
            xmlPar += ("</ts>");
            return xmlPar;
        }

    }
}
