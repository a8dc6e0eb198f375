/*
 * Reads iCalendar text files line by line and collects each VEVENT, either as fixed-width text
 * records grouped into one .sch file per month or as clsDate objects added to a caller's list.
 * getGmail downloads a feed to a local file, and ReadGmail(name) parses it and hands each event to
 * ToSW. ToSW keeps only events from the current month onward and lays out each record with
 * ByteSubstring, measuring widths in Shift-JIS bytes. button2_Click drives that path and then
 * writes the sorted records out by month.
 */
using System;
using System.Net;
using System.Collections;
using System.Text;
using System.IO;

namespace GSyncCalendar
{
    class mail
    {
        private ArrayList aryGmail = new ArrayList();
        private ArrayList aryDelete = new ArrayList();

        /// <summary>
        /// Current year and month as the number yyyyMM, minus one; ToSW keeps events whose start
        /// yyyyMM is greater, that is, the current month or later.
        /// </summary>
        private int dtm = int.Parse(DateTime.Now.ToString("yyyyMM")) -1;

        private void button2_Click(object sender, System.EventArgs e)
        {
            this.aryGmail = new ArrayList();
            this.aryDelete = new ArrayList();
            string fname = Path.Combine(Util.GetAppPath(), "data.txt");
            String[] args = {"",""};
            foreach (String ss in args)
            {
                if (ss.Length > 0)
                {
                    // Deleting the old file first means a failed download, which getGmail ignores,
                    // leaves no earlier feed to be parsed again.
                    if (File.Exists(fname))
                    {
                        File.Delete(fname);
                    }
                    getGmail(ss, fname);
                    ReadGmail(fname);
                }
            }
            // Records start with yyyyMMdd, so sorting orders them by date and puts each month's
            // records together.
            this.aryGmail.Sort();
            String ym = "";
            StringBuilder sb = new StringBuilder();
            foreach (String s in aryGmail)
            {
                // Consecutive records with the same first six characters go into one file named
                // yyyyMM.sch, written with that prefix removed; a change of month flushes the
                // buffer and starts a new one.
                if (ym.Length == 0) ym = s.Substring(0, 6);
                if (ym.Equals(s.Substring(0, 6)))
                {
                    sb.Append(s.Substring(6));
                    sb.Append("\r\n");
                }
                else
                {
                    String fn3 = Path.Combine("", ym + ".sch");
                    if (File.Exists(fn3)) File.Delete(fn3);
                    Util.writeFile(fn3, sb.ToString());
                    sb = new StringBuilder();
                    ym = s.Substring(0, 6);
                    sb.Append(s.Substring(6));
                    sb.Append("\r\n");
                }
            }
            // Writes the last month, which the loop never flushes.
            if (sb.Length > 0)
            {
                String fn3 = Path.Combine("", ym + ".sch");
                if (File.Exists(fn3)) File.Delete(fn3);
                Util.writeFile(fn3, sb.ToString());
            }
        }

        private void Form1_FormClosing()
        {
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            string s = Path.Combine(Util.GetAppPath(), "config.ini");
            String s1 = Util.readfileU(s);
            String[] ss1 = s1.Split("\r\n".ToCharArray());
          
        }

        public void ReadGmail(String name)
        {
            String s = Util.readfileU(name);
            String[] ss = s.Split("\r\n".ToCharArray());
            String keys = "";
            // names[0] is start, [1] end, [2] location and [3] summary; location and summary start
            // as 40 spaces so events lacking them still fill their fixed-width fields.
            String[] names = new String[10];
            names[2] = "                                        ";
            names[3] = names[2];
            foreach (String se in ss)
            {
                // Lines with no ':' or with ':' first are skipped, including the empty strings
                // left by splitting on CR and LF separately.
                int i = se.IndexOf(":");
                if (i > 0)
                {
                    String item = se.Substring(0, i);
                    String value = se.Substring(i + 1);

                    // Everything before X-WR-CALNAME is ignored; the calendar name, padded with
                    // spaces, then labels every following event.
                    if (keys.Length == 0)
                    {
                        if (item.Equals("X-WR-CALNAME"))
                        {
                            keys = value + "              ";
                            this.aryDelete.Add(value.Trim());
                        }
                        continue;

                    }
   
                    if (item.Equals("DTSTART") || item.Equals("DTSTART;VALUE=DATE")){
                        // Eight zeros are appended so that a date-only value yyyyMMdd still has
                        // characters at indices 9 to 12, which ToSW reads as hour 00 and minute
                        // 00.
                        names[0] = (value + "00000000");
                        continue;
                    }
                    if (item.Equals("DTEND") || item.Equals("DTEND;VALUE=DATE"))
                    {
                        names[1] = (value + "00000000");
                        continue;
                    }

                    if (item.Equals("LOCATION")){
                        names[2] = (value + "                                        ");
                        continue;
                    }

                    if (item.Equals("SUMMARY"))
                    {
                                names[3] = (value + "                                        ");
                                continue;
                    }
                           
                    if (item.Equals("END")){
                        if (value.Equals("VEVENT")){
                              // END:VEVENT emits the event and resets the fields for the next one.
                              ToSW(keys, names);
                              names = new String[10];
                              names[2] = "                                        ";
                              names[3] = names[2];
                      }
                   }                
                }
            }
        }

