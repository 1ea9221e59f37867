/*
 * Line exchange over one two-way stream, the named pipe between the ISV proxy and the UI: each
 * value is one line, and Read stops early when the other end closes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    public class StreamReaderAndWriter : IDisposable
    {
        private readonly StreamReader _reader;
        private readonly StreamWriter _writer;

        public StreamReaderAndWriter(Stream stream)
        {
            _reader = new StreamReader(stream);
            _writer = new StreamWriter(stream);
        }

        /// <summary>
        /// Writes each value on its own line and flushes them together; a null value goes as an
        /// empty line.
        /// </summary>
        public void Write(string[] lines)
        {
            foreach (var line in lines)
            {
                _writer.WriteLine(line);
            }
            _writer.Flush();
        }

        /// <summary>
        /// Reads up to count lines; fewer come back when the stream ends first.
        /// </summary>
        public string[] Read(int count)
        {
            var lines = new List<string>();
            for (int i = 0; i < count; i++)
            {
                var line = _reader.ReadLine();
                if (line == null)
                {
                    break;
                }
                lines.Add(line);
            }
            return lines.ToArray();
        }

        public void Dispose()
        {
            _writer.Dispose();
            _reader.Dispose();
        }
    }
}
