/*
 * Shows a calendar in a window and keeps its events in step with online calendars in the
 * background. Each paint draws the grid into a fresh bitmap and records clickable rectangles in
 * aryInt, so every mouse handler acts on what was drawn last. Events live in the shared clsDates
 * held in htMain; setAryData merges per-month files into it, and closing writes it back per month.
 * Sync jobs ("1" uploads, "yyyyMM" downloads a month) go into AryThread. One worker thread drains
 * AryThread and returns changes through Invoke, then sets the title to "repaint" to trigger a
 * redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace GSyncCalendar
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Win32 import used by ShowPrevProcess to bring an already running instance to the front.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        static extern bool SetForegroundWindow(IntPtr hWnd); // 起動済みアプリケーションのWindowをアクティブにする
        /// <summary>
        /// With a null class name the window is matched on its title alone, so ShowPrevProcess
        /// finds any top-level window whose title equals thistext, whichever process owns it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Win32 import; ShowPrevProcess passes 5, which is SW_SHOW, to unhide and show the earlier
        /// instance's window.
        /// </summary>
        [DllImport("USER32.DLL")] // アクティブにするWindowを通常の表示でアクティブにする
        static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// Returns true when another process with this process's name exists and its window could
        /// be shown and brought forward. When that process has no findable window it is killed and
        /// false is returned. False is also returned when no other process exists. Only the first
        /// process that is not the current one is examined, because both branches return.
        /// </summary>
        public static bool ShowPrevProcess()
        {
            //カレントプロセスのプロセス名を取得する
            Process curProcess = Process.GetCurrentProcess();
            //名前が同じすべてのプロセスを取得する
            Process[] nProcess = Process.GetProcessesByName(curProcess.ProcessName);
            //同じプロセスの中しら切る
            int n = curProcess.Id;
            // The list also contains the current process, so it is skipped by comparing Ids.
            foreach (Process p in nProcess)
            {
                if (p.Id != n)
                {
                    // The title lookup fails while the running instance shows log text in its
                    // title (see this_setText2), so the process's main window handle is tried
                    // next.
                    IntPtr hWnd = FindWindow(null, thistext);
                    if (hWnd == System.IntPtr.Zero)
                    {
                        // タイトルにログを表示中でも、表示中のWindowはプロセスから分かる
                        hWnd = p.MainWindowHandle;
                    }
                    // A zero handle here means the other process has no visible main window, for
                    // example while it sits hidden in the tray.
                    if (hWnd != System.IntPtr.Zero)
                    {
                        // Shows the window before activating it, so a hidden window does not stay
                        // invisible after SetForegroundWindow.
                        ShowWindow(hWnd, 5);
                        SetForegroundWindow(hWnd);
                        // 起動済みのアプリのWindowに対してアクティブにして、通常の表示になる
                        return true;
                    }
                    else
                    {
                        // A same-named process without any window is ended, and false tells the
                        // caller that no running instance was shown.
                        p.Kill();
                        return false;
                    }
                }
            }
            // Reached only when no process other than the current one has this name.
            return false;
        }
        /// <summary>
        /// Wheel down (negative Delta) moves one step forward and wheel up one step back. A step is
        /// a month in the month views and a week in the week views (see setDtm). The month now
        /// shown is loaded before repainting, so paintMain finds its events in clsDates.
        /// </summary>
        void Form1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta < 0)
            {
                setDtm(false, 1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
            }
            else
            {
                setDtm(false, -1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
            }
            paint();
        }
        /// <summary>
        /// Per-date background colours: key yyyyMMdd, value an ARGB integer as text. Filled from
        /// ini keys "_c"+date in the constructor and edited by right-click in pictureBoxclick.
        /// </summary>
        System.Collections.Hashtable htDayColor = new System.Collections.Hashtable();
        /// <summary>
        /// Shared state handed to clsDates, clsGoogle and the Form2/Form3 dialogs. Keys include the
        /// event store, "loadcal", "googlelink", "end" (set on close to stop downloads) and
        /// "selectday", "selectday2" and "selectday3", which pass a chosen day or event to and from
        /// Form2.
        /// </summary>
        System.Collections.Hashtable htMain=new System.Collections.Hashtable();
        /// <summary>
        /// Month key yyyyMM to the datadetail loaded from that month's file. Each month is loaded
        /// once by setAryData, and FormClosing rewrites every month held here.
        /// </summary>
        System.Collections.Hashtable htDate=new System.Collections.Hashtable();
        /// <summary>
        /// Normal window title. It is static because the static ShowPrevProcess uses it to find a
        /// running instance by title.
        /// </summary>
        static string thistext = "GSyncCalendar Ver.4.2.2";
        /// <summary>
        /// Application settings. Flags are tested by key presence (ContainsKey) rather than by
        /// value, and colours are stored as ARGB integers in text form.
        /// </summary>
        Ini ini = new Ini("GSyncCalendar");
        /// <summary>
        /// Holds the last download time (yyyyMMddHHmm) per yyyyMM. start_read uses it to skip
        /// months downloaded within the last "noread" minutes.
        /// </summary>
        Ini ini_month = new Ini("Month");
        /// <summary>
        /// Brush cache keyed by calendar name. It is cleared after the settings dialog, because
        /// calendar colours may have changed there.
        /// </summary>
        System.Collections.Hashtable htBbrush = new System.Collections.Hashtable();
        /// <summary>
        /// Brush cache keyed by an ARGB string taken from an event's own fore_color.
        /// </summary>
        System.Collections.Hashtable htBbrush2 = new System.Collections.Hashtable();
        /// <summary>
        /// Returned by getBrush when no calendar row matches an event's type.
        /// </summary>
        System.Drawing.SolidBrush brushDef = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

        /// <summary>
        /// Calendar table read by column index. As used in this form: 0 id, 1 name, 2 type
        /// ("Google" enables upload), 3 text colour, 4 background colour, 5 fill day with colour, 6
        /// visible, 7 show start time, 8 show end time, 9 show title, 10 font name, 11 font size,
        /// 13 match icons in titles, 14 user.
        /// </summary>
        datadetail calendarlist = new datadetail(Path.Combine( Util.GetAppPath(), "calendarlist.txt"));

        /// <summary>
        /// Anchor date for navigation. Month steps move DtmNow, while week steps only change
        /// workWeek.
        /// </summary>
        private System.DateTime DtmNow = DateTime.Now;       
        /// <summary>
        /// Date actually displayed: DtmNow plus workWeek weeks, recomputed by setDtm.
        /// </summary>
        private System.DateTime Dtm_Add7 = DateTime.Now;
        /// <summary>
        /// Day under the cursor while dragging an event, as yyyyMMdd text taken from a day cell's
        /// hit code.
        /// </summary>
        string DtmMove1 = "";
        /// <summary>
        /// First day, different from DtmMove3, that a drag has reached. It stays null until the
        /// drag enters a day cell, and MouseUp treats the drag as a move only when it differs from
        /// DtmMove3.
        /// </summary>
        string DtmMove2 = "";
        /// <summary>
        /// Day cell the drag first entered after the press, usually the event's own day.
        /// </summary>
        string DtmMove3 = "";

        /// <summary>
        /// Job queue shared by the UI thread and the worker. "1" means upload and a "yyyyMM" string
        /// means download that month. A job stays at the front while it runs, so start_new_thread's
        /// Contains check drops a duplicate of the running job.
        /// </summary>
        System.Collections.ArrayList AryThread = new System.Collections.ArrayList();
        /// <summary>
        /// True while no worker thread is running. start_new_thread clears it when it starts one,
        /// and ThreadMethod sets it again when it ends.
        /// </summary>
        bool isthreadstart = true;

        /// <summary>
        /// Holds back automatic downloads until txtStartDelay minutes after startup (see
        /// start_read). A manual receive clears it at once.
        /// </summary>
        bool isstartok = true;
        /// <summary>
        /// Startup time measured against txtStartDelay.
        /// </summary>
        DateTime startdtm = DateTime.Now;
        /// <summary>
        /// Menu text to file path or URL, filled by showHelp and opened from contextMenuStrip2.
        /// </summary>
        System.Collections.Hashtable htLink = new System.Collections.Hashtable();

        /// <summary>
        /// When true (setting "chkMon"), weeks start on Monday: the weekday header is shifted and
        /// week-row bookkeeping restarts on Mondays.
        /// </summary>
        bool boolMonth;
        /// <summary>
        /// Grid height below which compact mode is used: event rows shrink to 5 pixels and event
        /// text is not drawn.
        /// </summary>
        int miniheight;
        /// <summary>
        /// Full event row height in pixels. Comparing gyouheight2 with it is how the drawing code
        /// tells normal mode from compact mode.
        /// </summary>
        const int gyouheight_15 = 15;
        /// <summary>
        /// Background image chosen in paint2; FormClosing saves it so the next start can pick a
        /// different one.
        /// </summary>
        string GazouFile;
        /// <summary>
        /// Place text that marks an event as a memo shown as a banner line under the grid.
        /// </summary>
        string AllMemo;
        /// <summary>
        /// Place text that marks an event as a countdown: it is shown under the grid as the days
        /// remaining until its date.
        /// </summary>
        string AtoDay;
        /// <summary>
        /// Hit rectangle under the mouse (hover). Its code in [0] drives highlighting, the menu,
        /// the week combo and tooltips during the next paint.
        /// </summary>
        int[] curent_aryInt;
        /// <summary>
        /// Set on mouse down over an editable event; only [0], the event's index in aryData, is
        /// used. -1 means the drag was cancelled with Escape, and null means no drag.
        /// </summary>
        int[] curent_ary2Int;
        /// <summary>
        /// Height of the banner lines drawn under the grid by the previous paint. The next paint
        /// subtracts it from the grid height, so banners get room one paint late.
        /// </summary>
        int alllen;
        /// <summary>
        /// Week offset from DtmNow, used only by the week views.
        /// </summary>
        int workWeek;
        /// <summary>
        /// Point of the press, then the current point while dragging; also where pictureBoxclick
        /// hit-tests and where the drag preview is drawn.
        /// </summary>
        MouseEventArgs MouseDownEE;
        /// <summary>
        /// True while setcheck refills the checked list, so the ItemCheck handler does not write
        /// those changes back.
        /// </summary>
        bool ischecknow;
        /// <summary>
        /// Index, counted from the end of aryInt, of the last hovered rectangle, so hovering
        /// repaints only when the cursor enters a different rectangle.
        /// </summary>
        int beforeidx;
        /// <summary>
        /// Number of times ThreadMethod has re-entered itself for leftover jobs; capped at 3.
        /// </summary>
        int ThreadMethodint;
        /// <summary>
        /// Makes sure each worker start shows at most one error message box.
        /// </summary>
        bool ErrThreadMethod;
        /// <summary>
        /// Reset by every paint. It is set when the window is hidden to the tray and before a real
        /// exit, and FormClosing checks it so an explicit exit is not turned into hiding.
        /// </summary>
        bool isClose;
        /// <summary>
        /// Trims event text at a character boundary when it does not fit its cell row.
        /// </summary>
        System.Drawing.StringFormat sfs = new System.Drawing.StringFormat();
        /// <summary>
        /// Hit rectangles rebuilt by every paintMain, each int[6] of {code, left, top, right,
        /// bottom, kind}. Kind 0 is a day, 1 an event, 2 a header button. Code: negative values are
        /// buttons or day numbers, 0..999999 is an event index in aryData, and yyyyMMdd as a number
        /// is a day cell. Searches run from the end so the last drawn item wins.
        /// </summary>
        System.Collections.ArrayList aryInt = new System.Collections.ArrayList();
        /// <summary>
        /// Day-cell rectangles only, searched while dragging to find the target day.
        /// </summary>
        System.Collections.ArrayList aryMInt = new System.Collections.ArrayList();
        /// <summary>
        /// Font cache keyed by name + size + italic flag.
        /// </summary>
        System.Collections.Hashtable htFont = new System.Collections.Hashtable();
        /// <summary>
        /// Brush cache keyed by ARGB text.
        /// </summary>
        System.Collections.Hashtable htSolidBrush = new System.Collections.Hashtable();
        System.Drawing.Font fontdef = new System.Drawing.Font("ＭＳ Ｐ ゴシック", 8);
        /// <summary>
        /// Positions for the current paint. A date key holds a day's {x, first event y}, and
        /// date+eventID holds the slot where setfukusuday draws a multi-day bar from that date.
        /// </summary>
        System.Collections.Hashtable htIntXY = new System.Collections.Hashtable();
        System.Drawing.Font font_menu = new System.Drawing.Font("ＭＳ Ｐ ゴシック", 8);
        System.Drawing.SolidBrush brush_day = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        /// <summary>
        /// View mode: 0 month, 1/2/3 that many weeks, 4 month plus one week. It starts at 1 until
        /// Form1_Load calls iniPaint.
        /// </summary>
        int showWeekNumber = 1;
        /// <summary>
        /// Icon bitmaps keyed by file name without extension. When an event title contains a key,
        /// that icon is drawn beside the day number.
        /// </summary>
        System.Collections.Hashtable htImg = new System.Collections.Hashtable();

        /// <summary>
        /// Builds the controls, fills missing settings with defaults, publishes shared objects in
        /// htMain and preloads three months of events.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            this.MouseWheel += new MouseEventHandler(Form1_MouseWheel);
            sfs.Trimming = StringTrimming.Character;

            // Calendars with an empty column 12 get "1", the same default calendarlist_addupdate
            // gives new rows.
            for (int i = 0; i < calendarlist.ary0.Count; i++)
            {
                if (calendarlist.get_1(i, 12).Length == 0)
                {
                    calendarlist.set(i, 12, "1");
                }
            }
            if (this.Visible)
            {
                this.Text = thistext;
            }
            pictureBox1.Dock = DockStyle.Fill;
            // Everything other classes reach through htMain is registered before any month is
            // loaded, because setAryData below already uses the event store.
            htMain["aryData_MainData"] = new clsDates(htMain);
            htMain["loadcal"] = new System.Collections.ArrayList();
            htMain["htDate"] = htDate;
            htMain["calendarlist"] = calendarlist;
            htMain["ini"] = ini;
            htMain["Form1"] = this;
            htMain["AryThread"] = AryThread;

            System.DateTime dtmnow = DateTime.Now;
            Graphics gg = this.pictureBox1.CreateGraphics();
            gg.Dispose();
            FontFamily[] ffs = FontFamily.Families;
            htMain["FontFamily"] = ffs;
            // A missing or non-numeric "miniheight" setting falls back to 200 and is written back,
            // so it is stored when the settings are saved.
            try
            {
                miniheight = int.Parse(ini.get("miniheight"));
            }
            catch
            {
                ini.ht["miniheight"] = "200";
                miniheight = 200;
            }
            // Always overwritten. Because "login" then always exists, paintMain always shows the
            // receive/send menu items, and threadread always sees a non-empty first account slot.
            ini.ht["login"] = "work";
            // Each default below is written only when its key is missing, so values chosen in the
            // settings dialog survive.
            if (!ini.ht.ContainsKey("AllMemo"))
            {
                ini.ht["AllMemo"] = "全体メモ";
            }
            AllMemo = ini.get("AllMemo");
            if (!ini.ht.ContainsKey("AtoDay"))
            {
                ini.ht["AtoDay"] = "あと何日";
            }
            AtoDay = ini.get("AtoDay");
            if (!ini.ht.ContainsKey("noread"))
            {
                ini.ht["noread"] = "10";
            }
            if (!ini.ht.ContainsKey("BtnOther"))
            {
                // Colours are stored as ARGB integers in text, which getSolidBrush turns back into
                // brushes with int.Parse and Color.FromArgb.
                ini.ht["BtnOther"] = System.Drawing.Color.LightGray.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnCur"))
            {
                ini.ht["BtnCur"] = System.Drawing.Color.Black.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnToday"))
            {
                ini.ht["BtnToday"] = System.Drawing.Color.LightBlue.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnToday2"))
            {
                ini.ht["BtnToday2"] = System.Drawing.Color.LightGoldenrodYellow.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnDays"))
            {
                ini.ht["BtnDays"] = System.Drawing.Color.LightSlateGray.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnSun"))
            {
                ini.ht["BtnSun"] = System.Drawing.Color.LightPink.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnSat"))
            {
                ini.ht["BtnSat"] = System.Drawing.Color.LightPink.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnMon"))
            {
                ini.ht["BtnMon"] = System.Drawing.Color.White.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnTue"))
            {
                ini.ht["BtnTue"] = System.Drawing.Color.White.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnWed"))
            {
                ini.ht["BtnWed"] = System.Drawing.Color.White.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnThu"))
            {
                ini.ht["BtnThu"] = System.Drawing.Color.White.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnFri"))
            {
                ini.ht["BtnFri"] = System.Drawing.Color.White.ToArgb().ToString();
            }          
            if (!ini.ht.ContainsKey("BtnHead"))
            {
                ini.ht["BtnHead"] = System.Drawing.Color.White.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnBkc"))
            {
                ini.ht["BtnBkc"] = System.Drawing.Color.White.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnHBck"))
            {
                ini.ht["BtnHBck"] = System.Drawing.Color.Gray.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("BtnOut"))
            {
                ini.ht["BtnOut"] = System.Drawing.Color.DarkGray.ToArgb().ToString();
            }
            if (!ini.ht.ContainsKey("fontD"))
            {
                ini.ht["fontD"] = "10";
            }

            // Copies per-day colour settings into htDayColor with the "_c" prefix removed, so a
            // key "_c" + yyyyMMdd becomes yyyyMMdd.
            foreach (string key in ini.ht.Keys)
            {
                if (key.StartsWith("_c"))
                {
                    htDayColor.Add(key.Substring(2), ini.get(key));
                }
            }
            // The area outside the drawn grid takes the "BtnOut" colour.
            pictureBox1.BackColor = Color.FromArgb(int.Parse(ini.ht["BtnOut"].ToString()));
            
            // Loads last, this and next month, so stepping one month either way already has data.
            setAryData(dtmnow.AddMonths(-1).ToString("yyyyMM"));
            setAryData(dtmnow.AddMonths(0).ToString("yyyyMM"));
            setAryData(dtmnow.AddMonths(1).ToString("yyyyMM"));

            // The first tick uses the timer's default interval; timer1_Tick then lines the ticks
            // up with minute boundaries.
            timer1.Start();
        }

        /// <summary>
        /// Loads the event file for month str (yyyyMM) once and merges it into the shared event
        /// store.
        /// </summary>
        public void setAryData(string str)
        {
            // Set on every call, even when the month is already loaded. This allows a following
            // start_new_thread("1") to queue an upload until the next "repaint" title clears the
            // flag.
            isEdit = true;
            // Months already in htDate are not reloaded, so events edited in memory are not
            // replaced by the file copy.
            if (!(htDate.ContainsKey(str)))
            {
                datadetail ad = new datadetail(Util.GetDataPath( str + ".txt"));
                htDate[str] = ad;
                clsDates cd = (clsDates)htMain["aryData_MainData"];
                cd.setDatadetail(ad);
                Util.debugout2("G:"+cd.aryData.Count.ToString ());
            }
        }

        /// <summary>
        /// Stores a hit rectangle as its corners. Example: x=10, y=20, w=30, h=15, i=5, which=1
        /// gives {5, 10, 20, 40, 35, 1}. The hit tests use strict comparisons, so points on the
        /// border count as outside.
        /// </summary>
        public void Add_aryInt_ixyhw(int x, int y, int w, int h, int i,int which)
        {
            // Layout: [0] code, [1] left, [2] top, [3] right, [4] bottom, [5] kind.
            int[] buf = new int[6];
            buf[0] = i;
            buf[1] = x;
            buf[2] = y;
            buf[3] = x + w;
            buf[4] = y + h;
            buf[5] = which;
            aryInt.Add(buf);
        }
        /// <summary>
        /// An event's own fore_color, when set, wins over its calendar's text colour.
        /// </summary>
        public System.Drawing.SolidBrush getBrush(clsDate cd)
        {
            if (cd.fore_color==null || cd.fore_color.Length == 0)
            {
                return getBrush(cd.type);
            }
            else
            {
                return getBrush2(cd.fore_color);
            }
        }
        /// <summary>
        /// Looks up the calendar whose name (column 1) equals key and caches a brush of its column
        /// 3 colour.
        /// </summary>
        public System.Drawing.SolidBrush getBrush(string key)
        {
            if (htBbrush.ContainsKey(key))
            {
                return (System.Drawing.SolidBrush)htBbrush[key];
            }
            else
            {
                // Linear scan; the first matching name wins.
                for (int i = 0; i < calendarlist.ary0.Count; i++)
                {
                    if (calendarlist.get_1(i,1).Equals(key))
                    {
                        System.Drawing.SolidBrush sb=new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(int.Parse( calendarlist.get_1(i,3))));
                        htBbrush[key] = sb;
                        return sb;
                    }
                }
                // Unknown names get the shared black brush; it is not cached, so each call scans
                // again.
                return brushDef;
            }
        }

        /// <summary>
        /// Caches one brush per ARGB string. A non-numeric key makes int.Parse throw, which reaches
        /// paint's catch during drawing.
        /// </summary>
        public System.Drawing.SolidBrush getBrush2(string key)
        {
            if (htBbrush2.ContainsKey(key))
            {
                return (System.Drawing.SolidBrush)htBbrush2[key];
            }
            else
            {
                System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(int.Parse(key)));
                htBbrush2[key]=sb;
                return sb;
                
            }
        }

        private void paintsizechange()
        {
        }
        /// <summary>
        /// Same cache idea as getBrush2 but a separate table, used for setting colours and calendar
        /// background colours.
        /// </summary>
        public System.Drawing.SolidBrush getSolidBrush(string str1)
        {
            if (htSolidBrush.ContainsKey(str1))
            {
                return (System.Drawing.SolidBrush)htSolidBrush[str1];
            }
            else
            {
                System.Drawing.SolidBrush SLD = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(int.Parse(str1)));
                htSolidBrush[str1] = SLD;
                return SLD;
            }
        }
        /// <summary>
        /// Highlights a header item: when the hovered rectangle's code equals ii, the "BtnToday2"
        /// colour is returned instead of bbb.
        /// </summary>
        public System.Drawing.SolidBrush getSolidBrush(System.Drawing.SolidBrush bbb,int ii)
        {
            if (curent_aryInt != null && curent_aryInt[0] == ii)
            {
                return getSolidBrush(ini.get("BtnToday2"));
            }
            else
            {
                return bbb;
            }
        }
        /// <summary>
        /// Returns a cached font for name str1 and size str2; italic fonts are one point larger.
        /// Example: "ＭＳ Ｐ ゴシック", "8", "true" is cached under the joined key and built as italic 9
        /// point. Italic is requested for events with update or new status, so with "chkAuto" each
        /// such request also queues an upload.
        /// </summary>
        public System.Drawing.Font getFont(string str1, string str2, string isItalic)
        {
            // This runs before the cache lookup, so it happens on every call for italic text.
            if (ini.ht.ContainsKey("chkAuto") && isItalic.Equals("true"))
            {
                start_new_thread("1");
            }
            // The key is plain concatenation, so different name/size splits with the same joined
            // text share one entry.
            string str=str1+str2+isItalic;
            System.Drawing.Font fnt = null;
            if (htFont.ContainsKey(str))
            {
                return (System.Drawing.Font)htFont[str];
            }
            else
            {
                try
                {
                    // A size that float.Parse cannot read, or a font that cannot be created, lands
                    // in the catch.
                    if (isItalic.Equals ("true"))
                    {
                        fnt = new System.Drawing.Font(str1, float.Parse(str2) + 1, System.Drawing.FontStyle.Italic);
                    }
                    else
                    {
                        fnt = new System.Drawing.Font(str1, float.Parse(str2));
                    }
                    htFont[str]=fnt;
                }
                catch
                {
                    // The fallback font is not cached, so the failing name and size are tried
                    // again on the next call.
                    fnt = fontdef ;
                }
                return fnt;
            }
        }

        /// <summary>
        /// Builds an event's label from its calendar's flags: column 7 start time, column 8 end
        /// time, column 9 title; times are skipped for all-day events. Example: timefrom "0930",
        /// timeto "1030", title "Lunch", all flags "1" gives "0930-1030 Lunch". With only column 9
        /// set it gives "Lunch".
        /// </summary>
        public string getTitle(clsDate cd)
        {
            string buf = "";
            // Times are used as raw text; formatting is only applied in the tooltip texts.
            if (cd.chkAll == false && calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 7).Equals("1"))
            {
                buf = cd.timefrom;
            }
            if (cd.chkAll == false &&
                calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 8).Equals("1"))
            {
                if (buf.Length > 0)
                {
                    buf += "-";
                }
                buf += cd.timeto;
            }
            // The title is added even for all-day events, as long as column 9 is "1".
            if (calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 9).Equals("1"))
            {
                if (buf.Length > 0)
                {
                    buf += " ";
                }
                buf += cd.title;
            }
            return buf;
        }

        /// <summary>
        /// True when icon matching ("chkiconmoji") is on and the text contains any icon name.
        /// Callers then skip drawing that event's text, because its icon stands for it.
        /// </summary>
        public bool isgazou(string buf)
        {
            if (ini.ht.ContainsKey("chkiconmoji"))
            {
                foreach (string key in htImg.Keys)
                {
                    if (buf.IndexOf(key) >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Draws the whole calendar into grfx and rebuilds every hit table. isgamen 0 is the
        /// screen, 2 the screen with a background image, and 1 printing (outlines, white
        /// background, no hover or menu). Order: layout, header, weekday names, events sorted into
        /// lists, one pass per day cell, multi-day bars on top, then the drag preview.
        /// </summary>
        public void paintMain(int pictureBox1_Width, int pictureBox1_Height, Graphics grfx, int isgamen)
        {
            // Any paint clears the hidden-to-tray mark, so a later close is handled as a normal
            // close again.
            isClose = false;
            // Sizes under 10 pixels skip drawing and leave the old hit tables in place.
            if (pictureBox1_Width < 10 || pictureBox1_Height < 10)
            {
                return;
            }
            // With auto sync, every paint asks start_read for the shown month; start_read itself
            // limits how often downloads really start.
            if (ini.ht.ContainsKey("chkAuto"))
            {
                start_read(Dtm_Add7.ToString("yyyyMM"));
            }
            // Grid height excludes the banner lines drawn last time. Example: 380 pixels with two
            // banner lines (2 × 15) gives a 350 pixel grid, and banners start at y=350.
            pictureBox1_Height -= alllen;
            alllen = 0;
            aryInt.Clear();
            aryMInt.Clear();
            htIntXY.Clear();
            // Month views start from the first of the month, while week views start from the
            // displayed date itself.
            System.DateTime workDtm = Dtm_Add7;

            // Moves back to day 1: for day 15, AddDays(-15 + 1) subtracts 14 days.
            if (showWeekNumber == 0 || showWeekNumber == 4)
            {
                workDtm=workDtm.AddDays(-workDtm.Day + 1);
            }
            // Steps back to the start of the week. If day 1 is a Wednesday (DayOfWeek 3), week =
            // -3 and the grid starts on the Sunday before. With boolMonth it is -2, the Monday
            // before. If day 1 is a Sunday with boolMonth, week becomes 1 and then -6, so the grid
            // starts on the previous Monday instead of after the 1st.
            int week = -(int)workDtm.DayOfWeek;
            if (boolMonth)
            {
                week = week + 1;
            }
            if (week> 0)
            {
                week=week-7;
            }
            workDtm = workDtm.AddDays(week);
            // Month view shows 5 rows unless cell 35 still falls in the month. Example: when the
            // 1st sits in cell 5 of a 31-day month, cell 35 is the 31st, so 6 rows (42 cells) are
            // used. The month is taken from DtmNow, not the displayed date.
            int day_cnt = 35;
            int height_cnt = 5;
            System.DateTime add35 = workDtm.AddDays(35);
            // In week views DtmNow and Dtm_Add7 differ, but this result is replaced just below for
            // modes 1-3.
            if (add35.Month == DtmNow.Month)
            {
                day_cnt = 42;
                height_cnt = 6;
            }

            // Week views replace the count; mode 4 adds one extra week to the month grid.
            if (showWeekNumber == 1)
            {
                day_cnt=7;
                height_cnt=1;
            }
            else if (showWeekNumber == 2)
            {
                day_cnt = 14;
                height_cnt = 2;
            }
            else if (showWeekNumber == 3)
            {
                day_cnt = 21;
                height_cnt = 3;
            }
            else if (showWeekNumber == 4)
            {
                day_cnt += 7;
                height_cnt++;
            }
            // First date in the grid. Multi-day bars that begin earlier are drawn from this date
            // instead of their start.
            string firstday = workDtm.ToString("yyyyMMdd");
            string today = System.DateTime.Now.ToString("yyyyMMdd");

            // These four fonts are created per paint and disposed at the end; fonts from getFont
            // are cached and not disposed.
            System.Drawing.Font font1 = new System.Drawing.Font("ＭＳ Ｐ ゴシック", 10);
            System.Drawing.Font font3 = new System.Drawing.Font("ＭＳ Ｐ ゴシック",float.Parse(ini.get("fontD")));
            System.Drawing.Font font4 = new System.Drawing.Font("ＭＳ Ｐ ゴシック", float.Parse(ini.get("fontD")), FontStyle.Bold | FontStyle.Italic);
            System.Drawing.Font font2 = new System.Drawing.Font("ＭＳ Ｐ ゴシック", 15);

            // Brushes come from the getSolidBrush cache and are shared between paints, so they are
            // never disposed here.
            System.Drawing.SolidBrush bkcolor_Btn = getSolidBrush(ini.get("BtnHBck"));
            System.Drawing.SolidBrush bkcolor_other = getSolidBrush(ini.get("BtnOther"));
            System.Drawing.SolidBrush bkcolor_cur = getSolidBrush(ini.get("BtnToday2"));
            System.Drawing.SolidBrush bkcolor_cur2 = getSolidBrush(ini.get("BtnToday2"));
            System.Drawing.SolidBrush bkcolor_days = getSolidBrush(ini.get("BtnDays"));
            System.Drawing.SolidBrush bkcolor_Bkc = getSolidBrush(ini.get("BtnBkc"));
            System.Drawing.SolidBrush bkcolor_Today = getSolidBrush(ini.get("BtnToday"));
            System.Drawing.SolidBrush bkcolor_Mon = getSolidBrush(ini.get("BtnMon"));
            System.Drawing.SolidBrush bkcolor_Tue = getSolidBrush(ini.get("BtnTue"));
            System.Drawing.SolidBrush bkcolor_Wed = getSolidBrush(ini.get("BtnWed"));
            System.Drawing.SolidBrush bkcolor_Thu = getSolidBrush(ini.get("BtnThu"));
            System.Drawing.SolidBrush bkcolor_Fri = getSolidBrush(ini.get("BtnFri"));
            System.Drawing.SolidBrush bkcolor_Sat = getSolidBrush(ini.get("BtnSat"));
            System.Drawing.SolidBrush bkcolor_Sun = getSolidBrush(ini.get("BtnSun"));
            Dictionary<int, System.Drawing.SolidBrush> htDays = new System.Collections.Generic.Dictionary<int, System.Drawing.SolidBrush> ();
            // Optional colour per day of the month ("cmb1".."cmb31"), used when a date has no
            // colour of its own.
            for (int i = 1; i <= 31; i++)
            {
                if (ini.ht.ContainsKey("cmb" + i.ToString()))
                {
                    htDays[i] = getSolidBrush(ini.get("cmb" + i.ToString()));
                }
            }
            // Header text colour for the screen; bkcolor_Head2 (black) is used for printing and
            // for banner lines.
            System.Drawing.SolidBrush bkcolor_Head = getSolidBrush(ini.get("BtnHead"));
            System.Drawing.SolidBrush bkcolor_Head_cur= getSolidBrush(System.Drawing.Color.White.ToArgb().ToString());
            System.Drawing.SolidBrush bkcolor_Head2 = getSolidBrush(System.Drawing.Color.Black.ToArgb().ToString());




            // Rows above the grid: 30 pixels for the title bar, 20 for weekday names.
            int buttonHight = 30;
            int buttonHight2 = 20;

            //gyou
            int gyouheight = gyouheight_15;
            int gyouheight2 = gyouheight;

            // Compact mode: smaller title font, 5-pixel bar rows and a 20-pixel title bar; text
            // drawing elsewhere checks gyouheight2 against gyouheight_15.
            if (pictureBox1_Height < miniheight)
            {
                font2 = font1;
                gyouheight2 = 5;
                buttonHight = 20;
            }

            // Cells share the width in whole pixels; example: 477 / 7 = 68, leaving 1 pixel unused
            // on the right.
            int width = pictureBox1_Width / 7;
            // Example: grid height 350 with 30 + 20 pixels of header over 5 rows gives (350 - 50)
            // / 5 = 60 pixels per row.
            int height = (pictureBox1_Height - buttonHight - buttonHight2) / height_cnt;
            int widthint = 0;
            string[] youbi = new string[] { "日", "月", "火", "水", "木", "金", "土" };

            int intheight = buttonHight2 + buttonHight;
            System.Drawing.StringFormat hou = new System.Drawing.StringFormat();
            // The month title's width sets the layout of the header buttons; "設定" etc. are
            // measured for the menu at the top left.
            System.Drawing.SizeF size1 = grfx.MeasureString(Dtm_Add7.ToString("yyyy年  M月"), font2, 1000, hou);
            System.Drawing.SizeF minus = grfx.MeasureString("設定", font1, 1000, hou);
            System.Drawing.SizeF minus2 = grfx.MeasureString("リンク", font1, 1000, hou);
            System.Drawing.SizeF minus3 = grfx.MeasureString("終了", font1, 1000, hou);
            System.Drawing.SizeF minus4 = grfx.MeasureString("印刷", font1, 1000, hou);

            System.Drawing.SizeF size2 = grfx.MeasureString("0", font3, 1000, hou);
            System.Drawing.SizeF size3 = grfx.MeasureString("00", font3, 1000, hou);
            // Button width (widthx) and gap (widthsx) of the header row.
            int widthx = 50;
            int widthsx = 20;
            // Left edge of "<<", chosen so the title ends up centred with two buttons and two gaps
            // on each side. Example: width 477 and title width 100 give 238 - 50 - 20 - 50 - 20 -
            // 50 = 48.
            int widtha = pictureBox1_Width / 2 - (int)size1.Width / 2 - widthsx - widthx - widthsx - widthx;
            // The empty margins left and right of the buttons become hover zones. -9 lies in the
            // -6..-12 range that opens the menu below, and -13 shows the week combo; clicking
            // either does nothing.
            Add_aryInt_ixyhw(0, 0, widtha, buttonHight, -9, 2);
            Add_aryInt_ixyhw(pictureBox1_Width - widtha, 0, widtha, buttonHight, -13, 2);
            // Menu, week combo and background image exist only on screen, not when printing.
            if (isgamen == 0 || isgamen == 2)
            {

                // The image is scaled by the smaller of the two ratios so it fits inside the
                // picture with its aspect kept. Example: box 400×300 and image 800×400 give 0.5
                // and 0.75, so it is drawn 400×200. Errors while loading it are ignored.
                if (isgamen == 2 && GazouFile != null)
                {
                    try
                    {
                        using (System.Drawing.Image gamen = Image.FromFile(GazouFile))
                        {
                        // Both ratios use the grid height after banner space was taken off, not
                        // the full picture height.
                        double ww = (double)pictureBox1_Width / (double)gamen.Width;
                        double hh = (double)pictureBox1_Height / (double)gamen.Height;
                        if (ww > hh)
                        {
                            grfx.DrawImage(gamen, 0, 0, (int)(gamen.Width * hh), (int)(gamen.Height * hh));
                        }
                        else
                        {
                            grfx.DrawImage(gamen, 0, 0, (int)(gamen.Width * ww), (int)(gamen.Height * ww));
                        }
                        }
                    }
                    catch
                    {

                    }
                    
                }
                // Hovering the right margin (-13) shows the week-mode combo with the saved mode,
                // "通常" by default.
                if (curent_aryInt != null && curent_aryInt[0] == -13)
                {
                    cmbWeek.Text = ini.get("cmbWeek");
                    if (cmbWeek.Text.Length == 0)
                    {
                        cmbWeek.Text = "通常";
                    }
                    cmbWeek.Visible = true;
                }
                else
                {
                    cmbWeek.Visible = false;
                }
                // Hovering the left margin or any menu item keeps the menu open. Menu rectangles
                // are added after -9, so the reverse search in the mouse handlers finds them
                // first.
                if (curent_aryInt != null && curent_aryInt[0] <= -6 && curent_aryInt[0] >= -12)
                {
                    grfx.DrawString("設定", font_menu, getSolidBrush(bkcolor_Head, -6), 0, 0);
                    Add_aryInt_ixyhw(0, 0, (int)minus.Width, (int)minus.Height, -6,2);

                    grfx.DrawString("リンク", font_menu, getSolidBrush(bkcolor_Head, -10), (int)minus.Width, 0);
                    Add_aryInt_ixyhw((int)minus.Width, 0, (int)minus2.Width, (int)minus.Height, -10, 2);
                    grfx.DrawString("終了", font_menu, getSolidBrush(bkcolor_Head, -11), (int)minus.Width + (int)minus2.Width, 0);
                    Add_aryInt_ixyhw((int)minus.Width + (int)minus2.Width, 0,
                        (int)minus3.Width, (int)minus.Height, -11, 2);

                    grfx.DrawString("印刷", font_menu, getSolidBrush(bkcolor_Head, -12),
                        (int)minus.Width + (int)minus2.Width, (int)minus.Height);
                    Add_aryInt_ixyhw((int)minus.Width + (int)minus2.Width, (int)minus.Height,
                        (int)minus4.Width, (int)minus4.Height, -12, 2);


                    // After the constructor this key always exists, so "受信" (-8) and "送信" (-7) are
                    // always shown.
                    if (ini.ht.ContainsKey("login"))
                    {
                        grfx.DrawString("受信", font_menu, getSolidBrush(bkcolor_Head, -8), 0, (int)minus.Height);
                        Add_aryInt_ixyhw(0, (int)minus.Height, (int)minus.Width, (int)minus.Height, -8,2);
                        grfx.DrawString("送信", font_menu, getSolidBrush(bkcolor_Head, -7), (int)minus.Width, (int)minus.Height);
                        Add_aryInt_ixyhw((int)minus.Width, (int)minus.Height, (int)minus.Width, (int)minus.Height, -7, 2);
                    }                    
                    // The calendar visibility list is shown only together with the menu.
                    checkedListBox1.Enabled = true;
                    checkedListBox1.Visible = true;
                }
                else
                {
                    checkedListBox1.Visible = false;
                    checkedListBox1.Enabled = false;
                }

            }
            else
            {
                // Printing starts from white, so colours set for the screen do not reach the page.
                grfx.FillRectangle(bkcolor_Head_cur, 0, 0, pictureBox1_Width, pictureBox1_Height);
            }
            // Header buttons use codes -1 "<<", -2 "<", -5 title, -3 ">", -4 ">>"; pictureBoxclick
            // passes their negation to tonextday as 1..5.
            if (isgamen == 0 || isgamen == 2)
            {
                //前ボタン
                grfx.FillRectangle(bkcolor_Btn, widtha, 0, widthx, size1.Height);
                Add_aryInt_ixyhw(widtha, 0, widthx, (int)size1.Height, -1, 2);
                grfx.DrawString("<<", font2, getSolidBrush(bkcolor_Head, -1), widtha + widthx / 2 - 15, 0);
            }
            // The "<" position is advanced even when printing, so the title printed below lands
            // where it would be on screen.
            widtha += widthsx + widthx;
            if (isgamen == 0 || isgamen == 2)
            {
                //前ボタン
                grfx.FillRectangle(bkcolor_Btn, widtha, 0, widthx, size1.Height);
                Add_aryInt_ixyhw(widtha, 0, widthx, (int)size1.Height, -2, 2);
                grfx.DrawString("<", font2, getSolidBrush(bkcolor_Head, -2), widtha + widthx / 2 - 10, 0);
            }
            widtha += widthsx + widthx;
            // The title is also a button (-5) that jumps back to today.
            if (isgamen == 0 || isgamen == 2)
            {
                grfx.FillRectangle(bkcolor_Btn, widtha, 0, size1.Width, size1.Height);
                Add_aryInt_ixyhw(widtha, 0, (int)size1.Width, (int)size1.Height, -5, 2);
                grfx.DrawString(Dtm_Add7.ToString("yyyy年  M月"), font2, getSolidBrush(bkcolor_Head, -5), widtha, 0);

                widtha += widthsx + (int)size1.Width;

                grfx.FillRectangle(bkcolor_Btn, widtha, 0, widthx, size1.Height);
                Add_aryInt_ixyhw(widtha, 0, widthx, (int)size1.Height, -3, 2);
                grfx.DrawString(">", font2, getSolidBrush(bkcolor_Head, -3), widtha + widthx / 2 - 10, 0);

                widtha += widthsx + widthx;
                grfx.FillRectangle(bkcolor_Btn, widtha, 0, widthx, size1.Height);
                Add_aryInt_ixyhw(widtha, 0, widthx, (int)size1.Height, -4, 2);
                grfx.DrawString(">>", font2, getSolidBrush(bkcolor_Head, -4), widtha + widthx / 2 - 15, 0);
            }
            else
            {
                // Printed pages get only the month title, in black.
                grfx.DrawString(Dtm_Add7.ToString("yyyy年  M月"), font2, bkcolor_Head2, widtha, 0);
            }

            // Weekday names; with boolMonth each column takes the next name, so column 0 shows "月"
            // and column 6 wraps to "日".
            for (int i = 0; i < 7; i++)
            {
                int youbic=i;
                if (boolMonth)
                {
                    youbic++;
                    if (youbic == 7)
                    {
                        youbic = 0;
                    }
                }
                if (isgamen == 0 || isgamen == 2)
                {
                    grfx.FillRectangle(bkcolor_Btn, widthint, buttonHight, width - 1, buttonHight2 - 1);
                    grfx.DrawString(youbi[youbic], font1, bkcolor_Head, widthint + width / 2 - 10, buttonHight);
                }
                else
                {
                    grfx.DrawRectangle(System.Drawing.Pens.Black, widthint, buttonHight, width, buttonHight2);
                    grfx.DrawString(youbi[youbic], font1, bkcolor_Head2, widthint + width / 2 - 10, buttonHight);
                }
                widthint += width;
            }

            // Splits events: deleted ones are skipped, multi-day ones go to listfukusuday, and
            // same-day ones go to list1day unless they are memo or countdown banners.
            System.Collections.ArrayList aryData = ((clsDates)htMain["aryData_MainData"]).aryData;
            System.Collections.ArrayList list1day = new System.Collections.ArrayList();
            System.Collections.ArrayList listfukusuday = new System.Collections.ArrayList();
            for (int i = 0; i < aryData.Count; i++)
            {
                clsDate cd = (clsDate)aryData[i];
                // With auto sync, a pending delete queues an upload on each paint.
                if (cd.sts == clsDate.int_6_delete)
                {
                    if (ini.ht.ContainsKey("chkAuto"))
                    {
                        start_new_thread("1");
                    }
                    continue;
                }
                // Dates are yyyyMMdd strings, so equal strings mean an event within one day.
                if (cd.datefrom.Equals(cd.dateto))
                {
                    if (cd.place != null && cd.sts != clsDate.int_6_delete)
                    {
                        // Memo events always become banners; countdown events only while their
                        // date is today or later. Past countdowns are drawn in their cell like
                        // normal events.
                        if (cd.place.Equals(AllMemo) || (cd.place.Equals(AtoDay) && cd.datefrom.CompareTo(today) >= 0))
                        {
                            string allmemomsg = null;
                            if (cd.place.Equals(AllMemo))
                            {
                                allmemomsg = cd.data;
                            }
                            else
                            {
                                // Days left = event date minus today. Example: an event 10 days
                                // ahead reads title + "まであと 10 日". The countdown is also added to
                                // list1day, so it shows in its cell as well.
                                TimeSpan ts = DateTime.ParseExact(cd.datefrom, "yyyyMMdd", null) - DateTime.ParseExact(today, "yyyyMMdd", null);
                                allmemomsg = cd.title + "まであと " + ts.Days.ToString() + " 日";
                                list1day.Add(cd);
                            }
                            // Banner height grows with the message's line count, 15 pixels per
                            // line.
                            string[] ary = allmemomsg.Split("\n".ToCharArray());
                            int gyousuubakari = 0;
                            gyousuubakari = ary.Length * gyouheight;
                            grfx.DrawString(allmemomsg, font1, bkcolor_Head2, 0, pictureBox1_Height + alllen);
                            int seq = getSeq(aryData, cd);
                            // Banners get the event's index as code (kind 1), so clicking a banner
                            // opens that event like any other.
                            Add_aryInt_ixyhw(0, pictureBox1_Height + alllen, pictureBox1_Width, gyousuubakari, seq,1);
                            alllen += gyousuubakari;
                            // Memo events are pinned to the last day of next month, so the memo
                            // always sits in a month loaded at startup. Example: if next month has
                            // 30 days, dt1 is its 30th.
                            if (cd.place.Equals(AllMemo))
                            {
                                System.DateTime mmm = System.DateTime.Now.AddMonths(1);
                                int lastday = DateTime.DaysInMonth(mmm.Year, mmm.Month);
                                string dt1 = new System.DateTime(mmm.Year, mmm.Month, lastday).ToString("yyyyMMdd");
                                // A synced memo whose date has drifted is moved, marked updated
                                // and queued for upload.
                                if (cd.sts == clsDate.int_1_googleLink)
                                {
                                    if (!(cd.datefrom.Equals(dt1) && cd.dateto.Equals(dt1)))
                                    {
                                        cd.datefrom = dt1;
                                        cd.dateto = dt1;
                                        cd.sts = clsDate.int_3_update;
                                        start_new_thread("1");
                                    }
                                }
                                else if (cd.sts == clsDate.int_1_googleLink ||
                                    cd.sts == clsDate.int_2_fileRead)
                                {
                                }
                                else
                                {
                                    // Memo events in any other status, for example locally edited
                                    // ones, queue an upload on every paint.
                                    start_new_thread("1");
                                }
                            }
                        }
                        else
                        {
                            // Events with a place that is not a banner, and past countdowns, are
                            // drawn in their day cell.
                            list1day.Add(cd);
                        }
                    }
                    else
                    {
                        list1day.Add(cd);
                    }
                }
                else
                {
                    // Multi-day events are drawn as bars after all cells, by setfukusuday.
                    listfukusuday.Add(cd);
                }

            }
            // Second pass: one iteration per day cell, left to right, then the next week row.
            widthint = 0;
            intheight = buttonHight + buttonHight2;
            // Event id to the y of that event's bar row in the current week; cleared at each week
            // start so bars stack afresh per week.
            System.Collections.Hashtable htgyou = new System.Collections.Hashtable();
            for (int i = 0; i < day_cnt; i++)
            {
                // Background priority: colour for this date, colour for this day of the month,
                // weekday colour; today, other-month and hover colours below may replace it.
                System.Drawing.SolidBrush curbkcolor = bkcolor_Bkc;
                string date1 = workDtm.ToString("yyyyMMdd");
                // Keys in htDayColor are yyyyMMdd, the same text as date1.
                if (htDayColor.ContainsKey(date1))
                {
                    curbkcolor=getSolidBrush((string)htDayColor[date1]);
                }
                else if (htDays.ContainsKey(workDtm.Day))
                {
                    curbkcolor = htDays[workDtm.Day];
                }
                else
                {
                    //days
                    if (workDtm.DayOfWeek == DayOfWeek.Sunday)
                    {
                        curbkcolor = bkcolor_Sun;
                        // Sunday starts a new week row unless weeks start on Monday.
                        if (!boolMonth)
                        {
                            htgyou.Clear();
                        }
                    }
                    else if (workDtm.DayOfWeek == DayOfWeek.Monday)
                    {
                        curbkcolor = bkcolor_Mon;
                        if (boolMonth)
                        {
                            htgyou.Clear();
                        }
                    }
                    else if (workDtm.DayOfWeek == DayOfWeek.Tuesday)
                    {
                        curbkcolor = bkcolor_Tue;
                    }
                    else if (workDtm.DayOfWeek == DayOfWeek.Wednesday)
                    {
                        curbkcolor = bkcolor_Wed;
                    }
                    else if (workDtm.DayOfWeek == DayOfWeek.Thursday)
                    {
                        curbkcolor = bkcolor_Thu;
                    }
                    else if (workDtm.DayOfWeek == DayOfWeek.Friday)
                    {
                        curbkcolor = bkcolor_Fri;
                    }
                    else if (workDtm.DayOfWeek == DayOfWeek.Saturday)
                    {
                        curbkcolor = bkcolor_Sat;
                    }
                }
                // Today is highlighted only on screen, never on paper.
                if (workDtm.ToString("yyyyMMdd").Equals(System.DateTime.Now.ToString("yyyyMMdd")))
                {
                    if (isgamen == 0 || isgamen == 2)
                    {
                        curbkcolor = bkcolor_Today;
                    }
                }
                // Days outside the displayed month are greyed unless "chkOther" is set, even when
                // they are today.
                if (!workDtm.ToString("yyyyMM").Equals(Dtm_Add7.ToString("yyyyMM")))
                {
                    if (!ini.ht.ContainsKey("chkOther"))
                    {
                        curbkcolor = bkcolor_other;
                    }
                }
                // A day cell's code is its date read as an integer, which with eight digits is
                // always at least 1000000 and so never collides with event indexes or button
                // codes.
                if (curent_aryInt != null && curent_aryInt[0] == int.Parse(date1))
                {
                    curbkcolor = bkcolor_cur;
                }
                // On screen the cell is filled; for printing it is outlined, with a small coloured
                // disc behind the day number when the day has a colour.
                if (isgamen == 0)
                {
                    grfx.FillRectangle(curbkcolor, widthint, intheight, width - 1, height - 1);
                }
                else
                {
                    grfx.DrawRectangle(System.Drawing.Pens.Black, widthint, intheight, width, height);
                    // For isgamen 1 the disc is always drawn; for isgamen 2 only when the colour
                    // differs from the plain background.
                    if (isgamen == 1 || curbkcolor != bkcolor_Bkc)
                    {
                        grfx.FillEllipse(curbkcolor, widthint, intheight, 17, 14);
                    }
                }
                // Registered as a day cell (kind 0) and also copied to aryMInt for drag targets.
                Add_aryInt_ixyhw(widthint, intheight, width - 1, height - 1, int.Parse(date1), 0);
                aryMInt.Add(aryInt[aryInt.Count - 1]);
                // First free y for event rows in this cell: just under the day number.
                int baseheightint = intheight + (int)size2.Height;
                int[] aryhwbaseheightint = new int[2];
                aryhwbaseheightint[0] = widthint;
                aryhwbaseheightint[1] = baseheightint;
                // setfukusuday and the bar slot code read these positions during this same paint.
                htIntXY[date1] = aryhwbaseheightint;


                // Collects titles from calendars with column 13 set, so icons can be matched
                // against them after the events are drawn.
                string titles = "";
                // Multi-day events covering this day tint the whole cell with their calendar's
                // column 4 colour when column 5 is "1".
                for (int j = 0; j < listfukusuday.Count; j++)
                {
                    clsDate cd = (clsDate)listfukusuday[j];
                    if ((cd.datefrom.CompareTo(date1) <= 0 && cd.dateto.CompareTo(date1) >= 0)
                        && calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 5).Equals("1"))
                    {
                        grfx.FillRectangle(getSolidBrush(
                            calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 4)), widthint, intheight,
                                width - 1, height - 1);
                    }

                }
                //一日(全日含む)
                for (int j = 0; j < list1day.Count; j++)
                {
                    // Same tint for one-day events starting here; for printing only a small disc
                    // is drawn.
                    clsDate cd = (clsDate)list1day[j];
                    if ((cd.datefrom.Equals(date1))
                        && calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 5).Equals("1"))
                    {
                        if (isgamen == 0)
                        {
                            grfx.FillRectangle(getSolidBrush(
                           calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 4)), widthint, intheight,
                               width - 1, height - 1);
                        }
                        else
                        {
                            grfx.FillEllipse(getSolidBrush(
                                calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 4)), widthint, intheight,
                                17,14);
                        }
                    }

                }
                //別月
                for (int j = 0; j < listfukusuday.Count; j++)
                {
                    // isdraw is cleared when the title is replaced by an icon, and such bars then
                    // do not push the row position down.
                    bool isdraw = true;
                    clsDate cd = (clsDate)listfukusuday[j];
                    // Only visible calendars (column 6) take part in bar layout.
                    if ((cd.datefrom.CompareTo(date1) <= 0 && cd.dateto.CompareTo(date1) >= 0)
                        && calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 6).Equals("1"))
                    {
                        if (calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 13).Equals("1"))
                        {
                            titles = titles + cd.title;
                            if (isgazou(cd.title))
                            {
                                isdraw = false;
                            }
                        }
                        // A bar already placed this week keeps its row. If that row is at or below
                        // the current position minus one row, later rows start just below it, so
                        // text does not overlap the bar. Example: bar at y=70, base 60, row 15
                        // gives 70 >= 45, so base becomes 85.
                        if (htgyou.ContainsKey(cd.eventID))
                        {
                            // This depends on the order of listfukusuday, since one bar's move
                            // changes the test for the next.
                            if ((int)htgyou[cd.eventID] >= baseheightint - gyouheight)
                            {
                                if (isdraw)
                                {
                                    baseheightint = (int)htgyou[cd.eventID];
                                    baseheightint += gyouheight2;
                                }
                            }
                        }
                    }

                }
                
                //別月
                for (int j = 0; j < listfukusuday.Count; j++)
                {
                    // Bars already placed this week are skipped, so each bar gets one slot per
                    // week row.
                    clsDate cd = (clsDate)listfukusuday[j];
                    if (htgyou.ContainsKey(cd.eventID))
                    {
                        continue;
                    }
                    // Same covering test as above: start date ≤ this day ≤ end date, compared as
                    // yyyyMMdd text.
                    if (cd.datefrom.CompareTo(date1) <= 0 && cd.dateto.CompareTo(date1) >= 0
                        && calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 6).Equals("1"))
                    {

                        int[] buf = new int[2];
                        buf[0] = widthint;
                        buf[1] = baseheightint;

                        // The slot is keyed by this date plus event id; setfukusuday looks up
                        // exactly this key for the first day of each week segment.
                        htIntXY[date1 + cd.eventID] = buf;
                        htgyou[cd.eventID] = baseheightint;
                        baseheightint += gyouheight2;
                    }

                }
                //一日(全日含む)
                for (int j = 0; j < list1day.Count; j++)
                {
                    // One-day events are stacked under the bars in list order, one row each.
                    bool isdraw = true;
                    clsDate cd = (clsDate)list1day[j];
                    if ((cd.datefrom.Equals(date1)))
                    {
                        int seq = getSeq(aryData, cd);
                        // The hovered event gets a highlight row and, if tooltips are on and none
                        // is showing yet, its details as a tooltip.
                        if (curent_aryInt != null && curent_aryInt[0] == seq)
                        {
                            if (toolTip1.Active == false &&
                                ini.ht.ContainsKey("chkToolTip"))
                            {
                                toolTip1.SetToolTip(pictureBox1, GetToolTipText(cd));
                                toolTip1.Active = true;
                            }
                            grfx.FillRectangle(bkcolor_cur2,
                                widthint, baseheightint, width - 1, gyouheight);
                        }

                        if (calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 6).Equals("1"))
                        {
                            System.Drawing.Font fnt = null;
                            // Updated or new events are drawn in italic; getFont may queue an
                            // upload for them.
                            if (cd.sts == clsDate.int_3_update || cd.sts == clsDate.int_5_new)
                            {
                                fnt = getFont(calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 10)
                                    , calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 11), "true");
                            }
                            else
                            {
                                fnt = getFont(calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 10)
                                    , calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 11), "false");
                            }

                            // Titles of icon-matching calendars join titles, and events whose
                            // title contains an icon name are not drawn as text.
                            if (calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 13).Equals("1"))
                            {
                                titles = titles + cd.title;
                                if (isgazou(cd.title))
                                {
                                    isdraw = false;
                                }
                            }
                            if (isdraw)
                            {
                                // Text is drawn only in normal mode; in compact mode only the row
                                // space and hit rectangle are kept.
                                if (gyouheight2 == gyouheight_15)
                                {
                                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(widthint, baseheightint, width, gyouheight);
                                    // Screen drawing uses sfs, which trims at a character;
                                    // background mode and printing use the default format.
                                    if (isgamen == 2 || isgamen==1)
                                    {
                                        grfx.DrawString(getTitle(cd),
                                            fnt, getBrush(cd), rect);
                                    }
                                    else
                                    {
                                        grfx.DrawString(getTitle(cd),
                                            fnt, getBrush(cd), rect, sfs);
                                    }
                                }
                                // The hit rectangle is one pixel taller than the row, so
                                // neighbouring rows touch without a gap.
                                Add_aryInt_ixyhw(widthint, baseheightint, width - 1, gyouheight + 1, seq,1);
                                baseheightint += gyouheight;
                            }
                        }
                    }
                }
                // Width of the day number: "0" for days 1-9, "00" otherwise; it places the icons
                // and sizes the day-number hit rectangle.
                System.Drawing.SizeF curSize3 = size3;
                if (workDtm.Day < 10)
                {
                    curSize3 = size2;
                }
                System.Drawing.Font font3cur = font3;
                // A bold italic day number shows that the events need more height than the cell
                // has.
                if (height + 2 < baseheightint - intheight)
                {
                    font3cur = font4;
                }
                grfx.DrawString(workDtm.Day.ToString(), font3cur, getSolidBrush(ini.get("BtnCur")),
                    widthint, intheight);

                // Icons appear only in normal mode, ordered by where their name first occurs in
                // the collected titles.
                if (gyouheight2 == gyouheight_15)
                {
                    System.Collections.ArrayList tmplist = new System.Collections.ArrayList();
                    System.Collections.Hashtable htPosImg = new System.Collections.Hashtable();
                    foreach (string key in htImg.Keys)
                    {
                        // Only the first occurrence counts; two names found at the same position
                        // keep only the later icon.
                        int n = titles.IndexOf(key);
                        if (n >= 0)
                        {
                            tmplist.Add(n);
                            htPosImg[n] = htImg[key];
                        }
                    }
                    // Sorting positions draws icons in the order their names appear.
                    tmplist.Sort();
                    int startx2 = widthint + (int)curSize3.Width;
                    foreach (int n in tmplist)
                    {
                        System.Drawing.Image img = (System.Drawing.Image)htPosImg[n];
                        grfx.DrawImage(img, startx2, intheight);
                        startx2 += img.Size.Width + 1;
                    }

                }

                // Day-number code -10000 - month × 100 - day; example: the 4th of month 7 gives
                // -10704. Hovering it shows all of the day's events as a tooltip; clicking it does
                // nothing because pictureBoxclick drops negative indexes.
                Add_aryInt_ixyhw(widthint, intheight, (int)curSize3.Width, (int)curSize3.Height, -10000 - workDtm.Month * 100 - workDtm.Day, 0);
                // The tooltip is skipped when the events end exactly one row below the cell top.
                if (curent_aryInt != null && curent_aryInt[0] == (-10000 - workDtm.Month * 100 - workDtm.Day) && baseheightint != intheight + gyouheight)
                {
                    string dispmsg = "";
                    dispmsg = getAllday(aryData, workDtm);
                    if (dispmsg.Length > 0)
                    {
                        toolTip1.SetToolTip(pictureBox1, dispmsg);
                        toolTip1.Active = true;
                    }

                }
                workDtm = workDtm.AddDays(1);
                widthint += width;

                // After the seventh cell of a row, x returns to 0 and y moves down one row.
                if (i % 7 == 6)
                {
                    widthint = 0;
                    intheight += height;
                }
            }
            // Bars are drawn after all cells so no cell fill covers them. A bar that starts before
            // the grid begins at firstday, where the slot for its first visible day was recorded.
            for (int i = 0; i < listfukusuday.Count; i++)
            {
                clsDate cd = (clsDate)listfukusuday[i];
                if (calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 6).Equals("1"))
                {
                    // yyyyMMdd strings compare like dates.
                    if (firstday.CompareTo(cd.datefrom) > 0)
                    {
                        setfukusuday(cd, aryData, width, gyouheight2, grfx, bkcolor_cur2, bkcolor_days, firstday,isgamen);
                    }
                    else
                    {
                        setfukusuday(cd, aryData, width, gyouheight2, grfx, bkcolor_cur2, bkcolor_days, cd.datefrom,isgamen);
                    }
                }
            }


            // While dragging, the dragged event's label follows the mouse as a preview.
            if (curent_ary2Int != null)
            {
                int mouseokflg = 0;
                clsDate cdSelect = null;
                for (int i = 0; i < list1day.Count; i++)
                {
                    cdSelect = (clsDate)list1day[i];
                    int seq = getSeq(aryData, cdSelect);
                    if (curent_ary2Int[0] == seq)
                    {
                        mouseokflg = 1;
                        break;
                    }
                }
                // Searches one-day events first, then multi-day ones; cdSelect holds the match
                // when the flag is 1.
                if (mouseokflg == 0)
                {

                    for (int i = 0; i < listfukusuday.Count; i++)
                    {
                        cdSelect = (clsDate)listfukusuday[i];
                        int seq = getSeq(aryData, cdSelect);
                        if (curent_ary2Int[0] == seq)
                        {
                            mouseokflg = 1;
                            break;
                        }
                    }
                }
                // The preview is always italic and, like other text, drawn only in normal mode.
                if (mouseokflg == 1)
                {
                    System.Drawing.Font fnt = getFont(calendarlist.get_from_0_to_1(cdSelect.CalendarListEntryID, 10)
                                   , calendarlist.get_from_0_to_1(cdSelect.CalendarListEntryID, 11), "true");
                    if (gyouheight2 == gyouheight_15)
                    {
                        grfx.DrawString(getTitle(cdSelect),
                            fnt, getBrush(cdSelect), MouseDownEE.X, MouseDownEE.Y);
                    }
                }
            }
            // Only fonts created in this call are disposed; cached fonts and brushes stay alive.
            font1.Dispose();
            font2.Dispose();
            font3.Dispose();
            font4.Dispose();
        }
        /// <summary>
        /// Any failure while painting resets the window to 800×600 at the top left instead of
        /// reporting it.
        /// </summary>
        public void paint()
        {
            try
            {
                paint2();
            }
            catch
            {
                // Resizing fires Resize, which paints again at the new size.
                this.SetBounds(0, 0, 800, 600);
            }
        }
        /// <summary>
        /// Paints into a new bitmap the size of the picture box, with a background image when
        /// "chkhaikei" is set.
        /// </summary>
        public void paint2()
        {
            int pictureBox1_Width = pictureBox1.Width;
            int pictureBox1_Height = pictureBox1.Height;
            // Keeps the week combo at the top-right corner of the picture.
            cmbWeek.SetBounds(pictureBox1_Width - cmbWeek.Width, 0, cmbWeek.Width, cmbWeek.Height);
            if (pictureBox1_Width > 10 && pictureBox1_Height > 10)
            {
                // The old bitmap is disposed before it is replaced, so repeated paints do not pile
                // up images.
                pictureBox1.Image?.Dispose();
                pictureBox1.Image = new Bitmap(pictureBox1_Width, pictureBox1_Height);
                Graphics grfx;
                grfx = Graphics.FromImage(pictureBox1.Image);

                // Hashtable.Contains tests keys, like ContainsKey.
                if (ini.ht.Contains("chkhaikei"))
                {
                    if (GazouFile == null)
                    {
                        string[] ary = Directory.GetFiles(Util.GetAppPath("bkimg"));
                        if (ary.Length > 0)
                        {
                            // Picks a file by the current millisecond and, if that is the one
                            // saved at the last close, takes the next. Example: 3 files at 500 ms
                            // gives index 2; if that matches, index 501 % 3 = 0.
                            int int1 = DateTime.Now.Millisecond;
                            GazouFile = ary[int1 % ary.Length];
                            if (ini.ht.Contains("GazouFile"))
                            {
                                string str1 = ini.get("GazouFile");
                                if (GazouFile.Equals(str1))
                                {
                                    GazouFile = ary[(int1 + 1) % ary.Length];
                                }
                            }
                        }
                    }
                    paintMain(pictureBox1_Width, pictureBox1_Height, grfx, 2);
                }
                else
                {
                    paintMain(pictureBox1_Width, pictureBox1_Height, grfx, 0);
                }
                grfx.Dispose();
            }
        }
        /// <summary>
        /// Lists every event covering workDtm, one line each, for the day tooltip and the tray tip.
        /// Groups: multi-day all-day, one-day all-day, one-day timed, multi-day timed; each group
        /// is sorted as text. Returns "" when nothing covers the day.
        /// </summary>
        public string getAllday(System.Collections.ArrayList aryData, System.DateTime workDtm)
        {
            string retstr = "";
            System.Collections.ArrayList chkAllONE = new System.Collections.ArrayList();
            System.Collections.ArrayList chkAllTWO = new System.Collections.ArrayList();
            System.Collections.ArrayList NOchkAllONE = new System.Collections.ArrayList();
            System.Collections.ArrayList NOchkAllTWO = new System.Collections.ArrayList();
            for (int j = 0; j < aryData.Count; j++)
            {
                clsDate buf2 = (clsDate)aryData[j];
                if (buf2.datefrom.CompareTo(workDtm.ToString("yyyyMMdd")) <= 0
                    && buf2.dateto.CompareTo(workDtm.ToString("yyyyMMdd")) >= 0)
                {
                    // chkAll marks all-day events; the same-day test then sorts each into its
                    // one-day or multi-day group.
                    if (buf2.chkAll)
                    {
                        if (buf2.datefrom.Equals(workDtm.ToString("yyyyMMdd")) &&
                           buf2.dateto.Equals(workDtm.ToString("yyyyMMdd")))
                        {
                            chkAllONE.Add(GetToolTipText2(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                        else
                        {
                            NOchkAllONE.Add(GetToolTipText2(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                    }
                    else
                    {
                        if (buf2.datefrom.Equals(workDtm.ToString("yyyyMMdd")) &&
                            buf2.dateto.Equals(workDtm.ToString("yyyyMMdd")))
                        {
                            chkAllTWO.Add(GetToolTipText2(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                        else
                        {
                            NOchkAllTWO.Add(GetToolTipText2(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                    }
                }
                }
            // Sorting plain strings orders lines by their leading time or date text.
            chkAllONE.Sort();
            chkAllTWO.Sort();
            NOchkAllTWO.Sort();
            NOchkAllONE.Sort();
            // Lines are joined with "\n" with no trailing newline.
            foreach (string word in NOchkAllONE)
            {

                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            foreach (string word in chkAllONE)
            {

                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            foreach (string word in chkAllTWO)
            {
                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            foreach (string word in NOchkAllTWO)
            {

                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            return retstr;
        }
        /// <summary>
        /// Same grouping and order as getAllday but with the shorter GetToolTipText3 lines;
        /// setNotifyIcon uses it when the full text is too long.
        /// </summary>
        public string getAllday2(System.Collections.ArrayList aryData, System.DateTime workDtm)
        {
            string retstr = "";
            System.Collections.ArrayList chkAllONE = new System.Collections.ArrayList();
            System.Collections.ArrayList chkAllTWO = new System.Collections.ArrayList();
            System.Collections.ArrayList NOchkAllONE = new System.Collections.ArrayList();
            System.Collections.ArrayList NOchkAllTWO = new System.Collections.ArrayList();
            for (int j = 0; j < aryData.Count; j++)
            {
                clsDate buf2 = (clsDate)aryData[j];
                if (buf2.datefrom.CompareTo(workDtm.ToString("yyyyMMdd")) <= 0
                    && buf2.dateto.CompareTo(workDtm.ToString("yyyyMMdd")) >= 0)
                {
                    if (buf2.chkAll)
                    {
                        if (buf2.datefrom.Equals(workDtm.ToString("yyyyMMdd")) &&
                           buf2.dateto.Equals(workDtm.ToString("yyyyMMdd")))
                        {
                            chkAllONE.Add(GetToolTipText3(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                        else
                        {
                            NOchkAllONE.Add(GetToolTipText3(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                    }
                    else
                    {
                        if (buf2.datefrom.Equals(workDtm.ToString("yyyyMMdd")) &&
                            buf2.dateto.Equals(workDtm.ToString("yyyyMMdd")))
                        {
                            chkAllTWO.Add(GetToolTipText3(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                        else
                        {
                            NOchkAllTWO.Add(GetToolTipText3(workDtm.ToString("yyyyMMdd"), buf2));
                        }
                    }
                }
            }
            chkAllONE.Sort();
            chkAllTWO.Sort();
            NOchkAllTWO.Sort();
            NOchkAllONE.Sort();
            foreach (string word in NOchkAllONE)
            {

                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            foreach (string word in chkAllONE)
            {

                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            foreach (string word in chkAllTWO)
            {
                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            foreach (string word in NOchkAllTWO)
            {

                if (retstr.Length == 0)
                {
                    retstr = word;
                }
                else
                {
                    retstr = retstr + "\n" + word;
                }
            }
            return retstr;
        }
        /// <summary>
        /// Draws one week segment of a multi-day bar from date, then calls itself for the next
        /// week. The slot comes from htIntXY[date + eventID]; without it nothing is drawn and the
        /// recursion stops.
        /// </summary>
        public void setfukusuday(clsDate cd, System.Collections.ArrayList aryData, int width, int heightint, Graphics grfx, System.Drawing.Brush brush_cur, System.Drawing.Brush brush_days, string date,int isgamen)
        {
            // A missing slot happens when the event is hidden or the date is outside the grid.
            int[] hw2 = (int[])htIntXY[date + cd.eventID];
            if ((hw2) != null)
            {
                // dtm1 gives the weekday of the segment start, and the end date is counted from
                // the same date.
                System.DateTime dtm1 = System.DateTime.ParseExact(date, "yyyyMMdd", null);
                int seq = getSeq(aryData, cd);
                System.DateTime tt1 = System.DateTime.ParseExact(cd.dateto, "yyyyMMdd", null);
                System.DateTime tt2 = System.DateTime.ParseExact(date, "yyyyMMdd", null);
                System.TimeSpan ts = tt1 - tt2;
                // Days from this segment's start to the event end, inclusive. Example: from a
                // Thursday to the next Tuesday gives 5 + 1 = 6.
                int daycnt = ts.Days + 1;
                // The width covers all remaining days, also past the end of the week row; the next
                // segment is drawn by the recursive call.
                int widthtmp = width * daycnt;
                // With a background image bars are only outlined so the picture shows through.
                if (isgamen == 2)
                {
                    grfx.DrawRectangle(System.Drawing.Pens.LightGray, hw2[0], hw2[1], widthtmp - 2, heightint - 1);
                }
                else
                {
                    grfx.FillRectangle(brush_days, hw2[0], hw2[1], widthtmp - 2, heightint - 1);
                }
                // The hovered bar is highlighted and may get a tooltip, as with one-day events.
                if (curent_aryInt != null && curent_aryInt[0] == seq)
                {
                    if (toolTip1.Active == false &&
                        ini.ht.ContainsKey("chkToolTip"))
                    {
                        toolTip1.SetToolTip(pictureBox1, GetToolTipText(cd));
                        toolTip1.Active = true;
                    }
                    grfx.FillRectangle(brush_cur, hw2[0], hw2[1], widthtmp, heightint);
                }

                // heightint is gyouheight2, so text is drawn only in normal mode.
                if (heightint == gyouheight_15)
                {
                    System.Drawing.Font fnt = null;
                    if (cd.sts == clsDate.int_3_update || cd.sts == clsDate.int_5_new)
                    {
                        fnt = getFont(calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 10)
                            , calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 11), "true");
                    }
                    else
                    {
                        fnt = getFont(calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 10)
                            , calendarlist.get_from_0_to_1(cd.CalendarListEntryID, 11), "false");
                    }
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(hw2[0], hw2[1], widthtmp - 2, heightint - 1);
                    grfx.DrawString(getTitle(cd),
                        fnt, getBrush(cd), rect, sfs);
                }
                // The hit rectangle spans the same width as the bar.
                Add_aryInt_ixyhw(hw2[0], hw2[1], widthtmp, heightint, seq,1);
                // Days left in this week after dtm1. Sunday-start weeks: Thursday (4) gives 2.
                // Monday-start weeks add 1 and wrap 7 to 0, so Sunday gives 0 and Monday 6.
                int ii = 6 - ((int)(dtm1.DayOfWeek));
                if (boolMonth)
                {
                    ii = ii + 1;
                    if (ii == 7)
                    {
                        ii = 0;
                    }
                }
                // Continues on the first day of next week when the event lasts longer. Example:
                // Thursday to Tuesday: 6 - 1 = 5 > 2, so it recurses on Sunday with 3 days left,
                // and Sunday's ii = 6 ends it.
                if (daycnt - 1 > ii)
                {
                    setfukusuday(cd, aryData, width, heightint, grfx, brush_cur, brush_days, dtm1.AddDays(ii + 1).ToString("yyyyMMdd"),isgamen);
                }
            }
        }
        /// <summary>
        /// Index of key in ary by Equals, or -1. This index is the event code stored in the hit
        /// rectangles.
        /// </summary>
        public int getSeq(System.Collections.ArrayList ary, clsDate key)
        {
            for (int i = 0; i < ary.Count; i++)
            {
                if (ary[i].Equals(key))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Starts the timer that clears hover when the cursor leaves the window, then repaints.
        /// </summary>
        private void Form1_Activated(object sender, EventArgs e)
        {
            if (!timer2.Enabled)
            {
                timer2.Enabled = true;
            }
            paint();
        }

        /// <summary>
        /// Saves the window's position and size into the settings unless it lies at large negative
        /// coordinates, such as while minimized; "chkMinusXY" saves them anyway.
        /// </summary>
        private void location()
        {
            // Height is compared with 10 and width with -10.
            if (ini.ht.ContainsKey("chkMinusXY") ||
                (
                Location.X > -10
                && Location.Y > -10
                && Height > 10
                && Width > -10)
                )
            {
                ini.ht["x"] = Location.X.ToString();
                ini.ht["y"] = Location.Y.ToString();
                ini.ht["h"] = Height.ToString();
                ini.ht["w"] = Width.ToString();
            }
        }
        /// <summary>
        /// Attached in Form1_Load, so restoring bounds there triggers it but construction does not.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                // With "chkMini", minimizing hides the window and shows the tray icon; isClose
                // marks that it was hidden, not closed.
                if (ini.ht.ContainsKey("chkMini"))
                {
                    this.Text = thistext;
                    notifyIcon1.Visible = true;
                    Visible = false;
                    isClose = true;
                }

            }
            else
            {
                location();
                paint();
            }
        }

        /// <summary>
        /// Tooltip for one event: title, then its date range (all-day only when it spans days) or
        /// date-and-time range, then place and description with carriage returns turned into
        /// spaces.
        /// </summary>
        private string GetToolTipText(clsDate cd)
        {
            string retstr=cd.title;
            if (cd.chkAll)
            {
                if (!cd.datefrom.Equals(cd.dateto))
                {
                    retstr = retstr + "\n" + Util.getDateStr(cd.datefrom) + "-" + Util.getDateStr(cd.dateto);
                }
            }
            else
            {
                retstr = retstr + "\n" + Util.getDateStr(cd.datefrom) + " " + Util.getTimeStr(cd.timefrom) + "-" + Util.getDateStr(cd.dateto) + " " +
                    Util.getTimeStr(cd.timeto);
            }
            if (cd.place != null && cd.place.Length > 0)
            {
                retstr = retstr + "\n" + cd.place;
            }
            if (cd.data != null && cd.data.Length > 0)
            {
                retstr = retstr + "\n" + cd.data.Replace('\r', ' ');
            }

            return retstr;
        }
        /// <summary>
        /// One line for the day list: times only where the event starts or ends on datestr, date
        /// plus time otherwise, then place and title. Example: a timed event within datestr gives
        /// start-end, place, title; an all-day one-day event gives just place and title.
        /// </summary>
        private string GetToolTipText2(string datestr, clsDate cd)
        {
            string retstr = "";
            if (cd.chkAll)
            {
                if (!cd.datefrom.Equals(cd.dateto))
                {
                    retstr = Util.getDateStr(cd.datefrom) + "-" + Util.getDateStr(cd.dateto);
                }
            }
            else
            {
                // On the event's start day the date is left out, since the line sits under that
                // day already.
                if (datestr.Equals(cd.datefrom))
                {
                    retstr = Util.getTimeStr(cd.timefrom);
                }
                else
                {
                    retstr = Util.getDateStr(cd.datefrom) + " " + Util.getTimeStr(cd.timefrom);
                }
                retstr = retstr + "-";
                if (datestr.Equals(cd.dateto))
                {
                    retstr = retstr + Util.getTimeStr(cd.timeto);
                }
                else
                {
                    retstr = retstr + Util.getDateStr(cd.dateto) + " " +
                        Util.getTimeStr(cd.timeto);
                }
            }
            if (cd.place != null && cd.place.Length > 0)
            {
                retstr = retstr + " " + cd.place;
            }
            if (retstr.Length > 0)
            {
                retstr += " ";
            }
            retstr += cd.title;
            return retstr.Trim ();
        }
        /// <summary>
        /// Short line for the tray tip: raw start time directly followed by the title, on the start
        /// day of timed events only; otherwise just the title.
        /// </summary>
        private string GetToolTipText3(string datestr, clsDate cd)
        {
            string retstr = "";
            if (cd.chkAll == false)
            {
                if (datestr.Equals(cd.datefrom))
                {
                    retstr = cd.timefrom;
                }
            }
            retstr += cd.title;
            return retstr.Trim ();
        }
        /// <summary>
        /// Starts a possible drag: finds the topmost event rectangle under the press and stores its
        /// index in curent_ary2Int. Buttons, day cells and day numbers fall outside 0..999999 and
        /// never start a drag.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            int intcnt = aryInt.Count;
            MouseDownEE = e;
            // Resets drag state before each press; DtmMove1 keeps its old value until the mouse
            // moves over a day.
            curent_ary2Int = null;
            DtmMove2 = null;
            DtmMove3 = null;
            for (int i = 0; i < aryInt.Count; i++)
            {
                // Searches from the end so an item drawn on top wins over the cell under it.
                int[] buf = (int[])aryInt[intcnt - i - 1];
                if (MouseDownEE.X > buf[1] && MouseDownEE.X < buf[3]
                    && MouseDownEE.Y > buf[2] && MouseDownEE.Y < buf[4]
                    && buf[0] >= 0 && buf[0] < 1000000)
                {
                    int no1 = buf[0];
                    System.Collections.ArrayList aryData = ((clsDates)htMain["aryData_MainData"]).aryData;
                    // An index past the event list can remain in aryInt until the next paint after
                    // events were removed.
                    if (no1 >= aryData.Count || no1 < 0)
                    {
                        return;
                    }
                    clsDate cd1 = (clsDate)aryData[no1];
                    // Read-only events cannot be dragged; the press then starts nothing.
                    if (cd1 != null && cd1.readOnly == true)
                    {
                        return;
                    }
                    curent_ary2Int = new int[5];
                    curent_ary2Int[0] = buf[0];
                    break;
                }
            }
        }
        /// <summary>
        /// Either hides to the tray ("chkClose") or really closes: it stops downloads, waits for
        /// the worker, then saves settings and writes every loaded month back to its file.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            timer2.Enabled = false;
            // A Windows shutdown, or a close after isClose was set, always goes on to the real
            // close.
            if (!isClose && e.CloseReason != CloseReason.WindowsShutDown)
            {
                if (ini.ht.ContainsKey("chkClose"))
                {
                    isClose = true;
                    this.Text = thistext;
                    Visible = false;
                    notifyIcon1.Visible = true;
                    e.Cancel = true;
                    return;
                }
            }
            // Setting "end" makes ThreadMethod skip remaining downloads; uploads still run.
            notifyIcon1.Visible = false;
            this.Visible = false;
            htMain["end"] = true;
            int i = 0;

            // Waits up to 30 seconds for the queue to drain. DoEvents lets the worker's Invoke
            // calls run, because they need this UI thread.
            for (; i < 30; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                if (AryThread.Count == 0)
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }
            // Saved after waiting, so calendar changes made by the last sync are included.
            calendarlist.save();
            // The hidden sync box being unchecked stores "c" = "1", which Form1_Load reads to
            // leave it unchecked.
            if (checkBox1.Checked == false)
            {
                ini.ht["c"] = "1";
            }
            if (GazouFile == null)
            {
                ini.ht.Remove("GazouFile");
            }
            else
            {
                ini.ht["GazouFile"] = GazouFile;
            }
            location();
            ini.save();
            ini_month.save();
            clsDates cd = (clsDates)htMain["aryData_MainData"];
            Util.debugout2("I:" + cd.aryData.Count.ToString());
            cd.sort();
            System.Collections.ArrayList aryData = cd.aryData;
            // Each month file is cleared and refilled with the events starting in that month.
            // Events whose start month is not in htDate are not written by this loop.
            foreach (string strym in htDate.Keys)
            {
                datadetail ad = (datadetail)htDate[strym];
                ad.ary0.Clear();
                ad.ary1.Clear();
                ad.ary2.Clear();
                foreach (clsDate cdp in aryData)
                {
                    // The month of an event is the first six characters of its yyyyMMdd start
                    // date.
                    if (strym.Equals(cdp.datefrom.Substring(0, 6)))
                    {
                        string[] ay = cdp.getStrs();
                        ad.update(ay, cdp.getStr());
                    }
                }
                ad.save();
            }
        }
        /// <summary>
        /// Applies display settings: view mode from the week combo text, taskbar or tray presence,
        /// and window opacity from a percentage.
        /// </summary>
        private void iniPaint()
        {
            string str1 = ini.get("cmbWeek");
            if (str1.Equals("１週"))
            {
                showWeekNumber=1;
            }
            else if (str1.Equals("２週"))
            {
                showWeekNumber = 2;
            }
            else if (str1.Equals("３週"))
            {
                showWeekNumber = 3;
            }
            else if (str1.Equals("通常＋１週"))
            {
                showWeekNumber = 4;
            }
            else
            {
                showWeekNumber = 0;
            }

            // With "chkAlwaysMini" the window leaves the taskbar and lives in the tray.
            if (ini.ht.ContainsKey("chkAlwaysMini"))
            {
                this.ShowInTaskbar = false;
                notifyIcon1.Visible = true;
            }
            else
            {
                this.ShowInTaskbar = true;
                notifyIcon1.Visible = false;
            }
            // Opacity is stored as a percent; example "80" gives 0.8. An empty value becomes 100.
            string buf = ini.get("txtOp");
            if (buf.Length == 0)
            {
                ini.ht["txtOp"]="100";
                buf = "100";
            }
            this.Opacity = double.Parse(buf) / 100;
            

        }
        /// <summary>
        /// Opens the settings dialog, which changes settings and calendars through htMain, then
        /// reloads the cached values that depend on them and repaints.
        /// </summary>
        private void BtnConfig_Click(object sender, EventArgs e)
        {
            Form3 f3 = new Form3(htMain);
            f3.ShowDialog();
            // Only the brushes keyed by calendar name are cleared; the other caches are keyed by
            // colour value and stay valid.
            htBbrush.Clear();
            AllMemo = ini.get("AllMemo");
            AtoDay = ini.get("AtoDay");
            pictureBox1.BackColor = Color.FromArgb(int.Parse(ini.ht["BtnOut"].ToString()));

            if (Visible)
            {
                this.Text = thistext;
            }
            // The settings dialog can change the week start, so it is read again before iniPaint.
            boolMonth = (ini.ht.ContainsKey("chkMon"));
            iniPaint();
            paintNew();
        }
        public void paintNew()
        {
            paint();
        }

        /// <summary>
        /// Forces a download of the displayed month: it clears the startup delay and the records
        /// that would let start_read skip the month.
        /// </summary>
        private void BtnReceive_Click(object sender, EventArgs e)
        {
            // Manual receive ends the startup delay at once.
            if (isstartok)
            {
                isstartok = false;
            }
            string ymm = Dtm_Add7.ToString("yyyyMM");
            System.Collections.ArrayList ary = (System.Collections.ArrayList)htMain["loadcal"];
            // Removing the month from "loadcal" and its time from ini_month makes start_read treat
            // it as never downloaded.
            if (ary.Contains(ymm))
            {
                ary.Remove(ymm);
            }
            // The month is removed from the table only when a time was stored for it.
            if (ini_month.get(ymm).Length != 0)
            {
                ini_month.ht.Remove(ymm);
            }
            start_read(ymm);
        }

        /// <summary>
        /// Refills the visibility list from the calendars: name from column 1, checked when column
        /// 6 is "1".
        /// </summary>
        private void setcheck()
        {
            // Suppresses ItemCheck while boxes are set in code; otherwise each SetItemChecked
            // would write back to calendarlist.
            ischecknow = true;
            checkedListBox1.Items.Clear();

            for (int i = 0; i < calendarlist.ary0.Count; i++)
            {
                checkedListBox1.Items.Add(calendarlist.get_1(i,1));
                checkedListBox1.SetItemChecked(i, calendarlist.get_1(i,6).Equals ("1"));
            }
            ischecknow = false;
        }


        /// <summary>
        /// Finishes setup after the handle exists: title, calendar list, view settings, saved
        /// bounds, icons and tray tip. Any failure is logged and the window falls back to default
        /// bounds.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                Util.debugout("Form1_Load_Start");

                this.Text = thistext;
                setcheck();
                // "c" is set to "1" on close only when the box was unchecked; any other value
                // checks it.
                if (!ini.get("c").Equals("1"))
                {
                    checkBox1.Checked = true;
                }

                // Read before iniPaint and before the first paint, so the grid and weekday header
                // agree.
                boolMonth = (ini.ht.ContainsKey("chkMon"));
                iniPaint();

                // Attached here, so restoring the bounds below already saves and repaints through
                // Form1_Resize.
                this.Resize += new EventHandler(Form1_Resize);

                // Missing or non-numeric values land in the catch, which uses a default size and
                // position.
                try
                {
                    int x = int.Parse(ini.get("x"));
                    int y = int.Parse(ini.get("y"));
                    int w = int.Parse(ini.get("w"));
                    int h = int.Parse(ini.get("h"));
                    // Without "chkMinusXY", saved bounds with a value of -10 or less are ignored
                    // and the designer bounds remain.
                    if (ini.ht.ContainsKey("chkMinusXY"))
                    {
                        this.SetBounds(x, y, w, h);
                    }
                    else if (x > -10 && y > -10 && w > -10 && h > -10)
                    {
                        this.SetBounds(x, y, w, h);
                    }
                }
                catch
                {
                    // 初回起動（位置が未保存）
                    this.SetBounds(50, 50, 640, 505);
                }
                // Every readable image in the "img" folder becomes an icon keyed by its file name;
                // unreadable files are skipped.
                string dir1 = Util.GetAppPath("img");
                foreach (string str1 in Util.GetFileList(dir1))
                {
                    string str2 = Path.Combine(dir1, str1);
                    Util.debugout(str2);
                    try
                    {
                        System.Drawing.Bitmap bit = new System.Drawing.Bitmap(str2);
                        bit.MakeTransparent();
                        string key = Path.GetFileNameWithoutExtension(str2);
                        htImg[key] = bit;
                    }
                    catch
                    {

                    }
                }
                // Fills the tray tip with today's events.
                setNotifyIcon(DateTime.Now.ToString("yyyyMM"));
                Util.debugout("Form1_Load_End");
            }
            catch (Exception ee)
            {
                Util.debugout(ee.Message);
                this.SetBounds(50, 50, 640, 505);
            }
        }
        private void BtnL_Click(object sender, EventArgs e)
        {
            setDtm(false, -1);
            paint();
        }
        private void BtnR_Click(object sender, EventArgs e)
        {
            setDtm(false, 1);
            paint();
        }
        /// <summary>
        /// One navigation step. Month views (0 and 4) move DtmNow by months, or years when isYear,
        /// and reset the week offset. Week views move by weeks, or by months when isYear. Example:
        /// in week mode with workWeek 2, Dtm_Add7 is DtmNow + 14 days.
        /// </summary>
        public void setDtm(bool isYear, int cnt)
        {
            // Modes 0 and 4 use whole months for both step sizes.
            if (showWeekNumber == 0 || showWeekNumber == 4)
            {
                if (isYear)
                {
                    DtmNow = DtmNow.AddYears(cnt);
                }
                else
                {
                    DtmNow = DtmNow.AddMonths(cnt);
                }
                workWeek = 0;
            }
            else
            {
                // In week views, "<<" and ">>" step one month and "<" and ">" step one week.
                if (isYear)
                {
                    DtmNow = DtmNow.AddMonths(cnt);
                    workWeek = 0;
                }
                else
                {
                    workWeek = workWeek + cnt;
                }
            }
        // Every call recomputes the displayed date from the anchor and the week offset.
        Dtm_Add7 = DtmNow.AddDays(workWeek * 7);
        }
        private void BtnLL_Click(object sender, EventArgs e)
        {
            setDtm(true, -1);
            paint();
        }
        private void BtnRR_Click(object sender, EventArgs e)
        {
            setDtm(true, 1);
            paint();
        }

        /// <summary>
        /// Runs on the worker thread to download month str (yyyyMM) through the shared clsGoogle
        /// instance. The final step runs on the UI thread through Invoke.
        /// </summary>
        public void threadread(string str)
        {
            this_setText1("ダウンロード");
            // One clsGoogle is created on first use and kept in htMain for later jobs.
            clsGoogle cg = null;
            if (htMain.ContainsKey("googlelink"))
            {
                cg = (clsGoogle)htMain["googlelink"];
            }
            else
            {
                cg = new clsGoogle(htMain);
                htMain["googlelink"] = cg;
            }
            string[] LOGINS = new string[5];
            LOGINS[0] = ini.get("login");
            LOGINS[1] = ini.get("login1");
            LOGINS[2] = ini.get("login2");
            LOGINS[3] = ini.get("login3");
            LOGINS[4] = ini.get("login4");
            // delaryinit runs before the reads and delaryExecute after them, both on the same
            // shared instance.
            cg.delaryinit();

            // A run token from the clock's minutes, seconds and milliseconds. Example: 12 min 34 s
            // 567 ms gives 1234567. The same token goes to every read in this run and to
            // g_readstart_after.
            int intcnt = int.Parse(System.DateTime.Now.ToString("mmssfff"));
            for (int i = 0; i < LOGINS.Length; i++)
            {
                // One read per filled login slot; every call passes null and the same month.
                if (LOGINS[i] != null && LOGINS[i].Length > 0 )
                {
                    cg.g_readstart(null, str, intcnt);
                }
            }
            // Runs once after all reads, with the same month and token.
            cg.g_readstart_after(str, intcnt);
            Invoke(new MethodInvoker(cg.delaryExecute));
        }

        /// <summary>
        /// Returns the password entry whose slot holds the given login, passed through
        /// ini.getpass2; "" when no slot matches.
        /// </summary>
        public string getPassward(string login)
        {
            string[] LOGINS = new string[5];
            string[] PASSWORD = new string[5];
            LOGINS[0] = ini.get("login");
            LOGINS[1] = ini.get("login1");
            LOGINS[2] = ini.get("login2");
            LOGINS[3] = ini.get("login3");
            LOGINS[4] = ini.get("login4");
            PASSWORD[0] = ini.get("password");
            PASSWORD[1] = ini.get("password1");
            PASSWORD[2] = ini.get("password2");
            PASSWORD[3] = ini.get("password3");
            PASSWORD[4] = ini.get("password4");
            // Slots are matched by position: login, login1 .. login4 pair with password, password1
            // .. password4.
            for (int i = 0; i < LOGINS.Length; i++)
            {
                if (LOGINS[i] != null && LOGINS[i].Length > 0 && login.Equals(LOGINS[i]))
                {
                    return ini.getpass2(PASSWORD[i]);
                }
            }
            return "";
        }
        /// <summary>
        /// Runs on the worker thread and uploads local changes of events in calendars of type
        /// "Google". Each handled event is then removed locally and its month downloaded again, so
        /// the store holds the server's copy.
        /// </summary>
        public void threadadd()
        {
            this_setText1("アップロード");
            System.Collections.Hashtable htGoogleAccount = new System.Collections.Hashtable();

            clsDates cd = (clsDates)htMain["aryData_MainData"];
            System.Collections.ArrayList aryData = cd.aryData;
            Util.debugout2("C:" + aryData.Count.ToString());
            clsGoogle cg = null;
            if (htMain.ContainsKey("googlelink"))
            {
                cg = (clsGoogle)htMain["googlelink"];
            }
            else
            {
                cg = new clsGoogle(htMain);
                htMain["googlelink"] = cg;
            }
            System.Collections.ArrayList delist = new System.Collections.ArrayList();
            System.Collections.ArrayList ymlist = new System.Collections.ArrayList();
            System.Collections.ArrayList aryCopy = null;
            // The list is copied on the UI thread, so the loop does not walk a list the UI may
            // change.
            Invoke(new MethodInvoker(() => aryCopy = new System.Collections.ArrayList(aryData)));
            for (int i = 0; i < aryCopy.Count; i++)
            {
                clsDate cd2 = (clsDate)aryCopy[i];
                // Read-only events are never uploaded.
                if (cd2.readOnly)
                {
                    continue;
                }
                bool isgoogle = true;
                // Upload only events whose type names a calendar whose column 2 is "Google";
                // others are skipped.
                for (int j = 0; j < calendarlist.ary0.Count; j++)
                {
                    if (calendarlist.get_1(j, 1).Equals(cd2.type)
                        && calendarlist.get_1(j, 2).Equals("Google"))
                    {
                        isgoogle = false;
                        break;
                    }
                }
                if (isgoogle)
                {
                    continue;
                }
                // Deleted events are deleted remotely. A failure is only written to the console,
                // and the event still counts as done.
                if (cd2.sts == clsDate.int_6_delete)
                {
                    try
                    {
                        cg.Delete(cd2.user, cd2.CalendarListEntryID, cd2.eventID).Wait();
                    }
                    catch (AggregateException ex)
                    {

                        // Since we've called .Wait() instead of awaiting, 
                        // the aggregate error is thrown in the catch block.
                        foreach (var innerException in ex.InnerExceptions)
                        {
                            Console.WriteLine("ERROR: " + innerException.Message);
                        }
                    }
                    // Done events are collected and removed locally after the loop.
                    delist.Add(cd2);
                }
                else
                {
                    // An event moved to another calendar is deleted from the old one (unless it
                    // was never uploaded) and added to the new one with an empty event id.
                    if (cd2.uri_old != null && !cd2.CalendarListEntryID.Equals(cd2.uri_old))
                    {
                        if (cd2.sts != clsDate.int_5_new)
                        {
                            try
                            {
                                cg.Delete(cd2.user_old, cd2.uri_old, cd2.eventID).Wait();
                            }
                            catch (AggregateException ex)
                            {

                                // Since we've called .Wait() instead of awaiting, 
                                // the aggregate error is thrown in the catch block.
                                foreach (var innerException in ex.InnerExceptions)
                                {
                                    Console.WriteLine("ERROR: " + innerException.Message);
                                }
                            }
                        }
                        // Exceptions from AddUpd are not caught here; they end the job in
                        // ThreadMethod's catch.
                        cg.AddUpd(cd2.user, cd2.CalendarListEntryID, cd2.title,
                            cd2.data, cd2.place, cd2.chkAll, cd2.getDate(2), cd2.getDate(3), ""
                            ).Wait();
                        delist.Add(cd2);
                    }
                    else if (cd2.sts == clsDate.int_3_update)
                    {
                        // Updates pass the existing event id; new events pass "".
                        cg.AddUpd(cd2.user, cd2.CalendarListEntryID, cd2.title,
                            cd2.data, cd2.place, cd2.chkAll, cd2.getDate(2), cd2.getDate(3), cd2.eventID
                            ).Wait();
                        delist.Add(cd2);
                    }
                    else if (cd2.sts == clsDate.int_5_new)
                    {
                        cg.AddUpd(cd2.user, cd2.CalendarListEntryID, cd2.title,
                            cd2.data, cd2.place, cd2.chkAll, cd2.getDate(2), cd2.getDate(3), ""
                            ).Wait();
                        delist.Add(cd2);
                    }
                }
            }
            // Handled events are marked deleted and removed on the UI thread; their months are
            // collected for downloading again.
            foreach (clsDate cdpp in delist)
            {
                // Marking them deleted also makes paintMain skip them if they are drawn before
                // removal.
                cdpp.sts = clsDate.int_6_delete;
                Invoke(new MethodInvoker(() => aryData.Remove(cdpp)));
                // Key "yyyyMM\ttype\tid"; each month and calendar pair is downloaded once.
                string ym = cdpp.datefrom.Substring(0, 6) + "\t" + cdpp.type + "\t" + cdpp.CalendarListEntryID;
                if(!ymlist.Contains (ym))
                    ymlist.Add(ym);
                // Only the keys of this table matter below: one read is made per distinct user.
                htGoogleAccount[cdpp.user] = getPassward(cdpp.user);
            }
            Util.debugout2("D:" + cd.aryData.Count.ToString());
            foreach (string buf in ymlist)
            {
                string[] buf2 = buf.Split("\t".ToCharArray());
                // A month not loaded yet is loaded first, on the UI thread.
                if (!htDate.ContainsKey(buf2[0]))
                {
                    Invoke(new MethodInvoker(() => setAryData(buf2[0])));
                }
                // A new token per month, shared by its reads and the deleteMonth call that
                // follows.
                int ymint = int.Parse(System.DateTime.Now.ToString("mmssfff"));

                // Every call passes null and the same month, so the count of distinct users only
                // sets how many reads are made.
                foreach (string userkey in htGoogleAccount.Keys)
                {
                    cg.g_readstart(null, buf2[0], ymint);
                }

                // Runs on the UI thread after the reads, with the month, the calendar type and the
                // same token.
                Invoke(new MethodInvoker(() => cd.deleteMonth(buf2[0], buf2[1], false, ymint)));
            }

            // Runs last, on the UI thread, after all months are handled.
            Invoke(new MethodInvoker(cd.setLocalColor));
        }
        /// <summary>
        /// Adds a job without taking the lock and without starting a worker; start_new_thread does
        /// both.
        /// </summary>
        private void startthread(string str)
        {
            AryThread.Add(str);
        }

        /// <summary>
        /// Queues an upload, which start_new_thread drops unless isEdit is set; the title messages
        /// only reach the log unless title logging is on.
        /// </summary>
        private void BtnSend_Click(object sender, EventArgs e)
        {
            this_setText2("Start");
            start_new_thread("1");
            this_setText2("Read");
        }
        /// <summary>
        /// Without a drag it tracks the hovered rectangle. During a drag it tracks the day cell
        /// under the cursor and repaints so the preview follows.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // curent_ary2Int is null when the press did not hit an editable event.
            if (curent_ary2Int == null)
            {
                int intcnt = aryInt.Count;

                for (int i = 0; i < aryInt.Count; i++)
                {
                    int[] buf = (int[])aryInt[intcnt - i - 1];
                    if (e.X > buf[1] && e.X < buf[3]
                        && e.Y > buf[2] && e.Y < buf[4])
                    {
                        curent_aryInt = buf;
                        // Repaints only when a different rectangle is hovered, and hides the old
                        // tooltip first.
                        if (beforeidx != i)
                        {
                            toolTip1.Active = false;
                            beforeidx = i;
                            paint();
                        }
                        break;
                    }
                }
            }
            else if (curent_ary2Int[0] != -1)
            {
                // A cancelled drag (-1) is not tracked any more.
                for (int i = 0; i < aryMInt.Count; i++)
                {
                    int[] buf = (int[])aryMInt[i];
                    if (e.X > buf[1] && e.X < buf[3]
                        && e.Y > buf[2] && e.Y < buf[4])
                    {
                        // Day-cell codes are yyyyMMdd, so the text is the date under the cursor.
                        DtmMove1 = buf[0].ToString();
                        if (DtmMove2 == null)
                        {
                            DtmMove2 = DtmMove1;
                            DtmMove3 = DtmMove1;
                        }
                        else
                        {
                            // DtmMove2 takes the first day different from the starting one and
                            // then stays. Example: press on day A, move over A, then B: DtmMove3 =
                            // A, DtmMove2 = B, and DtmMove1 keeps following the cursor.
                            if (DtmMove2.Equals(DtmMove3) &&
                                !DtmMove2.Equals(DtmMove1))
                            {
                                DtmMove2 = DtmMove1;
                            }
                        }
                        curent_aryInt = buf;
                        MouseDownEE = e;
                        // No repaint until the drag has left its starting day; after that every
                        // move repaints.
                        if (!DtmMove2.Equals(DtmMove3))
                        {
                            paint();
                        }
                        break;
                    }
                }
            }
        }
        private void BtnNow_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Worker loop: handles jobs from the front of the queue until it is empty, then asks the
        /// UI to repaint. If jobs remain (new ones, or one that failed), it runs again, at most 3
        /// more times.
        /// </summary>
        private void ThreadMethod()
        {
            this_setText1("同期開始");
            try
            {
                // A job is read at index 0 and removed only after it finishes, so a duplicate
                // queued meanwhile is refused by start_new_thread.
                while (AryThread.Count > 0)
                {
                    string str = AryThread[0].ToString();
                    if (str.Equals("1"))
                    {
                        threadadd();
                    }
                    else
                    {
                        // Once closing has set "end", downloads are skipped but still removed from
                        // the queue.
                        if (!htMain.ContainsKey("end"))
                        {
                            threadread(str);
                            // Records the download time used by start_read to skip recent months.
                            ini_month.ht[str] = DateTime.Now.ToString("yyyyMMddHHmm");
                            Invoke(new MethodInvoker(() => setNotifyIcon(str)));
                        }
                    }
                    // The lock matches start_new_thread, which adds jobs while holding it.
                    lock (AryThread)
                    {
                        AryThread.RemoveAt(0);
                    }
                }
            }
            catch (Exception ee)
            {
                // An exception ends the loop with the failed job still queued; its message box is
                // shown once per worker start.
                if (ErrThreadMethod == false)
                {
                    ErrThreadMethod = true;
                    MessageBox.Show("エラーが発生しました。ログイン情報を確認して下さい。"
                        + "\n\n\n" + ee.ToString());
                }


            }
            // The "repaint" title makes Form1_TextChanged reload the calendar list and repaint on
            // the UI thread.
            this_setText1("repaint");
            // Ends when the queue is empty or after 3 re-runs; example: a job that keeps failing
            // is tried 4 times, then left queued for the next start.
            lock (AryThread)
            {
                if (AryThread.Count == 0 || ThreadMethodint >= 3)
                {
                    ThreadMethodint = 0;
                    isthreadstart = true;
                    // Any value marks "cmbTimer2", which makes timer1 recompute reminder times
                    // from the newly synced events.
                    ini.ht["cmbTimer2"] = " ";
                    return;
                }
                ThreadMethodint++;
            }
            // Re-runs on the same thread for jobs still queued.
            ThreadMethod();
        }
        /// <summary>
        /// Holds the text that this_setText1 hands over to the UI thread.
        /// </summary>
        string textstr = "";
        /// <summary>
        /// Callable from the worker: stores the text, then shows it through Invoke on the UI
        /// thread; failures of Invoke are ignored.
        /// </summary>
        public void this_setText1(string str)
        {
            textstr = str;
            try
            {
                this.Invoke(new MethodInvoker(this_setText2));
            }
            catch
            {

            }
        }
        public void this_setText2()
        {
            this_setText2(textstr);
        }
        /// <summary>
        /// Writes str to the log and, when title logging is on or str is "repaint", to the title of
        /// a visible window.
        /// </summary>
        public void this_setText2(string str)
        {
            // "repaint" passes whatever the setting, because setting the title to it is what
            // starts the repaint; while the window is hidden the title is not set, so no repaint
            // happens.
            if (ini.ht.ContainsKey("chkTitleLog") || str.Equals("repaint"))
            {
                if (Visible)
                {
                    this.Text = str;
                }
            }
            Util.debugout2(str);
        }

        /// <summary>
        /// Queues downloads for month ym and the month after, unless the startup delay is running
        /// or they were downloaded recently. Example: with "noread" 10 and a last download at
        /// 12:00, the month is queued again only after 12:10.
        /// </summary>
        public void start_read(string ym)
        {
            // The delay check runs only until it has passed once; isstartok then stays false.
            if (isstartok)
            {
                // Without "txtStartDelay" the first request ends the delay at once.
                if (ini.ht.ContainsKey("txtStartDelay"))
                {
                    TimeSpan ts = DateTime.Now - startdtm;
                    if (ts.TotalMinutes > int.Parse(ini.get("txtStartDelay")))
                    {
                        isstartok = false;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    isstartok = false;
                }
            }
            // "loadcal" lists months already queued in this session.
            System.Collections.ArrayList ary = (System.Collections.ArrayList)htMain["loadcal"];
            // A month queued this session is skipped unless "chkReReceive" allows downloading it
            // again.
            if (!ary.Contains(ym) || ini.ht.ContainsKey("chkReReceive"))
            {
                string strbuf = ini_month.get(ym);
                // An empty time means never downloaded. The time is stored before queueing, so
                // repeated paints do not queue it again.
                if (strbuf.Length == 0 || DateTime.Now > DateTime.ParseExact(strbuf, "yyyyMMddHHmm", null).AddMinutes(int.Parse(ini.get("noread"))))
                {
                    ini_month.ht[ym] = DateTime.Now.ToString("yyyyMMddHHmm");
                    ary.Add(ym);
                    start_new_thread(ym);
                }
            }

            //次の月
            DateTime buf = DateTime.ParseExact(ym + "01", "yyyyMMdd", null);
            // The next month is also fetched, without "chkReReceive" and without storing its time
            // here; ThreadMethod stores it after the download.
            buf = buf.AddMonths(1);
            ym = buf.ToString("yyyyMM");
            if (!ary.Contains(ym))
            {
                // A month with no time stored in ini_month counts as never downloaded.
                string strbuf = ini_month.get(ym);
                if (strbuf.Length==0 ||  DateTime.Now > DateTime.ParseExact(strbuf, "yyyyMMddHHmm", null).AddMinutes(int.Parse(ini.get("noread"))))
                {
                    ary.Add(ym);
                    start_new_thread(ym);
                }
            }
        }

        /// <summary>
        /// Updates the tray tooltip with today's events when ymm is the current month; other months
        /// are ignored.
        /// </summary>
        public void setNotifyIcon(string ymm)
        {
            try
            {
                // Errors are swallowed by the outer catch, so the tooltip can keep its old text.
                if (ymm.Equals(DateTime.Now.ToString("yyyyMM")))
                {

                    System.Collections.ArrayList aryData = ((clsDates)htMain["aryData_MainData"]).aryData;
                    string retstr = getAllday(aryData, DateTime.Now);
                    // The tip is kept at fewer than 64 characters counting one per line; the
                    // shorter list format is tried first.
                    if ((retstr.Length + retstr.Split('\n').Length) >= 64)
                    {
                        retstr = getAllday2(aryData, DateTime.Now);
                    }
                    string[] strtmp = retstr.Split('\n');
                    // Still too long: each pass removes the last character of every line and drops
                    // empty lines. Example: three lines of 30 give 92 + 3 = 95; one pass gives 89
                    // + 3 = 92, and so on until under 64.
                    while ((retstr.Length + strtmp.Length) >= 64)
                    {
                        retstr = "";
                        foreach (string st in strtmp)
                        {
                            if (retstr.Length == 0 && st.Length > 0)
                            {
                                // Empty lines are skipped, so lines trimmed to nothing disappear.
                                retstr = st.Substring(0, st.Length - 1);
                            }
                            else if (st.Length > 0)
                            {
                                retstr = retstr + "\n" + st.Substring(0, st.Length - 1);
                            }
                        }
                        strtmp = retstr.Split('\n');
                    }
                    // The loop ends because each pass shortens the text; an empty text counts as 0
                    // + 1 = 1.
                    notifyIcon1.Text = retstr;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Queues a job ("1" upload, or yyyyMM download) if not already queued, and starts a worker
        /// when none is running.
        /// </summary>
        public void start_new_thread(string str)
        {
            // Uploads are queued only after something set isEdit since the last sync.
            if (str.Equals("1") && isEdit == false)
            {
                return;
            }
            lock (AryThread)
            {
                // Duplicates are dropped, including a job that is running, because it stays queued
                // until done.
                if (!AryThread.Contains(str))
                {
                    AryThread.Add(str);
                }
                // isthreadstart is tested and cleared under the lock, so two callers cannot both
                // start a worker.
                if ((isthreadstart) && AryThread.Count > 0)
                {
                    isthreadstart = false;
                    ErrThreadMethod = false;
                    System.Threading.Thread _Thread = new System.Threading.Thread(
                       new System.Threading.ThreadStart(ThreadMethod));
                    _Thread.Start();
                }
            }
        }
        /// <summary>
        /// Set by loading a month, by clicks and by drags; cleared when a sync pass ends with
        /// "repaint". While false, upload requests are ignored.
        /// </summary>
        bool isEdit = false;
        /// <summary>
        /// The "repaint" title from the worker is a signal: reload the calendar list, repaint,
        /// restore the real title and clear isEdit.
        /// </summary>
        private void Form1_TextChanged(object sender, EventArgs e)
        {
            if (Text.Equals("repaint"))
            {
                setcheck();
                paint();
                if (Visible)
                {
                    this.Text = thistext;
                }
                isEdit = false;
            }
        }

        /// <summary>
        /// Adds or updates the calendar row for _feedUri. A row with the same name but another id
        /// is replaced with its settings kept; a new name gets default settings. Then id, name,
        /// type and user are set.
        /// </summary>
        public void calendarlist_addupdate(datadetail list, string _feedUri, string cd_type, string tp, string usr)
        {
            string[] buf;
            string nen;
            // get returns -1 when no row has this id; otherwise buf and nen hold the existing row.
            if (list.get(_feedUri,out buf,out nen) == -1)
            {
                bool ispp = false;
                // A same-name row is taken over: its values are kept and the old row removed
                // before update adds it again.
                for (int i = 0; i < list.ary0.Count; i++)
                {
                    if (list.get_1(i, 1).Equals(cd_type))
                    {
                        buf = (string[])(list.ary1[i]);
                        list.delete(buf[0]);
                        ispp = true;
                        break;
                    }
                }
                if (!ispp)
                {
                    // Defaults: colour by how many calendars exist, grey background, visible,
                    // start time and title shown, font "ＭＳ Ｐ ゴシック" size 8.
                    buf = new string[20];
                    nen = "";
                    // Example: the third calendar (two rows exist) gets Green; the sixth and later
                    // get Black.
                    if (list.ary0.Count == 0)
                    {
                        buf[3] = System.Drawing.Color.Blue.ToArgb().ToString();
                    }
                    else if (list.ary0.Count == 1)
                    {
                        buf[3] = System.Drawing.Color.Orange.ToArgb().ToString();
                    }
                    else if (list.ary0.Count == 2)
                    {
                        buf[3] = System.Drawing.Color.Green.ToArgb().ToString();
                    }
                    else if (list.ary0.Count == 3)
                    {
                        buf[3] = System.Drawing.Color.Purple.ToArgb().ToString();
                    }
                    else if (list.ary0.Count == 4)
                    {
                        buf[3] = System.Drawing.Color.Brown.ToArgb().ToString();
                    }
                    else
                    {
                        buf[3] = System.Drawing.Color.Black.ToArgb().ToString();
                    }
                    // Columns 4 to 13 as read by the drawing code; 14 to 19 start null, and 14 is
                    // set below.
                    buf[4] = System.Drawing.Color.Gray.ToArgb().ToString();
                    buf[5] = "0";
                    buf[6] = "1";
                    buf[7] = "1";
                    buf[8] = "0";
                    buf[9] = "1";
                    buf[10] = "ＭＳ Ｐ ゴシック";
                    buf[11] = "8";
                    buf[12] = "1";
                    buf[13] = "0";
                }
            }
            // Id, name, type and user are always taken from the arguments, also for existing rows.
            buf[0] = _feedUri;
            buf[1] = cd_type;
            buf[2] = tp;
            buf[14] = usr;
            list.update(buf, nen);
        }
        

        /// <summary>
        /// Up and Down step back and forward like the wheel; Escape cancels a drag.
        /// </summary>
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                setDtm(false, -1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
                paint();
            }
            if (e.KeyCode == Keys.Down)
            {
                setDtm(false, 1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
                paint();
            }
            // -1 tells MouseMove and MouseUp that the drag was cancelled; MouseDownEE is cleared
            // so no preview is drawn.
            if (e.KeyCode == Keys.Escape)
            {
                if (curent_ary2Int != null)
                {
                    curent_ary2Int[0] = -1;
                }
                MouseDownEE = null;
                paint();
            }
        }

        /// <summary>
        /// Right-click opens the tray menu; any other button brings the window back.
        /// </summary>
        private void notifyIcon1_MouseUp(object sender, MouseEventArgs e)
        {
            if (System.Windows.Forms.MouseButtons.Right == e.Button)
            {
                // The menu is attached only while it is shown and opened through NotifyIcon's
                // non-public ShowContextMenu method, found by reflection.
                notifyIcon1.ContextMenuStrip = contextMenuStrip1;
                System.Reflection.MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(notifyIcon1, null);
                notifyIcon1.ContextMenuStrip = null;
            }
            else
            {
                // Restores from hidden or minimized state.
                Visible = true;
                WindowState = FormWindowState.Normal;
                Show();

            }
        }

        /// <summary>
        /// Handles tray-menu items by their displayed text.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text.Equals("終了"))
            {
                isClose = true;
                Close();
            }
            if (e.ClickedItem.Text.Equals("印刷"))
            {
                contextMenuStrip2.Items.Clear();
                contextMenuStrip2.Items.Add("一ヶ月印刷");
                contextMenuStrip2.Items.Add("二ヶ月印刷");
                contextMenuStrip2.Show(System.Windows.Forms.Cursor.Position);
            }
            if (e.ClickedItem.Text.Equals("受信"))
            {
                BtnReceive_Click(null, null);
            }
            if (e.ClickedItem.Text.Equals("送信"))
            {
                BtnSend_Click(null, null);
            }
            if (e.ClickedItem.Text.Equals("リンク"))
            {
                showHelp();
            }
            if (e.ClickedItem.Text.Equals("設定"))
            {
                BtnConfig_Click(null, null);
            }
        }

        private void checkedListBox1_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        private void checkedListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            


        }

        /// <summary>
        /// Writes a user's tick into column 6 of the calendar with this name; code changes during
        /// setcheck are ignored.
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // NewValue is used because the item's checked state has not changed yet when this
            // event fires.
            if (!ischecknow)
            {
                string key = this.checkedListBox1.Items[e.Index] as string;
                System.Collections.ArrayList aryrow = this.calendarlist.ary1;
                for (int i = 0; i < aryrow.Count; i++)
                {
                    if (((string[])aryrow[i])[1].Equals(key))
                    {
                        // The change shows on the next repaint; nothing is repainted here.
                        if (e.NewValue == CheckState.Checked)
                        {
                            calendarlist.set(i, 6, "1");
                        }
                        else
                        {
                            calendarlist.set(i, 6, "0");
                        }
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// With "chkDbl", a double click does what a single click does otherwise.
        /// </summary>
        private void pictureBox1_DoubleClick(object sender, EventArgs e)
        {
            if (ini.ht.ContainsKey("chkDbl"))
            {
                pictureBoxclick(true, false);
            }
        }
        /// <summary>
        /// Rebuilds the link menu each time: the help file first, then each "name&lt;TAB&gt;target"
        /// line of link.txt, and shows it at the cursor.
        /// </summary>
        void showHelp()
        {
            contextMenuStrip2.Items.Clear();
            if (contextMenuStrip2.Items.Count == 0)
            {
                // htLink keeps old entries; later items with the same name replace their target.
                htLink["ヘルプ"] = Path.Combine(Util.GetAppPath(), "GSyncCalendarHelp/help.html");
                contextMenuStrip2.Items.Add("ヘルプ");
                // Splitting on both '\r' and '\n' leaves empty pieces between line endings; the
                // check below skips them.
                foreach (string buf in Util.readfile(Path.Combine(Util.GetAppPath(), "link.txt")).Split("\r\n".ToCharArray()))
                {
                    string[] aryy = buf.Split("\t".ToCharArray());
                    // Lines need a name and a target, both non-empty.
                    if (aryy.Length > 1 && aryy[0].Length > 0 && aryy[1].Length > 0)
                    {
                        htLink[aryy[0]] = aryy[1];
                        contextMenuStrip2.Items.Add(aryy[0]);
                    }
                }
            }
            // Menu clicks are handled by contextMenuStrip2_ItemClicked.
            contextMenuStrip2.Show(System.Windows.Forms.Cursor.Position);
        }
        /// <summary>
        /// Header button actions: 1 "&lt;&lt;", 2 "&lt;", 3 "&gt;", 4 "&gt;&gt;" step through
        /// setDtm and load the new month; 5 jumps to today except on a right click. It always
        /// repaints.
        /// </summary>
        void tonextday(int news, bool isrightclick)
        {
            if (news == 1)
            {
                setDtm(true, -1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
            }
            else if (news == 2)
            {
                setDtm(false, -1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
            }
            else if (news == 3)
            {
                setDtm(false, 1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
            }
            else if (news == 4)
            {
                setDtm(true, 1);
                setAryData(Dtm_Add7.ToString("yyyyMM"));
            }
            else if (news == 5 && !isrightclick)
            {
                // Jumping to today resets both dates and the week offset.
                DtmNow = System.DateTime.Now;
                Dtm_Add7 = DtmNow;
                workWeek = 0;
                setAryData(DtmNow.ToString("yyyyMM"));
            }
            paintNew();
        }

        /// <summary>
        /// Prints two months stacked on a portrait page, each half the margin height. It paints the
        /// displayed month, steps forward one, paints again, then steps back.
        /// </summary>
        void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Bitmap pictmp = new Bitmap(e.MarginBounds.Width, e.MarginBounds.Height / 2);
            Bitmap pictmp2 = new Bitmap(e.MarginBounds.Width, e.MarginBounds.Height / 2);
            Graphics tmp = Graphics.FromImage(pictmp);
            Graphics tmp2 = Graphics.FromImage(pictmp2);
            // paintMain rebuilds the hit tables for the print bitmap; the next screen paint
            // rebuilds them again.
            paintMain(pictmp.Width -1, pictmp.Height - 1, tmp, 1);
            // In week views this steps a week, not a month, because setDtm follows the view mode.
            setDtm(false, 1);
            paintMain(pictmp.Width - 1, pictmp.Height - 1, tmp2, 1);

            e.Graphics.DrawImage(pictmp, e.MarginBounds.X, e.MarginBounds.Y, pictmp.Width, pictmp.Height);
            e.Graphics.DrawImage(pictmp2, e.MarginBounds.X, e.MarginBounds.Y+pictmp.Height, pictmp.Width, pictmp.Height);
            e.HasMorePages = false;
            tmp.Dispose();
            pictmp.Dispose();
            tmp2.Dispose();
            pictmp2.Dispose();
            // Restores the displayed date after printing.
            setDtm(false, -1);
        }
        /// <summary>
        /// Prints the displayed month to fill one landscape page.
        /// </summary>
        void pd_PrintPage_Old(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Bitmap pictmp = new Bitmap(e.MarginBounds.Width, e.MarginBounds.Height);
            Graphics tmp = Graphics.FromImage(pictmp);
            paintMain(e.MarginBounds.Width - 1, e.MarginBounds.Height - 1, tmp, 1);
            e.Graphics.DrawImage(pictmp, e.MarginBounds.X, e.MarginBounds.Y, pictmp.Width, pictmp.Height);
            e.HasMorePages = false;
            tmp.Dispose();
            pictmp.Dispose();
        }
        /// <summary>
        /// Runs the action of the topmost rectangle at MouseDownEE. Buttons always act; events and
        /// days act only when dblClick_or_Click is true, opening the event dialog or, on a
        /// right-clicked day, a colour picker.
        /// </summary>
        void pictureBoxclick(bool dblClick_or_Click, bool isrightclick)
        {
            int intcnt = aryInt.Count;

            for (int i = 0; i < aryInt.Count; i++)
            {
                int[] buf = (int[])aryInt[intcnt - i - 1];
                if (MouseDownEE.X > buf[1] && MouseDownEE.X < buf[3]
                    && MouseDownEE.Y > buf[2] && MouseDownEE.Y < buf[4])
                {
                    // Header navigation codes -1..-5 become 1..5 for tonextday.
                    if (buf[0] == -1 || buf[0] == -2 || buf[0] == -3
                        || buf[0] == -4 || buf[0] == -5)
                    {
                        tonextday(-buf[0], isrightclick);
                    }
                    else if (buf[0] == -6)
                    {
                        // Codes -6..-12 match the menu items drawn by paintMain.
                        BtnConfig_Click(null, null);
                    }
                    else if (buf[0] == -7)
                    {
                        BtnSend_Click(null, null);
                    }
                    else if (buf[0] == -8)
                    {
                        BtnReceive_Click(null, null);
                    }
                    else if (buf[0] == -9)
                    {
                    }
                    else if (buf[0] == -10)
                    {
                        showHelp();
                    }
                    else if (buf[0] == -11)
                    {
                        isClose = true;
                        Close();
                    }
                    else if (buf[0] == -12)
                    {
                        contextMenuStrip2.Items.Clear();
                        contextMenuStrip2.Items.Add("一ヶ月印刷");
                        contextMenuStrip2.Items.Add("二ヶ月印刷");
                        contextMenuStrip2.Show(
                               System.Windows.Forms.Cursor.Position);
                    }
                    else
                    {
                        // False for a single click while double click is required; then the hit
                        // only sets isEdit.
                        if (dblClick_or_Click)
                        {
                            // Event indexes are below 1000000; day-number codes are negative and
                            // end at the range check.
                            if (buf[0] < 1000000)
                            {
                                int no1 = buf[0];
                                System.Collections.ArrayList aryData = ((clsDates)htMain["aryData_MainData"]).aryData;
                                if (no1 >= aryData.Count || no1 < 0)
                                {
                                    return;
                                }
                                clsDate cd1 = (clsDate)aryData[no1];
                                htMain["selectday"] = cd1.datefrom;
                                htMain["selectday2"] = cd1.eventID;

                            }
                            else
                            {
                                // Day cells pass their yyyyMMdd to the dialog, and any previous
                                // event selection is removed.
                                string mmdd = buf[0].ToString();
                                htMain["selectday"] = mmdd;
                                htMain.Remove("selectday2");
                                // Right-click on a day sets its colour instead of opening the
                                // dialog; choosing White removes the day's colour.
                                if (isrightclick)
                                {
                                    System.Drawing.Color c = new System.Drawing.Color();
                                    if (setcolor(ref c))
                                    {
                                        string key = "_c" + mmdd;
                                        // Color.Equals compares names as well as values, so only a
                                        // colour equal to the named White removes the setting.
                                        if (c.Equals(Color.White))
                                        {

                                            if (ini.ht.ContainsKey(key))
                                            {
                                                ini.ht.Remove(key);
                                                htDayColor.Remove(mmdd);
                                            }
                                        }
                                        else
                                        {
                                            ini.ht[key] = c.ToArgb().ToString();
                                            htDayColor[mmdd] = c.ToArgb().ToString();

                                        }
                                    }
                                    return;
                                }
                            }

                            // Form2 reads "selectday"/"selectday2" and may set "selectday3" to
                            // jump to another date.
                            Form2 f2 = new Form2(htMain);
                            f2.ShowDialog();
                            setNotifyIcon(DateTime.Now.ToString("yyyyMM"));
                            setcheck();
                            // Only the anchor date is moved; the displayed date changes with the
                            // next setDtm call.
                            if (htMain.ContainsKey("selectday3"))
                            {
                                string key = (string)htMain["selectday3"];
                                DtmNow = System.DateTime.ParseExact(key, "yyyyMMdd", null);
                                htMain.Remove("selectday3");
                            }
                        }
                    }
                    isEdit = true;
                    break;
                }
            }
        }
        /// <summary>
        /// Shows the printer dialog and, on OK, a print preview of the chosen layout; printing is
        /// started from the preview.
        /// </summary>
        void PrintDocument(bool isSingle)
        {
            System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
            if (isSingle)
            {
                pd.DefaultPageSettings.Landscape = true;
                pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage_Old);

            }
            else
            {
                pd.DefaultPageSettings.Landscape = false;
                pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage);
            }
            System.Windows.Forms.PrintPreviewDialog ppd = new System.Windows.Forms.PrintPreviewDialog();
            ppd.Document = pd;
            System.Windows.Forms.PrintDialog pdiag = new System.Windows.Forms.PrintDialog();
            pdiag.Document = pd;
            // The preview shares the document, so it uses the printer chosen in the dialog.
            if (pdiag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ppd.ShowDialog();
            }
        }

        /// <summary>
        /// Print items choose a layout; any other item is a link from htLink.
        /// </summary>
        private void contextMenuStrip2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text.Equals("一ヶ月印刷"))
            {
                PrintDocument(true);
            }
            else if (e.ClickedItem.Text.Equals("二ヶ月印刷"))
            {
                PrintDocument(false);
            }
            else
            {
                // Opens the file or URL with its associated program.
                System.Diagnostics.Process.Start(htLink[e.ClickedItem.Text].ToString());
            }
        }

        /// <summary>
        /// Ends a drag by moving, extending or copying the event, or treats the release as a click
        /// when no drag took place.
        /// </summary>
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (curent_ary2Int != null)
            {
                // Cancelled with Escape, or released back on the starting day after leaving it:
                // nothing changes.
                if (curent_ary2Int[0] == -1 ||
                    (DtmMove1.Equals(DtmMove3) && !DtmMove2.Equals(DtmMove3)))
                {
                    MouseDownEE = null;
                    curent_ary2Int = null;
                    return;
                }
                // A real drag reached a different day. Shift changes the range, Ctrl copies to the
                // target day, and a plain drag moves the event onto that single day.
                if (DtmMove3 != null && !DtmMove2.Equals(DtmMove3))
                {
                    int no1 = curent_ary2Int[0];
                    System.Collections.ArrayList aryData = ((clsDates)htMain["aryData_MainData"]).aryData;
                    if (no1 >= aryData.Count || no1 < 0)
                    {
                        return;
                    }
                    clsDate cd1 = (clsDate)aryData[no1];
                    // With Shift the range grows toward the target, or the grabbed end moves.
                    // Example: event 10 to 12, drop on 15 gives 10 to 15; drop on 8 gives 8 to 12.
                    // Started on day 10 and dropped on 11 gives 11 to 12.
                    if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        if (cd1.sts != clsDate.int_5_new)
                        {
                            cd1.sts = clsDate.int_3_update;
                        }
                        // Dates compare as yyyyMMdd text.
                        if (cd1.datefrom.CompareTo(DtmMove1) > 0)
                        {
                            cd1.datefrom = DtmMove1;
                        }
                        else if (cd1.dateto.CompareTo(DtmMove1) < 0)
                        {
                            cd1.dateto = DtmMove1;
                        }
                        else if (cd1.datefrom.CompareTo(DtmMove3) == 0)
                        {
                            cd1.datefrom = DtmMove1;
                        }
                        else if (cd1.dateto.CompareTo(DtmMove3) == 0)
                        {
                            cd1.dateto = DtmMove1;
                        }
                    }
                    else if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        // Ctrl makes a one-day copy with new status, so the next upload adds it as
                        // a new event.
                        htMain["isupdate"] = true;
                        clsDates cds = (clsDates)htMain["aryData_MainData"];

                        // The copy gets a time-stamp id, so each copy is distinct.
                        clsDate cdCopy = new clsDate();
                        cdCopy.sts = clsDate.int_5_new;
                        cdCopy.eventID = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                        cdCopy.title = cd1.title;
                        cdCopy.data = cd1.data;
                        cdCopy.place = cd1.place;
                        cdCopy.datefrom = DtmMove1;
                        cdCopy.dateto = DtmMove1;
                        cdCopy.timefrom = cd1.timefrom;
                        cdCopy.timeto = cd1.timeto;
                        cdCopy.chkAll = cd1.chkAll;
                        cdCopy.readOnly = cd1.readOnly;
                        cdCopy.type = cd1.type;
                        cdCopy.idx = 0;
                        cdCopy.user = cd1.user;
                        // Fallback id from time and type, replaced by the id of the calendar whose
                        // name equals the type; the last matching row wins.
                        cdCopy.CalendarListEntryID = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + cdCopy.type;
                        // Column 0 holds the calendar id, column 1 its name.
                        for (int i = 0; i < calendarlist.ary0.Count; i++)
                        {
                            if (calendarlist.get_1(i, 1).Equals(cdCopy.type))
                            {
                                cdCopy.CalendarListEntryID = calendarlist.get_1(i, 0);
                            }
                        }
                        // Added to the shared store and sorted, so event indexes change; old hit
                        // rectangles are stale until the next paint.
                        cds.add(cdCopy);
                        cds.sort();
                    }
                    else
                    {
                        // New events keep their new status so they are added, not updated, on
                        // upload.
                        if (cd1.sts != clsDate.int_5_new)
                        {
                            cd1.sts = clsDate.int_3_update;
                        }
                        cd1.datefrom = DtmMove1;
                        cd1.dateto = DtmMove1;
                    }
                    // Allows the next upload request to go through.
                    isEdit = true; 
                    curent_ary2Int = null;
                    MouseDownEE = null;
                    return;
                }
            }

            // No drag: the release is a click at the release point.
            curent_ary2Int = null;
            MouseDownEE = e;
            // Single click acts when double click is not required; right button marks a right
            // click.
            pictureBoxclick(!ini.ht.ContainsKey("chkDbl"), e.Button == System.Windows.Forms.MouseButtons.Right);
            MouseDownEE = null;
        }

        /// <summary>
        /// When reminders are on, it runs once a minute: it finds events starting now ("chkTimer")
        /// or the chosen lead time before now ("cmbTimer"), writes them to BottomRightMessage.txt
        /// and starts BottomRightMessage.exe. Errors are ignored.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Both flags are tested by key presence.
                bool timerflg = ini.ht.Contains("chkTimer");
                bool timerflg2 = ini.ht.Contains("cmbTimer");
                if (timerflg || timerflg2)
                {
                    string ymd = System.DateTime.Now.ToString("yyyyMMdd");
                    string ymd2 = System.DateTime.Now.ToString("HHmm");

                    clsDates cd = (clsDates)htMain["aryData_MainData"];
                    Util.debugout2("F:" + cd.aryData.Count.ToString());

                    if (cd != null)
                    {
                        cd.sort();
                        System.Collections.ArrayList aryData = cd.aryData;
                        System.Collections.ArrayList alist = new System.Collections.ArrayList();
                        System.Collections.ArrayList alist2 = new System.Collections.ArrayList();


                        // Early times are recalculated only after a sync pass sets "cmbTimer2",
                        // then the flag is removed.
                        if (timerflg2)
                        {
                            // Without "cmbTimer2" the early times from an earlier pass are kept.
                            if (ini.ht.Contains("cmbTimer2"))
                            {
                                foreach (clsDate cdd in aryData)
                                {
                                    // 開始時刻の無い終日の予定は通知しない
                                    if (cdd.timefrom.Length == 0)
                                    {
                                        continue;
                                    }
                                    // datefrom + timefrom must read as yyyyMMddHHmm; events
                                    // without a start time were skipped above.
                                    DateTime dtt = DateTime.ParseExact(cdd.datefrom + cdd.timefrom, "yyyyMMddHHmm", null);
                                    string ii = ini.get("cmbTimer");
                                    // The lead time is the number in the first two characters of
                                    // the setting. Example: a value starting with "15" moves the
                                    // reminder 15 minutes earlier.
                                    ii = ii.Substring(0, 2);
                                    dtt = dtt.AddMinutes(-int.Parse(ii));
                                    cdd.datefrom2 = dtt.ToString("yyyyMMdd");
                                    cdd.timefrom2 = dtt.ToString("HHmm");

                                }
                                // Once removed, the early times are not recalculated until the
                                // next sync pass marks the flag again.
                                ini.ht.Remove("cmbTimer2");
                            }
                        }
                        string strtime = "";
                        // An event counts for at most one list, the on-time list first.
                        foreach (clsDate cdd in aryData)
                        {
                            if (timerflg && cdd.datefrom.Equals(ymd) && cdd.timefrom.Equals(ymd2))
                            {
                                alist.Add(cdd);
                            }
                            else if (timerflg2 && cdd.datefrom2.Equals(ymd) && cdd.timefrom2.Equals(ymd2))
                            {
                                alist2.Add(cdd);
                            }
                        }
                        // Early reminders come first, each followed by the lead-time text; entries
                        // are separated by a dashed line.
                        foreach (clsDate cdd in alist2)
                        {
                            if (strtime.Length > 0)
                            {
                                strtime += "----------------------------------\r\n";
                            }
                            strtime += Util.getTimeStr(cdd.timefrom);
                            if (cdd.timeto.Length > 0)
                            {
                                strtime += " ～ " + Util.getTimeStr(cdd.timeto);
                            }
                            strtime += "\r\n";
                            strtime += ini.get("cmbTimer") + "前\r\n";
                            strtime += cdd.title;
                            strtime += "\r\n";
                            strtime += cdd.place;
                            strtime += "\r\n";
                            strtime += "\r\n";
                        }
                        foreach (clsDate cdd in alist)
                        {
                            if (strtime.Length > 0)
                            {
                                strtime += "----------------------------------\r\n";
                            }
                            strtime += Util.getTimeStr(cdd.timefrom);
                            if (cdd.timeto.Length > 0)
                            {
                                strtime += " ～ " + Util.getTimeStr(cdd.timeto);
                            }
                            strtime += "\r\n";
                            strtime += cdd.title;
                            strtime += "\r\n";
                            strtime += cdd.place;
                            strtime += "\r\n";
                            strtime += "\r\n";
                        }
                        // The message program is started only when some event matched this minute.
                        if (strtime.Length > 0)
                        {
                            Ini.writeFile(Path.Combine(Util.GetAppPath(), "BottomRightMessage.txt"), strtime);
                            System.Diagnostics.Process.Start(Path.Combine(Util.GetAppPath(), "BottomRightMessage.exe"));
                        }
                    }
                    // The next tick is set for about 2 seconds after the next full minute.
                    // Example: at 45 seconds, 62 - 45 = 17 seconds. This way each HHmm value is
                    // checked once.
                    System.DateTime dtm = System.DateTime.Now;
                    int sec = int.Parse(dtm.ToString("ss"));
                    // The interval changes only while a reminder option is on; otherwise the
                    // default interval stays.
                    sec = 62 - sec;
                    timer1.Interval = sec * 1000;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs every second: when the cursor is outside the window, the hover highlight is cleared
        /// and the calendar repainted.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            int x = Location.X;
            int y = Location.Y;
            // h holds the width and w the height; the bounds test below uses them that way.
            int h = Width;
            int w = Height;
            int xx = Cursor.Position.X;
            int yy = Cursor.Position.Y;
            // Repaints only once after leaving, because curent_aryInt is then null.
            if (x > xx || y > yy || x + h < xx || y + w < yy)
            {
                if (curent_aryInt != null)
                {
                    curent_aryInt = null;
                    paint();
                }
            }
        }

        /// <summary>
        /// Stops the hover watcher; Form1_Activated starts it again.
        /// </summary>
        private void Form1_MinimumSizeChanged(object sender, EventArgs e)
        {
            timer2.Enabled = false;
        }

        /// <summary>
        /// Saves the chosen view mode and applies it; the grid changes on the next repaint.
        /// </summary>
        private void cmbWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The comparison uses untrimmed text and the saved value is trimmed.
            if (!cmbWeek.Text.Equals(ini.ht["cmbWeek"]))
            {
                ini.ht["cmbWeek"] = cmbWeek.Text.Trim();
                iniPaint();
            }
        }
        /// <summary>
        /// Shows a colour dialog starting from c with the saved custom colours. On OK it saves the
        /// custom colours, sets c and returns true; on cancel it returns false and changes nothing.
        /// </summary>
        public bool setcolor(ref Color c)
        {
            ColorDialog cd = new ColorDialog();

            cd.Color = c;
            // The custom colours come from the settings, so they persist between sessions.
            cd.CustomColors = ini.getColors();
            cd.AllowFullOpen = true;
            cd.SolidColorOnly = false;

            if (cd.ShowDialog() ==
                DialogResult.OK)
            {
                // Custom colours are saved only when the dialog is confirmed.
                ini.setColors(cd.CustomColors);
                c = cd.Color;
                return true;
            }
            return false;
        }
    }
}
