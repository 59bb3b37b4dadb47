using System;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Security;
using renronix.talravio.seo.utils;
using renronix.talravio.seo.bean;

namespace renronix.talravio.seo.service
{
    class SeoSummaryTaskService
    {
        /// <summary>
        /// /搜索排名任务
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="search">排名引擎</param>
        /// <param name="start">开始条数</param>
        /// <param name="limit">返回记录数</param>
        /// <returns>字符串</returns>
        public string searchSummaryTask(string keyword,string search,int start,int limit)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            xml += "<user>";
            xml += "<un>"+SeoParUtils.fusername+"</un>";
            xml += "<up>"+ SeoParUtils.fuserPass+"</up>";
            xml += "<ut>26</ut>";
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
        /// /发布任务数返回值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public int analXmlDataCount(String xml,String nodeStr)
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
                        XmlNode n = node.SelectSingleNode(nodeStr);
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
        /// /解析发布任务返回值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string analXmlSummaryData(String xml)
        {
            SeoParUtils.MyRankList.Clear();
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
                        XmlNode t13 = node.SelectSingleNode("t13");
                        XmlNode t14 = node.SelectSingleNode("t14");
                        XmlNode t15 = node.SelectSingleNode("t15");
                        //类型
                        int stype = SeoCommonUtils.strToInt(t14.InnerText, 0);

                        //存储到监控对象中
                        if (stype == 1)
                        {
                            try
                            {
                                int id = SeoCommonUtils.strToInt(t12.InnerText, -1);
                                int rank = SeoCommonUtils.strToInt(t15.InnerText, 0);
                                if (id > 0)
                                {
                                    SeoTaskBean stb = new SeoTaskBean();
                                    stb.Fid = id;
                                    stb.Fkeyword = t2.InnerText;
                                    stb.Fsearch = t3.InnerText;
                                    stb.Furl = t4.InnerText;
                                    stb.Frank = -1;
                                    stb.Fprank = rank;
                                    SeoParUtils.MyRankList.Add(stb);
                                }
                            }
                            catch
                            {
                            }
                        }
                        xmlstr += "<t>";
                        xmlstr += "<行号>" + t1.InnerText + "</行号>";
                        switch (stype)
                        {
                            case 1: xmlstr += "<类型>排名任务</类型>"; break;
                            case 2: xmlstr += "<类型>下拉框任务</类型>"; break;
                            case 3: xmlstr += "<类型>相关搜索</类型>"; break;
                            default: xmlstr += "<类型>未知</类型>"; break;
                        }
                        xmlstr += "<状态>" + SeoCommonUtils.stateStrToChinese(t6.InnerText) + "</状态>";
                        if (stype == 1)
                        {
                            xmlstr += "<引导词></引导词>";
                        }
                        else
                        {
                            xmlstr += "<引导词>" + SecurityElement.Escape(t13.InnerText) + "</引导词>";
                        }
                        xmlstr += "<关键字>" + SecurityElement.Escape(t2.InnerText) + "</关键字>";
                        xmlstr += "<搜索引擎>" + SeoCommonUtils.searchStrToChinese(t3.InnerText) + "</搜索引擎>";
                        xmlstr += "<网址>" + SecurityElement.Escape(t4.InnerText) + "</网址>";
                        xmlstr += "<设置时间>" + SeoCommonUtils.dateSubStr(t7.InnerText) + "</设置时间>";
                        xmlstr += "<当前优化数>" + t8.InnerText + "</当前优化数>";
                        xmlstr += "<日最大优化数>" + t9.InnerText + "</日最大优化数>";
                        if (stype == 1)
                        {
                            xmlstr += "<开始时间>" + SeoCommonUtils.dateSubStr(t10.InnerText) + "</开始时间>";
                            xmlstr += "<结束时间>" + SeoCommonUtils.dateSubStr(t11.InnerText) + "</结束时间>";    
                        }
                        else
                        {
                            xmlstr += "<开始时间>全天</开始时间>";
                            xmlstr += "<结束时间>全天</结束时间>"; 
                        }
                       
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


        public string getColNameXml()
        {
            string xmlstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ts>";
            xmlstr += "<t>";
            xmlstr += "<行号></行号>";
            xmlstr += "<类型></类型>";
            xmlstr += "<状态></状态>";
            xmlstr += "<引导词></引导词>";
            xmlstr += "<关键字></关键字>";
            xmlstr += "<搜索引擎></搜索引擎>";
            xmlstr += "<网址></网址>";
            xmlstr += "<设置时间></设置时间>";
            xmlstr += "<当前优化数></当前优化数>";
            xmlstr += "<日最大优化数></日最大优化数>";
            xmlstr += "<开始时间></开始时间>";
            xmlstr += "<结束时间></结束时间>";
            xmlstr += "<ID></ID>";
          
            xmlstr += "</t>";
            xmlstr += "</ts>";
            return xmlstr;
        }

    }
}
