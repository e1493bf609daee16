/*
 * Declares the contract for the server table of a multi-stage deployment: setting up the local
 * server table, looking servers up by id, code, IP or operator, walking parent, root and child
 * relations, and updating, opening, closing, swapping or deleting entries. Many queries come in
 * pairs, one with an operator id or key and one without. Methods that return void pass their
 * results back through a list the caller supplies.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	public interface IServerManager
	{
		/// <summary>
		/// Receives the whole local setup in one call: whether the deployment is multi-stage,
		/// whether this is the root, its stage number, and the local IP and URL; the bool reports
		/// success.
		/// </summary>
		bool InitServerTable(bool multiStage, bool rootServer, int stage, string localIp, string localServerUrl);
		bool InitServerTableForce();
		Server QueryServer(int id, int operatorId);

        /// <summary>
        /// This overload returns nothing and places its result in the passed list, unlike the
        /// single-Server overload that follows.
        /// </summary>
        void FindParentServer(string serverCode, IList<Server> servers);

        Server FindParentServer(string serverCode);
		Server FindRootServer();
		Server QueryServer(int id);
		Server QueryUnusedServer(int id);
		Server FindServer(ServerCode code, int operatorId);
        Server FindServer(ServerCode code);
		Server FindByIp(string ip);
		Server FindServerCanSynch(ServerCode code, int operatorId);
		void FindServer(List<Server> servers);
		void GetAllServer(List<Server> servers, int operatorId);
		void GetAllServerId(List<int> serversId, int operatorId);
		void SearchServer(List<Server> servers, int operatorId, string subString);
		bool UpdateServer(Server server, int operatorId);
		bool CloseServer(int id, int operatorId);
		bool OpenServer(int id, int operatorId);
		bool ExchangeServer(int id1, int id2, int operatorKey);
		bool ExistServer(int serverId);
		Server GetAUnussdServer(ServerCode parentServerCode);
		Server GetParentServer(int serverId, int operatorKey);
		Server GetParentServer(int serverId);
		Server GetParentServer(ServerCode serverCode, int operatorKey);
		/// <summary>
		/// Returns a SQL where fragment as a string, built from a server code; GetParentWhereSql
		/// takes the same input without the WithSelf suffix.
		/// </summary>
		string GetParentWhereSqlWithSelf(string serverCode);
		/// <summary>
		/// Results go into a non-generic IList, so the signature does not fix the element type; the
		/// GetAllChildrenServer overloads take the same shapes.
		/// </summary>
		void GetChildrenServer(int parentServerId, int operatorKey, System.Collections.IList servers);
		void GetChildrenServer(ServerCode parentServerCode, int operatorKey, System.Collections.IList servers);
		void GetAllChildrenServer(int parentServerId, int operatorKey, System.Collections.IList servers);
		void GetAllChildrenServer(ServerCode parentServerCode, int operatorKey, System.Collections.IList servers);
		List<string> GetAllChildCodes(string servercode);
		void GetRootServers(System.Collections.IList servers);
		void GetRootServer(System.Collections.IList servers);
		bool DeleteServer(ServerCode serverCode, int operatorKey);
		bool ReMarkLocalServer(string localIp);
		bool AddToMsdWeb(string parentServerUrl);
		bool ResetSequence(string localip);
        string GetLocalIP();
        string GetParentWhereSql(string serverCode);
        List<string> GetAllParrentCodes(string servercode);
        bool TestConnect(string objectURL);

        /// <summary>
        /// 获取服务的层级和对应的服务集合
        /// </summary>
        /// <returns>服务的层级对应的服务集合</returns>
        Dictionary<int, List<string>> GetEntityServer();
	}
}
