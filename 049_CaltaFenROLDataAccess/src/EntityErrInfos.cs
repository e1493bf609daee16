/*
 * Collects validation errors for data rows, keyed by a row identifier, with one entry per key. An
 * event is raised for each error added. Combine merges two collections, keeping the entry that is
 * already present for any shared key. A subclass reads the extra value of each entry as a parent
 * key string. An exception type carries such a parent-key collection to the caller.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess {

  /// <summary>
  /// 
  /// <para>
  /// 异常错误信息。
  /// </para>
  /// <example>
  /// <code>
  /// <![CDATA[
  /// 第4行数据错误。"Code"的值是重复的
  /// ]]>
  /// </code>
  /// </example>
  /// </summary>
  public class InvalidParentEntityValueException : System.ApplicationException {
    /// <summary>
    /// 上级代码无效的错误详细信息
    /// </summary>
    public InvalidParentEntityValueErrorInfos EntityErrorInfos { get; private set; }

    /// <summary>
    /// 手动抛出异常需要提供详细的错误对象
    /// </summary>
    public InvalidParentEntityValueException(InvalidParentEntityValueErrorInfos entityErrorInfos) {
      // This constructor leaves the exception message to the base default; only the error details
      // are stored.
      this.EntityErrorInfos = entityErrorInfos;
    }

    /// <summary>
    /// 手动抛出异常需要提供详细的错误对象
    /// </summary>
    /// <param name="msg">提示信息</param>
    public InvalidParentEntityValueException(string msg, InvalidParentEntityValueErrorInfos entityErrorInfo)
      : base(msg) {
      EntityErrorInfos = entityErrorInfo;
    }

  }

  /// <summary>
  /// 数据不合法错误信息
  /// </summary>
  public class InvalidEntityErrorInfos {
    /// <summary>
    /// 错误信息表
    /// </summary>
    private Dictionary<string, InvalidEntityValueInfo> _errorInfos;
    /// <summary>
    /// Starts with the dictionary's default capacity.
    /// </summary>
    public InvalidEntityErrorInfos() {
      _errorInfos = new Dictionary<string, InvalidEntityValueInfo>();
    }

    /// <summary>
    /// The row count only sizes the dictionary in advance; Count still starts at zero.
    /// </summary>
    public InvalidEntityErrorInfos(int entityRowCount) {
      _errorInfos = new Dictionary<string, InvalidEntityValueInfo>(entityRowCount);
    }

    /// <summary>
    ///  添加数据不合法的错误信息
    /// </summary>
    /// <param name="entityKey">数据主体的行标识</param>
    /// <param name="errorMsg">错误信息</param>
    public virtual void AddInvalidErrorInfo(string entityKey, object otherInfo, string errorMsg) {
      // The key goes to Dictionary.Add, so a second error for the same row throws
      // ArgumentException, and a null key throws ArgumentNullException. Check IsEntityKeyExist
      // first when duplicates are possible.
      this.AddInvalidErrorInfo(new InvalidEntityValueInfo(entityKey, otherInfo, errorMsg));
    }

    private void AddInvalidErrorInfo(InvalidEntityValueInfo info) {
      this._errorInfos.Add(info.EntityKey, info);
      // The event fires only after the entry is stored, so a handler already sees it in Count. If
      // Add throws, the event is not raised.
      if (this.EntityErrorInfoAddedEvent != null) {
        this.EntityErrorInfoAddedEvent(info);
      }
    }

    public event EntityErrorInfosAdded EntityErrorInfoAddedEvent;

    public bool IsEntityKeyExist(string entityKey) {
      return this._errorInfos.ContainsKey(entityKey);
    }

    /// <summary>
    /// 获取数据不合法的错误信息
    /// </summary>
    public virtual bool TryGetErrorInfo(string entityKey, out string errorMsg, out object otherInfo) {
      InvalidEntityValueInfo info;
      if (this._errorInfos.TryGetValue(entityKey, out info)) {
        errorMsg = info.ErrorMsg;
        otherInfo = info.OtherInfo;
        return true;
      } else {
        errorMsg = string.Empty;
        // A missing key yields an empty string for otherInfo, not null, so callers cannot tell it
        // apart from a stored empty string.
        otherInfo = string.Empty;
        return false;
      }
    }

    /// <summary>
    /// Returns the whole stored entry; GetParentKey uses it to reach OtherInfo directly.
    /// </summary>
    internal bool TryGetErrorInfo(string entityKey, out InvalidEntityValueInfo info) {
      return this._errorInfos.TryGetValue(entityKey, out info);
    }

    /// <summary>
    /// 获取指定行的错误信息
    /// </summary>
    /// <param name="entityKey">数据主体的行标识</param>
    /// <returns>错误信息</returns>
    public string GetErrorMsg(string entityKey) {
      InvalidEntityValueInfo info;
      if (this._errorInfos.TryGetValue(entityKey, out info)) {
        return info.ErrorMsg;
      } else {
        return string.Empty;
      }
    }

    /// <summary>
    /// 错误信息的数量
    /// </summary>
    public int Count {
      get {
        return this._errorInfos.Count;
      }
    }

    /// <summary>
    /// Keys already held here keep their existing entry, and only new keys are added, each raising
    /// the event. For example, holding {A} and combining {A, B} adds only B and fires the event
    /// once.
    /// </summary>
    public void Combine(InvalidEntityErrorInfos entityErrorInfos) {
      if (entityErrorInfos == null) {
        return;
      }
      foreach (var item in entityErrorInfos._errorInfos) {
        if (!IsEntityKeyExist(item.Key)) {
          this.AddInvalidErrorInfo(item.Value);
        }
      }
    }

    /// <summary>
    /// 所有数据不合法错误信息枚举器
    /// </summary>
    public IEnumerator<InvalidEntityValueInfo> GetEnumerator() {
      // Values are yielded lazily in dictionary order. Adding an error while enumerating throws
      // InvalidOperationException.
      foreach (KeyValuePair<string, InvalidEntityValueInfo> each in _errorInfos) {
        yield return each.Value;
      }
    }
  }

  /// <summary>
  /// 上级单位数据不合法错误信息
  /// </summary>
  public class InvalidParentEntityValueErrorInfos : InvalidEntityErrorInfos {

    /// <summary>
    /// 主体实体错误信息
    /// </summary>
    /// <param name="entityCount">实体数量</param>
    public InvalidParentEntityValueErrorInfos(int entityCount)
      : base(entityCount) {
    }
    /// <summary>
    /// 主体实体错误信息
    /// </summary>
    public InvalidParentEntityValueErrorInfos()
      : base() {
    }

    /// <summary>
    /// OtherInfo is cast straight to string. A non-string value throws InvalidCastException, a
    /// stored null comes back as null, and an unknown key returns an empty string.
    /// </summary>
    public string GetParentKey(string entityKey) {
      InvalidEntityValueInfo i;
      if (TryGetErrorInfo(entityKey, out i)) {
        return (string)i.OtherInfo;
      }
      return string.Empty;
    }

    /// <summary>
    /// 错误详细信息
    /// </summary>
    /// <param name="entityKey">数据主体的行标识</param>
    /// <param name="errorMsg">错误详细信息</param>
    /// <param name="parentKey">上级代码标识</param>
    /// <returns>是否存在错误信息</returns>
    public bool TryGetErrorInfo(string entityKey, out string errorMsg, out string parentKey) {
      // Unlike GetParentKey, a null OtherInfo is turned into an empty string here.
      object v;
      if (base.TryGetErrorInfo(entityKey, out errorMsg, out v)) {
        if (v != null) {
          parentKey = (string)v;
        } else {
          parentKey = string.Empty;
        }
        return true;
      } else {
        errorMsg = string.Empty;
        parentKey = string.Empty;
        return false;
      }
    }
  }

  /// <summary>
  /// 数据错误信息
  /// </summary>
  public class InvalidEntityValueInfo {
    /// <summary>
    /// 数据主体的行标识
    /// </summary>
    public string EntityKey { get; private set; }
    /// <summary>
    /// 错误详细信息
    /// </summary>
    public string ErrorMsg { get; private set; }

    /// <summary>
    /// 其他信息成员
    /// </summary>
    public object OtherInfo { get; private set; }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="otherInfo">其他信息成员</param>
    public InvalidEntityValueInfo(string entitykey, object otherInfo, string errorMsg) {
      // Values are stored as given, with no checks on key or message.
      this.EntityKey = entitykey;
      this.ErrorMsg = errorMsg;
      this.OtherInfo = otherInfo;
    }
  }
}
