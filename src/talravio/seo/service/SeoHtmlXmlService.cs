/*
 * Turns raw HTML into well-formed XML text with SgmlReader, then reads that text back in one of
 * three ways: as an XPath document to pull meta keywords, as an XmlDocument, or as a DataSet whose
 * tables the two xmlToDataTable overloads pick from. htmlToXml is meant to run first, because it
 * removes the XHTML default namespace that the unprefixed keywords XPath would otherwise fail to
 * match. Most methods turn failures into an empty or null result. analXmlToDataSet instead
 * rethrows parse errors, and the table helpers catch them and return null.
 */
using System;
using System.IO;
using System.Xml;
using Sgml;
using System.Data;
using System.Xml.XPath;

namespace renronix.talravio.seo.service
{
    /// <summary>
    /// Html树的解析类
    /// </summary>
    class SeoHtmlXmlService
    {
        /// <summary>
        /// 将HTML文档转换为可分析的XML
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public string htmlToXml(string html)
        {
            // Stays empty if anything below fails, so callers get an empty string rather than an
            // exception.
            string returnStr = string.Empty;
            //如果是标准的HTML文档，那么清除</html>外的所有内容(防止解析为XMl时由于换行符多出很多空行)
            if (!string.IsNullOrEmpty(html))
            {
                try
                {
                    // Substring(0, index) drops the closing tag as well as everything after it,
                    // e.g. "<html><body/></html>\r\n\r\n" becomes "<html><body/>". The match is
                    // case-sensitive, so an uppercase </HTML> leaves the text untouched.
                    int i_htmlEndIndex = html.IndexOf("</html>");
                    if (i_htmlEndIndex != -1)
                    {
                        html = html.Substring(0, i_htmlEndIndex);
                    }
                }
                catch
                {

                }
            }
            try
            {
                SgmlReader sgmlReader = new SgmlReader();//生成SgmlReader对象
                sgmlReader.DocType = "HTML";
                // A null html skips the trim above and makes StringReader throw here, which the
                // catch turns into an empty result.
                sgmlReader.InputStream = new StringReader(html);
                StringWriter stringWriter = new StringWriter();//生成StringWriter对象
                XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);//生成XMLTextWriter对象

                // WriteNode with true writes the current node with its whole subtree and moves the
                // reader past it, so each pass emits one top-level node until the input is used
                // up.
                while (!sgmlReader.EOF)
                {
                    xmlTextWriter.WriteNode(sgmlReader, true);
                }

                // An unprefixed XPath such as //meta only matches elements with no namespace, so
                // removing the XHTML default namespace keeps getKeywordsByXml working on this
                // output.
                returnStr = stringWriter.ToString().Replace("xmlns=\"http://www.w3.org/1999/xhtml\"", "");//去除命名空间
                
            }
            catch (Exception)
            {
            }
            return returnStr;//结束HTML到XML的转换
        }

        /// <summary>
        /// 从XML树中获取keywords的值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string[] getKeywordsByXml(string xml)
        {
            string[] returnArr = null;
            try
            {
                string keywordsXPath = "//meta[@name=\"keywords\"]";

                XmlTextReader xmlReader = new XmlTextReader(new StringReader(xml));
                // A null resolver stops the reader from fetching external DTDs or entities
                // referenced in the text.
                xmlReader.XmlResolver = null;
                XPathDocument document = new XPathDocument(xmlReader);
                XPathNavigator navigator = document.CreateNavigator();
                XPathNodeIterator nodeIterator = navigator.Select(keywordsXPath);

                string keywordsStr="";
                while (nodeIterator.MoveNext())
                {
                    // The content values of every matching tag are joined with no separator, so
                    // tags holding "a,b" and "c" give "a,bc".
                    keywordsStr += nodeIterator.Current.GetAttribute("content", "");
                }

                char[] charArr = { ',', '，', ';', '；', '.', '。', ' ','|' };
                if (!string.IsNullOrEmpty(keywordsStr) && !string.IsNullOrWhiteSpace(keywordsStr))
                {
                    // Adjacent delimiters yield empty entries: "seo, tool" splits into "seo", ""
                    // and "tool".
                    returnArr = keywordsStr.Split(charArr);
                }
            }
            catch (Exception)
            {
            }
            // Null when there is no keywords meta, its content is blank, or the XML fails to
            // parse.
            return returnArr;
        }

        /// <summary>
        /// 解析XML文档
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <returns></returns>
        public XmlDocument analXmlStr(string xmlStr)
        {
            XmlDocument xmlDoc=new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                
                if (!string.IsNullOrEmpty(xmlStr))
                {
                    // Null or empty input leaves the document without a root, and parse errors are
                    // swallowed, so callers should test DocumentElement rather than null.
                    xmlDoc.LoadXml(xmlStr);
                }
            }
            catch
            {

            }
            return xmlDoc;
        }

        /// <summary>
        /// 解析XMl成DataSet
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <returns></returns>
        public DataSet analXmlToDataSet(string xmlStr)
        {
            if (!string.IsNullOrEmpty(xmlStr))
            {
                StringReader xmlStrReader = null;
                XmlTextReader xmlReader = null;
                try
                {
                    //DataSet返回的DataSet
                    DataSet ds = new DataSet();
                    //读取XML
                    xmlStrReader = new StringReader(xmlStr);
                    xmlReader = new XmlTextReader(xmlStrReader);
                    xmlReader.XmlResolver = null;
                    //转换XML
                    ds.ReadXml(xmlReader);
                    return ds;
                }
                catch (Exception ex)
                {
                    // Unlike the other methods, this one passes errors to the caller; the
                    // xmlToDataTable overloads catch them.
                    throw ex;
                }
                finally
                {
                    //回收被使用的资源
                    if (xmlReader!=null)
	                {
                        xmlReader.Close();
                        xmlStrReader.Close();
                        xmlStrReader.Dispose();
	                }
                }
            }
            // Reached only for null or empty input.
            return null;
        }

        /// <summary>
        /// 将XML转换成DataTable
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <param name="tableIndex"></param>
        /// <returns></returns>
        public DataTable xmlToDataTable(string xmlStr, int tableIndex)
        {
            try
            {
                // A null DataSet, a parse error or an index outside Tables all end in the catch
                // and return null.
                return analXmlToDataSet(xmlStr).Tables[tableIndex];
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 将XML转为DataTable
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <returns></returns>
        public DataTable xmlToDataTable(string xmlStr)
        {
            try
            {
                // Same as the overload above, fixed to the first table.
                return analXmlToDataSet(xmlStr).Tables[0];
            }
            catch
            {
                return null;
            }
        }
    }
}
