/*
 * Exercises Form2, the dialog for a single event, and Form6, its reminder list. open rebuilds
 * Form1 with two calendars and one linked event, ev1, on 20261208. It puts selectday, and
 * selectday2 when an event is chosen, into the shared htMain table before building Form2 from that
 * table. The tests check how saving sets status, dates, calendar and old-calendar fields, how
 * delete treats sent and unsent events, and which inputs save refuses. They also check that
 * reminders written through Form6 come back when it is reopened.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class Form2Tests
    {
        /// <summary>
        /// Static so the tests can read the events of the Form1 whose htMain the opened Form2
        /// writes into; each open replaces it, which works only because parallel runs are turned
        /// off in Helper.
        /// </summary>
        static Form1 f1;

        // Form2 as Form1.pictureBoxclick opens it: a day, or an event of that day
        static Form2 open(string day, string eventID)
        {
            Helper.Reset();
            Helper.AddCalendar("cal1", "仕事", Color.Red.ToArgb().ToString());
            Helper.AddCalendar("cal2", "家", Color.Blue.ToArgb().ToString());
            f1 = new Form1();
            Hashtable htMain = Helper.Main(f1);
            clsDate linked = Helper.NewEvent("ev1", "打ち合わせ", "20261208", "1000", "1100");
            linked.sts = clsDate.int_1_googleLink;
            linked.user = "work";
            Helper.Events(f1).Add(linked);
            // selectday is the clicked day; selectday2 is set only when an existing event is
            // opened, and it holds that event's eventID.
            htMain["selectday"] = day;
            if (eventID != null)
            {
                htMain["selectday2"] = eventID;
            }
            Form2 f2 = new Form2(htMain);
            f2.Show();
            return f2;
        }

        /// <summary>
        /// Finds the control by field name and writes the value the way that kind of control holds
        /// it: a DateTimePicker gets a DateTime, and a ComboBox has an existing item selected
        /// rather than text typed.
        /// </summary>
        static void set(Form2 f2, string control, object value)
        {
            Control c = (Control)Helper.Get(f2, control);
            if (c is DateTimePicker)
            {
                ((DateTimePicker)c).Value = (DateTime)value;
            }
            else if (c is ComboBox)
            {
                ((ComboBox)c).SelectedItem = value;
            }
            else
            {
                c.Text = (string)value;
            }
        }

        static void click(Form2 f2, string button)
        {
            // Calls the button's handler through reflection with a null sender, as if the button
            // had been clicked.
            Helper.Call(f2, button + "_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void NewEventIsSavedOnItsDayAsNew()
        {
            Form2 f2 = open("20261215", null);
            set(f2, "txtTitle", "新しい予定");
            set(f2, "cmbCalendar", "家");
            click(f2, "BtnSave");
            clsDate cd = Helper.Event(f1, "新しい予定");
            Assert.Equal(clsDate.int_5_new, cd.sts);
            // A new event takes the clicked day as both start and end, plus the ID and name of the
            // chosen calendar: 家 is cal2.
            Assert.Equal(new[] { "20261215", "20261215", "cal2", "家" }, new[] { cd.datefrom, cd.dateto, cd.CalendarListEntryID, cd.type });
            // After the save, htMain holds the saved day under selectday3 and still refers back to
            // f1 under Form1.
            Assert.Equal("20261215", Helper.Main(f1)["selectday3"]);
            Assert.Equal(f1, (Form1)Helper.Main(f1)["Form1"]);
        }

        [Fact]
        public void EditOfALinkedEventIsMarkedForSending()
        {
            Form2 f2 = open("20261208", "ev1");
            Assert.Equal("打ち合わせ", ((TextBox)Helper.Get(f2, "txtTitle")).Text);
            set(f2, "dateTo", new DateTime(2026, 12, 9));
            click(f2, "BtnSave");
            clsDate cd = Helper.Event(f1, "打ち合わせ");
            Assert.Equal(clsDate.int_3_update, cd.sts);
            Assert.Equal("20261209", cd.dateto);
            // With the calendar unchanged, uri_old stays null.
            Assert.Null(cd.uri_old);
        }

        [Fact]
        public void ChangeOfCalendarKeepsTheOldOne()
        {
            Form2 f2 = open("20261208", "ev1");
            set(f2, "cmbCalendar", "家");
            click(f2, "BtnSave");
            clsDate cd = Helper.Event(f1, "打ち合わせ");
            // Moving ev1 from cal1 to cal2 keeps cal1 in uri_old and ev1's user, work, in
            // user_old.
            Assert.Equal(new[] { "cal2", "cal1", "work" }, new[] { cd.CalendarListEntryID, cd.uri_old, cd.user_old });
        }

        [Fact]
        public void DeleteRemovesANeverSentEventAndMarksALinkedOne()
        {
            Form2 f2 = open("20261208", "ev1");
            click(f2, "BtnDelete");
            // A linked event is not removed on delete, only marked int_6_delete, whereas the
            // int_5_new event below is removed from the list at once.
            Assert.Equal(clsDate.int_6_delete, Helper.Event(f1, "打ち合わせ").sts);

            clsDate added = Helper.NewEvent("2026/12/11 10:00:00", "未送信", "20261208", "0900", "1000");
            added.sts = clsDate.int_5_new;
            Helper.Events(f1).Add(added);
            Helper.Main(f1)["selectday2"] = added.eventID;
            // A new Form2 is built from the same htMain for the second delete; selectday still
            // holds 20261208 from open.
            f2 = new Form2(Helper.Main(f1));
            f2.Show();
            click(f2, "BtnDelete");
            Assert.Null(Helper.Event(f1, "未送信"));
        }

        [Fact]
        public void EmptyTitleAndEndBeforeStartAreRefused()
        {
            Form2 f2 = open("20261215", null);
            // Messages starts collecting before the calls, so the text of every box that save
            // shows is recorded.
            ArrayList said = Helper.Messages();
            // save is called directly so its bool result can be checked: false for the empty
            // title, then false again for an end on 20261214, before the 20261215 start.
            Assert.False((bool)Helper.Call(f2, "save"));
            set(f2, "txtTitle", "x");
            set(f2, "dateTo", new DateTime(2026, 12, 14));
            Assert.False((bool)Helper.Call(f2, "save"));
            // Neither refused save may leave an event in the list.
            Assert.Null(Helper.Event(f1, "x"));
            Assert.Contains("タイトルが設定されていません。", said.ToArray());
            Assert.Contains("終了が開始より前です。", said.ToArray());
        }

        [Fact]
        public void RemindersComeBackWhenForm6IsOpenedAgain()
        {
            clsDate cd = Helper.NewEvent("e", "e", "20261208", "1000", "1100");
            ArrayList list = new ArrayList();
            // Form6 works on the clsDate and the list passed by ref; the reminder it writes must
            // show up in cd's getStr, and the list must no longer be empty.
            Form6 f6 = new Form6(ref cd, ref list);
            f6.Show();
            ((TextBox)Helper.Get(f6, "textBox1")).Text = "15";
            ((ComboBox)Helper.Get(f6, "comboBox1")).Text = "分";
            Helper.Call(f6, "button1_Click", null, EventArgs.Empty);
            f6.Close();
            Assert.NotEmpty(list);
            // 分 as the unit is stored as Minutes.
            Assert.Equal("popup,15,Minutes", cd.getStr());

            f6 = new Form6(ref cd, ref list);
            f6.Show();
            ListView lv = (ListView)Helper.Get(f6, "listView1");
            // Reopening must show the stored reminder in the form's own words again: popup as
            // ポップアップ and Minutes as 分.
            Assert.Equal(new[] { "ポップアップ", "15", "分" },
                new[] { lv.Items[0].Text, lv.Items[0].SubItems[1].Text, lv.Items[0].SubItems[2].Text });

            // after 削除 no row is selected: a number typed in turns on 追加 only
            Helper.Call(f6, "button4_Click", null, EventArgs.Empty);
            ((TextBox)Helper.Get(f6, "textBox1")).Text = "5";
            Assert.False(((Button)Helper.Get(f6, "button4")).Enabled || ((Button)Helper.Get(f6, "btnUpd")).Enabled);
            // a unit typed in that is not one of the choices
            ((ComboBox)Helper.Get(f6, "comboBox1")).Text = "週";
            Helper.Call(f6, "button1_Click", null, EventArgs.Empty);
            f6.Close();
            // The 15-minute reminder is gone after 削除, and 5 with the unknown unit 週 is stored
            // with Minutes.
            Assert.Equal("popup,5,Minutes", cd.getStr());
        }
    }
}
