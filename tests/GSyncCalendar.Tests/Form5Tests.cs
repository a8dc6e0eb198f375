using System;
using System.Windows.Forms;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class Form5Tests
    {
        static Form5 open(Form1 f1)
        {
            Form5 f5 = new Form5(Helper.Main(f1));
            f5.Show();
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
                Form5 f5 = open(f1);
                TextBox text = (TextBox)Helper.Get(f5, "textBox1");
                text.Text = text.Text.Replace("打ち合わせ", "定例会");
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                Assert.Contains("定例会", server.Read());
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
                Form5 f5 = open(f1);
                TextBox text = (TextBox)Helper.Get(f5, "textBox1");
                text.Text = text.Text.Replace("打ち合わせ", "追加した");
                ((ComboBox)Helper.Get(f5, "cmbUpdate")).Text = "追加";
                Helper.Call(f5, "BtnInput_Click", null, EventArgs.Empty);
                Assert.Contains("追加した", server.Read());
                Assert.Contains("打ち合わせ", server.Read());
                Assert.Equal("cal1", Helper.Event(f1, "追加した").CalendarListEntryID);
            }
        }
    }
}
