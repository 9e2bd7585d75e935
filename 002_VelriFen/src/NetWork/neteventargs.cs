using System;

namespace VelriFen.NetWork
{
    public class neteventargs : EventArgs
    {
        session _client;
        object _eventData;

        public neteventargs(session client) { _client = client; }
        public neteventargs(session client, object eventData)
            : this(client) { _eventData = eventData; }

        public session client { get { return _client; } }

        public object EventData { get { return _eventData; } set { _eventData = value; } }
    }
}
