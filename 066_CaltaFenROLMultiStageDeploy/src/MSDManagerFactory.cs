/*
 * Hands out one process-wide instance of each multi-stage deployment service interface. Each
 * instance is created on first request by LateBindingManager.NewBindingInstance<T>() and cached in
 * a static field. Every getter uses double-checked locking: a cheap null test outside the lock,
 * then a second test inside it. Threads that waited on the lock therefore reuse the instance the
 * first thread stored instead of binding another one. Once a getter has stored a non-null
 * instance, it returns that same object on every later call, so the bound implementations are
 * shared by all callers.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.MultiStageDeploy.CFSDataManager;
using CaltaFen.ROL.MultiStageDeploy.ImportExportManage.Interface;
using CaltaFen.ROL.MultiStageDeploy.DataManage;

namespace CaltaFen.ROL.MultiStageDeploy
{
    public class MSDManagerFactory
    {
        #region 变量
       
        /// <summary>
        /// Each static field caches one interface instance and stays null until its getter first
        /// runs.
        /// </summary>
        private static IMSDDataManager _dataManagerForDefault = null;
        private static IMSDParaExport _paraExport = null;
        private static IUserDefineSynchronization _UserDefineSynchronization = null;
        private static ICFSDataControl _CFSDataControl = null;
        private static IMSDImportExport _importExport = null;
        private static IDataImport _dataImport = null;
        /// <summary>
        /// Each lock object guards instance creation for its getter. LockObjectParaExport is used
        /// by both the para-export getter and the user-defined synchronization getter.
        /// </summary>
        private static readonly object LockObjectDataImport = new object();
        private static readonly object LockObjectDataManager = new object();
        private static readonly object LockObjectParaExport = new object();
        private static readonly object _lockCfsHelper = new object();
        private static readonly object _lockImoportExportHelper = new object();
        
        #endregion

        /// <summary>
        /// 获取数据管理接口实例
        /// </summary>
        /// <returns></returns>
        public static IMSDDataManager GetDataManageInstance()
        {
            if (_dataManagerForDefault == null)
            {
                lock (LockObjectDataManager)
                {
                    if (_dataManagerForDefault == null)
                    {
                        // If NewBindingInstance returns null, the field stays null and the next
                        // call tries to bind again.
                        _dataManagerForDefault = LateBindingManager.NewBindingInstance<IMSDDataManager>(); 

                    }

                }
            }
            return _dataManagerForDefault;
        }

        /// <summary>
        /// 获取数据导入实例
        /// </summary>
        /// <returns></returns>
        public static IDataImport GetDataImportInstance()
        {

            if (_dataImport == null)
            {
                lock (LockObjectDataImport)
                {
                    if (_dataImport == null)
                    {
                        _dataImport = LateBindingManager.NewBindingInstance<IDataImport>();
                    }
                }
            }
            return _dataImport;
        }

        /// <summary>
        /// 获取注册信息导出程序
        /// </summary>
        /// <returns></returns>
        public static IMSDParaExport GetExportParaInstance()
        {
            if (_paraExport == null)
            {
                lock (LockObjectParaExport)
                {
                    if (_paraExport == null)
                    {
                        _paraExport = LateBindingManager.NewBindingInstance<IMSDParaExport>();
                    }
                }
            }
            return _paraExport;
        }

        /// <summary>
        /// 用户自定义实体自由选择同步接口
        /// </summary>
        /// <returns></returns>
        public static IUserDefineSynchronization GetUserDefineSynchronization()
        {
            if (_UserDefineSynchronization == null)
            {
                // Locks on LockObjectParaExport rather than a lock of its own, so this creation
                // waits whenever GetExportParaInstance holds that lock, and the reverse.
                lock (LockObjectParaExport)
                {
                    if (_UserDefineSynchronization == null)
                    {
                        _UserDefineSynchronization = LateBindingManager.NewBindingInstance<IUserDefineSynchronization>();
                    }
                }
            }
            return _UserDefineSynchronization;
        }

        /// <summary>
        /// 获取CFS核心数据同步实例
        /// </summary>
        /// <returns></returns>
        public static ICFSDataControl GetCFSDataControl()
        {

            if (_CFSDataControl == null)
            {
                lock (_lockCfsHelper)
                {
                    // The second null check inside the lock stops a thread that was blocked here
                    // from creating a second ICFSDataControl after another thread has already
                    // stored one.
                    if (_CFSDataControl == null)
                    {
                        _CFSDataControl = LateBindingManager.NewBindingInstance<ICFSDataControl>();
                    }
                }
            }

            return _CFSDataControl;
        }

        /// <summary>
        /// 获取数据导出导入实例
        /// </summary>
        /// <returns></returns>
        public static IMSDImportExport GetImportExport()
        {

            if (_importExport == null)
            {
                lock (_lockImoportExportHelper)
                {
                    if (_importExport == null)
                    {
                        // Same pattern as the other getters: the instance is created once under
                        // _lockImoportExportHelper and then reused.
                        _importExport = LateBindingManager.NewBindingInstance<IMSDImportExport>();
                    }
                }
            }

            return _importExport;
        }


    }
}
