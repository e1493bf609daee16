/*
 * Exposes the print template design operations on the client by forwarding each supported call, by
 * name, to one shared ParamModelCaller. Each forwarding method builds a fresh positional parameter
 * list, sets MethodName and ParameterList on the caller, and runs Call; non-void members then cast
 * Provider["Result"] to their return type. The caller is built on first use from FactoryDesc and a
 * ControllerDesc that names PrintTempletRunTimeController with type
 * IPrintTempletRunTimeController, so FactoryDesc has to be set before the first operation. Every
 * call rewrites the same caller's MethodName and ParameterList, so each method sets both before
 * Call rather than relying on earlier values. The batch, synchronisation and several delete
 * members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.PrintTmp
{
    public class PrintTempletDesignController
        : IPrintTempletDesignController
    {
        /// <summary>
        /// Read only by InitCaller and the ControllerDesc getter, and each copies the reference
        /// once, so assigning a different FactoryDesc after the first operation does not reach the
        /// caller already built.
        /// </summary>
        public FactoryDesc FactoryDesc { get; set; }

        ParamModelCaller _modelCaller = null;
        /// <summary>
        /// Every read goes through InitCaller, so the first read builds the caller. A value stored
        /// through the setter before that first read is replaced, because the setter leaves
        /// IsInited false.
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
        /// Set once InitCaller has built the caller and never cleared in this class, so the caller
        /// is built at most once per instance.
        /// </summary>
        bool IsInited { get; set; }

        void InitCaller()
        {
            if (IsInited == false)
            {
                _modelCaller = new ParamModelCaller();
                _modelCaller.FactoryDescribe = this.FactoryDesc;
                // Reading ControllerDesc here triggers its own lazy build, which also copies
                // FactoryDesc, so both descriptions point at the same FactoryDesc.
                _modelCaller.CallControllerDescribe = this.ControllerDesc;
                _modelCaller.InstanceTime = InstanceTime.EveryTime;
                IsInited = true;
            }
        }

        ControllerDesc _controllerDesc;
        /// <summary>
        /// Built on first read and then kept. It describes the call target by name and interface
        /// type, and both name the runtime controller rather than this design controller's own
        /// interface.
        /// </summary>
        ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new ControllerDesc();
                    _controllerDesc.ControllerName = "PrintTempletRunTimeController";
                    _controllerDesc.ControllerTime = InstanceTime.ByBM;
                    _controllerDesc.ControllerType = typeof(IPrintTempletRunTimeController);
                    try
                    {
                        _controllerDesc.Factory = this.FactoryDesc;
                    }
                    catch
                    {
                    }
                }
                return _controllerDesc;
            }
        }
        #region IPrintTempletDesignController 成员

        /// <summary>
        /// The empty list is still assigned, which replaces whatever list the previous operation
        /// left on the shared caller. The Result entry is cast directly, so a value of another type
        /// throws InvalidCastException.
        /// </summary>
        public PrintTemplet CreatePrintTemplet()
        {
            List<object> p = new List<object>();
            this.ModelCaller.MethodName = "CreatePrintTemplet";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            // Provider is read right after Call on the same caller, so the Result taken is the one
            // from this operation as long as nothing else uses the caller in between.
            return (PrintTemplet)this.ModelCaller.Provider["Result"];
        }

        public PrintTempletGroup CreatePrintTempletGroup()
        {
            List<object> p = new List<object>();
            this.ModelCaller.MethodName = "CreatePrintTempletGroup";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (PrintTempletGroup)this.ModelCaller.Provider["Result"];
        }

        public void DelPrintTempletByFormId(int groupId, int formId)
        {
            List<object> p = new List<object>();
            // The two ints go in as groupId, then formId. The list carries no names, so this order
            // is the only thing that tells them apart; QueryPrintTempletByFormId uses the same
            // order.
            p.Add(groupId);
            p.Add(formId);
            this.ModelCaller.MethodName = "DelPrintTempletByFormId";
            this.ModelCaller.ParameterList = p;
            // Void operations run Call and never read Provider, so whatever the call leaves in
            // Result is not checked here.
            this.ModelCaller.Call();
        }

        public void DelPrintTempletById(int printTempletId)
        {
            List<object> p = new List<object>();
            p.Add(printTempletId);
            this.ModelCaller.MethodName = "DelPrintTempletById";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
        }

        public void DelPrintTempletGroup(int printTempletGroupId)
        {
            List<object> p = new List<object>();
            p.Add(printTempletGroupId);
            this.ModelCaller.MethodName = "DelPrintTempletGroup";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
        }

        public List<PrintTempletGroup> GetAllPrintTempletGroup()
        {
            List<object> p = new List<object>();
            this.ModelCaller.MethodName = "GetAllPrintTempletGroup";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (List<PrintTempletGroup>)this.ModelCaller.Provider["Result"];
        }

        public List<PrintTemplet> GetPrintTempletByGroup(int printTempletGroupId)
        {
            List<object> p = new List<object>();
            p.Add(printTempletGroupId);
            this.ModelCaller.MethodName = "GetPrintTempletByGroup";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (List<PrintTemplet>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Has the same single-argument shape as GetPrintTempletByGroup. Only the method name sent
        /// differs, so any difference between the two results comes from the called side.
        /// </summary>
        public List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            List<object> p = new List<object>();
            p.Add(printTempletGroupId);
            this.ModelCaller.MethodName = "GetPrintTempletByGroupWithoutPrintData";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (List<PrintTemplet>)this.ModelCaller.Provider["Result"];
        }

        public int InsertPrintTemplet(PrintTemplet printTemplet)
        {
            List<object> p = new List<object>();
            p.Add(printTemplet);
            this.ModelCaller.MethodName = "InsertPrintTemplet";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            // Unboxing to int means a Result that is null or not a boxed int throws here instead
            // of returning a value.
            return (int)this.ModelCaller.Provider["Result"];
        }

        public int InsertPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            List<object> p = new List<object>();
            p.Add(printTempletGroup);
            this.ModelCaller.MethodName = "InsertPrintTempletGroup";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (int)this.ModelCaller.Provider["Result"];
        }

        public PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            List<object> p = new List<object>();
            p.Add(groupId);
            p.Add(formId);
            this.ModelCaller.MethodName = "QueryPrintTempletByFormId";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (PrintTemplet)this.ModelCaller.Provider["Result"];
        }

        public PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            List<object> p = new List<object>();
            p.Add(printTempletId);
            this.ModelCaller.MethodName = "QueryPrintTempletById";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (PrintTemplet)this.ModelCaller.Provider["Result"];
        }

        public PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            List<object> p = new List<object>();
            p.Add(printTempletGroupId);
            this.ModelCaller.MethodName = "QueryPrintTempletGroupById";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
            return (PrintTempletGroup)this.ModelCaller.Provider["Result"];
        }

        public void UpdatePrintTemplet(PrintTemplet printTemplet)
        {
            List<object> p = new List<object>();
            p.Add(printTemplet);
            this.ModelCaller.MethodName = "UpdatePrintTemplet";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
        }

        public void UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            List<object> p = new List<object>();
            p.Add(printTempletGroup);
            this.ModelCaller.MethodName = "UpdatePrintTempletGroup";
            this.ModelCaller.ParameterList = p;
            this.ModelCaller.Call();
        }

        /// <summary>
        /// From here down every member throws NotSupportedException regardless of its arguments, so
        /// this class serves only the single-item operations above.
        /// </summary>
        public List<PrintTemplet> CreatePrintTemplets(int count)
        {
            throw new NotSupportedException();
        }

        public void DeletePrintTemplets(int[] printTempletIds)
        {
            throw new NotSupportedException();
        }

        public List<int> InsertPrintTemplets(PrintTemplet[] printTemplets)
        {
            throw new NotSupportedException();
        }

        public void UpdatePrintTemplets(PrintTemplet[] printTemplets)
        {
            throw new NotSupportedException();
        }

        public void DelAllPrintTempletByFormId(int formId)
        {
            throw new NotSupportedException();
        }

        public void DelAllPrintTempletByFormIds(int[] formIds)
        {
            throw new NotSupportedException();
        }

        public void DelAllPrintTempletByTaskId(int taskId)
        {
            throw new NotSupportedException();
        }

        public void DelPrintTempletByGroupId(int groupId)
        {
            throw new NotSupportedException();
        }

        public List<PrintTemplet> GetPrintTempletInGroupByFormId(int printTempletGroupId, int[] formIds, bool hasData)
        {
            throw new NotSupportedException();
        }

        public int SynchonousPrintTemplet(PrintTemplet printTemplet)
        {
            throw new NotSupportedException();
        }

        public int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            throw new NotSupportedException();
        }

        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets)
        {
            throw new NotSupportedException();
        }

        public void DelRuntimePrintTempletByFormId(int groupId, int formId)
        {
            throw new NotSupportedException();
        }

        public int SynchonousAllSchemes()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
