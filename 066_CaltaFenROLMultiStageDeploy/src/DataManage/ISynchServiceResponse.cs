/*
 * Declares the receiving side of a sync. It answers pull and push requests by record id, records
 * completion and incremental sync records, synchronises or uploads data, and returns description
 * files from ReceiveSynMessage. Several of its methods take an IContext together with the scheme
 * and manual parameters.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
	public interface ISynchServiceResponse
	{
		void ResponseToPullRequest(IContext context, string reordID, SynchScheme scheme, SynchManualPara manualPara);
		void ResponseToPushRequest(IContext context, string reordID, SynchScheme scheme, SynchManualPara manualPara);
		/// <summary>
		/// The server is given here as a string code, not as a Server or ServerCode.
		/// </summary>
		void ResponseToComplete(string synchId, SynchState synchState, string fileName, string serverCode);
		void SynIncRecordWrite(string synchid, string targetServer, SynchManualPara manualPara);
        /// <summary>
        /// Entity keys arrive here as a list, along with the user, task, period and area code.
        /// </summary>
        void Synchronous(List<string> entitykeys, int userID, int taskID, string period, string areaCode);
	    void Upload(IContext context, SynchManualPara manualPara);
		/// <summary>
		/// 上传并同步
		/// </summary>
		/// <param name="context">NEP上下文</param>
		/// <param name="scheme">同步方案</param>
		/// <param name="manualPara">同步参数</param>
		void UploadAndSynchronous(IContext context, SynchScheme scheme, SynchManualPara manualPara);

        /// <summary>
        /// 接收数据同步的方法
        /// </summary>
        /// <param name="context">nep上下文</param>
        /// <param name="scheme">同步方案</param>
        /// <param name="manualPara">手动提交的同步参数</param>
        /// <param name="objectServer">调用目的服务器的code</param>
        /// <returns>数据同步说明文件</returns>
        string[] ReceiveSynMessage(IContext context, SynchScheme scheme, SynchManualPara manualPara, ServerCode objectServer);
	}
}
