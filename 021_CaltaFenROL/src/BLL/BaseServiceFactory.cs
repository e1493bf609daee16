using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// BLL服务工厂类，获取注册的实现
    /// </summary>
    public class BaseServiceFactory
    {
        /// <summary>
        /// Volatile makes a published instance visible to all threads; two first callers may still
        /// each create one, and the last write is kept.
        /// </summary>
        private static volatile IAuthorityService _authorityService;
        public static IAuthorityService AuthorityService()
        {
            // The instance is created on first call and then reused; a null from the binding would
            // cause a new attempt on the next call.
            return _authorityService ?? (_authorityService = LateBindingManager.NewBindingInstance<IAuthorityService>());
        }
    }



    /// <summary>
    /// 操作结果，包含成功与否。
    /// </summary>
    /// <remarks>
    /// BoolResult类，提供Bool类型和BoolResult类型的隐含即见转换，从而简化使用方式。
    /// </remarks>
    public class BoolResult
    {
        /// <summary>
        /// 操作结果：成功或失败。
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// 操作结果消息：通常在操作失败的情况下返回相关证明原因。
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 初始化一个<see cref="BoolResult"/>类型的新实例。
        /// </summary>
        public BoolResult() { }
        /// <summary>
        /// 使用操作结果初始化一个<see cref="BoolResult"/>类型的新实例。
        /// </summary>
        /// <param name="result"></param>
        public BoolResult(bool result) { Result = result; }
        /// <summary>
        /// 使用操作结果和结果消息初始化一个<see cref="BoolResult"/>类型的新实例。
        /// </summary>
        /// <param name="result"></param>
        /// <param name="message"></param>
        public BoolResult(bool result, string message) { Result = result; Message = message; }
        /// <summary>
        /// A null BoolResult throws when converted to bool.
        /// </summary>
        public static implicit operator bool(BoolResult boolResult)
        {
            return boolResult.Result;
        }
        /// <summary>
        /// Converting from bool gives a result with no message, so a false converted this way
        /// carries no reason.
        /// </summary>
        public static implicit operator BoolResult(bool b)
        {
            return new BoolResult(b);
        }
    }

    /// <summary>
    /// 定义 ROL 服务参数.
    /// </summary>
    /// <remarks>
    /// BasicParams富类型提供范围表达参数。
    /// </remarks>
    [Serializable]
    public class BasicParams
    {
        /// <summary>
        /// 初始化一个 <see cref="BasicParams"/> 类型的新实例。
        /// </summary>
        public BasicParams()
        {
        }

        /// <summary>
        /// 初始化一个 <see cref="BasicParams"/> 类型的新实例。
        /// </summary>
        /// <param name="taskId">当前任务 taskId.</param>
        /// <param name="period">当前阶段 period.</param>
        /// <param name="dataArea">当前维度组成数据范围.</param>
        /// <param name="entityKey">当前实体 key</param>
        public BasicParams(int taskId, string period, string dataArea, string entityKey)
        {
            // FormId and DataRegId stay 0 with this overload.
            this.TaskId = taskId;
            this.Period = period;
            this.DataArea = dataArea;
            this.EntityKey = entityKey;

        }

        /// <summary>
        /// 初始化一个 <see cref="BasicParams"/> 类型的新实例。
        /// </summary>
        /// <param name="taskId">当前任务 taskId.</param>
        /// <param name="period">当前阶段 period.</param>
        /// <param name="dataArea">当前维度组成数据范围.</param>
        /// <param name="entityKey">当前实体 key.</param>
        /// <param name="formId">当前派生实体 formId.</param>
        public BasicParams(int taskId, string period, string dataArea, string entityKey, int formId)
        {
            // DataRegId stays 0 with this overload.
            this.TaskId = taskId;
            this.Period = period;
            this.DataArea = dataArea;
            this.EntityKey = entityKey;
            this.FormId = formId;
        }

        /// <summary>
        /// 初始化一个 <see cref="BasicParams"/> 类型的新实例。
        /// </summary>
        /// <param name="taskId">当前任务 taskId.</param>
        /// <param name="period">当前阶段 period.</param>
        /// <param name="dataArea">当前维度组成数据范围.</param>
        /// <param name="entityKey">当前实体 key.</param>
        /// <param name="formId">当前派生实体 Key.</param>
        /// <param name="dataRegId">当前的数据区域 id.</param>
        public BasicParams(int taskId, string period, string dataArea, string entityKey, int formId, int dataRegId)
        {
            this.TaskId = taskId;
            this.Period = period;
            this.DataArea = dataArea;
            this.EntityKey = entityKey;
            this.FormId = formId;
            this.DataRegId = dataRegId;
        }

        #region propertys

        /// <summary>
        /// 获取或设置当前任务 taskId.
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 获取或设置当前阶段 period.
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 获取或设置当前维度组成数据范围.
        /// </summary>
        public string DataArea { get; set; }

        /// <summary>
        /// 获取或设置当前实体 key。
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 获取或设置当前派生实体 formId.
        /// </summary>
        public int FormId { get; set; }
        /// <summary>
        /// 获取或设置当前数据区域 dataRegId.
        /// </summary>
        public int DataRegId { get; set; }
        #endregion
    }
}
