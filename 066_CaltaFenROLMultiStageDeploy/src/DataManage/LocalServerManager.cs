/*
 * Answers every server query for a server that stands alone: the only server it returns is the
 * owner's LocalServer, read anew on each call so a reset in the owner is seen at once. Lookups
 * return that server when the id, code or address matches and null otherwise. Parent, child and
 * synchronization lookups find nothing, and list-filling methods append the local server to the
 * caller's list without clearing it. Any call that would change the network or build SQL over it
 * throws the exception from MSDDataManager.NoMultiStage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    /// <summary>
    /// The server registry of MSDDataManager for a server with no upper or lower servers configured:
    /// the local server is the only one it knows, the root of its network (the empty code). Changing
    /// the network (joining an upper server, adding, moving or deleting servers) is refused.
    /// </summary>
    public class LocalServerManager : IServerManager
    {
        /// <summary>
        /// Set once by the owning MSDDataManager, which passes itself when it creates this object.
        /// </summary>
        private readonly IMSDDataManager _owner;

        public LocalServerManager(IMSDDataManager owner)
        {
            _owner = owner;
        }

        private Server Local
        {
            get { return _owner.LocalServer; }
        }

        /// <summary>
        /// Turns a match test into the local server or null, the shape shared by the lookups below.
        /// </summary>
        private Server LocalIf(bool match)
        {
            return match ? Local : null;
        }

        public bool InitServerTable(bool multiStage, bool rootServer, int stage, string localIp, string localServerUrl) { throw MSDDataManager.NoMultiStage(); }
        public bool InitServerTableForce() { throw MSDDataManager.NoMultiStage(); }
        /// <summary>
        /// The operator id is ignored; every overload taking one gives the same answer as the
        /// overload without it.
        /// </summary>
        public Server QueryServer(int id, int operatorId) { return QueryServer(id); }
        /// <summary>
        /// With MSDDataManager as owner the local server's id is 1, so only QueryServer(1) returns
        /// it.
        /// </summary>
        public Server QueryServer(int id) { return LocalIf(id == Local.ID); }
        public Server QueryUnusedServer(int id) { return null; }
        public void FindParentServer(string serverCode, IList<Server> servers) { }
        public Server FindParentServer(string serverCode) { return null; }
        public Server FindRootServer() { return Local; }
        public Server FindServer(ServerCode code, int operatorId) { return FindServer(code); }
        public Server FindServer(ServerCode code) { return LocalIf(code == Local.Code); }
        /// <summary>
        /// Case-insensitive. The local address comes from MSDLocalIP or is empty when that is
        /// unset, so FindByIp("") returns the local server when the setting is missing, and a null
        /// ip never matches.
        /// </summary>
        public Server FindByIp(string ip) { return LocalIf(string.Equals(ip, Local.Ip, StringComparison.OrdinalIgnoreCase)); }

        /// <summary>
        /// The local server has no one to synchronize with.
        /// </summary>
        public Server FindServerCanSynch(ServerCode code, int operatorId) { return null; }
        /// <summary>
        /// Appends to the list given; calling twice with the same list adds the local server twice.
        /// </summary>
        public void FindServer(List<Server> servers) { servers.Add(Local); }
        public void GetAllServer(List<Server> servers, int operatorId) { servers.Add(Local); }
        public void GetAllServerId(List<int> serversId, int operatorId) { serversId.Add(Local.ID); }

        public void SearchServer(List<Server> servers, int operatorId, string subString)
        {
            // A null or empty search string matches. Otherwise the title must contain it under the
            // ordinal, case-sensitive comparison string.Contains uses, and a null title matches
            // only the empty search.
            if (string.IsNullOrEmpty(subString) || (Local.Title ?? string.Empty).Contains(subString))
            {
                servers.Add(Local);
            }
        }

        public bool UpdateServer(Server server, int operatorId) { throw MSDDataManager.NoMultiStage(); }
        public bool CloseServer(int id, int operatorId) { throw MSDDataManager.NoMultiStage(); }
        public bool OpenServer(int id, int operatorId) { throw MSDDataManager.NoMultiStage(); }
        public bool ExchangeServer(int id1, int id2, int operatorKey) { throw MSDDataManager.NoMultiStage(); }
        public bool ExistServer(int serverId) { return serverId == Local.ID; }
        public Server GetAUnussdServer(ServerCode parentServerCode) { return null; }
        public Server GetParentServer(int serverId, int operatorKey) { return null; }
        public Server GetParentServer(int serverId) { return null; }
        public Server GetParentServer(ServerCode serverCode, int operatorKey) { return null; }
        public string GetParentWhereSqlWithSelf(string serverCode) { throw MSDDataManager.NoMultiStage(); }
        public void GetChildrenServer(int parentServerId, int operatorKey, IList servers) { }
        public void GetChildrenServer(ServerCode parentServerCode, int operatorKey, IList servers) { }
        public void GetAllChildrenServer(int parentServerId, int operatorKey, IList servers) { }
        public void GetAllChildrenServer(ServerCode parentServerCode, int operatorKey, IList servers) { }
        public List<string> GetAllChildCodes(string servercode) { return new List<string>(); }
        public void GetRootServers(IList servers) { servers.Add(Local); }
        public void GetRootServer(IList servers) { servers.Add(Local); }
        public bool DeleteServer(ServerCode serverCode, int operatorKey) { throw MSDDataManager.NoMultiStage(); }
        public bool ReMarkLocalServer(string localIp) { throw MSDDataManager.NoMultiStage(); }

        /// <summary>
        /// Joining an upper server's network needs the synchronization between servers.
        /// </summary>
        public bool AddToMsdWeb(string parentServerUrl) { throw MSDDataManager.NoMultiStage(); }
        public bool ResetSequence(string localip) { throw MSDDataManager.NoMultiStage(); }
        /// <summary>
        /// Read from the setting on each call, not from the cached local server.
        /// </summary>
        public string GetLocalIP() { return _owner.MultiLocalIP; }
        public string GetParentWhereSql(string serverCode) { throw MSDDataManager.NoMultiStage(); }
        public List<string> GetAllParrentCodes(string servercode) { return new List<string>(); }

        /// <summary>
        /// The server at the address is reached when it answers over HTTP (any status).
        /// </summary>
        public bool TestConnect(string objectURL)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(objectURL);
                // Ten seconds, in milliseconds.
                request.Timeout = 10000;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                // A WebException that carries a response, such as a 404 or 500 status, still means
                // the server answered; the response is closed to release the connection. No
                // response, as on a timeout or a refused connection, gives false. Exceptions other
                // than WebException reach the caller.
                if (ex.Response != null)
                {
                    ex.Response.Close();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A new empty dictionary on each call, so changes made by the caller are not kept.
        /// </summary>
        public Dictionary<int, List<string>> GetEntityServer() { return new Dictionary<int, List<string>>(); }
    }
}
