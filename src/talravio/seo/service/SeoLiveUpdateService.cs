using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using renronix.talravio.seo.utils;

namespace renronix.talravio.seo.service
{
    /// <summary>
    /// Reads the server update manifest, applies its tuning values and, when type is 1, its config
    /// URLs, then offers or forces a download of the updater.
    /// </summary>
    class SeoLiveUpdateService
    {

        /// <summary>
        /// Returns the server URL of the new version's files only after the updater has been
        /// downloaded, and null in every other case, including a failed fetch or parse. With
        /// checkType 1 a message is shown even when nothing is newer.
        /// </summary>
        public string checkLiveUpdate(string currentVersion, string localXml, int type, int checkType)
        {
            string newvlfilepath = null;

            string updateXmlPath = SeoParUtils.fserverLiveUrl + "dormetorSeoLiveUpdate.xml";

            SeoPostGetService hpg = new SeoPostGetService();
            string softupdatehtml = hpg.doHttpGet(updateXmlPath, null, null);
            // A timeout comes back as the "err_TimeOut" string rather than an exception, so it and
            // an empty body both end the check with null.
            if (!"err_TimeOut".Equals(softupdatehtml) && !string.IsNullOrEmpty(softupdatehtml))
            {
                SeoHtmlXmlService shx = new SeoHtmlXmlService();
                XmlDocument xmlDoc =
                shx.analXmlStr(softupdatehtml);

                XmlNodeList xnl = xmlDoc.SelectNodes("/update/soft");
                if (xnl != null)
                {
                    // Only the first soft node is used, because both the normal path and the catch
                    // break out of the loop.
                    foreach (XmlNode xnf in xnl)
                    {
                        // A missing child element throws on InnerText, and so does a version
                        // string that System.Version cannot parse. Both land in the catch, and the
                        // method returns null.
                        try
                        {
                            XmlNode version = xnf.SelectSingleNode("version");
                            XmlNode description = xnf.SelectSingleNode("description");
                            XmlNode patch = xnf.SelectSingleNode("filedir");
                            XmlNode forceupdate = xnf.SelectSingleNode("forceupdate");

                            XmlNode weburl = xnf.SelectSingleNode("weburl");
                            XmlNode serverurl = xnf.SelectSingleNode("serverurl");
                            XmlNode regurl = xnf.SelectSingleNode("regurl");
                            XmlNode payurl = xnf.SelectSingleNode("payurl");
                            XmlNode adurl = xnf.SelectSingleNode("adurl");
                            XmlNode guideurl = xnf.SelectSingleNode("guideurl");
                            XmlNode questionurl = xnf.SelectSingleNode("questionurl");
                            XmlNode rankcount = xnf.SelectSingleNode("rankcount");
                            XmlNode sugcount = xnf.SelectSingleNode("sugcount");
                            XmlNode rankstart = xnf.SelectSingleNode("rankstart");
                            XmlNode rankend = xnf.SelectSingleNode("rankend");
                            XmlNode pertask = xnf.SelectSingleNode("pertask");
                            XmlNode pertasks = xnf.SelectSingleNode("pertasks");
                            XmlNode persearch = xnf.SelectSingleNode("persearch");

                            // These limits are set whatever the type and before any version check.
                            // The second strToInt argument is the fallback, e.g. 100 for
                            // rankcount.
                            SeoParUtils.rankcount = SeoCommonUtils.strToInt(rankcount.InnerText, 100);
                            SeoParUtils.sugcount = SeoCommonUtils.strToInt(sugcount.InnerText, 150);
                            SeoParUtils.rankstart = rankstart.InnerText;
                            SeoParUtils.rankend = rankend.InnerText;
                            SeoParUtils.pertask = SeoCommonUtils.strToInt(pertask.InnerText, 20);
                            SeoParUtils.pertasks = SeoCommonUtils.strToInt(pertasks.InnerText, 4800);
                            SeoParUtils.persearch = SeoCommonUtils.strToInt(persearch.InnerText, 50);
                            
                            if (type == 1)
                            {
                                SeoInitUtils.updateAllConfig(localXml, weburl.InnerText, serverurl.InnerText, regurl.InnerText, payurl.InnerText, adurl.InnerText, guideurl.InnerText, questionurl.InnerText);
                                // The local config is rewritten with the server URLs first and
                                // then reloaded, so the reloaded values include them.
                                SeoInitUtils.initConfig(localXml);
                                // Versions are compared as System.Version, so "1.2.10" is newer
                                // than "1.2.9" even though a string comparison says otherwise. A
                                // server version below the local one counts as up to date.
                                if (!currentVersion.Equals(version.InnerText))
                                {
                                    System.Version newVersion = new System.Version(version.InnerText);
                                    System.Version localVersion = new System.Version(currentVersion);
                                    if (localVersion < newVersion)
                                    {
                                        string vlString = null;
                                        if (!string.IsNullOrEmpty(description.InnerText))
                                        {
                                            // Each semicolon-separated item becomes its own
                                            // paragraph: "a;b" gives "a\n\nb\n\n" before the
                                            // question line.
                                            string[] option = description.InnerText.Split(';');
                                            vlString = "发现新版本客户端：\n\n";
                                            foreach (string s in option)
                                            {
                                                vlString += s + "\n\n";

                                            }
                                            vlString += "\n";
                                            vlString += "是否立即升级？";
                                        }
                                        else
                                        {
                                            vlString = "【发现新版本客户端。】\n\n";
                                            vlString += "点击确定开始升级。";
                                        }
                                        string liveUpdateFileUrl = SeoParUtils.fserverLiveUrl + "liveupdate/renronixliveupdate.exe";
                                        // Without a manual check, forceupdate "0" asks before
                                        // downloading, "1" downloads without asking, and any other
                                        // value downloads nothing.
                                        if ("0".Equals(forceupdate.InnerText) || checkType == 1)
                                        {
                                            DialogResult confres = MessageBox.Show(vlString, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                                            if (DialogResult.OK == confres)
                                            {
                                                bool dlresult = this.doDownLoadLiveUpdate(liveUpdateFileUrl);
                                                if (dlresult)
                                                {
                                                    // This is a server URL built from filedir, not a
                                                    // local path.
                                                    newvlfilepath = SeoParUtils.fserverLiveUrl + patch.InnerText;
                                                }
                                                else
                                                {
                                                    MessageBox.Show("程序升级失败,请重试或到官网下载最新版进行安装", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                    System.Diagnostics.Process.Start("IEXPLORE.EXE", SeoParUtils.fweburl + "?soft_err1");
                                                }
                                            }
                                        }
                                        else if ("1".Equals(forceupdate.InnerText) || checkType == 1)
                                        {
                                            //强制更新
                                            bool dlresult = this.doDownLoadLiveUpdate(liveUpdateFileUrl);
                                            if (dlresult)
                                            {
                                                newvlfilepath = SeoParUtils.fserverLiveUrl + patch.InnerText;
                                            }
                                            else
                                            {
                                                MessageBox.Show("程序升级失败,请重试或到官网下载最新版进行安装", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                System.Diagnostics.Process.Start("IEXPLORE.EXE", SeoParUtils.fweburl + "?soft_err2");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (checkType == 1)
                                        {
                                            MessageBox.Show("当前程序已经是最新版本。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        }
                                    }
                                }
                                else
                                {
                                    if (checkType == 1)
                                    {
                                        MessageBox.Show("当前程序已经是最新版本。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    }
                                }
                            }
                            break;
                        }
                        catch (System.Exception)
                        {
                            break;
                        }
                    }
                }
            }
            return newvlfilepath;
        }


        /// <summary>
        /// 下载在线升级程序
        /// </summary>
        /// <param name="liveUpdateFileUrl">
        /// 升级程序URL
        /// </param>
        public bool doDownLoadLiveUpdate(string  liveUpdateFileUrl )
        {
            // Stays false on any exception, such as a malformed URL, an HTTP error status or a
            // failed file write.
            bool downloadResult = false;
            try
            {
                System.Uri uri = new System.Uri( liveUpdateFileUrl);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                httpWebRequest.MaximumAutomaticRedirections = 4; //加入访问次数 
                // The updater is saved next to the running program under the URL's last segment,
                // here renronixliveupdate.exe. FileMode.Create replaces an earlier copy.
                string localPath = System.AppDomain.CurrentDomain.BaseDirectory;
                string ufpName = Path.GetFileName(liveUpdateFileUrl);

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    Stream readStream = httpWebResponse.GetResponseStream();
                    string fileToSave = System.IO.Path.Combine(localPath, ufpName);
                    using (FileStream fileStream = new FileStream(fileToSave, FileMode.Create))
                    {

                        byte[] buffer = new byte[4096];
                        // Read returns 0 only at the end of the stream, so the loop copies the
                        // whole body in chunks of up to 4096 bytes and writes only the bytes
                        // actually read.
                        int bytesRead = readStream.Read(buffer, 0, buffer.Length);
                        while (bytesRead > 0)
                        {
                            fileStream.Write(buffer, 0, bytesRead);
                            bytesRead = readStream.Read(buffer, 0, buffer.Length);
                        }

                    }

                    readStream.Close();
                }

                downloadResult = true;
            }
            catch
            {

            }
            return downloadResult;

        }
    }
}
