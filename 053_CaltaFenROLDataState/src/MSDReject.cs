using System;
using System.Web.Services;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.SystemOption;

/// <summary>
/// 多级部署退回服务客户端
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
[System.Diagnostics.DebuggerStepThrough]
[System.ComponentModel.DesignerCategory("code")]
[System.Web.Services.WebServiceBinding(Name = "MSDRejectSoap", Namespace = "http://tempuri.org/")]
public class MSDReject : System.Web.Services.Protocols.SoapHttpClientProtocol
{
    private System.Threading.SendOrPostCallback RejectOperationCompleted;

    private System.Threading.SendOrPostCallback TestOperationCompleted;

    /// <summary>
    /// 构造函数
    /// </summary>
    public MSDReject()
    {
        this.Url = "http://localhost:6667/MultiStageWebService/MSDReject.asmx";
    }

    /// <summary>
    /// 退回完成事件
    /// </summary>
    public event RejectCompletedEventHandler RejectCompleted;

    /// <summary>
    /// 测试完成事件
    /// </summary>
    public event TestCompletedEventHandler TestCompleted;

    /// <summary>
    /// 退回
    /// </summary>
    /// <param name="dt">退回数据</param>
    [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Reject", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void Reject(System.Data.DataSet dt)
    {
        this.Invoke("Reject", new object[] { dt });
    }

    /// <summary>
    /// 开始异步退回
    /// </summary>
    public System.IAsyncResult BeginReject(System.Data.DataSet dt, System.AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("Reject", new object[] { dt }, callback, asyncState);
    }

    /// <summary>
    /// 结束异步退回
    /// </summary>
    public void EndReject(System.IAsyncResult asyncResult)
    {
        this.EndInvoke(asyncResult);
    }

    /// <summary>
    /// 异步退回
    /// </summary>
    public void RejectAsync(System.Data.DataSet dt)
    {
        this.RejectAsync(dt, null);
    }

    /// <summary>
    /// 异步退回
    /// </summary>
    public void RejectAsync(System.Data.DataSet dt, object userState)
    {
        if (this.RejectOperationCompleted == null)
        {
            this.RejectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRejectOperationCompleted);
        }
        this.InvokeAsync("Reject", new object[] { dt }, this.RejectOperationCompleted, userState);
    }

