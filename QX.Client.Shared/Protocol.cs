using System;

namespace QX.Client.Shared
{
    /// <summary>
    /// The state of a connection to the quiz server, and its change event.
    /// </summary>
    public class Protocol
    {
        public enum ConnectionState
        {
            Closed,
            Opening,
            Connected,
            Lost
        }

        private readonly object _stateLock = new object();

        public ConnectionState State { get; private set; }

        /// <summary>
        /// Raised with the old and the new state, only when the state really changes.
        /// </summary>
        public event Action<ConnectionState, ConnectionState> OnConnectionStateChanged;

        protected void SetState(ConnectionState state)
        {
            ConnectionState old;
            lock (_stateLock)
            {
                old = State;
                State = state;
            }

            if (old != state)
            {
                OnConnectionStateChanged?.Invoke(old, state);
            }
        }
    }
}
