/*
 * Adapts the business-config calls of a CommonService web-service proxy to the client's own
 * definition types. Each argument and result is converted between the service's generated classes
 * and the local classes through Convent.ViewTypeConvert. Both constructors build the one proxy
 * instance that every later call shares, and both set its timeout. The generic section builds
 * typed BusinessConfig<T> objects on top of the flat proxy records. Writes turn Config into
 * ConfigString with a caller-supplied delegate. Reads fetch records through the list queries here,
 * filter them in memory, and rebuild T with a converter delegate.
 */
using CaltaFen.ROL.Definitions.BusinessConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Client.Webservice.CommonService;
using Convent = CaltaFen.ROL.Client.Webservice.Convent;
using BusinessConfigIOProxy = CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class BusinessConfigWSImpl : IBusinessConfigController
    {
        /// <summary>
        /// Created once per instance in the constructor and reused by every method, so a URL or
        /// timeout set there applies to all calls.
        /// </summary>
        private readonly CommonService _commonService;

        public BusinessConfigWSImpl()
        {
            _commonService = new CommonService();
            SetOutTime();
        }
        /// <summary>
        /// A null or empty url keeps the proxy's default address; any other value replaces that
        /// address before the timeout is set.
        /// </summary>
        public BusinessConfigWSImpl(string url)
        {
            _commonService = new CommonService();
            if (!string.IsNullOrEmpty(url))
            {
                _commonService.Url=url;
            }
            SetOutTime();
        }

        /// <summary>
        /// Runs last in each constructor, so the timeout is the same whichever URL was chosen.
        /// </summary>
        private void SetOutTime()
        {
            _commonService.Timeout = 7200000;
        }

        #region IBusinessConfigController 成员

        public void DeleteConfig(int configID)
        {
            _commonService.DeleteConfig(configID);
        }
        public void DeleteConfigsByTaskId(int taskId)
        {
            _commonService.DeleteConfigsByTaskId(taskId);
        }

        public Guid UploadSqlldrParamPackageForCheckRecordTable(byte[] zipData, bool recoverType, bool ImportEntityData,int taskID)
        {
            return _commonService.UploadSqlldrParamPackageForCheckRecordTable(zipData, recoverType, ImportEntityData,taskID);
        }

        public ParamIO.Common.ExportReturnType ExportParamPackageByCheckRecordTable(ParamCheck.ParamCheck.ParamCheckInfo byObjectClass, bool exportEntityData, bool ExportRelationObject, List<string> serverCode)
        {
            // The local check info is converted to the service type before the call and the result
            // converted back, so callers only handle local types.
            ParamCheckInfo paramInfo = Convent.ViewTypeConvert.ToWSParamCheckInfo(byObjectClass);
            // serverCode is copied to an array for the service, so it must not be null.
            ExportReturnType ret = _commonService.ExportParamPackageByCheckRecordTable(paramInfo, exportEntityData, ExportRelationObject, serverCode.ToArray());
            return Convent.ViewTypeConvert.ToDBExportReturnType(ret);
        }
        #endregion

        #region IBusinessConfigController 成员


        public List<BusinessConfigIOProxy> QueryConfigsByTaskID(int taskID)
        {
            // The list is sized to the array length, so an empty service result gives an empty
            // list; QueryAllConfig uses the same conversion loop.
            CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy[] result = this._commonService.QueryConfigsByTaskID(taskID);
            List<BusinessConfigIOProxy> list = new List<BusinessConfigIOProxy>(result.Length);
            foreach (CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy proxy in result)
            {
                BusinessConfigIOProxy item = Convent.ViewTypeConvert.ToDBBusinessConfigIOProxyInCommonService(proxy);
                list.Add(item);
            }
            return list;
        }

        public int InsertConfig(BusinessConfigIOProxy config)
        {
            // The config is converted to the service's type first, and the service's int result is
            // returned unchanged.
            return _commonService.InsertConfig(Convent.ViewTypeConvert.ToWSBusinessConfigIOProxyInCommonService(config));
        }

        public void UpdateConfig(BusinessConfigIOProxy config)
        {
            _commonService.UpdateConfig(Convent.ViewTypeConvert.ToWSBusinessConfigIOProxyInCommonService(config));
        }

        #endregion

        #region IBusinessConfigController 成员
        public List<BusinessConfigIOProxy> QueryAllConfig()
        {
            CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy[] result = this._commonService.QueryAllConfig();
            List<BusinessConfigIOProxy> list = new List<BusinessConfigIOProxy>(result.Length);
            foreach (CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy proxy in result)
            {
                BusinessConfigIOProxy item = Convent.ViewTypeConvert.ToDBBusinessConfigIOProxyInCommonService(proxy);
                list.Add(item);
            }
            return list;
        }
        #endregion

        #region 泛型配置：经配置项（BusinessConfigIOProxy）的服务调用读写

        public BusinessConfig<T> CreateConfig<T>()
        {
            // The ID is given by the service when the config is inserted.
            return new BusinessConfig<T>();
        }

        /// <summary>
        /// Flattens the typed config with ToProxy and then reuses the non-generic InsertConfig, so
        /// typed and untyped inserts go through the same conversion and service call.
        /// </summary>
        public int InsertConfig<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            return InsertConfig(ToProxy(config, serializeDelegate));
        }

        public void Update<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            UpdateConfig(ToProxy(config, serializeDelegate));
        }

        /// <summary>
        /// Downloads every config and keeps those whose ConfigKey equals configKey exactly. For
        /// example, records with keys "A", "B" and "A" and a configKey of "A" give two items. No
        /// match gives an empty list.
        /// </summary>
        public List<BusinessConfig<T>> QueryConfigByConfigKey<T>(string configKey, ConfigConvert<T> convertDelegate)
        {
            return QueryAllConfig().Where(proxy => proxy.ConfigKey == configKey)
                .Select(proxy => FromProxy(proxy, convertDelegate)).ToList();
        }

        /// <summary>
        /// Scans the full list for the first record with this ID; when none matches it returns null
        /// and convertDelegate is never called.
        /// </summary>
        public BusinessConfig<T> QueryConfigByID<T>(int configID, ConfigConvert<T> convertDelegate)
        {
            BusinessConfigIOProxy found = QueryAllConfig().FirstOrDefault(proxy => proxy.ID == configID);
            return found == null ? null : FromProxy(found, convertDelegate);
        }

        /// <summary>
        /// Narrows the records to the task before matching the key; if several records share the
        /// key, only the first one the service returned is used.
        /// </summary>
        public BusinessConfig<T> QueryConfigByKeyInTask<T>(string configKey, int taskID, ConfigConvert<T> convertDelegate)
        {
            BusinessConfigIOProxy found = QueryConfigsByTaskID(taskID).FirstOrDefault(proxy => proxy.ConfigKey == configKey);
            return found == null ? null : FromProxy(found, convertDelegate);
        }

        /// <summary>
        /// Copies the six fields one to one, and only Config goes through serializeDelegate to
        /// become ConfigString. FromProxy is the reverse, so a round trip preserves T only if the
        /// two delegates match.
        /// </summary>
        private static BusinessConfigIOProxy ToProxy<T>(BusinessConfig<T> config, Serialize<T> serializeDelegate)
        {
            BusinessConfigIOProxy proxy = new BusinessConfigIOProxy();
            proxy.ID = config.ID;
            proxy.ConfigKey = config.ConfigKey;
            proxy.TaskID = config.TaskID;
            proxy.Title = config.Title;
            proxy.ConfigString = serializeDelegate(config.Config);
            proxy.Desc = config.Desc;
            return proxy;
        }

        /// <summary>
        /// convertDelegate receives ConfigString exactly as the service returned it, including a
        /// null or empty value.
        /// </summary>
        private static BusinessConfig<T> FromProxy<T>(BusinessConfigIOProxy proxy, ConfigConvert<T> convertDelegate)
        {
            BusinessConfig<T> config = new BusinessConfig<T>();
            config.ID = proxy.ID;
            config.ConfigKey = proxy.ConfigKey;
            config.TaskID = proxy.TaskID;
            config.Title = proxy.Title;
            config.Config = convertDelegate(proxy.ConfigString);
            config.Desc = proxy.Desc;
            return config;
        }
        #endregion
    }
}
