using System;
using System.Collections.Generic;
using com.miletra.dna.core.spi.database;
using com.miletra.dna.xml;

namespace CaltaFen.ROL.Definitions.BusinessConfig
{
    /// <summary>
    /// Storage access for business configurations, using the same members as
    /// IBusinessConfigController.
    /// </summary>
    public interface IBusinessConfigDAO
    {
        /// <summary>
        /// 插入业务配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        /// <returns></returns>
        Int32 InsertConfig<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate);

        /// <summary>
        /// 删除业务配置
        /// </summary>
        /// <param name="configID"></param>
        void DeleteConfig(Int32 configID);

        /// <summary>
        /// 根据任务ID删除业务配置
        /// </summary>
        /// <param name="taskId"></param>
        void DeleteConfigsByTaskId(Int32 taskId);

        /// <summary>
        /// 修改业务配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        void Update<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate);

        /// <summary>
        /// 根据配置ID查询业务配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="configID"></param>
        /// <returns></returns>
        BusinessConfig<T> QueryConfigByID<T>(Int32 configID, ConfigConvert<T> convertDelegate);

        /// <summary>
        /// 根据配置键查询业务配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="configKey"></param>
        /// <returns></returns>
        List<BusinessConfig<T>> QueryConfigByConfigKey<T>(String configKey, ConfigConvert<T> convertDelegate);

        /// <summary>
        /// 创建业务配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        BusinessConfig<T> CreateConfig<T>();

        /// <summary>
        /// 根据任务ID查询业务配置
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        List<BusinessConfigIOProxy> QueryConfigsByTaskID(Int32 taskID);

        /// <summary>
        /// 插入业务配置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        Int32 InsertConfig(BusinessConfigIOProxy config);

        /// <summary>
        /// 根据业务配置ID修改业务配置
        /// </summary>
        /// <param name="config"></param>
        void UpdateConfig(BusinessConfigIOProxy config);

        /// <summary>
        /// 根据配置键和任务ID查询业务配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="configKey"></param>
        /// <param name="taskID"></param>
        /// <returns></returns>
        BusinessConfig<T> QueryConfigByKeyInTask<T>(String configKey, Int32 taskID, ConfigConvert<T> convertDelegate);

        /// <summary>
        /// Returns all configurations as proxies in their stored form.
        /// </summary>
        List<BusinessConfigIOProxy> QueryAllConfig();
    }

    /// <summary>
    /// 验证委托
    /// </summary>
    public delegate Boolean Validate<T>(T businessConfig);

    /// <summary>
    /// Turns a config of type T into the string that gets stored; ConfigConvert&lt;T&gt; reads it
    /// back.
    /// </summary>
    public delegate String Serialize<T>(T businessConfig);
}
