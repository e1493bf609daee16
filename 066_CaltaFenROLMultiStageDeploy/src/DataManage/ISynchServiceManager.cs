/*
 * Declares the sync service calls addressed to a server by URL or Server. These cover
 * authentication, asking which task data can be synced in, starting pull or push syncs and
 * reporting their completion, and writing logs. They also cover AddToMsdWeb, reading the system
 * time, and managing the login users bound to servers. Several methods have an _InAsyncMode form
 * that carries an isAsyn flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	public interface ISynchServiceManager
	{
		#region 验证

		bool Authentication(string userCode, string passWord, string url);

		#endregion

		#region 获取任务数据

        /// <summary>
        /// The result nests task id, then a string key, then a string list. The input maps task ids
        /// to string lists, and filterDataUpload is passed on with the request.
        /// </summary>
        Dictionary<int, Dictionary<string, List<string>>> GetCanSynInTasks(Dictionary<int, List<string>> tasksqs, List<string> entityids, string areacode, string url, bool filterDataUpload);

		/// <summary>
		/// Same result shape, but for a single task id, with form ids and periods given as separate
		/// lists.
		/// </summary>
		Dictionary<int, Dictionary<string, List<string>>> GetCanSynInTasks(int taskid, List<int> formids, List<string> periods, List<string> entityids, string areacode, string url, bool filterDataUpload);

		#endregion

		#region 查阅和创建同步记录

		/// <summary>
		/// The pull and push requests share one argument list: the scheme, manual parameters, a
		/// record id, the server to send to, and isAsyn.
		/// </summary>
		void SynchRequestInPullMode_InAsyncMode(IContext context, SynchScheme scheme, SynchManualPara manualPara, string recordID, Server toSendServer, bool isAsyn);
		
		void SynchRequestInPushMode_InAsyncMode(IContext context, SynchScheme scheme, SynchManualPara manualPara, string recordID, Server toSendServer, bool isAsyn);

		/// <summary>
		/// Completion reports the final SynchState and the result file name to the URL under the
		/// same record id used by the pull or push request.
		/// </summary>
		void SynchComplete_InAsyncMode(string recordID, SynchState synchState, string synchResultfileName, string url, bool isAsyn);

	    /// <summary>
	    /// Takes both the requesting and the object Server together with the manual parameters,
	    /// keyed by the same record id.
	    /// </summary>
	    void SynIncRecordWrite(string recordID, Server requestServer, Server objectServer,SynchManualPara manualPara);

		#endregion

		bool TestConnect(string url);

		/// <summary>
		/// WriteLog_InAsyncMode and WriteLog take the same arguments.
		/// </summary>
		void WriteLog_InAsyncMode(SynchLog synchLog, string url);

        void WriteLog(SynchLog synchLog, string url);

        List<Server> AddToMsdWeb(string url);

        DateTime GetSysTemTime(string url);

        void ResetCachForPublish(Server server);

		#region 用户，服务绑定通行的方法

		/// <summary>
		/// 写入服务登录的用户名密码
		/// </summary>
		/// <param name="url">上级服务器的Url</param>
		/// <param name="ukey">用户key</param>
		/// <param name="ucode">用户code</param>
		/// <param name="server">所属服务器</param>
		/// <param name="expStr">存储异常信息的对象</param>
		/// <returns>返回是否写入成功</returns>
        bool InsertUser(string url, int ukey, string ucode, string server, out string expStr);

		/// <summary>
		/// 更新服务登录的用户名密码
		/// </summary>
		/// <param name="url">上级服务器的Url</param>
		/// <param name="ukey">用户key</param>
		/// <param name="ucode">用户code</param>
		/// <param name="server">所属服务器</param>
		/// <param name="expStr">存储异常信息的对象</param>
		/// <returns>返回是否更新成功</returns>
        bool Update(string url, int ukey, string ucode, string server, out string expStr);

		/// <summary>
		/// 批量插入登录的用户名密码
		/// </summary>
		/// <param name="url">上级服务器的Url</param>
		/// <param name="ucodes">用户Code集合，使用"#和  ,"拼接起来</param>
		/// <param name="ukeys">用户Key集合，使用"#和  ,"拼接起来</param>
		/// <param name="uservercodes">服务器的Code集合，使用"#和  ,"拼接起来</param>
		/// <param name="suncessCodes">存储插入成功的UserCode集合</param>
		/// <returns>返回批量插入是否成功</returns>
        bool BatchInsert(string url, string ucodes, string ukeys, string uservercodes, out string suncessCodes);

		/// <summary>
		/// 判断传入的UsrCode在本服务中是否已经插入过
		/// </summary>
		/// <param name="url">上级服务器的Url</param>
		/// <param name="ucode">用户Code</param>
		/// <param name="existServer">存储插入过用户所在的服务器Code</param>
		/// <returns>返回是否存在布尔类型</returns>
        bool ExistsUserCode(string url, string ucode, out string existServer);

		/// <summary>
		/// 删除指定用户在绑定的所有服务器的登录户名密码
		/// </summary>
		/// <param name="url">上级服务器的Url</param>
		/// <param name="code">指定用户的Code</param>
		/// <returns>返回是否删除成功</returns>
        bool DeleteUser(string url, string code);

		/// <summary>
		/// 删除指定用户在指定服务器中的登录名密码
		/// </summary>
		/// <param name="url">上级服务器的Url</param>
		/// <param name="serverCode">指定的服务器</param>
        void DeleteUserByServer(string url, string serverCode);
		#endregion

        #region 单位主表数据上传、下载方法

        /// <summary>
        /// Takes the entity keys as one string, not a list, together with the server URL, user,
        /// task, period and area code.
        /// </summary>
        void UpLoadAndSyn(string entitykeys, string serverURL, int userID, int taskID, string period, string areaCode);

		#endregion
		#region 供上级服务器调用的方法

		/// <summary>
		/// These two methods take a target Server rather than a URL; UpLoad returns a string.
		/// </summary>
		void UploadAndSynchronous(SynchScheme scheme, SynchManualPara manualPara, Server targetServer);
		string UpLoad(SynchManualPara manualPara, Server objectServer);

		#endregion

		/// <summary>
		/// Returns a non-generic IList; its bool parameter has the same name as the method.
		/// </summary>
		IList SendSynMessage(SynchScheme scheme, SynchManualPara manualPara, ServerCode objectServer, bool SendSynMessage);
	}
}