    private void OnRejectOperationCompleted(object arg)
    {
        if (this.RejectCompleted != null)
        {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
            this.RejectCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    /// <summary>
    /// 测试连接
    /// </summary>
    [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Test", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool Test()
    {
        object[] results = this.Invoke("Test", new object[0]);
        return (bool)results[0];
    }

    /// <summary>
    /// 开始异步测试
    /// </summary>
    public System.IAsyncResult BeginTest(System.AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("Test", new object[0], callback, asyncState);
    }

    /// <summary>
    /// 结束异步测试
    /// </summary>
    public bool EndTest(System.IAsyncResult asyncResult)
    {
        object[] results = this.EndInvoke(asyncResult);
        return (bool)results[0];
    }

    /// <summary>
    /// 异步测试
    /// </summary>
    public void TestAsync()
    {
        this.TestAsync(null);
    }

    /// <summary>
    /// 异步测试
    /// </summary>
    public void TestAsync(object userState)
    {
        if (this.TestOperationCompleted == null)
        {
            this.TestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestOperationCompleted);
        }
        this.InvokeAsync("Test", new object[0], this.TestOperationCompleted, userState);
    }

    private void OnTestOperationCompleted(object arg)
    {
        if (this.TestCompleted != null)
        {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
            this.TestCompleted(this, new TestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    /// <summary>
    /// 取消异步调用
    /// </summary>
    public new void CancelAsync(object userState)
    {
        base.CancelAsync(userState);
    }
}

namespace CaltaFen.ROL.DataState
{
    ///<summary>
    /// 消息类
    ///</summary>
    public class MSGComment
    {
        /// <summary>
        /// 消息文本
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 任务列表
        /// </summary>
        public System.Collections.Generic.IDictionary<int, System.Collections.Generic.IDictionary<int, string>> TaskList { get; set; }

        /// <summary>
        /// 是否存在错误
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public string CommentType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MSGComment()
        { 
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="comment">消息文本</param>
        /// <param name="commentType">消息类型</param>
        public MSGComment(string comment, string commentType)
        {
            this.Comment = comment;
            this.CommentType = commentType;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="comment">消息文本</param>
        /// <param name="commentType">消息类型</param>
        /// <param name="hasError">是否存在错误</param>
        public MSGComment(string comment, string commentType, bool hasError)
        {
            this.Comment = comment;
            this.CommentType = commentType;
            this.HasError = hasError;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commentType">消息类型</param>
        /// <param name="taskList">任务列表</param>
        /// <param name="hasError">是否存在错误</param>
        public MSGComment(string commentType, System.Collections.Generic.IDictionary<int, System.Collections.Generic.IDictionary<int, string>> taskList, bool hasError)
        {
            this.CommentType = commentType;
            this.TaskList = taskList;
            this.HasError = hasError;
        }
    }
    
    //消息发送类
    [Serializable]
    public class MsgUploadWithReject
    {
        ///<summary>
        /// 信息内容
        ///</summary>
        public string Comment { get; set; }

        /// <summary>
        /// 任务列表
        /// </summary>
        public System.Collections.Generic.IDictionary<int, System.Collections.Generic.IDictionary<int, string>> TaskList { get; set; }

        /// <summary>
        /// 是否包含校验错误
        /// </summary>
        public bool HasError { get; set; }

        ///<summary>
        /// 信息类型
        ///</summary>
        public string CommentType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="comment">文本信息</param>
        /// <param name="commentType">文本类型</param>
        /// <param name="taskList">任务列表</param>
        /// <param name="hasError">是否存在校验错误</param>
        public MsgUploadWithReject(string comment, string commentType, System.Collections.Generic.IDictionary<int, System.Collections.Generic.IDictionary<int, string>> taskList, bool hasError)
        {
            this.Comment = comment;
            this.CommentType = commentType;
            this.TaskList = taskList;
            this.HasError = hasError;
        }
    }

    ///<summary>
    /// 退回消息
    ///</summary>
    public class MSGRejectComment 
    {
        /// <summary>
        /// 信息内容
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 是否全部退回
        /// </summary>
        public bool IsAll { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="comment">文本信息</param>
        /// <param name="isAll">是否全部退回</param>
        public MSGRejectComment(string comment, bool isAll)
        {
            this.Comment = comment;
            this.IsAll = isAll;
        }
    }

    ///<summary>
    ///上报前校验消息
    ///</summary>
    public class AutoExcuteUpload 
    {
        ///<summary>
        /// 方案编号
        ///</summary>
        public int SchemeId { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="scheme">方案ID</param>
        public AutoExcuteUpload(int scheme)
        {
            this.SchemeId = scheme;
        }
    }
    
    /// <summary>
    /// 通知超级状态监视器刷新
    /// </summary>
    public class MSGReNewStasticInfo 
    { }
    
    /// <summary>
    /// 刷新算单位级Grid状态缓冲区
    /// </summary>
    public class MSGRefreashState 
    { }

    ///<summary>
    /// 服务器消息类
    ///</summary>
    public class ServicesReportManager : IServicesUpload
    {
        #region 静态常量
        /// <summary>
        /// 表定义ID无效
        /// </summary>
        public const int FormIdInvalid = 0;
        #endregion

        #region 静态字段

        private static readonly object LockObject = new object();
        private const string UpLoadArea = "";
        private static IServicesUpload _manager = null;

        #endregion

        #region 静态属性

        /// <summary>
        /// 获取状态管理的实例，仅允许创建一个实例
        /// </summary>
        public static IServicesUpload Instance
        {
            get
            {
                if (null == _manager)
                {
                    lock (LockObject)
                    {
                        if (null == _manager)
                        {
                            _manager = new ServicesReportManager();
                        }
                    }
                }
                return _manager;
            }
        }

        #endregion 静态属性

        #region  公共方法
       
        /// <summary>
        /// 审核未通过/通过
        /// </summary>
        /// <param name="context">上下文对象</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="formid">表定义ID</param>
        /// <param name="period">时间点</param>
        /// <param name="areaCode">区域编码</param>
        /// <param name="entityId">单位ID</param>
        /// <param name="comment">说明</param>
        public void Confirm(IContext context, int taskid, int formid, string period, string areaCode, string entityId, string comment)
        {
            Dao.DataStateRecordDao dao = new Dao.DataStateRecordDao(context.Dao);
            Type.InsertRecord record = new Type.InsertRecord(entityId, formid, RolDataState.Confirmed,
             comment, CheckState.UnKnow, DataUploadManager.Instance.GetGroupTag());
            dao.Insert("admin", taskid, period, UpLoadArea, record, context);
        }

        /// <summary>
        /// 退回未通过/通过
        /// </summary>
        /// <param name="context">上下文对象</param>
        /// <param name="taskid">任务ID</param>
        /// <param name="formid">表定义ID</param>
        /// <param name="period">时间点</param>
        /// <param name="areaCode">区域编码</param>
        /// <param name="entityId">单位ID</param>
        /// <param name="comment">说明</param>
        public void Reject(IContext context, int taskid,int formid, string period, string areaCode, string entityId, string comment)
        {
            Dao.DataStateRecordDao dao = new Dao.DataStateRecordDao(context.Dao);
            Type.InsertRecord record = new Type.InsertRecord(entityId, formid, RolDataState.Rejected, comment,
                CheckState.UnKnow, DataUploadManager.Instance.GetGroupTag());
            dao.Insert("admin", taskid, period, UpLoadArea, record, context);
        }
        #endregion  公共方法
    }

    /// <summary>
    /// 数据状态附加信息类型
    /// </summary>
    public class DataStateInformationType
    {
        /// <summary>
        /// 建议退回的表。依赖数据：int entityid, int taskid, string period
        /// </summary>
        public const int SuggestRejectForm = 1;

        /// <summary>
        /// 检查附加信息类型是否正确。
        /// </summary>
        /// <param name="type">数据状态附加信息类型</param>
        public static void CheckType(int type)
        {
            if (type != SuggestRejectForm)
            {
                throw new DataStateException("数据状态附加信息类型错误。");
            }
        }
    } 
}
