/*
 * Static entry point for data-access objects. Every public method first ensures a single
 * IDataAccessProvider exists, then forwards its arguments to the matching provider method and
 * returns that result unchanged. The provider is created once, by late binding, on the first call
 * to any member. All callers then share it for the rest of the process. The class adds no logic of
 * its own beyond this lazy creation, so each method's behaviour is entirely that of the bound
 * provider.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.DeletedDataLog;

namespace CaltaFen.ROL.DataAccess {
  /// <summary>
  /// 
  /// <para> 默认数据访问对象提供者。</para> 
  /// </summary>
  public static class DefaultDataAccessProvider {

    /// <summary>
    /// Used only by InitProvider to serialise the first creation of the provider.
    /// </summary>
    private static readonly object InitLock = new object();

    /// <summary>
    /// Stays null until the first public call. It is assigned only in InitProvider and never
    /// cleared, so one provider serves every later call.
    /// </summary>
    private static IDataAccessProvider DefaultProvider = null;

    /// <summary>
    /// Double-checked creation. The outer test skips the lock once the provider exists, and the
    /// inner test stops a second thread that waited on the lock from creating another instance.
    /// </summary>
    private static void InitProvider() {
      if (DefaultProvider == null) {
        lock (InitLock) {
          if (DefaultProvider == null) {
            // Which concrete type is created is decided by LateBindingManager, not here. If the
            // binding yields null, every later call tries creation again and the forwarding call
            // then throws a NullReferenceException.
            DefaultProvider = LateBindingManager.NewBindingInstance<IDataAccessProvider>();
          }
        }
      }
    }

    #region IDataAccessProvider 成员

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewDataQuery"/>
    public static IDataQuery NewDataQuery(IContext context) {
      // Every public member begins with this call because it is the only place the provider is
      // assigned. A new forwarding method must call it too.
      InitProvider();
      // The context is handed on untouched, and the returned query object comes straight from the
      // provider.
      return DefaultProvider.NewDataQuery(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewEntityQuery"/>
    public static IEntityQuery NewEntityQuery(IContext context) {
      // Entity, grouping and simple-access creation follow the same call-then-forward pattern,
      // differing only in the provider method used.
      InitProvider();
      return DefaultProvider.NewEntityQuery(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewGroupingQuery"/>
    public static IGroupingQuery NewGroupingQuery(IContext context) {
      InitProvider();
      return DefaultProvider.NewGroupingQuery(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewSimpleDataAccess"/>
    public static ISimpleAccess NewSimpleAccess(IContext context) {
      InitProvider();
      return DefaultProvider.NewSimpleAccess(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewFormulaRunner"/>
    public static IFormulaRunner NewFormulaRunner(IContext context) {
      // The formula, analysis and batch runners are each created fresh through the provider for
      // the given context.
      InitProvider();
      return DefaultProvider.NewFormulaRunner(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewAnalRunner"/>
    public static IAnalRunner NewAnalRunner(IContext context) {
      InitProvider();
      return DefaultProvider.NewAnalRunner(context);
    }
    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewFormulaBatchRunner"/>
    public static IFormulaBatchRunner NewFormulaBatchRunner(IContext context) {
      InitProvider();
      return DefaultProvider.NewFormulaBatchRunner(context);
    }
    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewFormulaVarAssist"/>
    public static IFormulaVarAssist NewFormulaVarAssist(IContext context) {
      InitProvider();
      return DefaultProvider.NewFormulaVarAssist(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.RegisterDataTracer"/>
    public static void RegisterDataTracer(IContext context, IDataChangeTracer tracer) {
      // Register and Unregister both go to the same single provider, so an unregister here reaches
      // the provider that received the matching register.
      InitProvider();
      DefaultProvider.RegisterDataTracer(context, tracer);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.UnregisterDataTracer"/>
    public static void UnregisterDataTracer(IContext context, IDataChangeTracer tracer) {
      InitProvider();
      DefaultProvider.UnregisterDataTracer(context, tracer);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.RegisterFmlDataHandler"/>
    public static void RegisterFmlDataHandler(IContext context, IFmlDataHandler handler) {
      InitProvider();
      DefaultProvider.RegisterFmlDataHandler(context, handler);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.UnregisterFmlDataHandler"/>
    public static void UnregisterFmlDataHandler(IContext context, IFmlDataHandler handler) {
      InitProvider();
      DefaultProvider.UnregisterFmlDataHandler(context, handler);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.ResetInstanceCache"/>
    public static void ResetInstanceCache(IContext context) {
      InitProvider();
      // Only the provider's own cache is reset; DefaultProvider itself is kept.
      DefaultProvider.ResetInstanceCache(context);
    }
    #endregion

    #region ITaskDefiniProvider 成员

    /// <summary>
    /// Authority-related helpers below are forwarded exactly like the members of the region above.
    /// </summary>
    public static IDataAuthAssist NewDataAuthAssist(IContext context) {
      InitProvider();
      return DefaultProvider.NewDataAuthAssist(context);
    }
    #endregion

    #region IRunTimeViewCtlWithAuthority 成员

    public static IRunTimeViewCtlWithAuthority NewRunTimeViewCtlWithAuthority(IContext context) {
      InitProvider();
      return DefaultProvider.NewRunTimeViewCtlWithAuthority(context);
    }
    #endregion

    #region IRunTimDataAreaCtrlWithAuth 成员

    public static IRunTimDataAreaCtrlWithAuth NewRunTimeDataAreaCtlWithAuth(IContext context) {
      InitProvider();
      return DefaultProvider.NewRunTimeDataAreaCtlWithAuth(context);
    }
    #endregion

    #region IRunTimFormulaWithAuthority 成员

    public static IRunTimFormulaWithAuthority NewRunTimFormulaWithAuthority(IContext context) {
      InitProvider();
      return DefaultProvider.NewRunTimFormulaWithAuthority(context);
    }

    #endregion

    #region IDeletedDataLogManager 成员

    public static CaltaFen.ROL.DataAccess.DeletedDataLog.IDeletedDataLogManager NewDeletedDataLogManager(IContext context) {
      InitProvider();
      return DefaultProvider.NewDeletedDataLogManager(context);
    }
    #endregion

    /// <summary>
    /// The task and form identifiers are passed to the provider unchanged, together with the
    /// context.
    /// </summary>
    public static IFormulaSyntaxChecker NewFormulaSyntaxChecker(IContext context, int taskId, int formId) {
      InitProvider();
      return DefaultProvider.NewFormulaSyntaxChecker(context, taskId, formId);
    }
    /// <summary>
    /// Differs from NewFormulaSyntaxChecker only in calling the provider's design-time method.
    /// </summary>
    public static IFormulaSyntaxChecker NewDesignFormulaSyntaxChecker(IContext context, int taskId, int formId) {
      InitProvider();
      return DefaultProvider.NewDesignFormulaSyntaxChecker(context, taskId, formId);
    }

    public static IDataAssist NewDataAssist(IContext context) {
      InitProvider();
      return DefaultProvider.NewDataAssist(context);
    }

    #region 设计时
    /// <summary>
    /// The design-time query and assist objects come from separate provider methods, not from the
    /// runtime ones.
    /// </summary>
    public static IDesignEntityQuery NewDesignEntityQuery(IContext context) {
      InitProvider();
      return DefaultProvider.NewDesignEntityQuery(context);
    }
    public static IDesignDataAssist NewDesignDataAssist(IContext context) {
      InitProvider();
      return DefaultProvider.NewDesignDataAssist(context);
    }

    #endregion

    #region IHistoryDataQuery 成员

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewHistoryDataQuery"/>
    public static IDataQuery NewHistoryDataQuery(IContext context) {
      // The history variants return the same query interfaces as the normal ones; only the
      // provider method that builds them differs.
      InitProvider();
      return DefaultProvider.NewHistoryDataQuery(context);
    }

    /// <see cref="CaltaFen.ROL.DataAccess.IDataAccessProvider.NewHistoryGroupingQuery"/>
    public static IGroupingQuery NewHistoryGroupingQuery(IContext context) {
      InitProvider();
      return DefaultProvider.NewHistoryGroupingQuery(context);
    }
    #endregion
  }
}
