using System;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
  /// <summary>
  /// 子系统定义。
  /// </summary>
  [Serializable]
  public class SubSystemDefine
  {
    /// <summary>
    /// 构造函数。
    /// </summary>
    public SubSystemDefine()
    { 

    }

    /// <summary>
    /// The class is marked Serializable, so its fields are copied along when an instance is
    /// serialized.
    /// </summary>
    private string _code;

    /// <summary>
    /// 子系统标识。
    /// </summary>
    public string Code
    {
      get { return _code; }
      set { _code = value; }
    }

    private string _title;

    /// <summary>
    /// 子系统名称。
    /// </summary>
    public string Title
    {
      get { return _title; }
      set { _title = value; }
    }

    /// <summary>
    /// Nullable, so a sub-system may have no business mode; null is separate from any mode number.
    /// </summary>
    private int? _businessMode;

    /// <summary>
    /// 业务模式。
    /// </summary>
    public int? BusinessMode
    {
      get { return _businessMode; }
      set { _businessMode = value; }
    }
  }
}
