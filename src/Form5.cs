/*
 * Moves calendar entries to and from tab-separated text. The checked items of listView1 choose the
 * columns and their order, and getidx turns each header name into an index that getcd and setcd
 * use to read or write one clsDate field. Showing builds a header row plus one row per entry that
 * passes the date range and filter; export saves that text, import loads a file into the box, and
 * input parses the box to add, update or delete entries in the shared list before calling
 * Form1.threadadd. The column choice is read from the ini at load and written back on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GSyncCalendar
{
    public class Form5 : Form
    {
        /// <summary>
        /// Settings store taken from htMain; it holds the column choice under "filelistview".
        /// </summary>
        private Ini ini;
        /// <summary>
        /// Shared hashtable from the caller. This form reads the keys "ini", "Form1",
        /// "aryData_MainData" and "calendarlist" from it and casts each value, so a missing key or
        /// a wrong type fails at the point of use.
        /// </summary>
        private Hashtable htMain;

        private IContainer components;
        private DateTimePicker dateTimePicker1;
        private DateTimePicker dateTimePicker2;
        private ListView listView1;
        private TextBox textBox1;
        private TextBox textFilter;
        private Button BtnInput;
        private Button BtnExport;
        private Button BtnClose;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button BtnUp;
        private Button BtnDown;
        private Button BtnImport;
        private Button BtnShow;
        private CheckBox checkBox1;
        private ColumnHeader columnHeader1;
        private Label label4;
        private ComboBox comboBox1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private ComboBox cmbUpdate;

        /// <summary>
        /// Index of the list item painted blue as the current selection, or -1 before anything has
        /// been selected.
        /// </summary>
        private int selectidx = -1;

        public Form5(Hashtable h)
        {
            InitializeComponent();
            htMain = h;
            // The constructor needs htMain to hold an Ini under "ini", because the cast happens
            // here and not later.
            ini = (Ini)htMain["ini"];
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Form5_Load(object sender, EventArgs e)
        {
            BtnUp.Visible = BtnDown.Visible = false;
            listView1.Items.Clear();

            // Each underscore-separated token is one list item: the first character is a flag ("0"
            // means checked, "1" means unchecked) and the rest is the header name. For example,
            // "0A_1B_" gives A checked and B unchecked.
            string filelistview = ini.get("filelistview");
            if (filelistview.Length == 0)
            {
                // When nothing is stored, the default token list is used, in which every one of
                // the 11 headers is checked.
                filelistview = "0削除追加フラグ_0キー_0タイトル_0開始日_0開始時間_0終了日_0終了時間_0終日_0場所_0カレンダー_0内容";
            }
            foreach (string s in filelistview.Split("_".ToCharArray()))
            {
                // Skips the empty token after the trailing underscore that Form5_FormClosing
                // always writes.
                if (s.Length > 0)
                {
                    listView1.Items.Add(s.Substring(1));
                    if (s.StartsWith("0"))
                    {
                        listView1.Items[listView1.Items.Count - 1].Checked = true;
                    }
                }
            }
        }


        private void Form5_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the current order and check state in the same flag-plus-name format that
            // Form5_Load parses, so the choice is restored when the form is next opened.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                if (listView1.Items[i].Checked)
                {
                    sb.Append("0");
                }
                else
                {
                    sb.Append("1");
                }
                sb.Append(listView1.Items[i].Text);
                sb.Append("_");
            }
            ini.ht["filelistview"] = sb.ToString();
        }
 
        /// <summary>
        /// Returns one field of cd as a string for a getidx index. The all-day flag becomes "1" or
        /// "0". Any index outside 0 to 9, such as 10 for the flag header or -1 for an unknown
        /// header, yields "0".
        /// </summary>
        public string getcd(clsDate cd,int idx)
        {
            switch(idx)
            {
                case 0:
                    return cd.eventID;
                case 1:
                    return cd.title;
                case 2:
                    return cd.data;
                case 3:
                    return cd.place;
                case 4:
                    return cd.datefrom;
                case 5:
                    return cd.dateto;
                case 6:
                    return cd.timefrom;
                case 7:
                    return cd.timeto;
                case 8:
                    if (cd.chkAll)
                    {
                        return "1";
                    }
                    else
                    {
                        return "0";
                    }
                case 9:
                    return cd.type;
            }
            return "0";
        }

        /// <summary>
        /// The inverse of getcd: indexes outside 0 to 9 are ignored, and for index 8 only the exact
        /// text "1" sets the all-day flag.
        /// </summary>
        public void setcd(clsDate cd, int idx,string value)
        {
            switch (idx)
            {
                case 0:
                    cd.eventID = value;
                    break;
                case 1:
                    cd.title = value;
                    break;
                case 2:
                    cd.data = value;
                    break;
                case 3:
                    cd.place = value;
                    break;
                case 4:
                    cd.datefrom = value;
                    break;
                case 5:
                    cd.dateto = value;
                    break;
                case 6:
                    cd.timefrom = value;
                    break;
                case 7:
                    cd.timeto = value;
                    break;
                case 8:
                    if (value.Equals("1"))
                    {
                        cd.chkAll = true;
                    }
                    else
                    {
                        cd.chkAll = false;
                    }
                    break;
                case 9:
                    cd.type = value;
                    break;
            }
        }

        /// <summary>
        /// Maps a header name to the field index used by getcd and setcd. The first header returns
        /// 10, which neither of them maps to a field, and any unknown name returns -1.
        /// </summary>
        public int getidx(string key)
        {
            if (key.Equals("削除追加フラグ"))
            {
                return 10;
            }
            if (key.Equals("キー"))
            {
                return 0;
            }
            if (key.Equals("タイトル"))
            {
                return 1;
            }
            if (key.Equals("内容"))
            {
                return 2;
            }
            if (key.Equals("場所"))
            {
                return 3;
            }
            if (key.Equals("開始日"))
            {
                return 4;
            }
            if (key.Equals("終了日"))
            {
                return 5;
            }
            if (key.Equals("開始時間"))
            {
                return 6;
            }
            if (key.Equals("終了時間"))
            {
                return 7;
            }
            if (key.Equals("終日"))
            {
                return 8;
            }
            if (key.Equals("カレンダー"))
            {
                return 9;
            }
            return -1;
        }

        private void BtnShow_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // bTab is true only at the start of a row, so a tab goes between columns but never
            // before the first one.
            bool bTab = true;
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                if (listView1.Items[i].Checked)
                {
                    if (!bTab)
                    {
                        sb.Append("\t");
                    }
                    bTab = false;
                    sb.Append(listView1.Items[i].Text);
                }
            }
            sb.Append("\r\n");
            bTab = true;

            if (checkBox1.Checked)
            {
                // Starts on day 1 of the start month. For example, a start on day 15 gives
                // AddDays(-14). It then steps one month at a time up to the end date and asks
                // Form1 to reload each month as yyyyMM before the list is read.
                for (DateTime d = dateTimePicker1.Value.Date.AddDays(1 - dateTimePicker1.Value.Day); d <= dateTimePicker2.Value; d = d.AddMonths(1))
                {
                    ((Form1)htMain["Form1"]).threadread(d.ToString("yyyyMM"));
                }
            }
            ArrayList arydata = ((clsDates)htMain["aryData_MainData"]).aryData;
            for (int j = 0; j < arydata.Count; j++)
            {
                clsDate cd = (clsDate)arydata[j];
                // The range bounds are passed as yyyyMMdd strings along with the filter text, and
                // isAdd decides whether the entry is listed.
                if (cd.isAdd(textFilter.Text, dateTimePicker1.Value.ToString("yyyyMMdd"), dateTimePicker2.Value.ToString("yyyyMMdd")))
                {
                    for (int k = 0; k < listView1.Items.Count; k++)
                    {
                        if (listView1.Items[k].Checked)
                        {
                            if (!bTab)
                            {
                                sb.Append("\t");
                            }
                            bTab = false;
                            int idx = getidx(listView1.Items[k].Text);
                            // Start and end dates are stored as yyyyMMdd and reformatted with the
                            // pattern typed or chosen in comboBox1. A stored value in any other
                            // shape makes ParseExact throw.
                            if (idx == 4 || idx == 5)
                            {
                                sb.Append(DateTime.ParseExact(getcd(cd, idx), "yyyyMMdd", null).ToString(comboBox1.Text));
                            }
                            else
                            {
                                sb.Append(getcd(cd, idx));
                            }
                        }
                    }
                    sb.Append("\r\n");
                    bTab = true;
                }
            }
            textBox1.Text = sb.ToString();
        }

        private void listView1_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps selectidx and the blue highlight in step with the first selected item, and shows
        /// the up and down buttons only while something is selected.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
            {
                BtnUp.Visible = BtnDown.Visible = false;
                return;
            }
            if (listView1.SelectedIndices[0] != selectidx)
            {
                if (selectidx != -1)
                {
                    listView1.Items[selectidx].BackColor = Color.White;
                }
                selectidx = listView1.SelectedIndices[0];
                listView1.Items[selectidx].BackColor = Color.Blue;
            }

            if (!BtnUp.Visible)
            {
                BtnUp.Visible = BtnDown.Visible = true;
            }
        }
 

        /// <summary>
        /// Swaps the text and check state of the two items instead of moving the items themselves,
        /// then moves the selection and the blue highlight from prev to next so repeated clicks
        /// keep moving the same column.
        /// </summary>
        private void BtnUpdown(int prev, int next)
        {
            string tmp = listView1.Items[next].Text;
            bool bChk = listView1.Items[next].Checked;
            listView1.Items[next].Text = listView1.Items[prev].Text;
            listView1.Items[next].Checked = listView1.Items[prev].Checked;
            listView1.Items[prev].Text = tmp;
            listView1.Items[prev].Checked = bChk;

            listView1.Items[next].Selected = true;
            listView1.Items[prev].Selected = false;
            listView1.Items[prev].BackColor = Color.White;

            selectidx = next;
            listView1.Items[selectidx].BackColor = Color.Blue;
        }

        private void BtnUp_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                int i = listView1.SelectedIndices[0];
                // The top item cannot move up; BtnDown_Click applies the same guard for the last
                // item.
                if (i > 0)
                {
                    BtnUpdown(i, i-1);
                }
            }
        }

        private void BtnDown_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                int i = listView1.SelectedIndices[0];
                if (i < (listView1.Items.Count-1))
                {
                    BtnUpdown(i, i + 1);
                }
            }
        }

        private void BtnExport_Click(object sender, EventArgs e)
        {
            // Rebuilds the text from the current settings first, so the file always matches the
            // range, filter and columns on screen and not any earlier edits in the box.
            BtnShow_Click(null, null);
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = Util.GetAppPath("file");
            sfd.Filter = "テキストファイル(*.txt;*.csv)|*.txt;*.csv|すべてのファイル(*.*)|*.*";
            sfd.FilterIndex = 1;
            sfd.Title = "保存先のファイルを選択してください";
            sfd.RestoreDirectory = true;
            sfd.OverwritePrompt = true;
            sfd.CheckPathExists = true;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                Util.writeFile(sfd.FileName,textBox1.Text);
            }

        }

        private void BtnImport_Click(object sender, EventArgs e)
        {

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = Util.GetAppPath("file");
            ofd.Filter = "テキストファイル(*.txt;*.csv)|*.txt;*.csv|すべてのファイル(*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.Title = "開くファイルを選択してください";
            ofd.RestoreDirectory = true;
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Only fills the text box; nothing reaches the data until the input button is
                // used.
                textBox1.Text = Util.readfile(ofd.FileName);
            }

        }

        /// <summary>
        /// Normalizes a date cell to yyyyMMdd. Exactly 8 characters are read as yyyyMMdd and
        /// exactly 10 as yyyy/MM/dd. Any other length or a failed parse returns null. For example,
        /// a 10-character slash form comes back as the matching 8 digits.
        /// </summary>
        private string getdate(string dt)
        {
            try
            {
                DateTime d = DateTime.Now;
                if (dt.Length == 8)
                {
                    d = DateTime.ParseExact(dt, "yyyyMMdd", null);
                    return d.ToString("yyyyMMdd");
                }
                if (dt.Length == 10)
                {
                    d = DateTime.ParseExact(dt, "yyyy/MM/dd", null);
                    return d.ToString("yyyyMMdd");
                }
                return null;

            }
            catch
            {
                return null;
            }
        }

        private void BtnInput_Click(object sender, EventArgs e)
        {
            string[] ary;
            // Splitting on both CRLF and LF accepts pasted or loaded text with either line ending.
            ary = textBox1.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            int[] idxs = null;
            int keyidx = -1;
            int stidx = -1;
            bool bchg = false;

            for (int i = 0; i < ary.Length; i++)
            {
                string[] cols = ary[i].Split("\t".ToCharArray());
                // The first line is the header. Each name becomes a field index, keyidx records
                // the column that holds the key (the last one if the key header repeats), and data
                // starts on the next line.
                if (idxs == null)
                {
                    idxs = new int[cols.Length];
                    for (int j = 0; j < cols.Length; j++)
                    {
                        idxs[j] = getidx(cols[j]);
                        if (idxs[j] == 0)
                        {
                            keyidx = j;
                        }
                    }
                    stidx = i + 1;
                }
                else if (ary[i].Length > 0)
                {
                    // Validation pass before anything changes. Any failure shows a message with
                    // row i, counting the header as row 0, and aborts the whole import. Columns
                    // past the header's width are ignored.
                    for (int j = 0; j < cols.Length && j < idxs.Length; j++)
                    {
                        // Every mode except delete needs a non-empty title, a date that getdate
                        // accepts, and a time in HHmm form. Every mode except add needs a
                        // non-empty key.
                        if (!cmbUpdate.Text.Equals("削除"))
                        {
                            if ((idxs[j] == 1) && cols[j].Length == 0)
                            {
                                MessageBox.Show(i.ToString() + "行目のタイトルが設定されていません。");
                                return;
                            }
                            if ((idxs[j] == 4) || (idxs[j] == 5))
                            {
                                if (getdate(cols[j]) == null)
                                {
                                    MessageBox.Show(i.ToString() + "行目の日付の形式が不正です。");
                                    return;
                                }
                            }
                            DateTime t;
                            if (((idxs[j] == 6) || (idxs[j] == 7))
                                && !DateTime.TryParseExact(cols[j], "HHmm", null, System.Globalization.DateTimeStyles.None, out t))
                            {
                                MessageBox.Show(i.ToString() + "行目の時間の形式が不正です。");
                                return;
                            }
                        }
                        if (!cmbUpdate.Text.Equals("追加"))
                        {
                            if ((idxs[j] == 0) && cols[j].Length == 0)
                            {
                                MessageBox.Show(i.ToString() + "行目のキーが設定されていません。");
                                return;
                            }
                        }
                    }
                }

            }
            // Update and delete find entries by key, so they need a key column. Add does not,
            // because addcd creates its own key.
            if (keyidx < 0 && !cmbUpdate.Text.Equals("追加"))
            {
                MessageBox.Show("キーが設定されていません。");
                return;
            }

            for (int i = stidx; i < ary.Length; i++)
            {
                string[] cols = ary[i].Split("\t".ToCharArray());
                // Skips rows too short to reach the key column. This includes blank lines when the
                // key is not the first column. In add mode keyidx can be -1, so no row is skipped
                // here.
                if (keyidx >= cols.Length)
                {
                    continue;
                }
                // Dates are normalized to yyyyMMdd before they are compared, so a slash-formatted
                // cell that equals the stored value is not counted as a change. A cell that
                // getdate rejects is kept as typed.
                for (int k = 0; k < cols.Length && k < idxs.Length; k++)
                {
                    if (idxs[k] == 4 || idxs[k] == 5)
                    {
                        cols[k] = getdate(cols[k]) ?? cols[k];
                    }
                }
                ArrayList arydata = ((clsDates)htMain["aryData_MainData"]).aryData;
                // In add mode each non-empty line becomes a new entry, and its line number is
                // passed so that keys made in the same second still differ.
                if (cmbUpdate.Text.Equals("追加"))
                {
                    if (ary[i].Length > 0)
                    {
                        bchg = true;
                        addcd(cols, idxs, i);
                    }
                    continue;
                }
                // Every entry whose eventID equals the row's key is handled, not just the first
                // one. Any mode other than add or delete takes the update path.
                for (int j = 0; j < arydata.Count; j++)
                {
                    clsDate cd = (clsDate)arydata[j];
                    if (cd.eventID.Equals(cols[keyidx]))
                    {
                        if (cmbUpdate.Text.Equals("削除"))
                        {
                            bchg = true;
                            cd.sts = clsDate.int_6_delete;
                            continue;
                        }
                        for(int k = 0; k < cols.Length && k < idxs.Length; k++)
                        {
                            // Only fields whose text differs are written. An entry already marked
                            // new keeps that status, so it still counts as new when Form1
                            // processes it.
                            if (!getcd(cd, idxs[k]).Equals(cols[k]))
                            {
                                bchg = true;
                                setcd(cd, idxs[k], cols[k]);
                                if (cd.sts != clsDate.int_5_new)
                                {
                                    cd.sts = clsDate.int_3_update;
                                }
                            }
                        }
                    }
                }
            }
            // Form1 is only asked to process the list when at least one entry was added, updated
            // or deleted.
            if (bchg)
            {
                ((Form1)htMain["Form1"]).threadadd();
            }
        }

        // 追加：一行を新しい予定に（カレンダー列のカレンダーへ）
        private void addcd(string[] cols, int[] idxs, int row)
        {
            // Builds one entry from a row, using the same column-to-field mapping as the update
            // path.
            clsDates cds = (clsDates)htMain["aryData_MainData"];
            datadetail calendarlist = (datadetail)htMain["calendarlist"];
            clsDate cd = new clsDate();
            for (int k = 0; k < cols.Length && k < idxs.Length; k++)
            {
                setcd(cd, idxs[k], cols[k]);
            }
            // Any key column in the row is overwritten: the key becomes the current time to the
            // second plus the row number, for example ".. 12:00:00-3" for row 3.
            cd.eventID = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "-" + row;
            cd.sts = clsDate.int_5_new;
            // Finds the calendar whose column 1 equals the row's calendar field and copies its ID
            // from column 0 and its user from column 14. The last match wins, and with no match
            // both fields stay as the new clsDate left them.
            for (int i = 0; i < calendarlist.ary0.Count; i++)
            {
                if (calendarlist.get_1(i, 1).Equals(cd.type))
                {
                    cd.CalendarListEntryID = calendarlist.get_1(i, 0);
                    cd.user = calendarlist.get_1(i, 14);
                }
            }
            // The list is sorted again after each insert, so it stays ordered while rows are added
            // one at a time.
            cds.add(cd);
            cds.sort();
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Importing needs at least a header line, so the input button is enabled only while
            // the box has text.
            BtnInput.Enabled = textBox1.Text.Length > 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. listView1 shows check boxes, which drive the column choice. cmbUpdate
        /// starts on the update mode, and comboBox1 offers two date patterns but also accepts any
        /// typed pattern.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form5));
            this.dateTimePicker1 = new DateTimePicker();
            this.dateTimePicker2 = new DateTimePicker();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.textBox1 = new TextBox();
            this.textFilter = new TextBox();
            this.BtnInput = new Button();
            this.BtnExport = new Button();
            this.BtnClose = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.BtnUp = new Button();
            this.BtnDown = new Button();
            this.BtnImport = new Button();
            this.BtnShow = new Button();
            this.checkBox1 = new CheckBox();
            this.label4 = new Label();
            this.comboBox1 = new ComboBox();
            this.groupBox1 = new GroupBox();
            this.cmbUpdate = new ComboBox();
            this.groupBox2 = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new Point(6, 18);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(109, 19);
            this.dateTimePicker1.TabIndex = 0;
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Location = new Point(144, 18);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new Size(109, 19);
            this.dateTimePicker2.TabIndex = 1;
            // 
            // listView1
            // 
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
            this.listView1.Location = new Point(2, 166);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(132, 211);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.Leave += new EventHandler(this.listView1_Leave);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "項目";
            this.columnHeader1.Width = 128;
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(140, 66);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = ScrollBars.Both;
            this.textBox1.Size = new Size(595, 390);
            this.textBox1.TabIndex = 3;
            this.textBox1.WordWrap = false;
            this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
            // 
            // textFilter
            // 
            this.textFilter.Location = new Point(2, 118);
            this.textFilter.Name = "textFilter";
            this.textFilter.Size = new Size(121, 19);
            this.textFilter.TabIndex = 4;
            // 
            // BtnInput
            // 
            this.BtnInput.Location = new Point(87, 18);
            this.BtnInput.Name = "BtnInput";
            this.BtnInput.Size = new Size(75, 23);
            this.BtnInput.TabIndex = 5;
            this.BtnInput.Text = "取り込み";
            this.BtnInput.UseVisualStyleBackColor = true;
            this.BtnInput.Click += new EventHandler(this.BtnInput_Click);
            // 
            // BtnExport
            // 
            this.BtnExport.Location = new Point(6, 18);
            this.BtnExport.Name = "BtnExport";
            this.BtnExport.Size = new Size(75, 23);
            this.BtnExport.TabIndex = 6;
            this.BtnExport.Text = "エキスポート";
            this.BtnExport.UseVisualStyleBackColor = true;
            this.BtnExport.Click += new EventHandler(this.BtnExport_Click);
            // 
            // BtnClose
            // 
            this.BtnClose.Location = new Point(658, 23);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new Size(75, 23);
            this.BtnClose.TabIndex = 7;
            this.BtnClose.Text = "閉じる";
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new EventHandler(this.BtnClose_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(121, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(17, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "～";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(0, 103);
            this.label2.Name = "label2";
            this.label2.Size = new Size(54, 12);
            this.label2.TabIndex = 9;
            this.label2.Text = "フィルター：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(0, 151);
            this.label3.Name = "label3";
            this.label3.Size = new Size(59, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "表示対象：";
            // 
            // BtnUp
            // 
            this.BtnUp.Location = new Point(94, 151);
            this.BtnUp.Name = "BtnUp";
            this.BtnUp.Size = new Size(17, 17);
            this.BtnUp.TabIndex = 11;
            this.BtnUp.Text = "↑";
            this.BtnUp.UseVisualStyleBackColor = true;
            this.BtnUp.Click += new EventHandler(this.BtnUp_Click);
            // 
            // BtnDown
            // 
            this.BtnDown.Font = new Font("MS UI Gothic", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.BtnDown.Location = new Point(117, 151);
            this.BtnDown.Name = "BtnDown";
            this.BtnDown.Size = new Size(17, 17);
            this.BtnDown.TabIndex = 12;
            this.BtnDown.Text = "↓";
            this.BtnDown.UseVisualStyleBackColor = true;
            this.BtnDown.Click += new EventHandler(this.BtnDown_Click);
            // 
            // BtnImport
            // 
            this.BtnImport.Location = new Point(87, 18);
            this.BtnImport.Name = "BtnImport";
            this.BtnImport.Size = new Size(75, 23);
            this.BtnImport.TabIndex = 13;
            this.BtnImport.Text = "インポート";
            this.BtnImport.UseVisualStyleBackColor = true;
            this.BtnImport.Click += new EventHandler(this.BtnImport_Click);
            // 
            // BtnShow
            // 
            this.BtnShow.Location = new Point(2, 66);
            this.BtnShow.Name = "BtnShow";
            this.BtnShow.Size = new Size(75, 23);
            this.BtnShow.TabIndex = 14;
            this.BtnShow.Text = "表示";
            this.BtnShow.UseVisualStyleBackColor = true;
            this.BtnShow.Click += new EventHandler(this.BtnShow_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(2, 433);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(81, 16);
            this.checkBox1.TabIndex = 15;
            this.checkBox1.Text = "最新を取得";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(2, 380);
            this.label4.Name = "label4";
            this.label4.Size = new Size(69, 12);
            this.label4.TabIndex = 16;
            this.label4.Text = "日付の形式：";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] { "yyyyMMdd", "yyyy/MM/dd" });
            this.comboBox1.Location = new Point(4, 395);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(130, 20);
            this.comboBox1.TabIndex = 17;
            this.comboBox1.Text = "yyyyMMdd";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmbUpdate);
            this.groupBox1.Controls.Add(this.BtnInput);
            this.groupBox1.Location = new Point(283, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(177, 51);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "一括編集";
            // 
            // cmbUpdate
            // 
            this.cmbUpdate.FormattingEnabled = true;
            this.cmbUpdate.Items.AddRange(new object[] { "追加", "更新", "削除" });
            this.cmbUpdate.Location = new Point(7, 19);
            this.cmbUpdate.Name = "cmbUpdate";
            this.cmbUpdate.Size = new Size(74, 20);
            this.cmbUpdate.TabIndex = 6;
            this.cmbUpdate.Text = "更新";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.BtnExport);
            this.groupBox2.Controls.Add(this.BtnImport);
            this.groupBox2.Location = new Point(475, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(177, 51);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "ファイル";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.dateTimePicker1);
            this.groupBox3.Controls.Add(this.dateTimePicker2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new Point(2, 5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(275, 49);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "期間指定";
            // 
            // Form5
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(747, 468);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.BtnShow);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.BtnDown);
            this.Controls.Add(this.BtnUp);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.BtnClose);
            this.Controls.Add(this.textFilter);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listView1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form5";
            this.Text = "ファイル";
            this.Load += new EventHandler(this.Form5_Load);
            this.FormClosing += new FormClosingEventHandler(this.Form5_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
