using System.ServiceModel;
using CaltaFen.CacheSynchronization.CacheSynLib.Interface;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    /// <summary>
    /// 客户端代理
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class CacheSynchronizationServiceClient : System.ServiceModel.DuplexClientBase<ICacheSynchronizationService>, ICacheSynchronizationService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callbackInstance">回调实例上下文</param>
        public CacheSynchronizationServiceClient(System.ServiceModel.InstanceContext callbackInstance)
            : base(callbackInstance)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callbackInstance">回调实例上下文</param>
        /// <param name="endpointConfigurationName">终结点配置名</param>
        public CacheSynchronizationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callbackInstance">回调实例上下文</param>
        /// <param name="endpointConfigurationName">终结点配置名</param>
        /// <param name="remoteAddress">终结点地址</param>
        public CacheSynchronizationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callbackInstance">回调实例上下文</param>
        /// <param name="endpointConfigurationName">终结点配置名</param>
        /// <param name="remoteAddress">终结点地址</param>
        public CacheSynchronizationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callbackInstance">回调实例上下文</param>
        /// <param name="binding">绑定</param>
        /// <param name="remoteAddress">终结点地址</param>
        public CacheSynchronizationServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress)
        {
        }

        /// <summary>
        /// 数据同步
        /// </summary>
        /// <param name="dataObj">数据对象</param>
        /// <returns>操作结果</returns>
        public bool CacheSynchronization(ParameterData dataObj)
        {
            bool result = false;
            result =  this.Channel.CacheSynchronization(dataObj);
            return result;
        }

        /// <summary>
        /// 注册同步回调服务
        /// </summary>
        public void RegisterSyn()
        {
            this.Channel.RegisterSyn();
        }

        /// <summary>
        /// 取消注册同步回调服务
        /// </summary>
        public void CancelSyn()
        {
            this.Channel.CancelSyn();
        }
    }
}
