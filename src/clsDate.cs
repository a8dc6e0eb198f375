/*
 * Holds one calendar event, with dates as yyyyMMdd and times as HHmm strings, a status code and
 * three parallel reminder lists. getStrs and setStrs turn the event into an 18-entry string array
 * and back, while getStr and the second argument of setStrs carry the reminders as one string.
 * getDate parses the start or end into a DateTime, and isAdd decides whether the event overlaps a
 * date range and matches a text filter.
 */
using System;
using System.Collections;

namespace GSyncCalendar
{
    public class clsDate
    {
        /// <summary>
        /// Status values kept in sts; Form2 gives new events 5 and deleted ones 6, and Form2_Load
        /// hides status 6.
        /// </summary>
        public const int int_1_googleLink = 1;
        public const int int_2_fileRead = 2;
        public const int int_3_update = 3;
        public const int int_5_new = 5;
        public const int int_6_delete = 6;

        /// <summary>
        /// New instances start at status 2.
        /// </summary>
        public int sts = int_2_fileRead;
        public string eventID = "";
        public string CalendarListEntryID = "";
        public string type = "";
        public string user = "";
        /// <summary>
        /// Stay null until Form2 first moves the event to another calendar.
        /// </summary>
        public string user_old = null;
        public string uri_old = null;
        public string title = "";
        public string data = "";
        public string place = "";
        public string datefrom = "";
        public string dateto = "";
        public string timefrom = "";
        public string timeto = "";
        public string datefrom2 = "";
        public string timefrom2 = "";
        public bool chkAll = false;
        public bool readOnly = false;
        public string fore_color = "";
        public int idx = 0;
        /// <summary>
        /// Parallel lists: entry i of each describes one reminder.
        /// </summary>
        public ArrayList rm_method = new ArrayList();
        public ArrayList rm_time = new ArrayList();
        public ArrayList rm_type = new ArrayList();

        // 月ファイルの一行
        public string[] getStrs()
        {
            // Positions here must match the indexes setStrs reads; user_old and uri_old may be
            // null.
            return new string[] { eventID, sts.ToString(), CalendarListEntryID, type, user, user_old, uri_old,
                title, data, place, datefrom, dateto, timefrom, timeto, chkAll ? "1" : "0", readOnly ? "1" : "0",
                fore_color, idx.ToString() };
        }

        // 通知：方法,時間,単位 を ; で区切る
        public string getStr()
        {
            // E.g. reminders (a,b,c) and (d,e,f) give a,b,c;d,e,f; no reminders give an empty
            // string.
            string str = "";
            for (int i = 0; i < rm_method.Count; i++)
            {
                if (i > 0)
                {
                    str += ";";
                }
                str += rm_method[i] + "," + rm_time[i] + "," + rm_type[i];
            }
            return str;
        }

        /// <summary>
        /// Needs at least 18 entries with numeric entries 1 and 17, else indexing or int.Parse
        /// throws. Status 1 is read back as 2. Reminders are appended to the existing lists, and
        /// each ;-separated part must have at least three comma fields.
        /// </summary>
        public void setStrs(string[] ary, string str)
        {
            eventID = ary[0];
            sts = int.Parse(ary[1]);
            if (sts == int_1_googleLink)
            {
                sts = int_2_fileRead;
            }
            CalendarListEntryID = ary[2];
            type = ary[3];
            user = ary[4];
            user_old = ary[5];
            uri_old = ary[6];
            title = ary[7];
            data = ary[8];
            place = ary[9];
            datefrom = ary[10];
            dateto = ary[11];
            timefrom = ary[12];
            timeto = ary[13];
            chkAll = ary[14] == "1";
            readOnly = ary[15] == "1";
            fore_color = ary[16];
            idx = int.Parse(ary[17]);
            if (str != null && str.Length > 0)
            {
                foreach (string rm in str.Split(';'))
                {
                    string[] buf = rm.Split(',');
                    rm_method.Add(buf[0]);
                    rm_time.Add(buf[1]);
                    rm_type.Add(buf[2]);
                }
            }
        }

        // 2:開始 3:終了
        public DateTime getDate(int i)
        {
            // Any argument other than 2 returns the end.
            if (i == 2)
            {
                return DateTime.ParseExact(datefrom + timefrom, "yyyyMMddHHmm", null);
            }
            return DateTime.ParseExact(dateto + timeto, "yyyyMMddHHmm", null);
        }

        public bool isAdd(string filter, string from, string to)
        {
            // Inclusive overlap on yyyyMMdd strings: the event is left out only if it starts after
            // to or ends before from. An empty filter accepts every overlapping event; otherwise
            // filter must appear in title, place or data.
            if (datefrom.CompareTo(to) > 0 || dateto.CompareTo(from) < 0)
            {
                return false;
            }
            return filter.Length == 0 || title.IndexOf(filter) >= 0 || place.IndexOf(filter) >= 0
                || data.IndexOf(filter) >= 0;
        }
    }
}