        public void ReadGmail(String name,ArrayList ary) {
            String s = Util.readfileU(name);
            String[] ss = s.Split("\r\n".ToCharArray());
            String title = "";
            clsDate cd = new clsDate();
            foreach (String se in ss)
            {
                int i = se.IndexOf(":");
                if (i > 0)
                {
                    String item = se.Substring(0, i);
                    String value = se.Substring(i + 1);

                    // Uses the same line handling as ReadGmail(name) but fills one clsDate per
                    // event; date values must be at least eight characters for Substring.
                    if (title.Length == 0)
                    {
                        if (item.Equals("X-WR-CALNAME"))
                        {
                            title = value;
                        }
                        continue;

                    }

                    if (item.Equals("DTSTART") || item.Equals("DTSTART;VALUE=DATE"))
                    {
                        cd.datefrom = value.Substring(0, 8);
                        continue;
                    }
                    if (item.Equals("DTEND") || item.Equals("DTEND;VALUE=DATE"))
                    {
                        cd.dateto = value.Substring(0, 8);
                        continue;
                    }

                    if (item.Equals("LOCATION"))
                    {
                        cd.place = value;
                        continue;
                    }

                    if (item.Equals("SUMMARY"))
                    {
                        cd.title = value;
                        continue;
                    }

                    if (item.Equals("END"))
                    {
                        if (value.Equals("VEVENT"))
                        {
                            // eventID is the count before adding, which is the index the event
                            // takes in ary.
                            cd.eventID = ary.Count.ToString();
                            cd.type = title;
                            ary.Add(cd);
                            cd = new clsDate();
                        }
                    }
                }

            }
        }

        public void getGmail(String url, String file)
        {
            // Download errors are swallowed, so afterwards the file may be missing.
            WebClient wc = new WebClient();
            try
            {
                wc.DownloadFile(url, file);
            }
            catch
            {
                
            }
            wc.Dispose();
        }
        
        /// <summary>
        /// Record layout: date 8 bytes, start hh:mm from indices 9 to 12 of DTSTART, end hh:mm from
        /// DTEND, calendar name 14 bytes, "0000", summary 40 bytes, location 40 bytes; Trim drops
        /// the trailing padding. name[0] must start with six digits for int.Parse.
        /// </summary>
        public void ToSW(String title, String[] name)
        {
            if (this.dtm < int.Parse(name[0].Substring(0, 6)))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ByteSubstring(name[0], 0, 8));
                sb.Append(ByteSubstring(name[0], 9, 2));
                sb.Append(":");
                sb.Append(ByteSubstring(name[0], 11, 2));
                sb.Append(ByteSubstring(name[1], 9, 2));
                sb.Append(":");
                sb.Append(ByteSubstring(name[1], 11, 2));
                sb.Append(ByteSubstring(title, 0, 14));
                sb.Append("0000");
                sb.Append(ByteSubstring(name[3], 0, 40));
                sb.Append(ByteSubstring(name[2], 0, 40));
                this.aryGmail.Add(sb.ToString().Trim());
            }
        }

        /// <summary>
        /// Cuts by Shift-JIS byte positions. The start is the character after the one whose
        /// cumulative byte count reaches startindex, so 9 in an ASCII string starts at index 9.
        /// Each later character is then kept while the result stays within length bytes, with a
        /// full-width character counting two, and a length of 0 means no limit.
        /// </summary>
        public String ByteSubstring(String value, int startindex, int length)
        {
            String s = "";
            int i = 0;
            Encoding enc = Encoding.GetEncoding("Shift-JIS");
            if (startindex < 0) startindex = 0;
            if (length < 0) length = 0;
            if (startindex == 0)
            {
                i = 0;
            }
            else
            {
                int num1 = 0;
                for (int j = 0; j < value.Length; j++)
                {
                    num1 += enc.GetByteCount(value.Substring(j, 1));
                    if (num1 >= startindex)
                    {
                        i = j + 1;
                        break;
                    }
                }
            }
            for (int j = 0; j < value.Length; j++)
            {
                if (j >= i)
                {
                    if ((enc.GetByteCount(s + value.Substring(j, 1)) <= length) || (length == 0))
                    {
                        s += value.Substring(j, 1);
                    }
                }
            }
            return s;
        }
    }
}
