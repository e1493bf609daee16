/*
 * Builds the data-access services: each New* method first calls InitInstance, then wraps either
 * the compiled definitions cache or the context in a new query, runner or helper object.
 * InitInstance checks the license, rethrows any earlier build failure, and builds the instance's
 * caches once. It works under a lock on the shared instance. ResetInstance clears those caches
 * under the same lock, so the next InitInstance rebuilds them. The three design-time factories
 * skip InitInstance and read definitions from the design definitions provider instead.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.DeletedDataLog;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.Analyze;
using CaltaFen.ROL.DataAccess.Impl.Authority;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.DeletedDataLog;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser;
using CaltaFen.ROL.DataAccess.Impl.Formula;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// Holds no fields; all state lives on the ROL instance and the ROL context reached through the
    /// IContext passed to each method.
    /// </summary>
    public class DataAccessProvider : IDataAccessProvider
    {
      

        /// <summary>
        /// Can be called before every service creation. Once the caches exist, only the license
        /// check, the stored-error check and the compare-option assignment still run.
        /// </summary>
        public static void InitInstance(IContext context)
        {
            ROLInstance instance = Context.GetRolContext(context).Instance;
            // Locking the instance itself lets only one concurrent caller build the caches.
            // ResetInstance takes the same lock, so a reset cannot interleave with a build.
            lock (instance)
            {
                // Runs on every call, not only on the first build. Any positive result passes;
                // zero, -1 and other negatives each throw a different message, e.g. -2 reaches the
                // third branch.
                int log = ROLRestriction.LoadLicense(
                    CaltaFen.ROL.Authority.LoginOptions.PortalTitle);
                if (log == 0)
                { //没有License
                    throw new ROLDataException("找不到授权信息，实例初始化失败");
                }
                else if (log == -1)
                { //License过期
                    throw new ROLDataException("授权已过期，实例初始化失败");
                }
                else if (log < 0)
                { //License无效
                    throw new ROLDataException("授权信息无效，实例初始化失败");
                }
                // A failure from an earlier build stays on the instance, so later callers get it
                // rethrown at once instead of retrying the build, until ResetInstance clears it.
                Exception cacheError = instance.CacheError;
                if (cacheError != null)
                {
                    throw new ROLDataException("无法提供服务，实例初始化时出现了错误：" + cacheError.Message, cacheError);
                }
                // A non-null CompiledCache serves as the already-built flag. It is assigned before
                // the other caches, so a throw in a later step leaves it non-null; CacheError,
                // checked above, is what stops later callers in that case.
                if (instance.CompiledCache == null)
                {
                    //初始化DAO的TempTable管理
                    try
                    {
                        // Runs before any cache is created, using the context's DAO.
                        CaltaFen.Library.DAO.TempTableManager.FindDesertTablesAndRegisterDropper(context.Dao);
                        instance.CacheLevel = 4;
                        //------------编译缓存--------
                        instance.CompiledCache =
                                new CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache(instance);
                        //------------规则缓存
                        instance.ScriptCache =
                                ((DefinitionsCache)instance.CompiledCache).ScriptManager;
                        //------------公式缓存
                        instance.FormulaCache = new CaltaFen.ROL.DataAccess.Impl.Formula.FormulaCacheManager();
                        //------------实体缓存
                        instance.EntityCache = new EntityCacheManager();
                        //------------数据缓存
                        instance.DataManager = new ROLDataManager((DefinitionsCache)instance.CompiledCache);
                        // DataManager must be assigned to the instance before this call, which
                        // receives the whole instance. The definitions cache gets its
                        // back-reference to the instance only after that.
                        ROLDataManager.InitDataManager(instance);
                        ((DefinitionsCache)instance.CompiledCache).Instance = instance;
                    }
                    catch (Exception e)
                    {
                        // Recorded before rethrowing, so every later call on this instance fails
                        // at the CacheError check rather than seeing the partly built caches.
                        instance.CacheError = e;
                        throw new ROLDataException("无法提供服务，实例初始化错误：" + e.Message, e);
                    }
                }
            }
            // A process-wide static, set outside the lock on every call. A change to
            // TreatNullAsZeroInCheck therefore takes effect at the next service creation.
            com.miletra.expression.operators.CompareOptions.CompareNullAsZero = DataAccess.DataOptions.TreatNullAsZeroInCheck;
        }

        /// <summary>
        /// Clears the error and every cache reference, and hands the data manager to
        /// ROLDataManager.ResetDataManager. It does not rebuild anything; the next InitInstance
        /// does.
        /// </summary>
        public static void ResetInstance(ROLInstance instance)
        {
            object lockObj = instance;
            lock (lockObj)
            {
                ((ROLInstance)instance).CacheError = null;
                ((ROLInstance)instance).CompiledCache = null;

                ((ROLInstance)instance).FormulaCache = null;
                ((ROLInstance)instance).EntityCache = null;

                ((ROLInstance)instance).ScriptCache = null;
                ROLDataManager.ResetDataManager(instance);
            }
        }

        public IDataQuery NewDataQuery(IContext context)
        {

            InitInstance(context);
            // The cast relies on InitInstance having stored a DefinitionsCache as CompiledCache;
            // the same holds for the other query factories below.
            return new DataQueryImpl((CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache);
        }

        public IEntityQuery NewEntityQuery(IContext context)
        {

            InitInstance(context);
            return new EntityQueryImpl((CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache);
        }

        public IGroupingQuery NewGroupingQuery(IContext context)
        {

            InitInstance(context);
            return new GroupingQueryImpl((CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache);
        }

        public IDataQuery NewHistoryDataQuery(IContext context)
        {

            InitInstance(context);
            return new HistoryDataQueryImpl((CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache);
        }

        public IGroupingQuery NewHistoryGroupingQuery(IContext context)
        {

            InitInstance(context);
            return new HistoryDataGroupingQueryImpl((CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache);
        }

        public ISimpleAccess NewSimpleAccess(IContext context)
        {

            InitInstance(context);
            return new SimpleAccessImpl(context);
        }

        public IFormulaRunner NewFormulaRunner(IContext context)
        {

            InitInstance(context);
            return new FormulaRunnerImpl(context);
        }

        public IAnalRunner NewAnalRunner(IContext context)
        {

            InitInstance(context);
            return new AnalyzeRunnerImpl(context);
        }

        public IFormulaBatchRunner NewFormulaBatchRunner(IContext context)
        {

            InitInstance(context);
            return new FormulaBatchRunnerImpl(context);
        }

        public IFormulaVarAssist NewFormulaVarAssist(IContext context)
        {

            InitInstance(context);
            return new FormulaVarAssistImpl(context);
        }

        /// <summary>
        /// The tracer list lives on the ROL context, not on the shared instance, so registrations
        /// are per context. The list is created on first registration.
        /// </summary>
        public void RegisterDataTracer(IContext context, IDataChangeTracer tracer)
        {
            ROLContext rolContext = Context.GetRolContext(context);

            InitInstance(context);
            DataChangeTracerList list = rolContext.Get<DataChangeTracerList>();
            if (list == null)
            {
                list = new DataChangeTracerList();
                rolContext.Put<DataChangeTracerList>(list);
            }
            list.Add(tracer);
        }

        public void UnregisterDataTracer(IContext context, IDataChangeTracer tracer)
        {
            ROLContext rolContext = Context.GetRolContext(context);

            InitInstance(context);
            // If nothing was ever registered on this context, there is no list and the call does
            // nothing.
            DataChangeTracerList list = rolContext.Get<DataChangeTracerList>();
            if (list != null)
            {
                list.Remove(tracer);
            }
        }

        /// <summary>
        /// Follows the same per-context, create-on-first-use pattern as RegisterDataTracer, with a
        /// separate list type for formula data handlers.
        /// </summary>
        public void RegisterFmlDataHandler(IContext context, IFmlDataHandler handler)
        {
            ROLContext rolContext = Context.GetRolContext(context);

            InitInstance(context);
            FmlDataHandlerList list = rolContext.Get<FmlDataHandlerList>();
            if (list == null)
            {
                list = new FmlDataHandlerList();
                rolContext.Put<FmlDataHandlerList>(list);
            }
            list.Add(handler);
        }

        public void UnregisterFmlDataHandler(IContext context, IFmlDataHandler handler)
        {
            ROLContext rolContext = Context.GetRolContext(context);

            InitInstance(context);
            FmlDataHandlerList list = rolContext.Get<FmlDataHandlerList>();
            if (list != null)
            {
                list.Remove(handler);
            }
        }

        /// <summary>
        /// Clears the instance caches and then the authority tickets of all contexts through a
        /// static call. Rebuilding waits for the next factory call.
        /// </summary>
        public void ResetInstanceCache(IContext context)
        {
            ROLInstance instance = Context.GetRolContext(context).Instance;

            ResetInstance(instance);
            ROLContext.ResetAllAuthorityTickets();
        }

        public IDataAuthAssist NewDataAuthAssist(IContext context)
        {
            InitInstance(context);
            return new DataAuthAssistImpl(context);
        }

        public IRunTimeViewCtlWithAuthority NewRunTimeViewCtlWithAuthority(IContext context)
        {
            InitInstance(context);
            return new RunTimeViewCtlWithAuthority(context);
        }

        public IRunTimDataAreaCtrlWithAuth NewRunTimeDataAreaCtlWithAuth(IContext context)
        {
            InitInstance(context);
            return new RunTimDataAreaCtrlWithAuth(context);
        }

        public IRunTimFormulaWithAuthority NewRunTimFormulaWithAuthority(IContext context)
        {
            InitInstance(context);
            return new RunTimFormulaWithAuthority(context);
        }

        public IDeletedDataLogManager NewDeletedDataLogManager(IContext context)
        {
            InitInstance(context);
            // The deleted-data log manager receives only the DAO, not the context.
            return new DeletedDataLogManager(context.Dao);
        }

        public IFormulaSyntaxChecker NewFormulaSyntaxChecker(IContext context, int taskId, int formId)
        {
            InitInstance(context);
            return new FormulaSyntaxChecker(context, taskId, formId);
        }

        public IDataAssist NewDataAssist(IContext context)
        {

            InitInstance(context);
            return new DataAssistImpl(context);
        }



        /// <summary>
        /// Calls no InitInstance, so there is no license check and no runtime cache build. The
        /// checker works from the design definitions provider for this context.
        /// </summary>
        public IFormulaSyntaxChecker NewDesignFormulaSyntaxChecker(IContext context,
            int taskId, int formId)
        {
            return new DesignFormulaSyntaxChecker(
                context,
                taskId,
                formId,
                DesignDefinitionsProvider.GetInstance(context) 
                );
        }
        
        /// <summary>
        /// Also skips InitInstance and uses only the design definitions for this context.
        /// </summary>
        public IDesignEntityQuery NewDesignEntityQuery(IContext context)
        {
            return new DesignEntityQuery(
                DesignDefinitionsProvider.GetInstance(context));
        }
        
        public IDesignDataAssist NewDesignDataAssist(IContext context)
        {
            return new DesignEntityDataAssist(
                DesignDefinitionsProvider.GetInstance(context));
        }
    }
}
