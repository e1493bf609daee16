/*
 * Hands out the design-time and runtime controllers for data definitions, entity views, data
 * areas, table authorization, parameter tables and SQL check rules. Each controller is created on
 * first request and kept in a field for later calls. The definition, entity-view and data-area
 * getters use double-checked locking on the manager instance, while the table-auth,
 * parameter-table and check-rule getters create without a lock. The two Reset methods clear only
 * the definition and entity-view controllers, so the next request for those builds fresh instances
 * while the rest stay cached. The remaining methods pass table creation, sequence creation,
 * validation and publishing on to other components.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.DefinitionImpl.Data;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 元数据定义管理器类
    /// </summary>
    public partial class DataDefinitionManager : IDataDefintionsManagerExtend, IDataDefinitionsManager
    {
        /// <summary>
        /// Cached controllers: each field stays null until its getter first runs and is then
        /// reused. The Reset methods set some of them back to null.
        /// </summary>
        private IDataDefinitionsDesignController _DesignControl;
        private IDataDefinitionsRuntimeController _RuntimeControl;

        private IEntityViewDesigntimeController _EntityViewDesignContrl;
        private IEntityViewRuntimeController _EntityViewRuntimeContrl;
        private IEntityViewRuntimeCtlWithAuth _entityViewRuntimeCtlWith;

        private IDataAreaDesignTimeManager _DataAreaDesinController;
        private IDataAreaRuntimeManager _DataAreaRuntimeController;

        private ITableAuthDefineController _tableAuthDesignController;
        private ITableAuthDefineController _tableAuthRunTimeController;

        private IParamTableController _paramTableController;

        private ICheckRegulationUseSQL _checkRegulationUseSQLDesignCtrl;
        private ICheckRegulationUseSQL _checkRegulationUseSQLRuntimeCtrl;

        /// <summary>
        /// 设计时元数据定义管理器
        /// </summary>
        /// <returns></returns>
        public IDataDefinitionsDesignController GetDesignTimeController()
        {
            // The first check skips the lock once the controller exists. The second check, inside
            // the lock, stops a thread that waited on the lock from replacing an instance another
            // thread has just created.
            if (_DesignControl == null)
            {
                // Every locking getter here locks on this same instance, so first calls for
                // different controllers also wait on each other.
                lock (this)
                {
                    if (_DesignControl == null)
                    {
                        _DesignControl = new DataParamDesignControl();
                    }
                }
            }
            return _DesignControl;
        }

        /// <summary>
        /// 运行时元数据定义管理器
        /// </summary>
        /// <returns></returns>
        public IDataDefinitionsRuntimeController GetRuntimeController()
        {
            if (_RuntimeControl == null)
            {
                lock (this)
                {
                    if (_RuntimeControl == null)
                    {
                        _RuntimeControl = new DataParamRuntimeControl();
                    }
                }
            }
            return _RuntimeControl;
        }

        /// <summary>
        /// 获得设计时视图定义管理器
        /// </summary>
        /// <returns></returns>
        public IEntityViewDesigntimeController GetEntityViewDesignTimeController()
        {
            if (_EntityViewDesignContrl == null)
            {
                lock (this)
                {
                    if (_EntityViewDesignContrl == null)
                    {
                        _EntityViewDesignContrl = new EntityViewDesignTimeController();
                    }
                }
            }
            return _EntityViewDesignContrl;
        }

        /// <summary>
        /// 获得运行时视图定义管理器
        /// </summary>
        /// <returns></returns>
        public IEntityViewRuntimeController GetEntityViewRuntimeController()
        {
            if (_EntityViewRuntimeContrl == null)
            {
                lock (this)
                {
                    if (_EntityViewRuntimeContrl == null)
                    {
                        _EntityViewRuntimeContrl = new EntityViewRuntimeController();
                    }
                }
            }
            return _EntityViewRuntimeContrl;
        }

        /// <summary>
        /// 获得运行时视图实体意控制类
        /// </summary>
        /// <returns></returns>
        public IEntityViewRuntimeCtlWithAuth GetEntityViewRuntimeCtlWithAuth()
        {
            if (_entityViewRuntimeCtlWith == null)
            {
                lock (this)
                {
                    if (_entityViewRuntimeCtlWith == null)
                    {
                        _entityViewRuntimeCtlWith = new EntityViewRuntimeControllerWithAuth();
                    }
                }
            }
            return _entityViewRuntimeCtlWith;
        }

        /// <summary>
        /// 获得设计时数据域元数据管理器
        /// </summary>
        /// <returns></returns>
        public IDataAreaDesignTimeManager GetDataAreaDesignTimeController()
        {
            if (_DataAreaDesinController == null)
            {
                lock (this)
                {
                    if (_DataAreaDesinController == null)
                    {
                        _DataAreaDesinController = new DataAraeDesignTimeManager();
                    }
                }
            }
            return _DataAreaDesinController;
        }

        /// <summary>
        /// 获得运行时数据域元数据管理器
        /// </summary>
        /// <returns></returns>
        public IDataAreaRuntimeManager GetDataAreaRuntimeController()
        {
            if (_DataAreaRuntimeController == null)
            {
                lock (this)
                {
                    if (_DataAreaRuntimeController == null)
                    {
                        _DataAreaRuntimeController = new DataAraeRuntimeManager();
                    }
                }
            }
            return _DataAreaRuntimeController;
        }

        /// <summary>
        /// 重置设计管理器
        /// </summary>
        public void ResetDesignTimeController()
        {
            // Nulling the fields makes the next GetDesignTimeController or
            // GetEntityViewDesignTimeController call create a new controller, while callers
            // already holding the old instance keep using it.
            _DesignControl = null;
            _EntityViewDesignContrl = null;
        }

        /// <summary>
        /// 重置运行时管理器
        /// </summary>
        public void ResetRunTimeController()
        {
            // Data-area, table-auth, parameter-table and check-rule controllers are not cleared
            // here, so they stay cached across a reset.
            _RuntimeControl = null;
            _EntityViewRuntimeContrl = null;
        }

        /// <summary>
        /// 创建所有元数据表
        /// </summary>
        public void CreateAllDefinitionTable()
        {
            // Delegates directly to ParamTableProvider; none of this manager's cached controllers
            // take part.
            ParamTableProvider.CreateAllParamTable();
        }

        /// <summary>
        /// 创建所有序列
        /// </summary>
        public void CreateAllSequence()
        {
            ParamTableProvider.CreateAllSequence();
        }

        /// <summary>
        /// Returns null when the definition passes and the error message otherwise, so callers test
        /// the result for null instead of catching.
        /// </summary>
        public string ExamineTableDefine(TableDefine tableDefine)
        {
            // CheckTableDefine signals a problem by throwing. Any exception, including one from
            // the cast of the design controller, becomes its message string.
            try
            {
                ((DataParamDesignControl)GetDesignTimeController()).CheckTableDefine(tableDefine);
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Definitions are published one by one in list order. An exception from one stops the
        /// loop, and any already published stay published.
        /// </summary>
        /// <summary>
        /// 发布一个存储表定义（发布到全部数据域）
        /// </summary>
        public void PublishTableDefine(TableDefine tableDefine)
        {
            // A new publisher is created for every single definition, and the definition is passed
            // as a one-element list.
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            publisher.ParameterPublishByTable(new List<TableDefine> { tableDefine }, null);
        }

        /// <summary>
        /// A null list throws at the foreach before anything is published, and an empty list
        /// publishes nothing.
        /// </summary>
        public void PublishTableDefines(List<TableDefine> tableDefineList)
        { 
            foreach(TableDefine tableDefine in tableDefineList)
            {
                PublishTableDefine(tableDefine);
            }
        }

        /// <summary>
        /// 获得设计时表权限管理器
        /// </summary>
        /// <returns></returns>
        public ITableAuthDefineController GetTableAuthDesignTimeController()
        {
            // The two table-auth controllers are the same class, told apart only by
            // ParamType.Design or ParamType.Runtime, and each is created on first request without
            // a lock.
            if (_tableAuthDesignController == null)
            {
                _tableAuthDesignController = new TableAuthDefineController(ParamType.Design);
            }
            return _tableAuthDesignController;
        }

        /// <summary>
        /// 获得运行时时表权限管理器
        /// </summary>
        /// <returns></returns>
        public ITableAuthDefineController GetTableAuthRunTimeController()
        {
            if (_tableAuthRunTimeController == null)
            {
                _tableAuthRunTimeController = new TableAuthDefineController(ParamType.Runtime);
            }            
            return _tableAuthRunTimeController;
        }

        public IParamTableController GetParamTableController()
        {
            if (_paramTableController == null)
            {
                _paramTableController = new ParamTableController();
            }
            return _paramTableController;
        }

        public ICheckRegulationUseSQL GetDesignTimeCheckRegulationUseSQLCtrl()
        {
            if (_checkRegulationUseSQLDesignCtrl == null)
            {
                // The design-time instance uses the default constructor, while the runtime one
                // passes ParamType.Runtime explicitly.
                _checkRegulationUseSQLDesignCtrl = new CheckRegulationUseSQController();
            }
            return _checkRegulationUseSQLDesignCtrl;
        }

        public ICheckRegulationUseSQL GetRuntimeCheckRegulationUseSQLCtrl()
        {
            if (_checkRegulationUseSQLRuntimeCtrl == null)
            {
                _checkRegulationUseSQLRuntimeCtrl = new CheckRegulationUseSQController(ParamType.Runtime);
            }
            return _checkRegulationUseSQLRuntimeCtrl;
        }
    }
}
