/*
 * Support shared by all the tests. It resets the files in the app folder and gives reflection
 * access to non-public fields and methods of the forms. A timer closes message boxes and records
 * what they held. Shortcuts reach into Form1's htMain table, builders make calendarlist rows and
 * events, and Server runs CalendarServer.exe under mono on a free loopback port with a temporary
 * JSON store. Parallel runs are turned off because every test shares the files beside the program,
 * the static Form1 fields of the test classes and the static message list.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GSyncCalendar;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GSyncCalendar.Tests
{
    // The program keeps its files beside GSyncCalendar.exe: each test starts from an empty folder.
    static class Helper
    {
        public static string AppPath => Util.GetAppPath();
        /// <summary>
        /// The current month as yyyyMM, so December 2026 gives 202612.
        /// </summary>
        public static string ThisMonth => DateTime.Now.ToString("yyyyMM");

        public static void Reset()
        {
            // File.Delete does nothing for a file that is not there, so Reset also works on a
            // clean folder; the data folder is removed with all its contents.
            foreach (string f in new[] { "calendarlist.txt", "GSyncCalendar.ini", "Month.ini", "BottomRightMessage.txt" })
            {
                File.Delete(Path.Combine(AppPath, f));
            }
            if (Directory.Exists(Path.Combine(AppPath, "data")))
            {
                Directory.Delete(Path.Combine(AppPath, "data"), true);
            }
        }

        public static object Get(object o, string name)
        {
            // The name is looked up on the runtime type; an unknown name makes GetField return
            // null, and the call then throws NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // Invoke wraps any exception from the called method in TargetInvocationException,
            // returns null for a void method, and returns a bool result such as save's boxed.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        // closes the message boxes that the code under test shows, and keeps what they said
        static ArrayList said;
        static System.Windows.Forms.Timer timer;

        public static ArrayList Messages()
        {
            // Each call starts a new list, which the timer fills from then on; the timer is made
            // once and never stopped.
            said = new ArrayList();
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                // Every 100 ms the tick looks for an open form whose type name contains
                // MessageBox, adds the values of all its non-public instance fields to said,
                // closes it, and handles at most one box per tick.
                timer.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        if (f.GetType().Name.Contains("MessageBox"))
                        {
                            foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                            {
                                said.Add(fi.GetValue(f));
                            }
                            f.Close();
                            return;
                        }
                    }
                };
                timer.Start();
            }
            return said;
        }

        public static Hashtable Main(Form1 f1) => (Hashtable)Get(f1, "htMain");

        /// <summary>
        /// This is the live aryData list, so adding to it puts an event straight into Form1 without
        /// writing a file.
        /// </summary>
        public static ArrayList Events(Form1 f1) => ((clsDates)Main(f1)["aryData_MainData"]).aryData;

        /// <summary>
        /// Returns the first event whose title matches exactly, or null when none does.
        /// </summary>
        public static clsDate Event(Form1 f1, string title)
        {
            foreach (clsDate cd in Events(f1))
            {
                if (cd.title == title)
                {
                    return cd;
                }
            }
            return null;
        }

        // a calendarlist.txt row as Form1 reads it
        public static void AddCalendar(string id, string name, string color)
        {
            datadetail list = new datadetail(Path.Combine(AppPath, "calendarlist.txt"));
            // Writes one 15-column row with the given ID, name and colour; column 6 is the flag
            // Form1Tests expects to change from 1 to 0 when the calendar is unchecked.
            list.update(new[] { id, name, "Google", color, "0", "0", "1", "1", "0", "1", "ＭＳ Ｐ ゴシック", "8", "1", "0", "work" }, "");
            list.save();
        }

        public static clsDate NewEvent(string id, string title, string date, string from, string to)
        {
            // Only the fields the tests compare are set: calendar cal1, named 仕事, and the same day
            // at both ends.
            clsDate cd = new clsDate();
            cd.eventID = id;
            cd.title = title;
            cd.CalendarListEntryID = "cal1";
            cd.type = "仕事";
            cd.datefrom = date;
            cd.dateto = date;
            cd.timefrom = from;
            cd.timeto = to;
            return cd;
        }
    }

    // The Calendar server stand-in on a free port of 127.0.0.1, with its own store
    class Server : IDisposable
    {
        public Process process;
        public string store;
        public string uri;

        public Server(string json)
        {
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released so the server can take it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            store = Path.GetTempFileName();
            // The store's dates are written for 2026-12 and moved to the current month, to match
            // Helper.ThisMonth.
            File.WriteAllText(store, json.Replace("2026-12", DateTime.Now.ToString("yyyy-MM")));
            uri = "http://127.0.0.1:" + port + "/calendar/v3/";
            process = Process.Start(new ProcessStartInfo("mono",
                "\"" + Path.Combine(Helper.AppPath, "CalendarServer.exe") + "\" " + port + " " + store + " \"" + Helper.AppPath + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // The first line on standard output means the server is ready; if it exits first,
            // ReadLine returns null and its error output becomes the exception message.
            if (process.StandardOutput.ReadLine() == null)
            {
                throw new Exception(process.StandardError.ReadToEnd());
            }
        }

        public string Read() => File.ReadAllText(store);

        // a request of the program's signed-in user, as Google Calendar's web page would change the calendar
        public bool Send(HttpMethod method, string path, string json)
        {
            // Takes the access_token value from the saved token file of user work; Groups[1].Value
            // is empty when the pattern finds nothing.
            string token = Regex.Match(File.ReadAllText(Path.Combine(Helper.AppPath, "token",
                "Google.Apis.Auth.OAuth2.Responses.TokenResponse-work")), "\"access_token\": \"(\\w+)\"").Groups[1].Value;
            HttpRequestMessage request = new HttpRequestMessage(method, uri + path);
            request.Headers.Add("Authorization", "Bearer " + token);
            if (json != null)
            {
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }
            // Result blocks until the response arrives, and the bool is true for any 2xx status.
            return new HttpClient().SendAsync(request).Result.IsSuccessStatusCode;
        }

        public void Dispose()
        {
            // The server is stopped before its store file is deleted.
            process.Kill();
            File.Delete(store);
        }
    }
}
