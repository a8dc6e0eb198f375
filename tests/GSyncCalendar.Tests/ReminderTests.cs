/*
 * Runs the form's reminder timer once over four events around the current time and checks its two
 * effects: the message text written to BottomRightMessage.txt and a started pop-up process. The
 * reminder settings and events are put in place first, and the tick is raised by hand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class ReminderTests
    {
        [Fact]
        public void TimerWritesTheMessageAndStartsThePopUp()
        {
            Helper.Reset();
            Form1 f1 = new Form1();
            Ini ini = (Ini)Helper.Main(f1)["ini"];
            ini.ht["chkTimer"] = "1";
            // With a lead of 10分, the event ten minutes ahead is expected under the heading 10分前.
            ini.ht["cmbTimer"] = "10分";
            ini.ht["cmbTimer2"] = " ";
            DateTime now = DateTime.Now;
            clsDate allday = Helper.NewEvent("a", "終日の予定", now.ToString("yyyyMMdd"), "0000", "0000");
            allday.chkAll = true;
            clsDate timed = Helper.NewEvent("t", "会議", now.ToString("yyyyMMdd"), now.ToString("HHmm"), now.AddHours(1).ToString("HHmm"));
            timed.place = "会議室A";
            DateTime soon = now.AddMinutes(10);
            clsDate later = Helper.NewEvent("l", "電話", soon.ToString("yyyyMMdd"), soon.ToString("HHmm"), soon.ToString("HHmm"));
            // An all-day event with empty times makes the tick handle blank time fields.
            clsDate notime = Helper.NewEvent("n", "時刻なし", now.ToString("yyyyMMdd"), "", "");
            notime.chkAll = true;
            Helper.Events(f1).AddRange(new[] { notime, allday, timed, later });

            Helper.Call(f1, "timer1_Tick", null, EventArgs.Empty);

            // The file is read as Shift_JIS; any other encoding would garble the Japanese text the
            // assertions look for.
            string text = File.ReadAllText(Path.Combine(Helper.AppPath, "BottomRightMessage.txt"), Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains(Util.getTimeStr(timed.timefrom) + " ～ " + Util.getTimeStr(timed.timeto) + "\r\n会議\r\n会議室A", text);
            Assert.Contains("10分前\r\n電話", text);
            Assert.DoesNotContain("終日の予定", text);
            // Mono runs the pop-up as mono-sgen with BottomRightMessage.exe on its command line
            bool started = false;
            // Polls for up to 50 rounds of 100 ms, about five seconds, because the pop-up is
            // started as a separate process.
            for (int i = 0; i < 50 && !started; i++)
            {
                Thread.Sleep(100);
                foreach (string dir in Directory.GetDirectories("/proc"))
                {
                    // A process can exit between listing and reading, and some directories under
                    // /proc are not processes, so read failures are ignored.
                    try
                    {
                        if (File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("BottomRightMessage.exe"))
                        {
                            started = true;
                            // The pop-up found is killed so it does not outlive the test.
                            Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            Assert.True(started);
            f1.Dispose();
        }
    }
}
