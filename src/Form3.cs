/*
 * Settings dialog whose controls are generated from parallel name and caption arrays, each
 * control's Name doubling as its key in ini.ht. Form3_Load copies ini values into those controls
 * and snapshots the calendar list. OK validates every number first, then writes all keys back
 * along with the pending per-day colors. The calendar tab writes each change straight into
 * calendarlist through calendar_Changed, so closing any way other than OK restores the snapshot.
 * The loading flag stops that write-back while a calendar's values are being shown.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GSyncCalendar
{
    public class Form3 : Form
    {
        private Hashtable htMain;
        private Ini ini;
        private datadetail calendarlist;
        /// <summary>
        /// Controls whose value maps one-to-one to an ini key, built in InitializeComponent and
        /// walked by load and OK.
        /// </summary>
        private ArrayList aryKeys = new ArrayList();
        /// <summary>
        /// Day of month (1 to 31) mapped to the color chosen in this session, held until OK writes
        /// it as a cmbN key.
        /// </summary>
        private Hashtable htDays = new Hashtable();
        /// <summary>
        /// Calendar column number mapped to the control editing it; each control's Tag holds the
        /// same number.
        /// </summary>
        private Hashtable htCal = new Hashtable();
        /// <summary>
        /// Copies of calendarlist.ary0, ary1 and ary2 taken on load and put back on any close
        /// without OK.
        /// </summary>
        private ArrayList[] backup;
        /// <summary>
        /// True while lstCalendar_SelectedIndexChanged fills the calendar tab, so the change events
        /// it raises don't write back.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Each name array pairs index by index with its caption array below it.
        /// </summary>
        private static string[] checks = { "chkAuto", "chkClose", "chkDbl", "chkMini", "chkMinusXY", "chkMon", "chkOther",
            "chkReReceive", "chkTimer", "chkTitleLog", "chkToolTip", "chkhaikei", "chkiconmoji", "chkAlwaysMini" };
        private static string[] checkTexts = { "自動で同期する", "閉じるとトレイへ", "ダブルクリックで編集", "最小化でトレイへ",
            "画面外の位置も保存", "月曜始まり", "他の月も曜日の色", "同じ月も再受信", "開始時刻に通知", "タイトルに処理を表示",
            "ツールチップ", "背景画像 (bkimg)", "文字を画像で表示 (img)", "常にトレイに表示" };
        private static string[] texts = { "AllMemo", "AtoDay", "noread", "txtOp", "txtStartDelay", "miniheight", "fontD" };
        private static string[] textTexts = { "全体メモの場所", "あと何日の場所", "再受信しない(分)", "不透明度(%)",
            "起動後の受信待ち(分)", "縮小表示の高さ", "日付の文字サイズ" };
        /// <summary>
        /// Keys from texts that must parse as numbers on OK; txtStartDelay alone may also be left
        /// empty.
        /// </summary>
        private static string[] numbers = { "noread", "txtOp", "txtStartDelay", "miniheight", "fontD" };
        private static string[] colors = { "BtnOther", "BtnCur", "BtnToday", "BtnToday2", "BtnDays", "BtnSun", "BtnMon",
            "BtnTue", "BtnWed", "BtnThu", "BtnFri", "BtnSat", "BtnHead", "BtnBkc", "BtnHBck", "BtnOut" };
        private static string[] colorTexts = { "他の月", "日付の文字", "今日", "選択中", "複数日の帯", "日曜", "月曜",
            "火曜", "水曜", "木曜", "金曜", "土曜", "見出しの文字", "日の背景", "ボタンの背景", "外側" };
        /// <summary>
        /// Captions for calendar columns 3 to 13, indexed by column minus 3.
        /// </summary>
        private static string[] calTexts = { "文字色", "塗り色", "日を塗る", "表示", "開始時刻", "終了時刻", "タイトル",
            "フォント", "文字サイズ", "", "画像に使う" };

        private TabControl tabControl1;
        private ComboBox cmbWeek;
        private ComboBox cmbTimer;
        private ComboBox cmbDay;
        private Button BtnDay;
        private ListBox lstCalendar;
        private Button BtnUp;
        private Button BtnDown;
        private Button BtnFile;
        private Button BtnOK;
        private Button BtnCancel;

        /// <summary>
        /// htMain must be set before InitializeComponent, which reads htMain["FontFamily"] to fill
        /// the font combo.
        /// </summary>
        public Form3(Hashtable h)
        {
            htMain = h;
            ini = (Ini)htMain["ini"];
            calendarlist = (datadetail)htMain["calendarlist"];
            InitializeComponent();
        }

        private void Form3_Load(object sender, EventArgs e)
        {
            foreach (Control c in aryKeys)
            {
                // A check box is on whenever its key exists in ini.ht, whatever the stored value.
                if (c is CheckBox)
                {
                    ((CheckBox)c).Checked = ini.ht.ContainsKey(c.Name);
                }
                else if (c is Button)
                {
                    c.BackColor = Color.FromArgb(int.Parse(ini.get(c.Name)));
                }
                else
                {
                    c.Text = ini.get(c.Name);
                }
            }
            // ary0 and ary2 are copied as new lists, and each ary1 row is cloned separately so the
            // backup doesn't share string arrays with the live list.
            backup = new ArrayList[] { new ArrayList(calendarlist.ary0), new ArrayList(), new ArrayList(calendarlist.ary2) };
            for (int i = 0; i < calendarlist.ary0.Count; i++)
            {
                backup[1].Add(((string[])calendarlist.ary1[i]).Clone());
                lstCalendar.Items.Add(calendarlist.get_1(i, 1));
            }
            // Selecting day 1 fires cmbDay_SelectedIndexChanged, which shows that day's color.
            cmbDay.SelectedIndex = 0;
            if (lstCalendar.Items.Count > 0)
            {
                lstCalendar.SelectedIndex = 0;
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // All checks run before anything is written, so a failed check leaves ini.ht untouched
            // and the dialog open.
            foreach (Control c in aryKeys)
            {
                double d;
                if (Array.IndexOf(numbers, c.Name) >= 0 && !(c.Name == "txtStartDelay" && c.Text.Length == 0)
                    && !double.TryParse(c.Text, out d))
                {
                    // The caption is found through texts, since numbers is a subset of it.
                    MessageBox.Show(textTexts[Array.IndexOf(texts, c.Name)] + "の数値が不正です。");
                    return;
                }
            }
            // Column 11 of every calendar row must parse as a float.
            for (int i = 0; i < calendarlist.ary0.Count; i++)
            {
                float f;
                if (!float.TryParse(calendarlist.get_1(i, 11), out f))
                {
                    MessageBox.Show(calendarlist.get_1(i, 1) + "の文字サイズが不正です。");
                    return;
                }
            }
            // A changed timer choice sets cmbTimer2 to a single space.
            if (!ini.get("cmbTimer").Equals(cmbTimer.Text))
            {
                ini.ht["cmbTimer2"] = " ";
            }
            foreach (Control c in aryKeys)
            {
                // && binds tighter than ||: unchecked check boxes and empty non-button controls
                // lose their key, while buttons always keep theirs.
                if (c is CheckBox && !((CheckBox)c).Checked || !(c is Button) && c.Text.Length == 0)
                {
                    ini.ht.Remove(c.Name);
                }
                else if (c is Button)
                {
                    ini.ht[c.Name] = c.BackColor.ToArgb().ToString();
                }
                else
                {
                    // Checked boxes store 1; text boxes and combos store their text.
                    ini.ht[c.Name] = c is CheckBox ? "1" : c.Text;
                }
            }
            foreach (int day in htDays.Keys)
            {
                // White means no color for that day, so its key is removed.
                if (((Color)htDays[day]).ToArgb() == Color.White.ToArgb())
                {
                    ini.ht.Remove("cmb" + day);
                }
                else
                {
                    ini.ht["cmb" + day] = ((Color)htDays[day]).ToArgb().ToString();
                }
            }
            // DialogResult is set before Close so Form3_FormClosing keeps the edits.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Form3_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel, the close box and any other close put the three lists back from backup.
            if (DialogResult != DialogResult.OK)
            {
                calendarlist.ary0 = backup[0];
                calendarlist.ary1 = backup[1];
                calendarlist.ary2 = backup[2];
            }
        }

        /// <summary>
        /// Shared by the color-tab buttons, BtnDay and the calendar color buttons; a color-tab
        /// button only changes its own BackColor, which OK reads later.
        /// </summary>
        private void BtnColor_Click(object sender, EventArgs e)
        {
            Color c = ((Button)sender).BackColor;
            if (((Form1)htMain["Form1"]).setcolor(ref c))
            {
                ((Button)sender).BackColor = c;
                if (sender == BtnDay)
                {
                    // Combo index 0 is day 1, so the key is the day number.
                    htDays[cmbDay.SelectedIndex + 1] = c;
                }
                else if (((Button)sender).Tag != null)
                {
                    // Only calendar buttons carry a Tag, so only they write into calendarlist.
                    calendar_Changed(sender, e);
                }
            }
        }

        private void cmbDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            int day = cmbDay.SelectedIndex + 1;
            if (htDays.ContainsKey(day))
            {
                BtnDay.BackColor = (Color)htDays[day];
            }
            else
            {
                // Shows, in order of preference, an unsaved choice from this session, the stored
                // cmbN value, or white.
                BtnDay.BackColor = ini.ht.ContainsKey("cmb" + day) ? Color.FromArgb(int.Parse(ini.get("cmb" + day))) : Color.White;
            }
        }

        private void lstCalendar_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = lstCalendar.SelectedIndex;
            if (i < 0)
            {
                return;
            }
            // Setting Checked or Text raises CheckedChanged or TextChanged, which calendar_Changed
            // would otherwise write straight back into the row.
            loading = true;
            foreach (int col in htCal.Keys)
            {
                Control c = (Control)htCal[col];
                string value = calendarlist.get_1(i, col);
                if (c is CheckBox)
                {
                    ((CheckBox)c).Checked = value.Equals("1");
                }
                else if (c is Button)
                {
                    // An empty color column shows as white.
                    c.BackColor = value.Length > 0 ? Color.FromArgb(int.Parse(value)) : Color.White;
                }
                else
                {
                    c.Text = value;
                }
            }
            loading = false;
        }

        private void calendar_Changed(object sender, EventArgs e)
        {
            int i = lstCalendar.SelectedIndex;
            if (loading || i < 0)
            {
                return;
            }
            Control c = (Control)sender;
            string value = c.Text;
            if (c is CheckBox)
            {
                // Check boxes give 1 or 0 and color buttons their ARGB integer; the Tag picks the
                // column, e.g. ticking the column 5 box writes 1 into column 5 of the selected
                // row.
                value = ((CheckBox)c).Checked ? "1" : "0";
            }
            else if (c is Button)
            {
                value = c.BackColor.ToArgb().ToString();
            }
            calendarlist.set(i, (int)c.Tag, value);
        }

        private void BtnUp_Click(object sender, EventArgs e)
        {
            move(-1);
        }

        private void BtnDown_Click(object sender, EventArgs e)
        {
            move(1);
        }

        /// <summary>
        /// Moves the selected calendar one place, step -1 up or 1 down; e.g. the first row with
        /// step -1 gives index -1 and returns. calendarlist is reordered first, then the list item
        /// is moved and reselected, which reloads the fields.
        /// </summary>
        private void move(int step)
        {
            int i = lstCalendar.SelectedIndex;
            if (i < 0 || i + step < 0 || i + step >= lstCalendar.Items.Count)
            {
                return;
            }
            if (step < 0)
            {
                calendarlist.up(i);
            }
            else
            {
                calendarlist.down(i);
            }
            object item = lstCalendar.Items[i];
            lstCalendar.Items.RemoveAt(i);
            lstCalendar.Items.Insert(i + step, item);
            lstCalendar.SelectedIndex = i + step;
        }

        private void BtnFile_Click(object sender, EventArgs e)
        {
            Form5 f5 = new Form5(htMain);
            f5.ShowDialog();
            f5.Dispose();
        }

        /// <summary>
        /// Places c at (x, y) with width w and height 20 and names it, that name being its ini key.
        /// A check box takes text as its own caption; any other control with non-empty text gets a
        /// 110-wide label at x and is shifted 112 to the right; empty text adds no label.
        /// </summary>
        private Control add(Control parent, Control c, string name, string text, int x, int y, int w)
        {
            if (c is CheckBox)
            {
                c.Text = text;
            }
            else if (text.Length > 0)
            {
                Label label = new Label();
                label.Text = text;
                label.Location = new Point(x, y + 3);
                label.Size = new Size(110, 16);
                parent.Controls.Add(label);
                x += 112;
            }
            c.Name = name;
            c.Location = new Point(x, y);
            c.Size = new Size(w, 20);
            parent.Controls.Add(c);
            return c;
        }

        /// <summary>
        /// Builds three tabs. The first stacks check boxes on the left and text boxes and combos on
        /// the right. The color tab lays its 16 buttons in two columns of eight, e.g. i = 9 goes to
        /// column 1, row 1. The calendar tab builds one control per column 3 to 13, skipping 12:
        /// buttons for 3 and 4, a font combo for 10, a text box for 11 and check boxes otherwise.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.SuspendLayout();
            TabPage page1 = new TabPage("表示・動作");
            TabPage page2 = new TabPage("色");
            TabPage page3 = new TabPage("カレンダー");
            this.tabControl1.TabPages.AddRange(new TabPage[] { page1, page2, page3 });
            this.tabControl1.Location = new Point(4, 4);
            this.tabControl1.Size = new Size(472, 380);
            // 
            // 表示・動作
            // 
            for (int i = 0; i < checks.Length; i++)
            {
                aryKeys.Add(add(page1, new CheckBox(), checks[i], checkTexts[i], 6, 6 + i * 22, 170));
            }
            for (int i = 0; i < texts.Length; i++)
            {
                aryKeys.Add(add(page1, new TextBox(), texts[i], textTexts[i], 190, 6 + i * 26, 140));
            }
            this.cmbWeek = new ComboBox();
            this.cmbWeek.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbWeek.Items.AddRange(new object[] { "", "通常", "１週", "２週", "３週", "通常＋１週" });
            aryKeys.Add(add(page1, this.cmbWeek, "cmbWeek", "表示", 190, 6 + texts.Length * 26, 140));
            this.cmbTimer = new ComboBox();
            this.cmbTimer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTimer.Items.AddRange(new object[] { "", "01分", "05分", "10分", "15分", "30分", "60分" });
            aryKeys.Add(add(page1, this.cmbTimer, "cmbTimer", "前に通知", 190, 32 + texts.Length * 26, 140));
            // 
            // 色
            // 
            for (int i = 0; i < colors.Length; i++)
            {
                Control c = add(page2, new Button(), colors[i], colorTexts[i], 6 + (i / 8) * 220, 6 + (i % 8) * 26, 60);
                c.Click += new EventHandler(this.BtnColor_Click);
                aryKeys.Add(c);
            }
            this.cmbDay = new ComboBox();
            this.cmbDay.DropDownStyle = ComboBoxStyle.DropDownList;
            for (int i = 1; i <= 31; i++)
            {
                this.cmbDay.Items.Add(i.ToString() + "日");
            }
            add(page2, this.cmbDay, "cmbDay", "日の色", 6, 226, 60);
            this.cmbDay.SelectedIndexChanged += new EventHandler(this.cmbDay_SelectedIndexChanged);
            this.BtnDay = (Button)add(page2, new Button(), "BtnDay", "", 186, 226, 60);
            this.BtnDay.Click += new EventHandler(this.BtnColor_Click);
            // 
            // カレンダー
            // 
            this.lstCalendar = new ListBox();
            this.lstCalendar.Location = new Point(6, 6);
            this.lstCalendar.Size = new Size(150, 280);
            this.lstCalendar.SelectedIndexChanged += new EventHandler(this.lstCalendar_SelectedIndexChanged);
            page3.Controls.Add(this.lstCalendar);
            this.BtnUp = (Button)add(page3, new Button(), "BtnUp", "", 6, 294, 60);
            this.BtnUp.Text = "上";
            this.BtnUp.Click += new EventHandler(this.BtnUp_Click);
            this.BtnDown = (Button)add(page3, new Button(), "BtnDown", "", 72, 294, 60);
            this.BtnDown.Text = "下";
            this.BtnDown.Click += new EventHandler(this.BtnDown_Click);
            for (int col = 3; col <= 13; col++)
            {
                Control c;
                if (col == 3 || col == 4)
                {
                    c = new Button();
                    c.Click += new EventHandler(this.BtnColor_Click);
                }
                else if (col == 10)
                {
                    ComboBox cmb = new ComboBox();
                    foreach (FontFamily ff in (FontFamily[])htMain["FontFamily"])
                    {
                        cmb.Items.Add(ff.Name);
                    }
                    cmb.TextChanged += new EventHandler(this.calendar_Changed);
                    c = cmb;
                }
                else if (col == 11)
                {
                    c = new TextBox();
                    c.TextChanged += new EventHandler(this.calendar_Changed);
                }
                else if (col == 12)
                {
                    continue;
                }
                else
                {
                    c = new CheckBox();
                    ((CheckBox)c).CheckedChanged += new EventHandler(this.calendar_Changed);
                }
                c.Tag = col;
                htCal[col] = add(page3, c, "cal" + col, calTexts[col - 3], 166, 6 + (col - 3) * 26, c is CheckBox ? 150 : 140);
            }
            // 
            // Form3
            // 
            this.BtnFile = (Button)add(this, new Button(), "BtnFile", "", 4, 390, 80);
            this.BtnFile.Text = "ファイル";
            this.BtnFile.Click += new EventHandler(this.BtnFile_Click);
            this.BtnOK = (Button)add(this, new Button(), "BtnOK", "", 310, 390, 80);
            this.BtnOK.Text = "OK";
            this.BtnOK.Click += new EventHandler(this.BtnOK_Click);
            this.BtnCancel = (Button)add(this, new Button(), "BtnCancel", "", 396, 390, 80);
            this.BtnCancel.Text = "キャンセル";
            this.BtnCancel.Click += new EventHandler(this.BtnCancel_Click);
            this.Controls.Add(this.tabControl1);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(480, 416);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "設定";
            this.Load += new EventHandler(this.Form3_Load);
            this.FormClosing += new FormClosingEventHandler(this.Form3_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
