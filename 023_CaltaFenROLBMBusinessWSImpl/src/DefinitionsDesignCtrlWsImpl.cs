/*
 * Gives design-time access to definition ids, ordering keys, formula function lists and
 * business-data existence checks by forwarding each call to one business web service proxy. Enum
 * and data-contract arguments are converted to the proxy's types through BusinessEnumConvert and
 * BMBusinessConvert. Proxy results are converted or copied back into local types and Lists. Errors
 * reach callers as exceptions: BatchMakeDefinition turns a reported server error into one, and
 * DeleteDefinitionsByIds rewraps whatever the proxy throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Client.WebService.Convent;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.BM.BusinessWSImpl
{
    public class DefinitionsDesignCtrlWsImpl : IDesignTimeDefinitionsController
    {
        private CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService _businessService;
        public DefinitionsDesignCtrlWsImpl()
        {
            _businessService = new CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService();
        }

        /// <summary>
        /// A null or empty url leaves the proxy on its default endpoint.
        /// </summary>
        public DefinitionsDesignCtrlWsImpl(string url)
        {
            _businessService = new CaltaFen.ROL.Client.Webservice.BMBusinessService.BMBusinessService();
            if (!string.IsNullOrEmpty(url))
            {
                _businessService.Url = url;
            }
        }

        public int[] GetDefintionsIds(DefinitionTableType dTableTye, int count)
        {
            CaltaFen.ROL.Client.Webservice.BMBusinessService.DefinitionTableType dt = BusinessEnumConvert.ToWsDefinitionTableType(dTableTye);

            // The count is passed through as given, and the id array from the server is returned
            // without copying.
            return _businessService.GetDefintionsIds(dt, count);
        }

        public void DeleteDefinitionsByIds(DefinitionTableType dTableTye, int[] ids)
        {
            CaltaFen.ROL.Client.Webservice.BMBusinessService.DefinitionTableType dt = BusinessEnumConvert.ToWsDefinitionTableType(dTableTye);
            // The rethrown Exception carries only the original message. The original exception
            // type, inner exception and stack trace are not kept, so callers can only catch the
            // base Exception.
            try
            {
                _businessService.DeleteDefinitionsByIds(dt, ids);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public ServerInfo GetServerInfo()
        {
            return BMBusinessConvert.ToDbServerInfo(_businessService.GetServerInfo());
        }

        public List<string> GetFormulaCodes(int FormulaSchemeId, string ServerCode, string FormIndexCode, int FromNum, int count)
        {
            List<string> strs = new List<string>();
            string[] strs1 = _businessService.GetFormulaCodes(FormulaSchemeId, ServerCode, FormIndexCode, FromNum, count);
            // A null or empty result gives an empty List rather than null, so callers can iterate
            // it without a check.
            if (strs1 != null && strs1.Length > 0)
            {
                strs.AddRange(strs1);
            }
            return strs;
        }

        public List<FormulaFunItem> GetAllFormulaFunItems()
        {
            List<FormulaFunItem> funs = new List<FormulaFunItem>();
            CaltaFen.ROL.Client.Webservice.BMBusinessService.FormulaFunItem[] wsItems = _businessService.GetAllFormulaFunItems();
            // There is no null check here, unlike GetFormulaCodes, so a null wsItems array would
            // throw in the foreach. The same holds for GetFormulaFunItem.
            foreach (CaltaFen.ROL.Client.Webservice.BMBusinessService.FormulaFunItem item in wsItems)
            {
                funs.Add(BMBusinessConvert.ToDbFormulaFunItem(item));
            }
            return funs;
        }

        public List<FormulaFunItem> GetFormulaFunItem(FormulaFunType funType)
        {
            List<FormulaFunItem> funs = new List<FormulaFunItem>();
            CaltaFen.ROL.Client.Webservice.BMBusinessService.FormulaFunItem[] wsItems = _businessService.GetFormulaFunItem(BusinessEnumConvert.ToWsFormulaFunType(funType));
            foreach (CaltaFen.ROL.Client.Webservice.BMBusinessService.FormulaFunItem item in wsItems)
            {
                funs.Add(BMBusinessConvert.ToDbFormulaFunItem(item));
            }
            return funs;

        }

        public List<string> NewStringOrder(int count)
        {
            // The server's array is copied into a new List; the count is passed as given.
            return _businessService.NewStringOrder(count).ToList();
        }

        public List<long> NewIntOrder(int count)
        {
            return _businessService.NewIntOrder(count).ToList();
        }

        public List<List<FieldDefine>> GetTableEnityKeysInGroup(int groupID)
        {
            CaltaFen.ROL.Client.Webservice.BMBusinessService.FieldDefine[][] f = _businessService.GetTableEnityKeysInGroup(groupID);
            // The jagged array is converted into a list of lists in one BMBusinessConvert call.
            List<List<FieldDefine>> fs = CaltaFen.ROL.Client.WebService.Convent.BMBusinessConvert.ToDBFieldDefines(f);

            return fs;
        }

        public bool BatchMakeDefinition(byte[] datas)
        {
            CaltaFen.ROL.Client.Webservice.BMBusinessService.ReturnObject r = _businessService.BatchMakeDefinition(datas);
            // Returns true or throws: a server-side HasErr becomes an Exception carrying
            // ErrMessage, so false is never returned.
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return true;
        }

        public bool IsExistBizDataByFormId(int formId)
        {
            // The three existence checks pass their id straight to the server and return its
            // answer unchanged.
            return _businessService.IsExistBizDataByFormId(formId);
        }

        public bool IsExistBizDataByTableId(int tableId)
        {
            return _businessService.IsExistBizDataByTableId(tableId);
        }

        public bool IsExistBizDataByFieldId(int fieldId)
        {
            return _businessService.IsExistBizDataByFieldId(fieldId);
        }
    }
}
