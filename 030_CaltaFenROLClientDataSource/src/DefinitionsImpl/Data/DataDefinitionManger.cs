/*
 * Client-side data definition manager that hands out controllers, each created on first request
 * and cached in a field. The definition and entity view controllers all receive this manager's
 * single FactoryDesc, while the two data area controllers are created without it. Reset methods
 * drop cached controllers so the next request builds fresh ones. Server-only operations throw
 * NotSupportedException.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.DataModel.Impl;


namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data
{
    public partial class DataDefinitionManger:IDataDefinitionsManager
    {



        /// <summary>
        /// Cached controllers; each stays null until its getter runs, and the reset methods set
        /// some of them back to null.
        /// </summary>
        IDataDefinitionsDesignController _designControl;
        IDataDefinitionsRuntimeController _runtimeControl;
        IEntityViewDesigntimeController _entityViewDesignContrl;
        IEntityViewRuntimeController _entityViewRuntimeContrl;
        IDataAreaDesignTimeManager _dataAreaDesinController;
        IDataAreaRuntimeManager _dataAreaRuntimeController;

        private  CaltaFen.ROL.DataModel.Impl.FactoryDesc _factoryDesc;
        /// <summary>
        /// Creates the controller once and reuses it until ResetDesignTimeController is called.
        /// Assigning this manager's FactoryDesc makes all four definition controllers share one
        /// factory object.
        /// </summary>
        public IDataDefinitionsDesignController GetDesignTimeController()
        {
            if (_designControl == null)
            {
                DataDefinitonDesignController control = new DataDefinitonDesignController();
                control.FactoryDesc = this.FactoryDesc;
                _designControl = control;
            }
            return _designControl;
        }

        public IDataDefinitionsRuntimeController GetRuntimeController()
        {
            if (_runtimeControl == null)
            {
                DataDefinitionRunController control = new DataDefinitionRunController();
                control.FactoryDesc = this.FactoryDesc;
                _runtimeControl = control;
            }
            return _runtimeControl;
        }
   public IEntityViewDesigntimeController GetEntityViewDesignTimeController()
        {
            if (_entityViewDesignContrl == null)
            {
                EntityViewDefinitonDesignController contrl = new EntityViewDefinitonDesignController();
                contrl.FactoryDesc = this.FactoryDesc;
                _entityViewDesignContrl = contrl;
            }
            return _entityViewDesignContrl;
        }
   /// <summary>
   /// Same lazy pattern for the entity view runtime controller, which ResetRunTimeController
   /// clears.
   /// </summary>
   public IEntityViewRuntimeController GetEntityViewRuntimeController()
        {
            if (_entityViewRuntimeContrl == null)
            {
                EntityViewDefinitonRuntimeController contrl= new EntityViewDefinitonRuntimeController();
                contrl.FactoryDesc = this.FactoryDesc;
                _entityViewRuntimeContrl = contrl;
            }
            return _entityViewRuntimeContrl;
        }

        /// <summary>
        /// Built on first read and then shared; the factory name and type match those that
        /// DataAreaRuntimeController builds for itself.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.FactoryDesc FactoryDesc
        {
            get
            {
                if (_factoryDesc == null)
                {
                    _factoryDesc = new CaltaFen.ROL.DataModel.Impl.FactoryDesc();
                    _factoryDesc.Controllers = new List<CaltaFen.ROL.DataModel.Impl.ControllerDesc>();
                    _factoryDesc.HasController = true;
                    _factoryDesc.FactoryName = "DataDefinitionManger";
                    _factoryDesc.FactoryType = typeof(DataDefinitionsManagerFactory);
                }
                return _factoryDesc;
            }
        }
    

        /// <summary>
        /// No FactoryDesc is passed here, unlike the definition controllers above.
        /// </summary>
        public IDataAreaDesignTimeManager GetDataAreaDesignTimeController()
        {
            if (_dataAreaDesinController == null)
            {
                _dataAreaDesinController = new DataAreaDesignController();
            }
            return _dataAreaDesinController;
        }

        /// <summary>
        /// DataAreaRuntimeController builds its own FactoryDesc on first use, so it does not share
        /// this manager's factory object.
        /// </summary>
        public IDataAreaRuntimeManager GetDataAreaRuntimeController()
        {
            if (_dataAreaRuntimeController == null)
            {
                _dataAreaRuntimeController = new DataAreaRuntimeController();
            }
            return _dataAreaRuntimeController;
        }

        /// <summary>
        /// Clears only the design controller and the entity view design controller; the data area
        /// design controller stays cached.
        /// </summary>
        public void ResetDesignTimeController()
        {
            _designControl = null;
            _entityViewDesignContrl = null;
        }

        /// <summary>
        /// Likewise clears only the runtime and entity view runtime controllers, keeping the cached
        /// data area runtime controller.
        /// </summary>
        public void ResetRunTimeController()
        {
            _runtimeControl = null;
            _entityViewRuntimeContrl = null;
        }

        /// <summary>
        /// Each element is passed to PublishTableDefine, which throws NotSupportedException here,
        /// so a non-empty list fails on its first element. An empty list returns without error, and
        /// a null list throws NullReferenceException.
        /// </summary>
        public void PublishTableDefines(List<TableDefine> tableDefineList)
        {
            foreach (TableDefine tableDefine in tableDefineList)
            {
                PublishTableDefine(tableDefine);
            }
        }

        // 以下为服务端的参数表、权限与发布功能，客户端的参数访问管理器不提供。
        public IEntityViewRuntimeCtlWithAuth GetEntityViewRuntimeCtlWithAuth()
        {
            throw new System.NotSupportedException("GetEntityViewRuntimeCtlWithAuth: only on the server");
        }

        public ITableAuthDefineController GetTableAuthDesignTimeController()
        {
            throw new System.NotSupportedException("GetTableAuthDesignTimeController: only on the server");
        }

        public ITableAuthDefineController GetTableAuthRunTimeController()
        {
            throw new System.NotSupportedException("GetTableAuthRunTimeController: only on the server");
        }

        public IParamTableController GetParamTableController()
        {
            throw new System.NotSupportedException("GetParamTableController: only on the server");
        }

        public void CreateAllDefinitionTable()
        {
            throw new System.NotSupportedException("CreateAllDefinitionTable: only on the server");
        }

        public void CreateAllSequence()
        {
            throw new System.NotSupportedException("CreateAllSequence: only on the server");
        }

        public string ExamineTableDefine(TableDefine tableDefine)
        {
            throw new System.NotSupportedException("ExamineTableDefine: only on the server");
        }

        public void PublishTableDefine(TableDefine tableDefine)
        {
            throw new System.NotSupportedException("PublishTableDefine: only on the server");
        }
}
}
