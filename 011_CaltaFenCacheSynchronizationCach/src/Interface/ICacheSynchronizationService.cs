using System;
using System.ServiceModel;
using CaltaFen.CacheSynchronization.CacheSynLib.Impl;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    /// <summary>
    /// Service 向Clent请求同步通知，即Client实现该接口
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ICacheSynchronizationServiceCallBack), ConfigurationName = "ICacheSynchronizationService")]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public interface ICacheSynchronizationService
    {
        [OperationContract(IsOneWay = false, Action = "http://tempuri.org/ICacheSynchronizationService/CacheSynchronization")]
        bool CacheSynchronization(ParameterData dataObj);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ICacheSynchronizationService/RegisterSyn")]
        void RegisterSyn();

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ICacheSynchronizationService/CancelSyn")]
        void CancelSyn();
    }

    /// <summary>
    /// Clent 同步结果回调
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public interface ICacheSynchronizationServiceCallBack
    {
        [OperationContract(IsOneWay = false, Action = "http://tempuri.org/ICacheSynchronizationService/Synchronization")]
        bool Synchronization(ParameterData dataObj);
    }

}
