/*
 * Drives Form1, the main window, through reflection on its non-public fields and methods. Painting
 * must draw an event from the month file in its calendar's colour, and the next paint must free
 * the bitmap it replaces. setDtm must move the shown month, releasing a drag must move an event
 * and set its status, and unchecking a calendar must write 0 into its calendarlist row. The tray
 * tip must list today's events. Each test resets the app folder and writes its calendars and month
 * file with Helper before making the form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void MonthFileEventIsDrawnInItsCalendarColourAndSurvivesExit()
        {
            Helper.Reset();
            Helper.AddCalendar("cal1", "仕事", Color.Red.ToArgb().ToString());
            string day = Helper.ThisMonth + "10";
            datadetail ad = new datadetail(Util.GetDataPath(Helper.ThisMonth + ".txt"));
            clsDate cd = Helper.NewEvent("e1", "会議会議会議", day, "1000", "1100");
            ad.update(cd.getStrs(), cd.getStr());
            ad.save();

            Form1 f1 = new Form1();
            f1.Show();
            Assert.Equal("GSyncCalendar Ver.4.2.2", f1.Text);
            f1.paint2();
            // htIntXY maps a yyyyMMdd day to the top-left pixel [x, y] of its cell, and the loops
            // scan a 60 by 15 pixel area from there.
            int[] xy = (int[])((Hashtable)Helper.Get(f1, "htIntXY"))[day];
            Bitmap img = (Bitmap)((PictureBox)Helper.Get(f1, "pictureBox1")).Image;
            bool red = false;
            for (int x = xy[0]; x < xy[0] + 60; x++)
            {
                for (int y = xy[1]; y < xy[1] + 15; y++)
                {
                    Color c = img.GetPixel(x, y);
                    // The thresholds accept any strongly red pixel rather than exactly Color.Red,
                    // and one such pixel anywhere in the area is enough.
                    red |= c.R > 150 && c.G < 100 && c.B < 100;
                }
            }
            Assert.True(red);
            // the next paint frees the picture it replaces
            f1.paint2();
            // Reading Width of a disposed Bitmap throws ArgumentException, which is how the test
            // sees that paint2 disposed the old image.
            Assert.Throws<ArgumentException>(() => img.Width);
            f1.Close();

            Form1 f2 = new Form1();
            // f2 is only constructed, never shown, and it must already hold e1 as it was saved, so
            // closing f1 has not lost the event from the month file.
            Assert.Equal(cd.getStrs(), ((clsDates)Helper.Main(f2)["aryData_MainData"]).get("e1").getStrs());
            f2.Dispose();
        }

        [Fact]
        public void NavigationMovesTheShownMonth()
        {
            Helper.Reset();
            Form1 f1 = new Form1();
            f1.Show();
            // setDtm(false, 1) moves one month forward, and setDtm(true, -1) then moves back a
            // whole year, so the shown month ends at now plus 1 minus 12, that is now minus 11.
            f1.setDtm(false, 1);
            Assert.Equal(DateTime.Now.AddMonths(1).ToString("yyyyMM"), ((DateTime)Helper.Get(f1, "Dtm_Add7")).ToString("yyyyMM"));
            f1.setDtm(true, -1);
            Assert.Equal(DateTime.Now.AddMonths(-11).ToString("yyyyMM"), ((DateTime)Helper.Get(f1, "Dtm_Add7")).ToString("yyyyMM"));
            f1.Dispose();
        }
    
        [Fact]
        public void DragMovesAnEventToAnotherDay()
        {
            Helper.Reset();
            Form1 f1 = new Form1();
            clsDate cd = Helper.NewEvent("e1", "会議", "20261208", "1000", "1100");
            cd.sts = clsDate.int_1_googleLink;
            Helper.Events(f1).Add(cd);
            // curent_ary2Int[0] is the index of the dragged event in aryData; DtmMove3 holds the
            // day it started on and DtmMove2 and DtmMove1 the day it was dropped on, 20261208 to
            // 20261210 here.
            Helper.Set(f1, "curent_ary2Int", new int[] { Helper.Events(f1).IndexOf(cd), 0, 0, 0, 0 });
            Helper.Set(f1, "DtmMove3", "20261208");
            Helper.Set(f1, "DtmMove2", "20261210");
            Helper.Set(f1, "DtmMove1", "20261210");
            Helper.Call(f1, "pictureBox1_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(new[] { "20261210", "20261210" }, new[] { cd.datefrom, cd.dateto });
            // A linked event that has been moved becomes int_3_update.
            Assert.Equal(clsDate.int_3_update, cd.sts);
            // an event not yet sent stays new, or 送信 would update an eventID that Google does not have
            cd.sts = clsDate.int_5_new;
            Helper.Set(f1, "curent_ary2Int", new int[] { Helper.Events(f1).IndexOf(cd), 0, 0, 0, 0 });
            Helper.Set(f1, "DtmMove3", "20261210");
            Helper.Set(f1, "DtmMove2", "20261212");
            Helper.Set(f1, "DtmMove1", "20261212");
            Helper.Call(f1, "pictureBox1_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal("20261212", cd.datefrom);
            Assert.Equal(clsDate.int_5_new, cd.sts);
            f1.Dispose();
        }

        [Fact]
        public void UncheckingACalendarHidesIt()
        {
            Helper.Reset();
            Helper.AddCalendar("cal1", "仕事", Color.Red.ToArgb().ToString());
            Form1 f1 = new Form1();
            f1.Show();
            ((CheckedListBox)Helper.Get(f1, "checkedListBox1")).SetItemChecked(0, false);
            // Column 6 of the cal1 row is the flag that AddCalendar writes as 1, and unchecking
            // the first list item must set it to 0.
            Assert.Equal("0", ((datadetail)Helper.Main(f1)["calendarlist"]).get_from_0_to_1("cal1", 6));
            f1.Dispose();
        }

        [Fact]
        public void TrayTipListsTodaysEvents()
        {
            Helper.Reset();
            Form1 f1 = new Form1();
            Helper.Events(f1).Add(Helper.NewEvent("e1", "歯医者", DateTime.Now.ToString("yyyyMMdd"), "1000", "1100"));
            // With one event today, timefrom 1000 and timeto 1100 are shown as 10:00-11:00,
            // followed by the title.
            f1.setNotifyIcon(Helper.ThisMonth);
            Assert.Equal("10:00-11:00 歯医者", ((NotifyIcon)Helper.Get(f1, "notifyIcon1")).Text);
            f1.Dispose();
        }
    }
}
