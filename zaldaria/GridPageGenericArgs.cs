/*
 * Wraps another event's sender and its arguments in one EventArgs object, so a handler can pass a
 * forwarded event on with both intact.
 */
using System;

namespace zaldaria
{
    public class GridPageGenericArgs: EventArgs
    {
        private object m_sender;
        private EventArgs m_args;

        public GridPageGenericArgs(object sender, EventArgs args)
        {
            m_sender = sender;
            m_args = args;
        }

        public object getSender()
        {
            return m_sender;
        }

        public EventArgs getArgs()
        {
            return m_args;
        }
    }
}
