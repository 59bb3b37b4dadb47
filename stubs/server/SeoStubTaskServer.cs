// 替身(stand-in):SEO 任务服务器。它本来把点击任务分给别的机器,这里只保存和回答发给它的任务
// (按用户名保存在内存中),点击日志来自 stubs/clicklogs.xml。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

class SeoStubTaskServer
{
    private Dictionary<string, List<XElement>> tasks = new Dictionary<string, List<XElement>>();
    private List<XElement> logs;
    private int nextId = 1;

    public SeoStubTaskServer(List<XElement> logs)
    {
        this.logs = logs;
    }

    /// <summary>
    /// 回答一个 POST 表单:data=按表单编码的 &lt;xml&gt;,&amp;t=…
    /// </summary>
    public string answer(string body)
    {
        string data = "";
        foreach (string field in body.Split('&'))
        {
            if (field.StartsWith("data="))
            {
                data = WebUtility.UrlDecode(field.Substring(5));
            }
        }
        XElement ts;
        try
        {
            ts = XElement.Parse(data);
        }
        catch (Exception)
        {
            return "error";
        }
        XElement user = ts.Element("user");
        string un = text(user, "un");
        if (!tasks.ContainsKey(un))
        {
            tasks[un] = new List<XElement>();
        }
        List<XElement> mine = tasks[un];
        switch (text(user, "ut"))
        {
            case "2": return add(mine, "1", ts.Elements("t").ToList());
            case "3": return add(mine, "2", ts.Elements("t").ToList());
            case "23": return list(user, mine.Where(task => text(task, "ftype") == "1"), rankRow);
            case "24": return list(user, mine.Where(task => text(task, "ftype") == "2"), suggestRow);
            case "26": return list(user, mine, summaryRow);
            case "27": return list(user, filterLogs(user, "1"), log => new[] { text(log, "keyword"), text(log, "url"), text(log, "ip"), text(log, "time"), text(log, "rank"), text(log, "search") });
            case "28": return list(user, filterLogs(user, "2"), log => new[] { text(log, "keyword"), text(log, "keyword2"), text(log, "url"), text(log, "ip"), text(log, "time"), text(log, "search") });
        }
        return "error";
    }

    /// <summary>
    /// 保存任务:没有网址或关键字为 error,同一网址、关键字(和引导词)与搜索引擎已有任务为 exist
    /// </summary>
    private string add(List<XElement> mine, string type, List<XElement> rows)
    {
        if (rows.Count == 0 || rows.Any(row => text(row, "furl") == "" || text(row, "fkeyword") == ""))
        {
            return "error";
        }
        if (rows.Any(row => mine.Any(task => text(task, "ftype") == type && text(task, "furl") == text(row, "furl")
            && text(task, "fkeyword") == text(row, "fkeyword") && text(task, "fkeyword2") == text(row, "fkeyword2") && text(task, "fsearch") == text(row, "fsearch"))))
        {
            return "exist";
        }
        foreach (XElement row in rows)
        {
            row.Add(new XElement("fid", nextId++), new XElement("ftype", type), new XElement("ftime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ".0"));
            mine.Add(row);
        }
        return "ok";
    }

    private string[] rankRow(XElement task)
    {
        return new[] { text(task, "fkeyword"), text(task, "fsearch"), text(task, "furl"), text(task, "frank"), text(task, "fstate"), text(task, "ftime"),
            clicks(task).ToString(), text(task, "fmaxclick"), text(task, "fstarttime"), text(task, "fendtime"), text(task, "fid") };
    }

    private string[] suggestRow(XElement task)
    {
        return new[] { text(task, "fkeyword2"), text(task, "fkeyword"), text(task, "fsearch"), text(task, "furl"), text(task, "fstate"), text(task, "ftime"),
            clicks(task).ToString(), text(task, "fmaxclick"), text(task, "fid") };
    }

    private string[] summaryRow(XElement task)
    {
        return new[] { text(task, "fkeyword"), text(task, "fsearch"), text(task, "furl"), text(task, "fmaxclick"), text(task, "fstate"), text(task, "ftime"),
            clicks(task).ToString(), text(task, "fmaxclick"), text(task, "fstarttime"), text(task, "fendtime"), text(task, "fid"),
            text(task, "fkeyword2"), text(task, "ftype"), text(task, "frank") };
    }

    /// <summary>
    /// 已完成的优化数:点击日志中属于这个任务的行数
    /// </summary>
    private int clicks(XElement task)
    {
        return logs.Count(log => text(log, "type") == text(task, "ftype") && text(log, "url") == text(task, "furl") && text(log, "keyword") == text(task, "fkeyword")
            && text(log, "keyword2") == text(task, "fkeyword2") && text(log, "search") == text(task, "fsearch"));
    }

    /// <summary>
    /// 日志按类型和 sdate..edate 过滤
    /// </summary>
    private IEnumerable<XElement> filterLogs(XElement user, string type)
    {
        string sdate = text(user, "sdate");
        string edate = text(user, "edate");
        return logs.Where(log => text(log, "type") == type
            && (sdate == "" || string.CompareOrdinal(text(log, "time").Substring(0, 10), sdate) >= 0)
            && (edate == "" || string.CompareOrdinal(text(log, "time").Substring(0, 10), edate) <= 0));
    }

    /// <summary>
    /// 按 kd(关键字包含)和 search(空为全部)过滤,按 start、limit 分页,字段依次为 t2、t3…,t1 为行号
    /// </summary>
    private string list(XElement user, IEnumerable<XElement> rows, Func<XElement, string[]> fields)
    {
        string kd = text(user, "kd");
        string search = text(user, "search");
        List<XElement> found = rows.Where(row => (text(row, "fkeyword") + text(row, "keyword")).Contains(kd)
            && (search == "" || text(row, "fsearch") + text(row, "search") == search)).ToList();
        int start = Math.Max(SeoStubServer.toInt(text(user, "start")), 0);
        XElement data = new XElement("data");
        int number = start;
        foreach (XElement row in found.Skip(start).Take(SeoStubServer.toInt(text(user, "limit"))))
        {
            number++;
            XElement t = new XElement("t", new XElement("t1", number));
            string[] values = fields(row);
            for (int i = 0; i < values.Length; i++)
            {
                t.Add(new XElement("t" + (i + 2), values[i]));
            }
            data.Add(t);
        }
        return new XElement("ts", new XElement("count", new XElement("c", found.Count)), data).ToString(SaveOptions.DisableFormatting);
    }

    private static string text(XElement element, string name)
    {
        return element == null ? "" : ((string)element.Element(name) ?? (string)element.Attribute(name) ?? "").Trim();
    }
}
