/*
 * Event data that carries one value, such as the help topic a page asks to show.
 */
using System;

namespace Intel.EVLEVIA.Common
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
