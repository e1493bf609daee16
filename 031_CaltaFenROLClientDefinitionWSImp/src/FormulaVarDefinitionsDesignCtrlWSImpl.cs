/*
 * Exposes formula-variable create, read, insert, save and delete operations by forwarding each one
 * to the FormulaService web proxy. Local FormulaVarDefine objects are converted with
 * ToWSFormulaVarDefine and results are converted back with ToDBFormulaVarDefine. Writes throw an
 * Exception carrying ErrMessage when the service sets HasErr. On success, the integer-returning
 * methods parse their result from that same ErrMessage field, and the bool-returning ones return
 * true.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions.Formula.Variable;
using ws = CaltaFen.ROL.Client.Webservice.FormulaService;
using CaltaFen.ROL.Client.Webservice.Convent;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class FormulaVarDefinitionsDesignCtrlWSImpl:IFormulaVarDesignController, IFormulaVarDao
    {
        /// <summary>
        /// Because the field is readonly, the proxy instance is fixed for the object's lifetime,
        /// though its Url can still be changed through URL.
        /// </summary>
        private readonly ws.FormulaService _formulaService;

        public FormulaVarDefinitionsDesignCtrlWSImpl()
        {
            _formulaService = new ws.FormulaService();
        }

        /// <summary>
        /// A null or empty url keeps the proxy's default Url.
        /// </summary>
        public FormulaVarDefinitionsDesignCtrlWSImpl(string url)
        {
            _formulaService = new ws.FormulaService();
            if (!string.IsNullOrEmpty(url))
            {
                _formulaService.Url = url;
            }
        }


        #region IFormulaVarDefinitionsController 成员

        public string URL
        {
            get { return _formulaService.Url; }
            set { _formulaService.Url = value; }
        }

        public FormulaVarDefine CreateFormulaVarDefine()
        {
            return _formulaService.CreateFormulaVarDefine().ToDBFormulaVarDefine();
        }

        public int DeleteByTask(int taskid)
        {
            // On success, the service's ErrMessage field carries a number that is parsed as the
            // return value; for example, "3" gives 3. A text that is not an integer makes
            // int.Parse throw FormatException, and a null text throws ArgumentNullException.
            ws.ReturnObject r = _formulaService.DeleteFormulaVarsByTaskId(taskid);
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return int.Parse(r.ErrMessage);
        }

        public int DeleteByVarId(int varid)
        {
            ws.ReturnObject r = _formulaService.DeleteFormulaVarByVarId(varid);
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return int.Parse(r.ErrMessage);
        }

        public int DeleteFormulaVar(string varcode, int taskid)
        {
            ws.ReturnObject r = _formulaService.DeleteFormulaVarByCodeNTaskId(varcode, taskid);
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return int.Parse(r.ErrMessage);
        }

        public int DeleteFormulaVar(FormulaVarDefine formulaVar)
        {
            // Follows the same number-in-ErrMessage convention as DeleteByTask.
            ws.ReturnObject r = _formulaService.DeleteFormulaVarDefine(formulaVar.ToWSFormulaVarDefine());
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return int.Parse(r.ErrMessage);
        }

        public int DeleteFormulaVars(ICollection<FormulaVarDefine> vars)
        {
            // The array is sized from vars.Count and filled by enumeration with a running index,
            // so the collection's order is kept.
            ws.FormulaVarDefine[] wsvars = new ws.FormulaVarDefine[vars.Count];
            int i = 0;
            foreach (FormulaVarDefine item in vars)
            {
                wsvars[i++] = item.ToWSFormulaVarDefine();
            }
            ws.ReturnObject r = _formulaService.DeleteFormulaVarDefines(wsvars);
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return int.Parse(r.ErrMessage);
        }

        public ICollection<FormulaVarDefine> GetAllVars()
        {
            // The service array is converted element by element into an array of the same length,
            // which is returned as the ICollection.
            ws.FormulaVarDefine[] wsvars = _formulaService.GetAllFormulaVars();
            FormulaVarDefine[] vars = new FormulaVarDefine[wsvars.Length];
            int i = 0;
            foreach (ws.FormulaVarDefine item in wsvars)
            {
                vars[i++] = item.ToDBFormulaVarDefine();
            }
            return vars;
        }

        public FormulaVarDefine GetVar(string varCode, int taskid)
        {
            // The service result is converted directly, without the null check that GetVarByTask
            // performs.
            return _formulaService.GetFormulaVarByVarCodeNTaskId(varCode, taskid).ToDBFormulaVarDefine();
        }

        public ICollection<FormulaVarDefine> GetVarByCode(string varCode)
        {
            ws.FormulaVarDefine[] wsvars = _formulaService.GetAllFormulaVarsByVarCode(varCode);
            FormulaVarDefine[] vars = new FormulaVarDefine[wsvars.Length];
            int i = 0;
            foreach (ws.FormulaVarDefine item in wsvars)
            {
                vars[i++] = item.ToDBFormulaVarDefine();
            }
            return vars;
        }

        public ICollection<FormulaVarDefine> GetVarByTask(int taskid)
        {
            ws.FormulaVarDefine[] wsvars = _formulaService.GetAllFormulaVarsByTaskId(taskid);
            // Only this getter maps a null service array to null; GetAllVars and GetVarByCode read
            // .Length directly.
            if (wsvars == null)
                return null;
            FormulaVarDefine[] vars = new FormulaVarDefine[wsvars.Length];
            int i = 0;
            foreach (ws.FormulaVarDefine item in wsvars)
            {
                vars[i++] = item.ToDBFormulaVarDefine();
            }
            return vars;
        }

        public bool InsertFormulaVar(FormulaVarDefine vatitem)
        {
            // Success is reported as true and a service error becomes an Exception, so false is
            // never returned.
            ws.ReturnObject r = _formulaService.InsertFormulaVarDefine(vatitem.ToWSFormulaVarDefine());
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return true;
        }

        public int InsertFormulaVars(ICollection<FormulaVarDefine> vars)
        {
            ws.FormulaVarDefine[] wsvars = new ws.FormulaVarDefine[vars.Count];
            int i = 0;
            foreach (FormulaVarDefine item in vars)
            {
                wsvars[i++] = item.ToWSFormulaVarDefine();
            }
            // The return value is parsed from ErrMessage, as in the deletes.
            ws.ReturnObject r = _formulaService.InsertFormulaVarDefines(wsvars);
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return int.Parse(r.ErrMessage);
        }

        public bool SaveFormulaVar(int taskId, ICollection<FormulaVarDefine> vars)
        {
            ws.FormulaVarDefine[] wsvars = new ws.FormulaVarDefine[vars.Count];
            int i = 0;
            foreach (FormulaVarDefine item in vars)
            {
                wsvars[i++] = item.ToWSFormulaVarDefine();
            }
            // The whole set goes to the service in one call keyed by taskId; the method returns
            // true or throws, like InsertFormulaVar.
            ws.ReturnObject r = _formulaService.SaveFormulaVarDefinesInTask(taskId, wsvars);
            if (r.HasErr)
                throw new Exception(r.ErrMessage);
            return true;
        }

        public FormulaVarDefine GetVarById(int varid)
        {
            return _formulaService.GetFormulaVarByVarId(varid).ToDBFormulaVarDefine();
        }

        #endregion
    }
}
