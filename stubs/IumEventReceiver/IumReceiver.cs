// Stand-in for the IUM event server: a local HTTP receiver that takes the JSON event batches the
// service posts (with an api_key header), keeps the events it took and answers with their count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace IumEventReceiver
{
    public sealed class IumReceiver : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _events = new List<string>();

        public IumReceiver(string prefix)
        {
            _listener.Prefixes.Add(prefix);
        }

        /// <summary>
        /// The names of the events taken so far, in the order they arrived.
        /// </summary>
        public IList<string> ReceivedEvents
        {
            get { lock (_events) return _events.ToList(); }
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // the listener was closed
            }

            var status = Take(context.Request, out var answer);
            var body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private HttpStatusCode Take(HttpListenerRequest request, out string answer)
        {
            answer = "{}";
            if (request.HttpMethod != "POST")
            {
                return HttpStatusCode.MethodNotAllowed;
            }
            if (string.IsNullOrEmpty(request.Headers["api_key"]))
            {
                return HttpStatusCode.Unauthorized;
            }

            EventBatch batch;
            try
            {
                batch = (EventBatch)new DataContractJsonSerializer(typeof(EventBatch)).ReadObject(request.InputStream);
            }
            catch (SerializationException)
            {
                return HttpStatusCode.BadRequest;
            }
            if (batch.events == null || batch.events.Length == 0 || batch.events.Any(e => string.IsNullOrEmpty(e.eventName)))
            {
                return HttpStatusCode.BadRequest;
            }

            lock (_events)
            {
                foreach (var item in batch.events)
                {
                    _events.Add(item.eventName);
                    Console.WriteLine("[ium] {0} {1} from {2} ({3})", item.eventTime, item.eventName, item.eventSource, batch.environmentId);
                }
            }

            answer = "{\"received\":" + batch.events.Length + "}";
            return HttpStatusCode.OK;
        }

        [DataContract]
        private class EventBatch
        {
            [DataMember] public string environmentId;
            [DataMember] public EventRecord[] events;
        }

        [DataContract]
        private class EventRecord
        {
            [DataMember] public string eventName;
            [DataMember] public string eventSource;
            [DataMember] public string eventTime;
        }
    }
}
