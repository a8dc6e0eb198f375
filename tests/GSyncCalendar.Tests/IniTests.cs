/*
 * Checks the settings store and the calendar-file reader. Values written through one Ini and saved
 * are read back by a second Ini built with the same name, so the test depends on save writing
 * where the constructor reads. The file reader is a non-public mail type found by name in the
 * Form1 assembly and driven by reflection through its two ReadGmail overloads.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class IniTests
    {
        [Fact]
        public void SettingsSurviveSaveAndRead()
        {
            Helper.Reset();
            Ini ini = new Ini("GSyncCalendar");
            ini.ht["AllMemo"] = "全体メモ";
            // The password is stored in the form getpass returns, and getpass2 on the read-back
            // value must give back the original text, equals sign and Japanese included.
            ini.ht["password"] = ini.getpass("Pass=w0rd! パス");
            ini.setColors(new[] { -65536, 255 });
            ini.save();

            Ini back = new Ini("GSyncCalendar");
            Assert.Equal("全体メモ", back.get("AllMemo"));
            Assert.Equal("Pass=w0rd! パス", back.getpass2(back.get("password")));
            Assert.Equal(new[] { -65536, 255 }, back.getColors());
            // Setting null colours must read back as null, not as an empty array.
            back.setColors(null);
            Assert.Null(back.getColors());
        }

        [Fact]
        public void LoginsAreAddedOnce()
        {
            Ini ini = new Ini("nothing");
            // A name with no saved settings still offers the single login Default.
            Assert.Equal(new[] { "Default" }, ini.getLogin(false));
            // addLogin answers true only for a new, non-empty name, and the newest login comes
            // first in the list.
            Assert.True(ini.addLogin("work"));
            Assert.False(ini.addLogin("work"));
            Assert.False(ini.addLogin(""));
            Assert.Equal("work", ini.getLogin(false)[0]);
            Assert.Contains("Default", ini.getLogin(false));
        }

        [Fact]
        public void ReadGmailReadsTheEventsOfAnIcsFile()
        {
            string file = Path.Combine(Helper.AppPath, "test.ics");
            File.WriteAllText(file, "BEGIN:VCALENDAR\r\nX-WR-CALNAME:祝日\r\nBEGIN:VEVENT\r\nDTSTART;VALUE=DATE:20261223\r\n"
                + "DTEND;VALUE=DATE:20261224\r\nSUMMARY:天皇誕生日\r\nLOCATION:日本\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n", Encoding.UTF8);
            object mail = Activator.CreateInstance(typeof(Form1).Assembly.GetType("GSyncCalendar.mail"));
            ArrayList list = new ArrayList();
            mail.GetType().GetMethod("ReadGmail", new[] { typeof(string), typeof(ArrayList) }).Invoke(mail, new object[] { file, list });
            clsDate cd = (clsDate)Assert.Single(list);
            Assert.Equal(new[] { "天皇誕生日", "日本", "20261223", "20261224", "祝日" },
                new[] { cd.title, cd.place, cd.datefrom, cd.dateto, cd.type });

            // the reader of the .sch lines: an event of this month with no SUMMARY and no LOCATION
            File.WriteAllText(file, File.ReadAllText(file).Replace("SUMMARY:天皇誕生日\r\nLOCATION:日本\r\n", "")
                .Replace("2026122", DateTime.Now.ToString("yyyyMM") + "0"), Encoding.UTF8);
            // After the rewrite, in March 2026 the text 20261223 becomes 20260303; this
            // one-argument overload keeps the event in the aryGmail field instead of a caller's
            // list.
            mail.GetType().GetMethod("ReadGmail", new[] { typeof(string) }).Invoke(mail, new object[] { file });
            Assert.Single((ArrayList)Helper.Get(mail, "aryGmail"));
        }
    }
}
