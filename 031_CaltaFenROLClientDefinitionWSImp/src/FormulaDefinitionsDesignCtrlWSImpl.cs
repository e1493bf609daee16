/*
 * Forwards formula scheme, formula and formula-script operations to a web-service proxy,
 * converting between the local Definitions types and the service's generated types through the
 * Convent extension methods (ToWS…/ToWs… going out, ToDB… coming back). All service calls go
 * through the single fService proxy, whose endpoint is set at construction or through URL. Most
 * writes check the returned ReturnObject and turn HasErr into a plain Exception carrying
 * ErrMessage. Single-item queries pass a null service result through as null. Several bulk reads
 * and deletes attach a ParamObject with IsDesign set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using ws = CaltaFen.ROL.Client.Webservice.FormulaService;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.ParamIO;
using CaltaFen.ROL.ParamCheck;


namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class FormulaDefinitionsDesignCtrlWSImpl : IFormulaDefinitionsDesignController, IFormulaDefinitionsControllerExtend
    {
        /// <summary>
        /// One proxy serves every method, and both the url constructor and the URL setter
        /// reconfigure it, so changing URL redirects all later calls made through this instance.
        /// </summary>
        ws.FormulaService fService;

        public FormulaDefinitionsDesignCtrlWSImpl()
        {
            fService = new ws.FormulaService();
        }

        /// <summary>
        /// A null or empty url leaves the proxy at its default Url, so passing "" behaves like the
        /// parameterless constructor.
        /// </summary>
        public FormulaDefinitionsDesignCtrlWSImpl(string url)
        {
            fService = new ws.FormulaService();
            if (!string.IsNullOrEmpty(url))
            {
                fService.Url = url;
            }
        }

        #region IFormulaDefinitionsController 成员

        public string URL
        {
            get { return fService.Url; }
            set { fService.Url = value; }
        }

        /// <summary>
        /// The new scheme object is obtained from the service, so whatever it fills in is kept, and
        /// is then converted to the local Definitions type.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            return fService.CreateFormulaSchemeDefine().ToDBFormulaScheme();
        }

        public int InsertFormulaSchemeDefine(CaltaFen.ROL.Definitions.FormulaSchemeDefine formulaSchemeDefine)
        {
            // The local scheme is converted to the service type before sending; a reported error
            // becomes a plain Exception with the service message, so callers never see the
            // ReturnObject.
            ws.ReturnObject result = fService.InsertFormulaSchemeDefine(formulaSchemeDefine.ToWSFormulaSchemeDefine());
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
            return 0;
        }

        public void UpdateFormulaSchemeDefine(CaltaFen.ROL.Definitions.FormulaSchemeDefine formulaSchemeDefine)
        {
            ws.ReturnObject result = fService.UpdateFormulaSchemeDefine(formulaSchemeDefine.ToWSFormulaSchemeDefine());
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void DeleteFormulaSchemeDefine(int formulaSchemeID)
        {
            ws.ReturnObject result = fService.DeleteFormulaSchemeDefine(formulaSchemeID);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            // No ReturnObject is examined here, so a failure the service reports in its result
            // raises no exception in this method.
            fService.ExchangeFormulaSchemeOrder(orinFormulaSchemeID, targetFormulaSchemeID);
        }

        public CaltaFen.ROL.Definitions.FormulaSchemeDefine QueryFormulaSchemeDefine(int formulaSchemeID)
        {
            var result =  fService.QueryFormulaSchemeDefineById(formulaSchemeID);
            // A missing scheme comes back from the service as null and is returned as null rather
            // than converted.
            if (result == null)
                return null;
            return result.ToDBFormulaScheme();
        }

        public List<CaltaFen.ROL.Definitions.FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID)
        {
            return fService.GetAllFormulaSchemeDefines(taskID).ToDBFormulaSchemes().ToList();
        }

        public CaltaFen.ROL.Definitions.FormulaDefine CreateFormulaDefine()
        {
            return fService.CreateFormulaDefine().ToDBFormula();
        }

        public int InsertFormulaDefine(CaltaFen.ROL.Definitions.FormulaDefine formulaDefine)
        {
            ws.ReturnObject result = fService.InsertFormulaDefine(formulaDefine.ToWsFormulaDefine());
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
            return 0;
        }

        public void UpdateFormulaDefine(CaltaFen.ROL.Definitions.FormulaDefine formulaDefine)
        {
            ws.ReturnObject result = fService.UpdateFormulaDefine(formulaDefine.ToWsFormulaDefine());
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void DeleteFormulaDefine(int formulaID)
        {
            ws.ReturnObject result = fService.DeleteFormulaDefine(formulaID);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            fService.ExchangeFormulaOrder(orinFormulaID, targetFormulaID);
        }

        public CaltaFen.ROL.Definitions.FormulaDefine QueryFormulaDefine(int formulaID)
        {
            var result = fService.QueryFormulaDefineById(formulaID);
            if (result == null)
                return null;
            return result.ToDBFormula();
        }

        /// <summary>
        /// The code lookup is limited to one scheme and yields a single formula or null, whereas
        /// FindFormulaDefine below searches by code alone and returns a list.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaDefine FindFormulaDefineInScheme(string formulaDefineCode, int schemeID)
        {
            var result = fService.QueryFormulaInSchemeByCode(formulaDefineCode, schemeID);
            if (result == null)
                return null;
            return result.ToDBFormula();
        }

        public List<CaltaFen.ROL.Definitions.FormulaDefine> FindFormulaDefine(string formulaDefineCode)
        {
            return fService.QueryFormulaDefineByCode(formulaDefineCode).ToDBFormulas().ToList();
        }

        public List<CaltaFen.ROL.Definitions.FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID)
        {
            return fService.GetAllFormulasInScheme(formulaSchemeID).ToDBFormulas().ToList();
        }

        public List<CaltaFen.ROL.Definitions.FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            return fService.GetAllFormulasInForm(formulaSchemeID, formID).ToDBFormulas().ToList();
        }


        public List<int> InsertFormulaDefines(CaltaFen.ROL.Definitions.FormulaDefine[] formulaDefines)
        {
            // Each element is converted into a service array of the same length, keeping the
            // caller's order; a null array throws at .Length before the service is contacted.
            ws.FormulaDefine[] a = new ws.FormulaDefine[formulaDefines.Length];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = formulaDefines[i].ToWsFormulaDefine();
            }

            List<int> result = new List<int>();

            // The whole batch goes in one call, and a single HasErr result covers every element.
            ws.ReturnObject returnObject = fService.InsertFormulaDefines(a);
            if (returnObject.HasErr)
                throw new Exception(returnObject.ErrMessage);
            
            return result;
        }

        /// <summary>
        /// As with the single update, a service error becomes a plain Exception with the service message.
        /// </summary>
        public void UpdateFormulaDefines(CaltaFen.ROL.Definitions.FormulaDefine[] formulaDefines)
        {
            // Conversion mirrors InsertFormulaDefines: one service element per input, in the same
            // order, followed by a single batch call.
            ws.FormulaDefine[] a = new ws.FormulaDefine[formulaDefines.Length];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = formulaDefines[i].ToWsFormulaDefine();
            }
            ws.ReturnObject result = fService.UpdateFormulaDefines(a);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void DeleteFormulaDefines(int[] formulaIds)
        {
            // A null or empty id array returns without a service call; unlike the single-formula
            // delete, the result of the batch call is not checked.
            if (formulaIds == null || formulaIds.Length == 0)
            {
                return;
            }
            fService.DeleteFormulaDefines(formulaIds);
        }

        public List<CaltaFen.ROL.Definitions.FormulaDefine> CreateFormulaDefines(int count)
        {
            // count is forwarded unchanged, and whatever the service returns is converted into the
            // list.
            var r = fService.CreateFormulaDefines(count);
            return r.ToDBFormulas().ToList();
        }

        public List<CaltaFen.ROL.Definitions.FormulaDefine> FindFormulaDefinesInScheme(string[] formulaDefineCodes, int schemeID)
        {
            // Null codes return null rather than an empty list, while an empty array is still sent
            // to the service.
            if (formulaDefineCodes == null)
                return null;
            var r = fService.FindFormulaDefinesInScheme(formulaDefineCodes, schemeID);
            return r.ToDBFormulas().ToList();
        }

        public List<CaltaFen.ROL.Definitions.FormulaDefine> GetAllFormulasInForms(int formulaSchemeID, int[] formIDs)
        {
            // A null array returns null and an empty one returns an empty list, both without a
            // round trip; for example, formIDs = {} gives a list with Count 0. Otherwise the
            // request carries a ParamObject with IsDesign = true, as do the four delete-by methods
            // below.
            if (formIDs == null)
                return null;
            if (formIDs.Length == 0)
                return new List<CaltaFen.ROL.Definitions.FormulaDefine>();
            var paraObj = new ws.ParamObject();
            paraObj.IsDesign = true;
            var r = fService.GetAllFormulasInForms(paraObj,formulaSchemeID, formIDs);
            return r.ToDBFormulas().ToList();
        }

        public void DeleteFormulaDefinesByForm(int formId)
        {
            // Uses the same IsDesign ParamObject as GetAllFormulasInForms, with service errors
            // turned into an Exception.
            var paraObj = new ws.ParamObject();
            paraObj.IsDesign = true;
            ws.ReturnObject result = fService.DeleteFormulaDefinesByForm(paraObj, formId);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId)
        {
            var paraObj = new ws.ParamObject();
            paraObj.IsDesign = true;
            ws.ReturnObject result = fService.DeleteFormulaDefinesByFormInScheme(paraObj, formulaSchemeID, formId);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void DeleteFormulaDefinesByScheme(int formulaSchemeID)
        {
            var paraObj = new ws.ParamObject();
            paraObj.IsDesign = true;
            ws.ReturnObject result = fService.DeleteFormulaDefinesByScheme(paraObj, formulaSchemeID);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void DeleteFormulaDefinesByTask(int taskId)
        {
            var paraObj = new ws.ParamObject();
            paraObj.IsDesign = true;
            ws.ReturnObject result = fService.DeleteFormulaDefinesByTask(paraObj, taskId);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        #endregion

        #region IFormulaDefinitionsControllerExtend 成员

        /// <summary>
        /// This client does not offer this operation; callers receive NotSupportedException.
        /// </summary>
        public List<FormulaDefine> GetAllFormulas()
        {
            throw new NotSupportedException();
        }

        public List<FormulaSchemeDefine> GetAllFormulaSchemes()
        {
            throw new NotSupportedException();
        }

        public void SynFormulaDefinesByFormInScheme(int formulaSchemeID, int[] formIds)
        {
            // A null or empty form list returns without contacting the service; otherwise errors
            // surface as an Exception, as with the other writes.
            if (formIds == null || formIds.Length == 0)
            {
                return;
            }
            ws.ReturnObject result = fService.SynFormulaDefinesByFormInScheme(formulaSchemeID, formIds);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void SynFormulaDefinesByScheme(int formulaSchemeID)
        {

            // Unlike the by-form variant, there is no argument guard; the scheme id goes straight
            // to the service.
            ws.ReturnObject result = fService.SynFormulaDefinesByScheme(formulaSchemeID);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        public void SynFormulaDefinesByTask(int taskId)
        {

            ws.ReturnObject result = fService.SynFormulaDefinesByTask(taskId);
            if (result.HasErr)
                throw new Exception(result.ErrMessage);
        }

        #endregion

        #region 公式脚本
        public FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            // A null service result maps to null; otherwise the task's script is converted.
            var r = fService.GetFormulaScriptDefineByTaskId(taskId);
            if (r != null)
            {
                return r.ToDBFormulaScriptDefine();
            }
            return null;
        }

        public List<FormulaScriptDefine> GetAllFormulaScriptDefines()
        {
            // Each service script is converted in order into a new list, so an empty array yields
            // an empty list.
            ws.FormulaScriptDefine[] r = fService.GetAllFormulaScriptDefines();
            List<FormulaScriptDefine> list = new List<FormulaScriptDefine>();
            foreach (ws.FormulaScriptDefine script in r)
            {
                list.Add(script.ToDBFormulaScriptDefine());
            }
            return list;
        }

        public bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            // The service's boolean is returned as is; unlike the formula writes, there is no
            // ReturnObject to check.
            return fService.InsertFormulaScriptDefine(formulaScriptDefine.ToWSFormulaScriptDefine());
        }

        public bool DeleteFormulaScriptDefineByTaskId(int taskId)
        {
            return fService.DeleteFormulaScriptDefineByTaskId(taskId);
        }

        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            return fService.UpdateFormulaScriptDefine(formulaScriptDefine.ToWSFormulaScriptDefine());
        }

        public List<System.CodeDom.Compiler.CompilerError> CheckScript(int taskId, string script)
        {
            ws.CompilerError[] e = fService.CheckScript(taskId, script);
            // e.Count() uses LINQ over the array to size the list up front, and each service error
            // is converted, in order, to a System.CodeDom.Compiler.CompilerError.
            List<System.CodeDom.Compiler.CompilerError> errs = new List<System.CodeDom.Compiler.CompilerError>(e.Count());
            System.CodeDom.Compiler.CompilerError err;
            foreach (ws.CompilerError item in e)
            {
                err = item.ToDBCompilerError();
                errs.Add(err);
            }
            return errs;
        }

        public ReturnObject SynchronousScript(FormulaScriptDefine formulaScriptDefine)
        {
            // Here the ReturnObject is converted and handed back rather than thrown, so the caller
            // must inspect it for errors.
            ws.FormulaScriptDefine f = formulaScriptDefine.ToWSFormulaScriptDefine();
            ws.ReturnObject r = fService.SynchronousScript(f);
            return r.ToDBReturnObjectInFormulaService();
        }

        #endregion

        public FormulaScriptDefine CreateFormulaScriptDefine()
        {
            // As with GetAllFormulas, creating a script object is not offered by this client.
            throw new NotSupportedException();
        }
    }
}
