// Stand-in for the outside telemetry SDK behind ITelemetryServiceProvider: a session opened for one
// application id, whose events are written to the console instead of being sent to a telemetry
// server. Calls return 0 on success and 1 when the session is in the wrong state.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using EvleviaServiceCore.Telemetry;

namespace TelemetrySdk
{
    [Export(typeof(ITelemetryServiceProvider))]
    public class TelemetryServiceProvider : ITelemetryServiceProvider
    {
        private const int Ok = 0;
        private const int WrongState = 1;

        private string _appId;

        public int Initialize(string appId, IEnumerable<KeyValuePair<string, string>> clientAttributes)
        {
            if (_appId != null || string.IsNullOrEmpty(appId))
            {
                return WrongState;
            }

            _appId = appId;
            Console.WriteLine("[telemetry] session started: {0} {1}", _appId, Format(clientAttributes));
            return Ok;
        }

        public int Deinitialize()
        {
            if (_appId == null)
            {
                return WrongState;
            }

            Console.WriteLine("[telemetry] session ended: {0}", _appId);
            _appId = null;
            return Ok;
        }

        public int RecordEvent(string eventName, IEnumerable<KeyValuePair<string, string>> segments)
        {
            if (_appId == null || string.IsNullOrEmpty(eventName))
            {
                return WrongState;
            }

            Console.WriteLine("[telemetry] {0} event {1} {2}", _appId, eventName, Format(segments));
            return Ok;
        }

        private static string Format(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            return string.Join(" ", pairs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
