using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;

namespace GSyncCalendar
{
    /// <summary>
    /// Reads a month of events from every Google calendar into the shared event list, and sends
    /// adds, updates and deletes back. All shared state comes from htMain.
    /// </summary>
    public class clsGoogle
    {
        private Hashtable htMain;
        private ArrayList aryDel = new ArrayList();

        // 通知の単位と、その分数
        private static string[] rmTypes = { "Days", "Hours", "Minutes" };
        /// <summary>
        /// Same order as rmTypes, largest first, so reading picks the largest unit that divides
        /// evenly. The last entry 1 always ends the search: 2880 gives 2 Days, 120 gives 2 Hours,
        /// 90 gives 90 Minutes.
        /// </summary>
        private static int[] rmMinutes = { 1440, 60, 1 };

        public clsGoogle(Hashtable htMain)
        {
            this.htMain = htMain;
        }

        /// <summary>
        /// A null or empty user falls back to the "login" entry of the ini.
        /// </summary>
        private string getUser(string user)
        {
            if (user == null || user.Length == 0)
            {
                return ((Ini)htMain["ini"]).get("login");
            }
            return user;
        }

        private CalendarService getService(string user)
        {
            Ini ini = (Ini)htMain["ini"];
            UserCredential credential;
            using (FileStream stream = new FileStream(Path.Combine(Util.GetAppPath(), "client_secret.json"), FileMode.Open, FileAccess.Read))
            {
                // Tokens are kept per user under the app's token folder. Result blocks until
                // sign-in finishes, which may wait for a browser the first time.
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                    GoogleClientSecrets.FromStream(stream).Secrets,
                    new string[] { CalendarService.Scope.Calendar },
                    getUser(user), CancellationToken.None,
                    new FileDataStore(Util.GetAppPath("token"), true)).Result;
            }
            BaseClientService.Initializer initializer = new BaseClientService.Initializer();
            initializer.HttpClientInitializer = credential;
            initializer.ApplicationName = "GSyncCalendar";
            // A non-empty BaseUri sends every calendar call to that server instead of Google's
            // default.
            if (ini.get("BaseUri").Length > 0)
            {
                initializer.BaseUri = ini.get("BaseUri");
            }
            return new CalendarService(initializer);
        }

        // 月(ym)の予定を全カレンダーから受信する
        public void g_readstart(string user, string ym, int intcnt)
        {
            user = getUser(user);
            CalendarService service = getService(user);
            datadetail calendarlist = (datadetail)htMain["calendarlist"];
            clsDates cds = (clsDates)htMain["aryData_MainData"];
            // ym is yyyyMM. The range runs from the first of that month to the first of the next,
            // e.g. "202612" gives 2026-12-01 up to 2027-01-01.
            DateTime min = DateTime.ParseExact(ym + "01", "yyyyMMdd", null);

            Form1 form = (Form1)htMain["Form1"];
            foreach (CalendarListEntry cal in service.CalendarList.List().Execute().Items)
            {
                form.Invoke(new Action(() => form.calendarlist_addupdate(calendarlist, cal.Id, cal.Summary, "Google", user)));
                EventsResource.ListRequest request = service.Events.List(cal.Id);
                request.TimeMin = min;
                request.TimeMax = min.AddMonths(1);
                // Recurring events come back as separate instances, each with its own id.
                request.SingleEvents = true;
                Events events = request.Execute();
                // With no items the calendar is skipped, and its later pages with it.
                if (events.Items == null)
                {
                    continue;
                }
                // 次のページも受信する
                for (Events page = events; page.NextPageToken != null; )
                {
                    // The same request is reused, so only the page token changes. All pages end up
                    // in the first page's Items.
                    request.PageToken = page.NextPageToken;
                    page = request.Execute();
                    foreach (Event ev in page.Items)
                    {
                        events.Items.Add(ev);
                    }
                }
                // 受信した予定はウィンドウのスレッドで反映する
                form.Invoke(new Action(() =>
                {
                    foreach (Event ev in events.Items)
                    {
                        clsDate cd = cds.get(ev.Id);
                        if (cd == null)
                        {
                            cd = new clsDate();
                            cd.eventID = ev.Id;
                            cds.add(cd);
                        }
                        else if (cd.sts == clsDate.int_3_update || cd.sts == clsDate.int_5_new || cd.sts == clsDate.int_6_delete)
                        {
                            continue;
                        }
                        cd.CalendarListEntryID = cal.Id;
                        cd.type = cal.Summary;
                        cd.user = user;
                        cd.title = ev.Summary ?? "";
                        cd.place = ev.Location ?? "";
                        cd.data = ev.Description ?? "";
                        cd.chkAll = ev.Start.Date != null;
                        if (cd.chkAll)
                        {
                            cd.datefrom = DateTime.ParseExact(ev.Start.Date, "yyyy-MM-dd", null).ToString("yyyyMMdd");
                            // Google's end date is the day after the last day, so one day is taken
                            // off: end 2026-12-09 gives dateto 20261208.
                            cd.dateto = DateTime.ParseExact(ev.End.Date, "yyyy-MM-dd", null).AddDays(-1).ToString("yyyyMMdd");
                            cd.timefrom = "0000";
                            cd.timeto = "0000";
                        }
                        else
                        {
                            DateTime from = DateTimeOffset.Parse(ev.Start.DateTimeRaw).LocalDateTime;
                            DateTime to = DateTimeOffset.Parse(ev.End.DateTimeRaw).LocalDateTime;
                            cd.datefrom = from.ToString("yyyyMMdd");
                            cd.timefrom = from.ToString("HHmm");
                            cd.dateto = to.ToString("yyyyMMdd");
                            cd.timeto = to.ToString("HHmm");
                        }
                        // Cleared first so reminders removed on Google do not stay.
                        cd.rm_method.Clear();
                        cd.rm_time.Clear();
                        cd.rm_type.Clear();
                        if (ev.Reminders != null && ev.Reminders.Overrides != null)
                        {
                            foreach (EventReminder rm in ev.Reminders.Overrides)
                            {
                                int minutes = rm.Minutes ?? 0;
                                int i = 0;
                                while (minutes % rmMinutes[i] != 0)
                                {
                                    i++;
                                }
                                cd.rm_method.Add(rm.Method);
                                cd.rm_time.Add((minutes / rmMinutes[i]).ToString());
                                cd.rm_type.Add(rmTypes[i]);
                            }
                        }
                        cd.readOnly = cal.AccessRole == "reader" || cal.AccessRole == "freeBusyReader";
                        // Every received event gets this count in idx, and delaryExecute hands the
                        // same count to deleteMonth for that month.
                        cd.sts = clsDate.int_1_googleLink;
                        cd.idx = intcnt;
                    }
                }));
            }
        }

