/*
 * Implements the table-authority define controller by delegating every call to the table-auth web
 * service proxy. Definition and service TableAuthorityDefine types are converted in both
 * directions through ViewTypeConvert. Each call builds a fresh ParamObject whose IsDesign copies
 * the current IsDesignTime value, so changing that property switches the scope of all later calls
 * on this instance. Batch methods guard their array input: a null batch returns early without
 * contacting the service, and empty id arrays are answered locally for deletes and lookups.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Webservice.Convent;
using TableAuthService = CaltaFen.ROL.Client.Webservice.TableAuthService;
using ParamObject = CaltaFen.ROL.Client.Webservice.TableAuthService.ParamObject;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class TableAutheCtrlWSImpl : ITableAuthDefineController
    {
        /// <summary>
        /// Proxy used by every method; the url constructor may point it at another endpoint.
        /// </summary>
        private TableAuthService.TableAuthService _tableAuthService;
        /// <summary>
        /// Starts true, so a new instance sends IsDesign true until IsDesignTime is set to false.
        /// </summary>
        private bool _isDesignTime = true;

        //构造函数
        public TableAutheCtrlWSImpl()
        {
            _tableAuthService = new TableAuthService.TableAuthService();
        }

        public TableAutheCtrlWSImpl(string url)
        {
            _tableAuthService = new TableAuthService.TableAuthService();
            // A null or empty url leaves the proxy's own Url unchanged.
            if (!string.IsNullOrEmpty(url))
            {
                _tableAuthService.Url = url;
            }
        }

        #region ITableAuthDefineController 成员

        /// <summary>
        /// Changing this makes no call; the new value is read only when the next request builds its
        /// ParamObject.
        /// </summary>
        public bool IsDesignTime
        {
            get
            {
                return _isDesignTime;
            }
            set
            {
                _isDesignTime = value;
            }
        }

        public TableAuthorityDefine CreateTableAuthDefine()
        {
            return ViewTypeConvert.ToDBTableAuthorityDefine(_tableAuthService.CreateTableAuthDefine(new ParamObject() { IsDesign = this._isDesignTime }));
        }

        public void InsertTableAuthDefine(TableAuthorityDefine tableAuthDefine)
        {
            _tableAuthService.InsertTableAuthDefine(new ParamObject() { IsDesign = this._isDesignTime }, ViewTypeConvert.ToWSTableAuthorityDefine(tableAuthDefine));

        }

        public void UpdateTableAuthDefine(TableAuthorityDefine tableAuthDefine)
        {
            _tableAuthService.UpdateTableAuthDefine(new ParamObject() { IsDesign = this._isDesignTime }, ViewTypeConvert.ToWSTableAuthorityDefine(tableAuthDefine));
        }

        public void DeleteTableAuthDefine(int tableAuthDefineId)
        {
            _tableAuthService.DeleteTableAuthDefine(new ParamObject() { IsDesign = this._isDesignTime }, tableAuthDefineId);
        }

        public TableAuthorityDefine QueryTableAuthDefineById(int tableAuthDefineId)
        {
            return ViewTypeConvert.ToDBTableAuthorityDefine(_tableAuthService.QueryTableAuthDefineById(new ParamObject() { IsDesign = this._isDesignTime }, tableAuthDefineId));
        }

        public List<TableAuthorityDefine> CreateTableAuthDefines(int count)
        {
            List<TableAuthorityDefine> result = new List<TableAuthorityDefine>();
            // The service creates count defines in a single call; each one is converted and added
            // in the order returned.
            foreach (CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine tableDef in _tableAuthService.CreateTableAuthDefines(new ParamObject() { IsDesign = this._isDesignTime }, count))
            {
                result.Add(ViewTypeConvert.ToDBTableAuthorityDefine(tableDef));
            }
            return result;
        }

        public void InsertTableAuthDefines(TableAuthorityDefine[] tableAuthDefines)
        {
            // A null batch is ignored silently, but an empty array, unlike in
            // DeleteTableAuthDefines, is still sent to the service.
            if (tableAuthDefines == null)
            {
                return;
            }

            _tableAuthService.InsertTableAuthDefines(new ParamObject() { IsDesign = this._isDesignTime }, ViewTypeConvert.ToWSTableAuthorityDefines(tableAuthDefines));
        }

        public void UpdateTableAuthDefines(TableAuthorityDefine[] tableAuthDefines)
        {
            if (tableAuthDefines == null)
            {
                return;
            }
            _tableAuthService.UpdateTableAuthDefines(new ParamObject() { IsDesign = this._isDesignTime }, ViewTypeConvert.ToWSTableAuthorityDefines(tableAuthDefines));
        }

        public void DeleteTableAuthDefines(int[] tableAuthDefineIds)
        {
            // Both null and empty id arrays end here with no service call.
            if (tableAuthDefineIds == null || tableAuthDefineIds.Length == 0)
            {
                return;
            }
            _tableAuthService.DeleteTableAuthDefines(new ParamObject() { IsDesign = this._isDesignTime }, tableAuthDefineIds);
        }

        public List<TableAuthorityDefine> GetAllTableAuthDefines()
        {
            List<Definitions.TableAuthorityDefine> result = new List<CaltaFen.ROL.Definitions.TableAuthorityDefine>();
            // Each returned define is converted into a new list, keeping the service's order.
            foreach (CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine tableDef in _tableAuthService.GetAllTableAuthDefines(new ParamObject() { IsDesign = this._isDesignTime }))
            {
                result.Add(ViewTypeConvert.ToDBTableAuthorityDefine(tableDef));
            }
            return result;
        }

        public List<TableAuthorityDefine> GetTableAuthDefinesByIds(int[] tableAuthDefineIds)
        {
            // Null input yields null and empty input yields an empty list, so callers can tell the
            // two apart; neither case reaches the service.
            if (tableAuthDefineIds == null)
            {
                return null;
            }

            if (tableAuthDefineIds.Length == 0)
            {
                return new List<TableAuthorityDefine>();
            }

            List<CaltaFen.ROL.Definitions.TableAuthorityDefine> result = new List<CaltaFen.ROL.Definitions.TableAuthorityDefine>();
            foreach (CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine tableDef in _tableAuthService.GetTableAuthDefinesByIds(new ParamObject() { IsDesign = this._isDesignTime }, tableAuthDefineIds))
            {
                result.Add(ViewTypeConvert.ToDBTableAuthorityDefine(tableDef));
            }
            return result;
        }
        #endregion
        
    }
}
