// Stand-in for the outside CCF collaboration runtime: one end of a conversation between two
// associates. Each end holds the messages sent to it until they are read.
using System.Collections.Generic;

namespace CcfRuntime
{
    public enum CcfLinkEvent
    {
        MessageArrived,
        Closed,
    }

    public sealed class CcfLink
    {
        private readonly CcfSession _owner;
        private readonly Queue<string> _inbox = new Queue<string>();
        private bool _closed;

        internal CcfLink(CcfSession owner, CcfUser peer)
        {
            _owner = owner;
            Peer = peer;
        }

        public CcfUser Peer { get; private set; }

        internal CcfLink Other { get; set; }

        /// <summary>
        /// Queues the message at the other end and tells its session; false once the link is closed.
        /// </summary>
        public bool Send(string message)
        {
            lock (CcfHost.Sync)
            {
                if (_closed)
                {
                    return false;
                }

                Other._inbox.Enqueue(message);
            }

            Other._owner.OnLinkEvent(Other, CcfLinkEvent.MessageArrived);
            return true;
        }

        /// <summary>
        /// The oldest unread message, or null when none is left.
        /// </summary>
        public string Receive()
        {
            lock (CcfHost.Sync)
            {
                return _inbox.Count > 0 ? _inbox.Dequeue() : null;
            }
        }

        /// <summary>
        /// Closes both ends; the other end's session is told. Closing again does nothing.
        /// </summary>
        public void Close()
        {
            lock (CcfHost.Sync)
            {
                if (_closed)
                {
                    return;
                }

                _closed = true;
                Other._closed = true;
            }

            Other._owner.OnLinkEvent(Other, CcfLinkEvent.Closed);
        }
    }
}