        public void delaryinit()
        {
            aryDel.Clear();
        }

        public void g_readstart_after(string ym, int intcnt)
        {
            // Only queued here; nothing is deleted until delaryExecute.
            aryDel.Add(new object[] { ym, intcnt });
        }

        // 受信で見つからなかった予定はGoogle側で削除された
        public void delaryExecute()
        {
            clsDates cds = (clsDates)htMain["aryData_MainData"];
            foreach (object[] del in aryDel)
            {
                cds.deleteMonth((string)del[0], "", true, (int)del[1]);
            }
            aryDel.Clear();
        }

        // eventIdが空なら追加、それ以外は更新
        public Task AddUpd(string user, string calendarId, string title, string data, string place, bool chkAll,
            DateTime from, DateTime to, string eventId)
        {
            clsDates cds = (clsDates)htMain["aryData_MainData"];
            clsDate found = null;
            ((Form1)htMain["Form1"]).Invoke(new Action(() =>
            {
                // Without an eventId, an entry matches by calendar, title and start. The last
                // match wins.
                foreach (clsDate cd in cds.aryData)
                {
                    if (eventId.Length > 0 ? cd.eventID.Equals(eventId)
                        : cd.CalendarListEntryID.Equals(calendarId) && cd.title.Equals(title) && cd.getDate(2) == from)
                    {
                        found = cd;
                    }
                }
            }));
            return Task.Run(() =>
            {
                Event ev = new Event();
                ev.Summary = title;
                ev.Description = data;
                ev.Location = place;
                ev.Start = new EventDateTime();
                ev.End = new EventDateTime();
                if (chkAll)
                {
                    ev.Start.Date = from.ToString("yyyy-MM-dd");
                    // Adds back the day removed when reading: to 2026-12-08 is sent as end
                    // 2026-12-09.
                    ev.End.Date = to.AddDays(1).ToString("yyyy-MM-dd");
                }
                else
                {
                    ev.Start.DateTimeRaw = from.ToString("yyyy-MM-dd'T'HH:mm:sszzz");
                    ev.End.DateTimeRaw = to.ToString("yyyy-MM-dd'T'HH:mm:sszzz");
                }
                // Reminders are sent only when a local entry was found; otherwise the event
                // carries none.
                if (found != null)
                {
                    ev.Reminders = new Event.RemindersData();
                    ev.Reminders.UseDefault = false;
                    ev.Reminders.Overrides = new List<EventReminder>();
                    for (int i = 0; i < found.rm_method.Count; i++)
                    {
                        EventReminder rm = new EventReminder();
                        rm.Method = found.rm_method[i].ToString();
                        // Back to minutes: "2" with Hours gives 120. A unit not in rmTypes gives
                        // index -1 and throws.
                        rm.Minutes = int.Parse(found.rm_time[i].ToString()) * rmMinutes[Array.IndexOf(rmTypes, found.rm_type[i])];
                        ev.Reminders.Overrides.Add(rm);
                    }
                }
                CalendarService service = getService(user);
                Event result;
                if (eventId.Length == 0)
                {
                    result = service.Events.Insert(ev, calendarId).Execute();
                }
                else
                {
                    result = service.Events.Update(ev, calendarId, eventId).Execute();
                }
                if (found != null && found.fore_color.Length > 0)
                {
                    // Keyed by the id Google returns, which for an insert is the new event's id.
                    cds.htLocalColor[result.Id] = found.fore_color;
                }
            });
        }

        public Task Delete(string user, string calendarId, string eventId)
        {
            return Task.Run(() =>
            {
                getService(user).Events.Delete(calendarId, eventId).Execute();
            });
        }
    }
}
