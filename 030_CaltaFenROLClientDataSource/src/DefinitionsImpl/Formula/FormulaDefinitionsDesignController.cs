/*
 * Implements IFormulaDefinitionsDesignController by relaying each operation over one PerSession
 * ParamModelCaller. A method packs its arguments into a new object list in declared order, sets
 * MethodName to the operation's name, runs Call, and for non-void operations casts
 * Provider["Result"] to its return type. FormulaDefinitionsManager creates instances and assigns
 * its own FactoryDesc, which InitCaller and ControllerDesc copy on first use and keep. The
 * operations cover formulas, formula schemes and formula scripts, with batch variants that pass an
 * array as one parameter. All of them share the one caller, so each reads its result right after
 * its own Call.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib;
using CaltaFen.ROL.Client.Command.Monitoring;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Formula
{
    public class FormulaDefinitionsDesignController : IFormulaDefinitionsDesignController
    {
        /// <summary>
        /// Each read runs InitCaller. The caller is built during the first service method and
        /// reused for the life of this instance.
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            get
            {
                InitCaller();
                return _modelCaller;
            }

            set { _modelCaller = value; }
        }

        /// <summary>
        /// FactoryDesc must be set before this first runs, because the caller keeps the factory
        /// reference it sees here.
        /// </summary>
        private void InitCaller()
        {
            if (!IsInited)
            {
                _modelCaller = new ParamModelCaller();
                _modelCaller.FactoryDescribe = this.FactoryDesc;
                _modelCaller.CallControllerDescribe = this.ControllerDesc;
                // PerSession matches ControllerDesc. EntityViewDefinitonRuntimeController uses
                // PerOperation instead.
                _modelCaller.InstanceTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.PerSession;
                IsInited = true;
            }
        }

        private bool IsInited
        {
            get;
            set;
        }

        ParamModelCaller _modelCaller;
        /// <summary>
        /// Assigned by FormulaDefinitionsManager in an object initializer, so it is in place before
        /// any service method builds the caller.
        /// </summary>
        public CaltaFen.ROL.DataModel.Impl.FactoryDesc FactoryDesc
        {
            get;
            set;
        }
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc _controllerDesc;
        /// <summary>
        /// Built once. ControllerType is this class's own interface, and Factory is whatever
        /// FactoryDesc holds at first read.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new CaltaFen.ROL.DataModel.Impl.ControllerDesc();
                    _controllerDesc.ControllerName = "FormulaDefinitionsManager";
                    _controllerDesc.ControllerTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.PerSession;
                    _controllerDesc.ControllerType = typeof(IFormulaDefinitionsDesignController);
                    try
                    {
                        _controllerDesc.Factory = this.FactoryDesc;

                    }
                    catch (Exception e) { }
                }
                return _controllerDesc;
            }
        }
        #region 服务方法
        /// <summary>
        /// Returns the object stored under "Result" with no check beyond the cast. A null result
        /// stays null.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaDefine CreateFormulaDefine()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "CreateFormulaDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same pattern as CreateFormulaDefine but casts to FormulaSchemeDefine, so any other type
        /// in Result throws InvalidCastException.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "CreateFormulaSchemeDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaSchemeDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// One boxed id is sent. Nothing is read back from Provider.
        /// </summary>
        public void DeleteFormulaDefine(int formulaID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaID);
            ModelCaller.MethodName = "DeleteFormulaDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Same single-id pattern as DeleteFormulaDefine, sent under the scheme operation name.
        /// </summary>
        public void DeleteFormulaSchemeDefine(int formulaSchemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            ModelCaller.MethodName = "DeleteFormulaSchemeDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Order matters: the first id goes in slot 0 and the second in slot 1. For example,
        /// ExchangeFormulaOrder(3, 7) sends [3, 7], while (7, 3) sends [7, 3].
        /// </summary>
        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(orinFormulaID);
            parameters.Add(targetFormulaID);
            ModelCaller.MethodName = "ExchangeFormulaOrder";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the two scheme ids in the same origin-then-target order as ExchangeFormulaOrder.
        /// </summary>
        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(orinFormulaSchemeID);
            parameters.Add(targetFormulaSchemeID);
            ModelCaller.MethodName = "ExchangeFormulaSchemeOrder";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a list for one code, so the result is typed to hold more than one define. A null
        /// code is still added as the single parameter.
        /// </summary>
        public List<FormulaDefine> FindFormulaDefine(string formulaDefineCode)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefineCode);
            ModelCaller.MethodName = "FindFormulaDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The code goes first and the scheme id second. The result is a single define rather than
        /// the list FindFormulaDefine returns.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaDefine FindFormulaDefineInScheme(string formulaDefineCode, int schemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefineCode);
            parameters.Add(schemeID);
            ModelCaller.MethodName = "FindFormulaDefineInScheme";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Scoped by the task id sent as the one parameter. The result is cast to a list of scheme
        /// defines.
        /// </summary>
        public List<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(taskID);
            ModelCaller.MethodName = "GetAllFormulaSchemeDefines";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaSchemeDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Parameter order is scheme id then form id; for example, (5, 9) sends [5, 9]. Swapping
        /// the arguments puts each id in the other slot.
        /// </summary>
        public List<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            parameters.Add(formID);
            ModelCaller.MethodName = "GetAllFormulasInForm";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same as GetAllFormulasInForm without the form filter, sending only the scheme id.
        /// </summary>
        public List<FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            ModelCaller.MethodName = "GetAllFormulasInScheme";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The unboxing cast requires a boxed int in Result. A null throws NullReferenceException,
        /// and any other boxed type throws InvalidCastException.
        /// </summary>
        public int InsertFormulaDefine(CaltaFen.ROL.Definitions.FormulaDefine formulaDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefine);
            ModelCaller.MethodName = "InsertFormulaDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same int unboxing rule as InsertFormulaDefine, applied to a scheme define.
        /// </summary>
        public int InsertFormulaSchemeDefine(CaltaFen.ROL.Definitions.FormulaSchemeDefine formulaSchemeDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeDefine);
            ModelCaller.MethodName = "InsertFormulaSchemeDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Single-id lookup. A null Result passes through the reference cast as null.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaDefine QueryFormulaDefine(int formulaID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaID);
            ModelCaller.MethodName = "QueryFormulaDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Scheme counterpart of QueryFormulaDefine, with the same null pass-through.
        /// </summary>
        public CaltaFen.ROL.Definitions.FormulaSchemeDefine QueryFormulaSchemeDefine(int formulaSchemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            ModelCaller.MethodName = "QueryFormulaSchemeDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaSchemeDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the define object as the one parameter and reads no result.
        /// </summary>
        public void UpdateFormulaDefine(CaltaFen.ROL.Definitions.FormulaDefine formulaDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefine);
            ModelCaller.MethodName = "UpdateFormulaDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Scheme counterpart of UpdateFormulaDefine, with the same single parameter and no result
        /// read.
        /// </summary>
        public void UpdateFormulaSchemeDefine(CaltaFen.ROL.Definitions.FormulaSchemeDefine formulaSchemeDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeDefine);
            ModelCaller.MethodName = "UpdateFormulaSchemeDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
    

        /// <summary>
        /// The array is added as one element, so the parameter list has count 1: three defines send
        /// [defines], not three entries. Result must be a List&lt;int&gt;, because an int[] stored
        /// there would fail the cast.
        /// </summary>
        public List<int> InsertFormulaDefines(FormulaDefine[] formulaDefines)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefines);
            ModelCaller.MethodName = "InsertFormulaDefines";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<int>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// As in InsertFormulaDefines, the whole array is one parameter. No result is read.
        /// </summary>
        public void UpdateFormulaDefines(FormulaDefine[] formulaDefines)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefines);
            ModelCaller.MethodName = "UpdateFormulaDefines";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The id array travels as a single parameter; for example, {4, 8} gives a one-item list
        /// holding that array.
        /// </summary>
        public void DeleteFormulaDefines(int[] formulaIds)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaIds);
            ModelCaller.MethodName = "DeleteFormulaDefines";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// count is boxed as the only parameter. It is not checked here, so zero or negative values
        /// reach Call unchanged.
        /// </summary>
        public List<FormulaDefine> CreateFormulaDefines(int count)
        {
            List<object> parameters = new List<object>();
            parameters.Add(count);
            ModelCaller.MethodName = "CreateFormulaDefines";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The codes array goes first and the scheme id second, giving a two-item list such as
        /// [string[], 2].
        /// </summary>
        public List<FormulaDefine> FindFormulaDefinesInScheme(string[] formulaDefineCodes, int schemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaDefineCodes);
            parameters.Add(schemeID);
            ModelCaller.MethodName = "FindFormulaDefinesInScheme";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The order here is scheme id then the form id array, the reverse of the array-first
        /// layout in FindFormulaDefinesInScheme.
        /// </summary>
        public List<FormulaDefine> GetAllFormulasInForms(int formulaSchemeID, int[] formIDs)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            parameters.Add(formIDs);
            ModelCaller.MethodName = "GetAllFormulasInForms";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Deletes by form id alone. DeleteFormulaDefinesByFormInScheme narrows this by sending a
        /// scheme id first.
        /// </summary>
        public void DeleteFormulaDefinesByForm(int formId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formId);
            ModelCaller.MethodName = "DeleteFormulaDefinesByForm";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Scheme id goes in slot 0 and form id in slot 1, matching GetAllFormulasInForm.
        /// </summary>
        public void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            parameters.Add(formId);
            ModelCaller.MethodName = "DeleteFormulaDefinesByFormInScheme";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// One boxed scheme id. Nothing is read back.
        /// </summary>
        public void DeleteFormulaDefinesByScheme(int formulaSchemeID)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaSchemeID);
            ModelCaller.MethodName = "DeleteFormulaDefinesByScheme";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// One boxed task id. Nothing is read back.
        /// </summary>
        public void DeleteFormulaDefinesByTask(int taskId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(taskId);
            ModelCaller.MethodName = "DeleteFormulaDefinesByTask";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty parameter list. The whole result is cast to a list of formula defines.
        /// </summary>
        public List<FormulaDefine> GetAllFormulas()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "GetAllFormulas";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Empty parameter list. The result is cast to a list of scheme defines.
        /// </summary>
        public List<FormulaSchemeDefine> GetAllFormulaSchemes()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "GetAllFormulaSchemes";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaSchemeDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Empty parameter list. The result is cast to a list of script defines.
        /// </summary>
        public List<FormulaScriptDefine> GetAllFormulaScriptDefines()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "GetAllFormulaScriptDefines";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<FormulaScriptDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Single task id. A null Result comes back as null rather than throwing.
        /// </summary>
        public FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(taskId);
            ModelCaller.MethodName = "GetFormulaScriptDefineByTaskId";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaScriptDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Returns the bool unboxed from Result. A null or non-bool value throws instead of
        /// returning false.
        /// </summary>
        public bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaScriptDefine);
            ModelCaller.MethodName = "InsertFormulaScriptDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same bool unboxing rule as InsertFormulaScriptDefine, with the task id as the only
        /// parameter.
        /// </summary>
        public bool DeleteFormulaScriptDefineByTaskId(int taskId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(taskId);
            ModelCaller.MethodName = "DeleteFormulaScriptDefineByTaskId";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Same bool unboxing rule as the insert and delete script methods.
        /// </summary>
        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaScriptDefine);
            ModelCaller.MethodName = "UpdateFormulaScriptDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the task id then the script text. The result is cast to a list of System.CodeDom
        /// CompilerError objects, and a null passes through unchanged.
        /// </summary>
        public List<System.CodeDom.Compiler.CompilerError> CheckScript(int taskId, string script)
        {
            List<object> parameters = new List<object>();
            parameters.Add(taskId);
            parameters.Add(script);
            ModelCaller.MethodName = "CheckScript";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<System.CodeDom.Compiler.CompilerError>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the script define and returns the ReturnObject found under "Result", cast without
        /// further checks.
        /// </summary>
        public ReturnObject SynchronousScript(FormulaScriptDefine formulaScriptDefine)
        {
            List<object> parameters = new List<object>();
            parameters.Add(formulaScriptDefine);
            ModelCaller.MethodName = "SynchronousScript";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (ReturnObject)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Takes no arguments. The result is cast to FormulaScriptDefine, and a null is returned as
        /// null.
        /// </summary>
        public FormulaScriptDefine CreateFormulaScriptDefine()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "CreateFormulaScriptDefine";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (FormulaScriptDefine)ModelCaller.Provider["Result"];
        }
}
}
