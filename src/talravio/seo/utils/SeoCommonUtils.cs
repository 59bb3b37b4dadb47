/*
 * Static helpers that the service classes call for UI feedback, parsing and formatting. The
 * progress dialog opens on a new thread. It is closed only through the shared
 * SeoParUtils.stopProBar flag, which show* clears and closeProcessBar sets, because no reference
 * to the dialog or its thread is kept. The other methods convert strings to numbers, times, dates,
 * hashes and percent-encoded bytes, and map server codes to Chinese labels. Most of them swallow
 * exceptions and return a default value or their input.
 */
using System;
using System.Text;
using renronix.talravio.seo.window;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace renronix.talravio.seo.utils
{
    class SeoCommonUtils
    {

        /// <summary>
        /// 显示测试窗口
        /// </summary>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        public static void showTestWindow(String text1, String text2)
        {
            // ShowDialog blocks the caller until the test window is closed.
            SeoTestWindow tWin = new SeoTestWindow(text1, text2);
            tWin.ShowDialog();
        }
        /// <summary>
        /// 显示进度条
        /// </summary>
        public static void showProcessBar()
        {
            // The flag must be cleared before the thread starts, because a true value left from an
            // earlier closeProcessBar would still be set when the new dialog appears.
            SeoParUtils.stopProBar = false;
            ThreadStart threadStart = new ThreadStart(SeoCommonUtils.initProcessBar);
            // The thread object is not stored, so callers cannot join or abort it; closeProcessBar
            // is the only way to end it.
            Thread myThread = new Thread(threadStart);
            myThread.Start();
        }
        /// <summary>
        /// 显示进度条,加入标题和文本信息
        /// </summary>
        /// <param name="procBarTitle"></param>
        /// <param name="procBarText"></param>
        public static void showProcessBar(string procBarTitle, string procBarText)
        {
            // Empty arguments leave the previous title or text in SeoParUtils, so the last
            // non-empty values carry over to later dialogs.
            if (!(string.IsNullOrEmpty(procBarTitle)))
            {
                SeoParUtils.procBarTitle = procBarTitle;
            }

            if (!(string.IsNullOrEmpty(procBarText)))
            {
                SeoParUtils.procBarText = procBarText;
            }

            SeoParUtils.stopProBar = false;
            ThreadStart threadStart = new ThreadStart(SeoCommonUtils.initProcessBar);
            Thread myThread = new Thread(threadStart);
            myThread.Start();
        }
        /// <summary>
        /// 关闭等待进度条
        /// </summary>
        public static void closeProcessBar()
        {
            // Only the shared flag is set here; the 120 ms pause then holds the caller before it
            // goes on.
            SeoParUtils.stopProBar = true;
            try
            {
                Thread.Sleep(120);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 初始化进度显示
        /// </summary>
        public static void initProcessBar()
        {
            SeoProcessWindow spw = new SeoProcessWindow();
            // ShowDialog runs a message loop on the new thread and keeps that thread alive until
            // the window closes.
            spw.ShowDialog();
        }
        /// <summary>
        /// 格式化时间,只能对格式化为135959时间进行格式化
        /// </summary>
        /// <param name="timeStr"></param>
        /// <returns></returns>
        public static string formatTimeStr(string timeStr, string defStr)
        {
            try
            {
                if (!(string.IsNullOrEmpty(timeStr)))
                {
                    // Short inputs are left-padded with zeros to six digits, so 93005 becomes
                    // 093005 and then 09:30:05; longer inputs use only their first six characters,
                    // for example 1234567 gives 12:34:56.
                    int count = timeStr.Length;
                    int subLen = 6 - count;
                    for (int j = 0; j < subLen; j++)
                    {
                        timeStr = "0" + timeStr;
                    }
                    return timeStr.Substring(0, 2) + ":" + timeStr.Substring(2, 2) + ":" + timeStr.Substring(4, 2);
                }
            }
            catch
            {
            }
            // Null or empty input returns defStr.
            return defStr;
        }
        /// <summary>
        /// One Random instance is shared by every caller, so rapid calls do not repeat seeds.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// 获取随机数
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int getRandom(int min, int max)
        {
            // The bounds are reordered so the smaller one is the inclusive lower bound and the
            // larger the exclusive upper bound: getRandom(10, 3) calls Next(3, 10) and yields 3 to
            // 9, and equal bounds return that value.
            if (max > min)
            {
                return random.Next(min, max);
            }
            return random.Next(max, min);
        }
        /// <summary>
        /// 获取当前时间的毫秒数
        /// </summary>
        /// <returns></returns>
        public static long getMilliseconds()
        {
            DateTime dt = new DateTime(1970, 1, 1);

            // The difference is taken from local DateTime.Now, so the count is offset from a
            // UTC-based epoch count by the local UTC offset.
            return (long)(DateTime.Now - dt).TotalMilliseconds;
        }
        /// <summary>
        /// 格式化时间字符串
        /// </summary>
        /// <param name="time"></param>
        /// <param name="defint"></param>
        /// <returns></returns>
        public static int timeToInt(string time, int defint)
        {
            try
            {
                if (null != time)
                {
                    // Colons are removed before parsing, so 13:59:59 becomes 135959; null or
                    // non-numeric text returns defint.
                    time = time.Replace(":", "");
                    return int.Parse(time);
                }
            }
            catch
            {
            }
            return defint;
        }
        /// <summary>
        /// 将字符串转换成数字
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defint"></param>
        /// <returns></returns>
        public static int strToInt(string str, int defint)
        {
            try
            {
                // int.Parse throws on null, non-digits or overflow, and each of those cases falls
                // back to defint.
                return int.Parse(str);
            }
            catch (Exception)
            {
            }
            return defint;
        }
        /// <summary>
        /// 返回字符串加密后的值
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string getMD5(string str)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = Encoding.UTF8.GetBytes(str);
            t = md5.ComputeHash(t);
            md5.Clear();
            string ret = "";
            for (int i = 0; i < t.Length; i++)
            {
                // Each byte gives lowercase hex, padded to two digits, so the 16-byte hash is
                // always 32 characters and the final PadLeft never changes it.
                ret += Convert.ToString(t[i], 16).PadLeft(2, '0');
            }
            return ret.PadLeft(32, '0');
        }
        /// <summary>
        /// 将字符串utf-8编码
        /// </summary>
        public static string getUtf8Str(string str)
        {
            try
            {
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(str);
                string str2 = "";
                foreach (byte b in temp)
                {
                    // Every byte is percent-encoded in uppercase hex, ASCII included, so "a"
                    // becomes %61; a null input throws and is returned unchanged.
                    str2 += string.Format("%{0:X2}", b);
                }
                str = str2;
            }
            catch
            {
            }
            return str;
        }
        /// <summary>
        /// 将字符串编码
        /// </summary>
        public static string getGBKStr(string str)
        {
            try
            {
                // The same encoding over GBK bytes; if the gbk encoding cannot be loaded, or str
                // is null, the input comes back unchanged.
                byte[] temp = System.Text.Encoding.GetEncoding("gbk").GetBytes(str);
                string str2 = "";
                foreach (byte b in temp)
                {
                    str2 += string.Format("%{0:X2}", b);
                }
                str = str2;
            }
            catch
            {
            }
            return str;
        }

        /// <summary>
        /// 获取几天之前的时间
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static string getDate(int n)
        {
            // Today's date is the fallback; n is added to the current time, so getDate(-7) gives
            // the date a week ago as yyyy-MM-dd.
            string edate = DateTime.Today.ToString("yyyy-MM-dd");
            try
            {
                DateTime aDateTime = DateTime.Now;

                edate = aDateTime.AddDays(n).ToString("yyyy-MM-dd");
            }
            catch
            {
            }
            return edate;
        }
        /// <summary>
        /// 将search字符串解释成中文
        /// </summary>
        /// <param name="fsearch"></param>
        /// <returns></returns>
        public static string searchStrToChinese(string fsearch)
        {
            // Matching is exact and case-sensitive; five engine codes are recognised and any other
            // value, including null, gives the unknown label.
            string ret = "未知";

            if ("baidu".Equals(fsearch))
            {
                ret = "百度";
            }
            else if ("bing".Equals(fsearch))
            {
                ret = "必应";
            }
            else if ("sogou".Equals(fsearch))
            {
                ret = "搜狗";
            }
            else if ("soso".Equals(fsearch))
            {
                ret = "搜搜";
            }
            else if ("360so".Equals(fsearch))
            {
                ret = "360搜索";
            }

            return ret;
        }
        /// <summary>
        /// 将状态字符串转成中文
        /// </summary>
        /// <param name="fstate"></param>
        /// <returns></returns>
        public static string stateStrToChinese(string fstate)
        {
            // Only the exact string "1" counts as on; null, "0" or any other text is shown as
            // paused.
            if ("1".Equals(fstate))
            {
                return "开启";
            }
            return "暂停";
        }
        /// <summary>
        /// 处理日期字符串
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string dateSubStr(string date)
        {
            if (!(string.IsNullOrEmpty(date)))
            {
                try
                {
                    // Every occurrence of ".0" is removed, not only a trailing fraction.
                    date = date.Replace(".0", "");
                }
                catch
                {
                }
            }
            return date;
        }
        /// <summary>
        /// 获取url主机地址
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string getUrlHost(String url)
        {
            try
            {
                if (!(url.ToLower().StartsWith("http://")) && !(url.ToLower().StartsWith("https://")))
                {
                    url = "http://" + url;
                }
                Uri turl = new Uri(url);
                return turl.Host;
            }
            catch { }

            return string.Empty;
        }

    }
}
