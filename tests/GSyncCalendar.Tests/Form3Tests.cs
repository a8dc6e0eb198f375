/*
 * Tests Form3, the settings dialog, against the Ini and calendarlist objects that Form1 keeps in
 * htMain. The dialog's editable controls sit in its aryKeys list, where key finds one by Name. OK
 * must write a checkbox as a key that is present or absent, texts and combo choices as they stand,
 * and colours as ARGB strings. Up and Down change calendarlist at once; Cancel must write nothing
 * and put the order back. A number that cannot be read must be refused with a message, and every
 * setting must keep its old value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class Form3Tests
    {
        static Form1 f1;

        static Form3 open()
        {
            Helper.Reset();
            Helper.AddCalendar("cal1", "仕事", Color.Red.ToArgb().ToString());
            Helper.AddCalendar("cal2", "家", Color.Blue.ToArgb().ToString());
            f1 = new Form1();
            f1.Show();
            Ini ini = (Ini)Helper.Main(f1)["ini"];
            // chkDbl is turned on before Form3 opens, so OK can be seen removing a key that was
            // set.
            ini.ht["chkDbl"] = "1";
            Form3 f3 = new Form3(Helper.Main(f1));
            f3.Show();
            return f3;
        }

        static Control key(Form3 f3, string name)
        {
            foreach (Control c in (ArrayList)Helper.Get(f3, "aryKeys"))
            {
                if (c.Name == name)
                {
                    return c;
                }
            }
            return null;
        }

        [Fact]
        public void OkWritesTheSettings()
        {
            Form3 f3 = open();
            Ini ini = (Ini)Helper.Main(f1)["ini"];
            ((CheckBox)key(f3, "chkMon")).Checked = true;
            ((CheckBox)key(f3, "chkDbl")).Checked = false;
            key(f3, "AllMemo").Text = "メモ";
            key(f3, "BtnSun").BackColor = Color.Green;
            ((ComboBox)key(f3, "cmbTimer")).SelectedItem = "10分";
            Helper.Call(f3, "BtnOK_Click", null, EventArgs.Empty);
            Assert.True(ini.ht.ContainsKey("chkMon"));
            // An unchecked box is stored by removing its key, not by writing 0.
            Assert.False(ini.ht.ContainsKey("chkDbl"));
            Assert.Equal("メモ", ini.get("AllMemo"));
            Assert.Equal(Color.Green.ToArgb().ToString(), ini.get("BtnSun"));
            Assert.Equal("10分", ini.get("cmbTimer"));
        }

        [Fact]
        public void CancelWritesNothingAndKeepsTheCalendarOrder()
        {
            Form3 f3 = open();
            Ini ini = (Ini)Helper.Main(f1)["ini"];
            datadetail list = (datadetail)Helper.Main(f1)["calendarlist"];
            ((CheckBox)key(f3, "chkMon")).Checked = true;
            ((ListBox)Helper.Get(f3, "lstCalendar")).SelectedIndex = 1;
            Helper.Call(f3, "BtnUp_Click", null, EventArgs.Empty);
            // BtnUp writes to calendarlist straight away: with 家 selected at index 1, it becomes
            // row 0 before OK or Cancel is pressed.
            Assert.Equal("家", list.get_1(0, 1));
            Helper.Call(f3, "BtnCancel_Click", null, EventArgs.Empty);
            Assert.False(ini.ht.ContainsKey("chkMon"));
            // Cancel must undo the order that Up had already written.
            Assert.Equal("仕事", list.get_1(0, 1));
        }

        [Fact]
        public void UpAndDownReorderTheCalendars()
        {
            Form3 f3 = open();
            datadetail list = (datadetail)Helper.Main(f1)["calendarlist"];
            // SelectedIndex is not set here, and Down still moves 仕事 from row 0 to row 1.
            Helper.Call(f3, "BtnDown_Click", null, EventArgs.Empty);
            Helper.Call(f3, "BtnOK_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "家", "仕事" }, new[] { list.get_1(0, 1), list.get_1(1, 1) });
        }

        [Fact]
        public void ABadNumberIsRefused()
        {
            Form3 f3 = open();
            Ini ini = (Ini)Helper.Main(f1)["ini"];
            ArrayList said = Helper.Messages();
            key(f3, "noread").Text = "十";
            key(f3, "AllMemo").Text = "メモ";
            Helper.Call(f3, "BtnOK_Click", null, EventArgs.Empty);
            // The whole OK is refused: noread keeps 10, and AllMemo keeps 全体メモ even though its new
            // text was valid.
            Assert.Equal("10", ini.get("noread"));
            Assert.Equal("全体メモ", ini.get("AllMemo"));
            Assert.Contains("再受信しない(分)の数値が不正です。", said.ToArray());
        }
    }
}
