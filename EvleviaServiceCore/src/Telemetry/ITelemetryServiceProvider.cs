/*
 * Backend contract: Initialize with an app id and attributes, record events with key/value
 * segments, then Deinitialize; each call returns an int status.
 */
using System.Collections.Generic;

namespace EvleviaServiceCore.Telemetry
{
    public interface ITelemetryServiceProvider
    {
        int Initialize(string appId, IEnumerable<KeyValuePair<string, string>> clientAttributes);

        int Deinitialize();

        int RecordEvent(string eventName, IEnumerable<KeyValuePair<string, string>> segments);
    }
}
