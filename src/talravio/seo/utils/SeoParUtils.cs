/*
 * Holds the application's global settings and session state as static fields, readable and
 * writable from anywhere. They cover the logged-in user's details, task counts, the daily rank
 * time window, throttle values, service and web page URLs, the shared task lists, and progress-bar
 * captions and stop flag. Nothing here is persisted or synchronised; values last only for the
 * process and whoever writes last wins.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using renronix.talravio.seo.bean;

namespace renronix.talravio.seo.utils
{
    class SeoParUtils
    {
        public static int leaveday = 0;
        /// <summary>
        /// -1 marks that no user id has been assigned yet.
        /// </summary>
        public static int fuserid = -1;
        public static string fusername = "";
        public static string fuserPass = "";
        public static string fusertype = "1";
        public static string fuserurl = "http://www.demo-site.example";
        public static int fuserclickgold = 0;
        public static int fuserintegral = 0;
        public static int fuserRankTaskCount = 0;
        public static int fuserSugTaskCount = 0;
        public static bool fsavePass = false;
        public static int rankcount = 100;
        /// <summary>
        /// Start and end of the daily window, kept as "H:mm:ss" text that callers must parse
        /// themselves.
        /// </summary>
        public static string rankstart = "6:00:00";
        public static string rankend = "22:49:59";
        public static int sugcount = 150;

        public static int pertask = 20;
        public static int pertasks = 4800;
        /// <summary>
        /// Passed by both rank services to sleepT after every result-page fetch, so a full 100-page
        /// Baidu scan pauses 100 times.
        /// </summary>
        public static int persearch = 50;

        public static string fweburl = "http://www.seo-portal.example/seo/";
        /// <summary>
        /// Both server fields start with the same value and are held separately so each can be
        /// reassigned on its own.
        /// </summary>
        public static string fserverUrl = "http://seo.talravio.cn/zcseows/";
        public static string fserverLiveUrl = "http://seo.talravio.cn/zcseows/";

        public static string fregurl = "http://www.seo-portal.example/seo/zhuce.html";
        public static string fadurl = "http://www.seo-portal.example/seo/soft/softad.html";

        public static string fguideurl = "http://www.seo-portal.example/seo/userbook.html";
        public static string fquestionurl = "http://www.seo-portal.example/seo/question.html";
        public static string fpayurl = "http://seo.talravio.cn/renronix/";


        public static int ftid = 0;

        //任务列表
        public static List<SeoTaskBean> SeoTaskList = new List<SeoTaskBean>();
        //成功的优化关键词
        public static List<SeoTaskBean> MyRankList = new List<SeoTaskBean>();


        /// <summary>
        /// Default caption and text for the progress display; the stop flag below starts true,
        /// meaning no progress thread is running.
        /// </summary>
        public static String procBarTitle = "数据处理中";
        public static String procBarText = "数据处理中...";

        //进度条处理线程
        public static bool stopProBar = true;

    }
}
