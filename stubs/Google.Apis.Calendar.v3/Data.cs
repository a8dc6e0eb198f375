// Stand-in for the data classes of Google.Apis.Calendar.v3 (not served by NuGet here): only the fields clsGoogle uses.
using System.Collections.Generic;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.Calendar.v3.Data
{
    public class CalendarList : IDirectResponseSchema
    {
        [JsonProperty("items")]
        public virtual IList<CalendarListEntry> Items { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }
    }

    public class CalendarListEntry : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("summary")]
        public virtual string Summary { get; set; }

        [JsonProperty("accessRole")]
        public virtual string AccessRole { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }
    }

    public class Events : IDirectResponseSchema
    {
        [JsonProperty("items")]
        public virtual IList<Event> Items { get; set; }

        [JsonProperty("nextPageToken")]
        public virtual string NextPageToken { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }
    }

    /// <summary>
    /// Only these fields exist, so anything else the server sends, such as recurrence, attendees or
    /// colorId, is dropped on reading, unlike the library's Event.
    /// </summary>
    public class Event : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("summary")]
        public virtual string Summary { get; set; }

        [JsonProperty("location")]
        public virtual string Location { get; set; }

        [JsonProperty("description")]
        public virtual string Description { get; set; }

        [JsonProperty("start")]
        public virtual EventDateTime Start { get; set; }

        [JsonProperty("end")]
        public virtual EventDateTime End { get; set; }

        [JsonProperty("reminders")]
        public virtual RemindersData Reminders { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }

        public class RemindersData
        {
            [JsonProperty("useDefault")]
            public virtual bool? UseDefault { get; set; }

            [JsonProperty("overrides")]
            public virtual IList<EventReminder> Overrides { get; set; }
        }
    }

    public class EventReminder
    {
        // "email" / "popup"
        [JsonProperty("method")]
        public virtual string Method { get; set; }

        [JsonProperty("minutes")]
        public virtual int? Minutes { get; set; }
    }

    public class EventDateTime
    {
        // 終日の予定: yyyy-MM-dd
        [JsonProperty("date")]
        public virtual string Date { get; set; }

        // RFC 3339
        [JsonProperty("dateTime")]
        public virtual string DateTimeRaw { get; set; }
    }
}
