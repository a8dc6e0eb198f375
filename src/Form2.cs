/*
 * Edits the events of one day in the shared calendar data. The constructor pulls the settings, the
 * calendar list and the event collection out of the Hashtable passed in. Form2_Load lists the
 * day's events after a leading new-event entry, and picking an entry loads it into the cd field
 * that save, delete and notify all act on. Saving writes the fields straight back into that same
 * clsDate object, so an existing event changes in place in the main collection, while a new one is
 * added, sorted in and appended to the list. Dates are kept as yyyyMMdd strings and times as HHmm
 * strings throughout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GSyncCalendar
{
    public class Form2 : Form
    {
        private Hashtable htMain;
        private Ini ini;
        private datadetail calendarlist;
        private clsDates aryData_MainData;
        /// <summary>
        /// Events shown in listBox1, in the same order but one place earlier, because list index 0
        /// is the new-event entry; list index n maps to aryDay[n - 1].
        /// </summary>
        private ArrayList aryDay = new ArrayList();
        /// <summary>
        /// The event being edited; it is replaced on every list selection and read by save, delete
        /// and notify.
        /// </summary>
        private clsDate cd;

        private ListBox listBox1;
        private TextBox txtTitle;
        private TextBox txtPlace;
        private TextBox txtData;
        private DateTimePicker dateFrom;
        private DateTimePicker dateTo;
        private DateTimePicker timeFrom;
        private DateTimePicker timeTo;
        private CheckBox chkAll;
        private ComboBox cmbCalendar;
        private Button BtnColor;
        private Button BtnSave;
        private Button BtnDelete;
        private Button BtnNotify;
        private Button BtnClose;

        public Form2(Hashtable h)
        {
            InitializeComponent();
            htMain = h;
            ini = (Ini)htMain["ini"];
            calendarlist = (datadetail)htMain["calendarlist"];
            aryData_MainData = (clsDates)htMain["aryData_MainData"];
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < calendarlist.ary0.Count; i++)
            {
                // Combo items follow calendarlist row order, so cmbCalendar.SelectedIndex doubles
                // as the row index that save passes to get_1; column 1 is the text shown.
                cmbCalendar.Items.Add(calendarlist.get_1(i, 1));
            }
            string day = (string)htMain["selectday"];
            listBox1.Items.Add("（新規）");
            foreach (clsDate buf in aryData_MainData.aryData)
            {
                // Keeps events not marked deleted whose range covers the selected day; yyyyMMdd
                // strings sort the same as the dates, so string comparison gives an inclusive
                // test.
                if (buf.sts != clsDate.int_6_delete && buf.datefrom.CompareTo(day) <= 0 && buf.dateto.CompareTo(day) >= 0)
                {
                    aryDay.Add(buf);
                    listBox1.Items.Add(buf.title);
                    if (buf.eventID.Equals(htMain["selectday2"]))
                    {
                        // Count right after the add equals this event's list index, since index 0
                        // is taken; e.g. the third match sits at list index 3. Setting the index
                        // fires listBox1_SelectedIndexChanged, which fills the fields.
                        listBox1.SelectedIndex = aryDay.Count;
                    }
                }
            }
            // With no event matching selectday2, the new-event entry is selected so the fields are
            // still filled.
            if (listBox1.SelectedIndex < 0)
            {
                listBox1.SelectedIndex = 0;
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex <= 0)
            {
                // A fresh event on the selected day, 09:00 to 10:00, in the first calendar if one
                // exists; it only joins the collection if save succeeds.
                cd = new clsDate();
                cd.datefrom = cd.dateto = (string)htMain["selectday"];
                cd.timefrom = "0900";
                cd.timeto = "1000";
                if (calendarlist.ary0.Count > 0)
                {
                    cd.type = calendarlist.get_1(0, 1);
                }
            }
            else
            {
                cd = (clsDate)aryDay[listBox1.SelectedIndex - 1];
            }
            txtTitle.Text = cd.title;
            txtPlace.Text = cd.place;
            // Collapses CRLF to LF first and then expands every LF, so text with either ending
            // shows as CRLF in the multiline box without doubled carriage returns.
            txtData.Text = cd.data.Replace("\r\n", "\n").Replace("\n", "\r\n");
            dateFrom.Value = DateTime.ParseExact(cd.datefrom, "yyyyMMdd", null);
            dateTo.Value = DateTime.ParseExact(cd.dateto, "yyyyMMdd", null);
            timeFrom.Value = DateTime.ParseExact(cd.timefrom, "HHmm", null);
            timeTo.Value = DateTime.ParseExact(cd.timeto, "HHmm", null);
            chkAll.Checked = cd.chkAll;
            cmbCalendar.Text = cd.type;
            // An empty fore_color means no custom color and shows as white; save turns white back
            // into an empty string.
            BtnColor.BackColor = cd.fore_color.Length > 0 ? Color.FromArgb(int.Parse(cd.fore_color)) : Color.White;
            // Read-only events can be viewed but not saved, deleted or given notifications.
            BtnSave.Enabled = BtnDelete.Enabled = BtnNotify.Enabled = !cd.readOnly;
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            timeFrom.Enabled = timeTo.Enabled = !chkAll.Checked;
        }

        private void BtnColor_Click(object sender, EventArgs e)
        {
            Color c = BtnColor.BackColor;
            // setcolor edits c through ref and returns true only when a color was chosen;
            // otherwise the button keeps its color.
            if (((Form1)htMain["Form1"]).setcolor(ref c))
            {
                BtnColor.BackColor = c;
            }
        }

        /// <summary>
        /// Validates the fields, copies them into cd and returns true, or shows a message and
        /// returns false before cd is touched.
        /// </summary>
        private bool save()
        {
            if (txtTitle.Text.Length == 0)
            {
                MessageBox.Show("タイトルが設定されていません。");
                return false;
            }
            // All-day events store 0000 for both times, whatever the pickers show.
            string timefrom = chkAll.Checked ? "0000" : timeFrom.Value.ToString("HHmm");
            string timeto = chkAll.Checked ? "0000" : timeTo.Value.ToString("HHmm");
            // Compares yyyyMMddHHmm strings; on the same day a start of 1000 and an end of 0900
            // make the start string larger and are rejected, while equal start and end pass.
            if ((dateFrom.Value.ToString("yyyyMMdd") + timefrom).CompareTo(dateTo.Value.ToString("yyyyMMdd") + timeto) > 0)
            {
                MessageBox.Show("終了が開始より前です。");
                return false;
            }
            int i = cmbCalendar.SelectedIndex;
            if (i < 0)
            {
                MessageBox.Show("カレンダーが選択されていません。");
                return false;
            }
            // When an event already linked to or read from storage moves to another calendar, its
            // first calendar ID and user are kept in uri_old and user_old; the null check means
            // later moves never overwrite them.
            if ((cd.sts == clsDate.int_1_googleLink || cd.sts == clsDate.int_2_fileRead || cd.sts == clsDate.int_3_update)
                && cd.uri_old == null && !cd.CalendarListEntryID.Equals(calendarlist.get_1(i, 0)))
            {
                cd.uri_old = cd.CalendarListEntryID;
                cd.user_old = cd.user;
            }
            cd.title = txtTitle.Text;
            cd.place = txtPlace.Text;
            cd.data = txtData.Text;
            cd.datefrom = dateFrom.Value.ToString("yyyyMMdd");
            cd.dateto = dateTo.Value.ToString("yyyyMMdd");
            cd.timefrom = timefrom;
            cd.timeto = timeto;
            cd.chkAll = chkAll.Checked;
            cd.type = calendarlist.get_1(i, 1);
            cd.CalendarListEntryID = calendarlist.get_1(i, 0);
            cd.user = calendarlist.get_1(i, 14);
            cd.fore_color = BtnColor.BackColor.ToArgb() == Color.White.ToArgb() ? "" : BtnColor.BackColor.ToArgb().ToString();
            // The new-event entry gets status 5, a timestamp ID, a place in the sorted main
            // collection and in the day list; selecting it reloads the fields from the same
            // object.
            if (listBox1.SelectedIndex <= 0)
            {
                cd.sts = clsDate.int_5_new;
                cd.eventID = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                aryData_MainData.add(cd);
                aryData_MainData.sort();
                aryDay.Add(cd);
                listBox1.Items.Add(cd.title);
                listBox1.SelectedIndex = aryDay.Count;
            }
            else if (cd.sts != clsDate.int_5_new)
            {
                cd.sts = clsDate.int_3_update;
            }
            // Leaves the start date of the saved event in the shared Hashtable under selectday3.
            htMain["selectday3"] = cd.datefrom;
            return true;
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            if (save())
            {
                Close();
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex <= 0)
            {
                return;
            }
            // An event still at status 5 is removed from the collection outright; any other is
            // only marked 6, which the Form2_Load filter then hides. The form closes without
            // saving field edits.
            if (cd.sts == clsDate.int_5_new)
            {
                aryData_MainData.aryData.Remove(cd);
            }
            else
            {
                cd.sts = clsDate.int_6_delete;
            }
            Close();
        }

        private void BtnNotify_Click(object sender, EventArgs e)
        {
            ArrayList list = new ArrayList();
            // Form6 receives cd and list by ref; a non-empty list afterwards triggers save, whose
            // validation messages still apply.
            Form6 f6 = new Form6(ref cd, ref list);
            f6.ShowDialog();
            f6.Dispose();
            if (list.Count > 0)
            {
                save();
            }
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds the fixed layout: the list on the left, seven labels at x 130 whose tops match
        /// the field rows, fields at x 194, and the four action buttons along the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.txtTitle = new TextBox();
            this.txtPlace = new TextBox();
            this.txtData = new TextBox();
            this.dateFrom = new DateTimePicker();
            this.dateTo = new DateTimePicker();
            this.timeFrom = new DateTimePicker();
            this.timeTo = new DateTimePicker();
            this.chkAll = new CheckBox();
            this.cmbCalendar = new ComboBox();
            this.BtnColor = new Button();
            this.BtnSave = new Button();
            this.BtnDelete = new Button();
            this.BtnNotify = new Button();
            this.BtnClose = new Button();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Location = new Point(4, 4);
            this.listBox1.Size = new Size(120, 256);
            this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // fields
            // 
            Label[] labels = new Label[7];
            string[] texts = { "タイトル", "場所", "内容", "開始", "終了", "カレンダー", "文字色" };
            int[] tops = { 4, 30, 56, 146, 172, 198, 224 };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = new Label();
                labels[i].Text = texts[i];
                labels[i].Location = new Point(130, tops[i] + 3);
                labels[i].Size = new Size(62, 16);
                this.Controls.Add(labels[i]);
            }
            this.txtTitle.Location = new Point(194, 4);
            this.txtTitle.Size = new Size(240, 19);
            this.txtPlace.Location = new Point(194, 30);
            this.txtPlace.Size = new Size(240, 19);
            this.txtData.Location = new Point(194, 56);
            this.txtData.Multiline = true;
            this.txtData.ScrollBars = ScrollBars.Vertical;
            this.txtData.Size = new Size(240, 84);
            this.dateFrom.Format = this.dateTo.Format = DateTimePickerFormat.Custom;
            this.dateFrom.CustomFormat = this.dateTo.CustomFormat = "yyyy/MM/dd";
            this.dateFrom.Location = new Point(194, 146);
            this.dateFrom.Size = new Size(120, 19);
            this.dateTo.Location = new Point(194, 172);
            this.dateTo.Size = new Size(120, 19);
            this.timeFrom.Format = DateTimePickerFormat.Custom;
            this.timeFrom.CustomFormat = "HH:mm";
            this.timeFrom.ShowUpDown = true;
            this.timeFrom.Location = new Point(320, 146);
            this.timeFrom.Size = new Size(60, 19);
            this.timeTo.Format = DateTimePickerFormat.Custom;
            this.timeTo.CustomFormat = "HH:mm";
            this.timeTo.ShowUpDown = true;
            this.timeTo.Location = new Point(320, 172);
            this.timeTo.Size = new Size(60, 19);
            this.chkAll.Text = "終日";
            this.chkAll.Location = new Point(386, 146);
            this.chkAll.Size = new Size(50, 19);
            this.chkAll.CheckedChanged += new EventHandler(this.chkAll_CheckedChanged);
            this.cmbCalendar.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCalendar.Location = new Point(194, 198);
            this.cmbCalendar.Size = new Size(160, 20);
            this.BtnColor.Location = new Point(194, 224);
            this.BtnColor.Size = new Size(40, 20);
            this.BtnColor.Click += new EventHandler(this.BtnColor_Click);
            // 
            // buttons
            // 
            this.BtnSave.Text = "保存";
            this.BtnSave.Location = new Point(130, 256);
            this.BtnSave.Size = new Size(70, 23);
            this.BtnSave.Click += new EventHandler(this.BtnSave_Click);
            this.BtnDelete.Text = "削除";
            this.BtnDelete.Location = new Point(206, 256);
            this.BtnDelete.Size = new Size(70, 23);
            this.BtnDelete.Click += new EventHandler(this.BtnDelete_Click);
            this.BtnNotify.Text = "通知";
            this.BtnNotify.Location = new Point(282, 256);
            this.BtnNotify.Size = new Size(70, 23);
            this.BtnNotify.Click += new EventHandler(this.BtnNotify_Click);
            this.BtnClose.Text = "閉じる";
            this.BtnClose.Location = new Point(364, 256);
            this.BtnClose.Size = new Size(70, 23);
            this.BtnClose.Click += new EventHandler(this.BtnClose_Click);
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(440, 284);
            this.Controls.AddRange(new Control[] { this.listBox1, this.txtTitle, this.txtPlace, this.txtData,
                this.dateFrom, this.dateTo, this.timeFrom, this.timeTo, this.chkAll, this.cmbCalendar, this.BtnColor,
                this.BtnSave, this.BtnDelete, this.BtnNotify, this.BtnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "予定";
            this.Load += new EventHandler(this.Form2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
