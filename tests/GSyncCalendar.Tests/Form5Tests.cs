/*
 * Tests Form5, which lists events as tab-separated text that can be edited and imported back. It
 * runs against the Form1 that SyncTests.start returns for a running Server. open checks every
 * column in listView1 except the named ones, sets the period from the 1st to the 28th of this
 * month and presses BtnShow. The tests check the header and filtered rows, and that imported rows
 * update, delete or add events and send them to the server. Bad dates and times must be refused
 * with the row number, dates in yyyy/MM/dd must be stored as yyyyMMdd, and checkBox1 must receive
 * new server events before listing.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class Form5Tests
    {
        static Form5 open(Form1 f1, params string[] hidden)
        {
            Form5 f5 = new Form5(Helper.Main(f1));
            f5.Show();
            foreach (ListViewItem item in ((ListView)Helper.Get(f5, "listView1")).Items)
            {
                // An item is unchecked only when its text is one of the hidden column names, so
                // those columns drop out of the text.
                item.Checked = Array.IndexOf(hidden, item.Text) < 0;
            }
            ((DateTimePicker)Helper.Get(f5, "dateTimePicker1")).Value = DateTime.ParseExact(Helper.ThisMonth + "01", "yyyyMMdd", null);
            ((DateTimePicker)Helper.Get(f5, "dateTimePicker2")).Value = DateTime.ParseExact(Helper.ThisMonth + "28", "yyyyMMdd", null);
            Helper.Call(f5, "BtnShow_Click", null, EventArgs.Empty);
            return f5;
        }

        [Fact]
        public void ShowListsThePeriodInTheChosenColumns()
        {
            using (Server server = new Server(SyncTests.Store))
            {
                Form1 f1 = SyncTests.start(server);
                Form5 f5 = open(f1);
                ((TextBox)Helper.Get(f5, "textFilter")).Text = "出張";
                Helper.Call(f5, "BtnShow_Click", null, EventArgs.Empty);
                // Empty lines are dropped, so with the filter 出張 only the header and ev2's row
                // remain: two lines.
                string[] lines = ((TextBox)Helper.Get(f5, "textBox1")).Text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("削除追加フラグ\tキー\tタイトル\t開始日", lines[0]);
                Assert.StartsWith("0\tev2\t出張\t" + Helper.ThisMonth + "16", lines[1]);
            }
        }

        [Fact]
        public void ImportOfAnEditedRowUpdatesTheEventAndSendsIt()
        {
            using (Server server = new Server(SyncTests.Store))
            {
                Form1 f1 = SyncTests.start(server);
                Form5 f5 = open(f1, "削除追加フラグ");
                ArrayList said = Helper.Messages();
                TextBox text = (TextBox)Helper.Get(f5, "textBox1");
                // the edited row ends with a tab: one cell more than the header
                text.Text = Regex.Replace(text.Text.Replace("打ち合わせ", "定例会"), "定例会[^\r\n]*", "$0\t");
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                Assert.Empty(said);
                Assert.Contains("定例会", server.Read());
                // A successful import is sent at once: the server store holds the new title, and
                // the event is back to int_1_googleLink.
                Assert.Equal(clsDate.int_1_googleLink, Helper.Event(f1, "定例会").sts);

                ((ComboBox)Helper.Get(f5, "cmbUpdate")).Text = "削除";
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                Assert.DoesNotContain("定例会", server.Read());
                Assert.Null(Helper.Event(f1, "定例会"));
            }
        }

        [Fact]
        public void AddMakesNewEventsInTheNamedCalendar()
        {
            using (Server server = new Server(SyncTests.Store))
            {
                Form1 f1 = SyncTests.start(server);
                Form5 f5 = open(f1, "削除追加フラグ", "キー");
                ArrayList said = Helper.Messages();
                TextBox text = (TextBox)Helper.Get(f5, "textBox1");
                text.Text = text.Text.Replace("打ち合わせ", "追加した");
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                // With the キー column hidden and 追加 not chosen, the import is refused with a
                // message, and nothing is added.
                Assert.Contains("キーが設定されていません。", said.ToArray());
                Assert.Null(Helper.Event(f1, "追加した"));

                ((ComboBox)Helper.Get(f5, "cmbUpdate")).Text = "追加";
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                Assert.Contains("追加した", server.Read());
                Assert.Contains("打ち合わせ", server.Read());
                Assert.Equal("cal1", Helper.Event(f1, "追加した").CalendarListEntryID);

                // Only the fifth row is bad, with the seven-digit date 2026121, yet the whole
                // import is refused, so a in row 1 is not added either.
                text.Text = "タイトル\t開始日\r\na\t20261201\r\nb\t20261201\r\nc\t20261201\r\nd\t20261201\r\ne\t2026121\r\n";
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                Assert.Contains("5行目の日付の形式が不正です。", said.ToArray());
                Assert.Null(Helper.Event(f1, "a"));

                // an empty time would stop threadadd at getDate, in this and every later 送信
                text.Text = "タイトル\t開始日\t終了日\t開始時間\t終了時間\t終日\r\nf\t20261201\t20261201\t\t\t1\r\n";
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                // Row 1 is all-day with 終日 set to 1, but its two empty times still get it refused,
                // with the row number in the message.
                Assert.Contains("1行目の時間の形式が不正です。", said.ToArray());
                Assert.Null(Helper.Event(f1, "f"));
            }
        }

        [Fact]
        public void ImportTakesSlashDatesAndStoresThemAsYyyyMMdd()
        {
            using (Server server = new Server(SyncTests.Store))
            {
                Form1 f1 = SyncTests.start(server);
                Form5 f5 = open(f1);
                ((ComboBox)Helper.Get(f5, "comboBox1")).Text = "yyyy/MM/dd";
                Helper.Call(f5, "BtnShow_Click", null, EventArgs.Empty);
                clsDate unchanged = Helper.Event(f1, "打ち合わせ");
                TextBox text = (TextBox)Helper.Get(f5, "textBox1");
                // Insert(4, "/") turns yyyyMM into the yyyy/MM prefix of the chosen format, so
                // 202612 becomes 2026/12, while the server store writes the same date as
                // yyyy-MM-dd.
                string slash = Helper.ThisMonth.Insert(4, "/");
                Assert.Contains("\tev2\t出張\t" + slash + "/16\t", text.Text);
                text.Text = text.Text.Replace("出張\t" + slash + "/16", "出張\t" + slash + "/15");

                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);

                Assert.Equal(Helper.ThisMonth + "15", Helper.Event(f1, "出張").datefrom);
                Assert.Contains(Helper.ThisMonth.Insert(4, "-") + "-15", server.Read());
                // Assert.Same shows that importing the whole text left the clsDate object of the
                // unedited row in place.
                Assert.Same(unchanged, Helper.Event(f1, "打ち合わせ"));
            }
        }

        [Fact]
        public void ShowWithLatestReceivesThePeriodFirst()
        {
            using (Server server = new Server(SyncTests.Store))
            {
                Form1 f1 = SyncTests.start(server);
                Form5 f5 = open(f1);
                string date = Helper.ThisMonth.Insert(4, "-");
                // Send posts an all-day event on the 10th straight to the server, as another
                // client would, so Form1 does not hold it yet.
                Assert.True(server.Send(HttpMethod.Post, "calendars/cal1/events", "{ \"summary\": \"新着\", \"start\": { \"date\": \""
                    + date + "-10\" }, \"end\": { \"date\": \"" + date + "-11\" } }"));
                TextBox text = (TextBox)Helper.Get(f5, "textBox1");
                Helper.Call(f5, "BtnShow_Click", null, EventArgs.Empty);
                // Without checkBox1, the text is built from the events Form1 already holds.
                Assert.DoesNotContain("新着", text.Text);

                ((CheckBox)Helper.Get(f5, "checkBox1")).Checked = true;
                Helper.Call(f5, "BtnShow_Click", null, EventArgs.Empty);
                // With checkBox1 checked, BtnShow first receives the period from the server, so 新着
                // appears on the 10th.
                Assert.Contains("\t新着\t" + Helper.ThisMonth + "10", text.Text);
            }
        }
    }
}
