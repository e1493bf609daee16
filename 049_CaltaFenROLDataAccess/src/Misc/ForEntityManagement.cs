/*
 * Abstract class with one shared instance, created by late binding the first time Instance is
 * read. Its two period-check methods are marked obsolete with error set to true. Any call to them
 * is therefore a compile error, though subclasses must still implement them.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Misc {
  /// <summary>
  /// 实体数据和自由表的高级管理类
  /// </summary>
  public abstract class ForEntityManagement {

    private static volatile ForEntityManagement _instance;

    [System.Obsolete("请使用IDataAssist.IsEntityValidOnPeriod方法", true)]
    public abstract bool IsEntityValidOnPeriod(IContext context, string dataAreaCode, string dimensionName, object entityKey, string dataPeriod);

    [System.Obsolete("请使用IDataAssist.IsEntityValidOnPeriod方法", true)]
    public abstract bool IsEntityValidOnPeriod(IContext context, string dataAreaCode, string dimensionName, object entityKey, string dataPeriod, int taskId);

    ///<summary>
    /// 单一实例
    /// </summary>
    public static ForEntityManagement Instance {
      get {
        // The instance is created on the first read and cached in the field. If the binding
        // returns null, the next read tries again.
        return _instance ?? (_instance = LateBindingManager.NewBindingInstance<ForEntityManagement>());
      }
    }
  }
}
