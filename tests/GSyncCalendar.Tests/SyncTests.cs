/*
 * Runs the form's Google Calendar sync against a local Server holding the Store JSON, reached by
 * pointing the BaseUri setting at it. Each test builds its form through start, which creates the
 * window and receives the current month before anything is asserted. The tests cover how events
 * and calendars are mapped, that server-side deletions drop events while local edits survive, that
 * a receive on a worker thread changes the event list only on the window's thread, and that
 * sending writes inserts, updates, deletes and reminders into the server's store.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GSyncCalendar;
using Xunit;

namespace GSyncCalendar.Tests
{
    public class SyncTests
    {
        /// <summary>
        /// cal1 is owned and holds a timed and an all-day event, while hol#1 is read-only. The
        /// all-day end date is exclusive, so 16 to 18 December is expected as datefrom 16 and
        /// dateto 17.
        /// </summary>
        internal const string Store = @"{ ""calendars"": [
 { ""id"": ""cal1"", ""summary"": ""仕事"", ""accessRole"": ""owner"", ""events"": [
   { ""id"": ""ev1"", ""summary"": ""打ち合わせ"", ""location"": ""会議室"", ""description"": ""資料"",
     ""start"": { ""dateTime"": ""2026-12-08T10:00:00+09:00"" }, ""end"": { ""dateTime"": ""2026-12-08T11:30:00+09:00"" } },
   { ""id"": ""ev2"", ""summary"": ""出張"", ""start"": { ""date"": ""2026-12-16"" }, ""end"": { ""date"": ""2026-12-18"" } } ] },
 { ""id"": ""hol#1"", ""summary"": ""祝日"", ""accessRole"": ""reader"", ""events"": [
   { ""id"": ""h1"", ""summary"": ""休み"", ""start"": { ""date"": ""2026-12-20"" }, ""end"": { ""date"": ""2026-12-21"" } } ] } ] }";

        internal static Form1 start(Server server)
        {
            Helper.Reset();
            Form1 f1 = new Form1();
            // its window exists, as in the program: what is received is applied on the window's thread
            Assert.NotEqual(IntPtr.Zero, f1.Handle);
            ((Ini)Helper.Main(f1)["ini"]).ht["BaseUri"] = server.uri;
            // threadread runs on the calling thread, and the tests assert right after it returns.
            f1.threadread(Helper.ThisMonth);
            return f1;
        }

        [Fact]
        public void ReceiveMapsEventsAndCalendars()
        {
            using (Server server = new Server(Store))
            {
                Form1 f1 = start(server);
                // The start is converted from +09:00 to local time, so the expected date and HHmm
                // follow the machine's zone; the end is the 90 minutes from 10:00 to 11:30.
                DateTime from = DateTimeOffset.Parse(Helper.ThisMonth.Insert(4, "-") + "-08T10:00:00+09:00").LocalDateTime;
                clsDate timed = Helper.Event(f1, "打ち合わせ");
                Assert.Equal(new[] { from.ToString("yyyyMMdd"), from.ToString("HHmm"), from.AddMinutes(90).ToString("HHmm") },
                    new[] { timed.datefrom, timed.timefrom, timed.timeto });
                Assert.Equal(new[] { "ev1", "cal1", "仕事", "work", "会議室", "資料" },
                    new[] { timed.eventID, timed.CalendarListEntryID, timed.type, timed.user, timed.place, timed.data });
                Assert.Equal(clsDate.int_1_googleLink, timed.sts);
                Assert.False(timed.chkAll || timed.readOnly);

                clsDate allday = Helper.Event(f1, "出張");
                Assert.True(allday.chkAll);
                Assert.Equal(new[] { Helper.ThisMonth + "16", Helper.ThisMonth + "17", "0000" },
                    new[] { allday.datefrom, allday.dateto, allday.timefrom });
                Assert.True(Helper.Event(f1, "休み").readOnly);

                // A calendar ID's row holds its summary in column 1, Google in column 2 and the
                // user in column 14.
                datadetail list = (datadetail)Helper.Main(f1)["calendarlist"];
                Assert.Equal("仕事", list.get_from_0_to_1("cal1", 1));
                Assert.Equal("祝日", list.get_from_0_to_1("hol#1", 1));
                Assert.Equal("Google", list.get_from_0_to_1("cal1", 2));
                Assert.Equal("work", list.get_from_0_to_1("cal1", 14));
                f1.Dispose();
            }
        }

        [Fact]
        public void ReceiveDropsEventsDeletedOnTheServerButKeepsLocalChanges()
        {
            // 250 more events first, so that the calendar's own come on the list's second page
            string many = "";
            for (int i = 0; i < 250; i++)
            {
                many += "{ \"id\": \"m" + i + "\", \"summary\": \"m\", \"start\": { \"date\": \"2026-12-05\" }, \"end\": { \"date\": \"2026-12-06\" } }, ";
            }
            // Only the first events array, cal1's, gets the extra events, since the replacement
            // count is 1.
            using (Server server = new Server(new Regex("\"events\": \\[").Replace(Store, "\"events\": [ " + many, 1)))
            {
                Form1 f1 = start(server);
                clsDate timed = Helper.Event(f1, "打ち合わせ");
                timed.title = "変更";
                timed.sts = clsDate.int_3_update;
                Assert.True(server.Send(HttpMethod.Delete, "calendars/cal1/events/ev2", null));

                f1.threadread(Helper.ThisMonth);
                Assert.Null(Helper.Event(f1, "出張"));
                // The locally updated event must keep its update status rather than be replaced by
                // the server's copy.
                Assert.Equal(clsDate.int_3_update, Helper.Event(f1, "変更").sts);
                Assert.NotNull(Helper.Event(f1, "休み"));
                // 252 is the 250 extra events plus the edited meeting and the holiday, after ev2
                // was dropped.
                Assert.Equal(252, Helper.Events(f1).Count);
                f1.Dispose();
            }
        }

        // records the thread of each change
        class WatchedList : ArrayList
        {
            /// <summary>
            /// One entry per Add or RemoveAt; other ways of changing the list are not recorded.
            /// </summary>
            public ArrayList threads = new ArrayList();

            public override int Add(object value)
            {
                threads.Add(Thread.CurrentThread);
                return base.Add(value);
            }

            public override void RemoveAt(int index)
            {
                threads.Add(Thread.CurrentThread);
                base.RemoveAt(index);
            }
        }

        [Fact]
        public void ReceiveOnTheSyncThreadChangesTheEventsOnTheWindowsThread()
        {
            using (Server server = new Server(Store))
            {
                Form1 f1 = start(server);
                WatchedList events = new WatchedList();
                ((clsDates)Helper.Main(f1)["aryData_MainData"]).aryData = events;
                f1.start_new_thread(Helper.ThisMonth);
                // Pumps window messages while waiting, at most 200 rounds of 50 ms, about ten
                // seconds, until isthreadstart reads true; without DoEvents, work sent to the
                // window's thread could not run.
                for (int i = 0; i < 200 && !(bool)Helper.Get(f1, "isthreadstart"); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal(3, events.Count);
                // Every recorded change must come from the test thread, which owns the window.
                Assert.All(events.threads.ToArray(), t => Assert.Same(Thread.CurrentThread, t));
                f1.Dispose();
            }
        }

        [Fact]
        public void SendInsertsUpdatesAndDeletesAndKeepsTheTextColour()
        {
            using (Server server = new Server(Store))
            {
                Form1 f1 = start(server);
                clsDate moved = Helper.Event(f1, "打ち合わせ");
                moved.datefrom = moved.dateto = Helper.ThisMonth + "09";
                moved.sts = clsDate.int_3_update;
                moved.fore_color = "-65536";
                // One change of each kind is pending: an update with a moved date and a text
                // colour, a delete, and a new event.
                Helper.Event(f1, "出張").sts = clsDate.int_6_delete;
                clsDate added = Helper.NewEvent("2026/12/11 10:00:00", "新規", Helper.ThisMonth + "20", "0900", "1000");
                added.user = "work";
                added.sts = clsDate.int_5_new;
                Helper.Events(f1).Add(added);

                f1.threadadd();

                string store = server.Read();
                Assert.Contains("新規", store);
                Assert.Contains(Helper.ThisMonth.Insert(4, "-") + "-09T", store);
                Assert.DoesNotContain("出張", store);
                clsDate linked = Helper.Event(f1, "新規");
                // After the send, the new event is linked, and its eventID is one the server's
                // store holds.
                Assert.Equal(clsDate.int_1_googleLink, linked.sts);
                Assert.Contains("\"id\": \"" + linked.eventID + "\"", store);
                Assert.Null(Helper.Event(f1, "出張"));
                clsDate back = Helper.Event(f1, "打ち合わせ");
                Assert.Equal(Helper.ThisMonth + "09", back.datefrom);
                Assert.Equal("-65536", back.fore_color);
                f1.Dispose();
            }
        }

        [Fact]
        public void RemindersAreSentAndReadBack()
        {
            using (Server server = new Server(Store))
            {
                Form1 f1 = start(server);
                clsDate cd = Helper.Event(f1, "打ち合わせ");
                cd.rm_method.AddRange(new[] { "popup", "email", "popup" });
                cd.rm_time.AddRange(new[] { "1", "2", "90" });
                cd.rm_type.AddRange(new[] { "Days", "Hours", "Minutes" });
                cd.sts = clsDate.int_3_update;

                f1.threadadd();

                // Whitespace is stripped so the check does not depend on how the server formats
                // its JSON.
                string store = Regex.Replace(server.Read(), "\\s", "");
                // Each reminder is sent in minutes: 1 Days is 1440, 2 Hours is 120 and 90 Minutes
                // stays 90, in the given order, with the duplicate popup kept.
                Assert.Contains("\"reminders\":{\"useDefault\":false,\"overrides\":[{\"method\":\"popup\",\"minutes\":1440},"
                    + "{\"method\":\"email\",\"minutes\":120},{\"method\":\"popup\",\"minutes\":90}]}", store);
                clsDate back = Helper.Event(f1, "打ち合わせ");
                // The event is re-created from the server after the send, and getStr gives its
                // reminders back in their original units, so 1440 minutes reads as 1 Days.
                Assert.NotSame(cd, back);
                Assert.Equal("popup,1,Days;email,2,Hours;popup,90,Minutes", back.getStr());
                f1.Dispose();
            }
        }
    }
}
