/*
 * Keeps the connection state for one handler: pending request ids mapped to child connection
 * handles, a set of open child connections and a single parent server connection. Adding a
 * duplicate or removing a missing entry calls DbC.Fail and leaves the collections unchanged. The
 * parent connection is cleared whenever a child removal leaves no children, and LastConnection
 * lets callers detect that case before removing.
 */
using System.Collections.Generic;
using CoDIA.Services.Application.Communication;
using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
    internal class ConnectionsMapping
    {
        /// <summary>
        /// Maps a request id to the child connection that issued it, so a reply can be routed back
        /// by id.
        /// </summary>
        private readonly Dictionary<int, ConnectionHandle> _pendingRequests = new Dictionary<int, ConnectionHandle>();
        /// <summary>
        /// Membership depends on how ConnectionHandle defines equality and hashing.
        /// </summary>
        private readonly HashSet<ConnectionHandle> _connections = new HashSet<ConnectionHandle>();
        /// <summary>
        /// A null value means there is no parent connection. The field is reset to null when the
        /// last child is removed.
        /// </summary>
        private ConnectionHandle _parentServerConnection = null;

        public void SetParentServerConnection(ConnectionHandle connectionInfo)
        {
            _parentServerConnection = connectionInfo;
        }

        public ConnectionHandle GetParentServerConnection() => _parentServerConnection;

        public void RemoveParentServerConnection() => _parentServerConnection = null;

        public IEnumerable<ConnectionHandle> GetChildClientConnections() => _connections;

        /// <summary>
        /// An unknown id returns null instead of throwing, so callers must check the result for
        /// null.
        /// </summary>
        public ConnectionHandle GetChildClientHandleForRequest(int requestId)
        {
            if (_pendingRequests.TryGetValue(requestId, out ConnectionHandle handle))
            {
                return handle;
            }
            return null;
        }

        /// <summary>
        /// For a duplicate id, the existing handle is kept and DbC.Fail reports the conflict.
        /// </summary>
        public void AddPendingRequest(int requestId, ConnectionHandle handle)
        {
            if (!_pendingRequests.ContainsKey(requestId))
            {
                _pendingRequests.Add(requestId, handle);
            }
            else
            {
                DbC.Fail(this, $"Pending request with '{requestId}' already exists in the hash table");
            }
        }

        /// <summary>
        /// For an unknown id, nothing is removed and DbC.Fail is called.
        /// </summary>
        public void RemovePendingRequest(int requestId)
        {
            if (_pendingRequests.ContainsKey(requestId))
            {
                _pendingRequests.Remove(requestId);
            }
            else
            {
                DbC.Fail(this, $"Pending request with '{requestId}' not exists in the hash table");
            }
        }

        public void AddChildConnection(ConnectionHandle handle)
        {
            if (!_connections.Contains(handle))
            {
                _connections.Add(handle);
            }
            else
            {
                DbC.Fail(this, $"Child connection with connectionHanle '{handle.ClientReference}/{handle.ConnectionName}' already exists in the hash table");
            }
        }

        /// <summary>
        /// Worked example: with children A and B, removing A leaves a count of 1 and the parent
        /// connection is kept. Removing B then leaves a count of 0 and the parent connection is
        /// cleared.
        /// </summary>
        public void RemoveChildConnection(ConnectionHandle handle)
        {
            if (_connections.Contains(handle))
            {
                _connections.Remove(handle);
            }
            else
            {
                DbC.Fail(this, $"Child connection with connectionHanle '{handle.ClientReference}/{handle.ConnectionName}' not exists in the hash table");
            }

            // This check also runs after a failed removal, so a remove call on an already empty
            // set clears the parent connection as well.
            if (_connections.Count == 0)
            {
                RemoveParentServerConnection();
            }
        }

        public bool ChildConnectionIsValid(ConnectionHandle handle) => _connections.Contains(handle);

        /// <summary>
        /// Returns true when exactly one child remains, which means removing that child next will
        /// clear the parent connection.
        /// </summary>
        internal bool LastConnection() => _connections.Count == 1;
    }
}
