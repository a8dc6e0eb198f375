// Stand-in for Google.Apis.Calendar.v3 (Google's generated client, not served by NuGet here).
// Only what src/clsGoogle.cs calls; HTTP, JSON and the credential are the real Google.Apis package's work.
using System.Collections.Generic;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Discovery;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Util;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : BaseClientService
    {
        public class Scope
        {
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }

        public CalendarService(Initializer initializer) : base(initializer)
        {
            CalendarList = new CalendarListResource(this);
            Events = new EventsResource(this);
        }

        public override string Name => "calendar";
        public override string BaseUri => BaseUriOverride ?? "https://www.googleapis.com/calendar/v3/";
        public override string BasePath => "calendar/v3/";
        public override string BatchUri => BaseUri + "batch";
        public override string BatchPath => "batch/calendar/v3";
        public override IList<string> Features => new string[0];

        public virtual CalendarListResource CalendarList { get; }
        public virtual EventsResource Events { get; }
    }

    public abstract class CalendarBaseServiceRequest<T> : ClientServiceRequest<T>
    {
        protected CalendarBaseServiceRequest(IClientService service) : base(service)
        {
        }

        protected void AddParameter(string name, string type)
        {
            RequestParameters.Add(name, new Parameter { Name = name, IsRequired = type == "path", ParameterType = type });
        }
    }

    public class CalendarListResource
    {
        private readonly IClientService service;

        public CalendarListResource(IClientService service)
        {
            this.service = service;
        }

        public virtual ListRequest List()
        {
            return new ListRequest(service);
        }

        public class ListRequest : CalendarBaseServiceRequest<CalendarList>
        {
            public ListRequest(IClientService service) : base(service)
            {
                InitParameters();
            }

            public override string MethodName => "list";
            public override string HttpMethod => "GET";
            public override string RestPath => "users/me/calendarList";
        }
    }

    public class EventsResource
    {
        private readonly IClientService service;

        public EventsResource(IClientService service)
        {
            this.service = service;
        }

        public virtual ListRequest List(string calendarId)
        {
            return new ListRequest(service, calendarId);
        }

        public virtual InsertRequest Insert(Event body, string calendarId)
        {
            return new InsertRequest(service, body, calendarId);
        }

        public virtual UpdateRequest Update(Event body, string calendarId, string eventId)
        {
            return new UpdateRequest(service, body, calendarId, eventId);
        }

        public virtual DeleteRequest Delete(string calendarId, string eventId)
        {
            return new DeleteRequest(service, calendarId, eventId);
        }

        /// <summary>
        /// Only these five parameters are registered. The library's request also has maxResults,
        /// orderBy, q, timeZone and more, which this stub cannot send.
        /// </summary>
        public class ListRequest : CalendarBaseServiceRequest<Events>
        {
            public ListRequest(IClientService service, string calendarId) : base(service)
            {
                CalendarId = calendarId;
                InitParameters();
            }

            [RequestParameter("calendarId", RequestParameterType.Path)]
            public virtual string CalendarId { get; private set; }

            [RequestParameter("timeMin", RequestParameterType.Query)]
            public virtual System.DateTime? TimeMin { get; set; }

            [RequestParameter("timeMax", RequestParameterType.Query)]
            public virtual System.DateTime? TimeMax { get; set; }

            [RequestParameter("singleEvents", RequestParameterType.Query)]
            public virtual bool? SingleEvents { get; set; }

            [RequestParameter("pageToken", RequestParameterType.Query)]
            public virtual string PageToken { get; set; }

            public override string MethodName => "list";
            public override string HttpMethod => "GET";
            public override string RestPath => "calendars/{calendarId}/events";

            protected override void InitParameters()
            {
                base.InitParameters();
                AddParameter("calendarId", "path");
                AddParameter("timeMin", "query");
                AddParameter("timeMax", "query");
                AddParameter("singleEvents", "query");
                AddParameter("pageToken", "query");
            }
        }

        public class InsertRequest : CalendarBaseServiceRequest<Event>
        {
            private readonly Event body;

            public InsertRequest(IClientService service, Event body, string calendarId) : base(service)
            {
                this.body = body;
                CalendarId = calendarId;
                InitParameters();
            }

            [RequestParameter("calendarId", RequestParameterType.Path)]
            public virtual string CalendarId { get; private set; }

            public override string MethodName => "insert";
            public override string HttpMethod => "POST";
            public override string RestPath => "calendars/{calendarId}/events";

            protected override object GetBody() => body;

            protected override void InitParameters()
            {
                base.InitParameters();
                AddParameter("calendarId", "path");
            }
        }

        // one event of a calendar: calendars/{calendarId}/events/{eventId}
        public abstract class EventRequest<T> : CalendarBaseServiceRequest<T>
        {
            protected EventRequest(IClientService service, string calendarId, string eventId) : base(service)
            {
                CalendarId = calendarId;
                EventId = eventId;
                InitParameters();
            }

            [RequestParameter("calendarId", RequestParameterType.Path)]
            public virtual string CalendarId { get; private set; }

            [RequestParameter("eventId", RequestParameterType.Path)]
            public virtual string EventId { get; private set; }

            public override string RestPath => "calendars/{calendarId}/events/{eventId}";

            protected override void InitParameters()
            {
                base.InitParameters();
                AddParameter("calendarId", "path");
                AddParameter("eventId", "path");
            }
        }

        /// <summary>
        /// The library's update also takes query options such as sendUpdates; here only the two
        /// path values are sent.
        /// </summary>
        public class UpdateRequest : EventRequest<Event>
        {
            private readonly Event body;

            public UpdateRequest(IClientService service, Event body, string calendarId, string eventId)
                : base(service, calendarId, eventId)
            {
                this.body = body;
            }

            public override string MethodName => "update";
            public override string HttpMethod => "PUT";

            protected override object GetBody() => body;
        }

        public class DeleteRequest : EventRequest<string>
        {
            public DeleteRequest(IClientService service, string calendarId, string eventId)
                : base(service, calendarId, eventId)
            {
            }

            public override string MethodName => "delete";
            public override string HttpMethod => "DELETE";
        }
    }
}
