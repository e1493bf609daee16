/*
 * Parameters for a formula run. They name a task and a formula scheme, plus at most one of three
 * targets: a single form, a list of forms, or a list of formulas. Setting any target clears the
 * other two. FmlCalcParams adds flags for automatic and manual formulas and a data version.
 * Equality compares the identifiers and compares the lists element by element in order, treating
 * null and empty lists as equal.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess {
  /// <summary>
  /// 公式计算参数
  /// </summary>
  public class FmlRunParams : System.ICloneable {
    private List<int> _runSchemeIds;
    private List<int> _runFormIds;
    private List<int> _runFormulaIds;
    /// <summary>
    /// -1 means no single form is chosen; any value other than -1 selects one form.
    /// </summary>
    private int _runFormId = -1;//为-1代表不使用。一定使用list


    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="taskId">任务标识</param>
    public FmlRunParams(int taskId, int formulaSchemeId) {
      this.TaskId = taskId;
      this.FormulaSchemeId = formulaSchemeId;
    }

    /// <summary>
    ///  任务标识
    /// </summary>
    public int TaskId { get; private set; }

    /// <summary>
    ///  公式方案标识
    /// </summary>
    public int FormulaSchemeId { get; private set; }

    /// <summary>
    /// 计算的方案标识列表。如果为空或者长度为小于等于0，则表示计算所有的方案。默认为空。
    /// </summary>
    public List<int> RunSchemeIds {
      get {
        return this._runSchemeIds;
      }
      set {
        if (value != null &&  value.Count > 0) { 
          // A non-empty scheme list sets FormulaSchemeId to -1. Setting null or an empty list
          // leaves FormulaSchemeId as it was and does not bring back an earlier value.
          FormulaSchemeId = -1;
        }
        this._runSchemeIds = value;
      }
    }

    /// <summary>
    /// 运行某一张报表
    /// </summary>
    public int RunFormId {
      get {
        return this._runFormId;
      }
      set {
        // Choosing one form discards any form or formula list set before.
        this._runFormId = value;
        this._runFormIds = null;
        this._runFormulaIds = null;
      }
    }

    /// <summary>
    /// 指定报表列表
    /// </summary>
    public List<int> RunFormIds {
      get {
        return _runFormIds;
      }
      set {
        // A form list replaces both the single form, which goes back to -1, and any formula list.
        this._runFormId = -1;
        this._runFormIds = value;
        this._runFormulaIds = null;
      }
    }

    /// <summary>
    /// 指定运行的公式
    /// </summary>
    public List<int> RunFormulaIds {
      get {
        return this._runFormulaIds;
      }
      set {
        // A formula list replaces both the single form, which goes back to -1, and any form list.
        this._runFormId = -1;
        this._runFormIds = null;
        this._runFormulaIds = value;
      }
    }

    /// <see cref="System.ICloneable.Clone"/>
    public object Clone() {
      // The scheme, form and formula lists are copied.
      FmlRunParams c = (FmlRunParams)this.MemberwiseClone();
      if (c._runSchemeIds != null) {
        c._runSchemeIds = new List<int>(this._runSchemeIds);
      }
      if (c._runFormIds != null) {
        c._runFormIds = new List<int>(this._runFormIds);
      }
      if (c._runFormulaIds != null) {
        c._runFormulaIds = new List<int>(this._runFormulaIds);
      }
      // MemberwiseClone keeps the runtime type, so cloning an FmlCalcParams gives an FmlCalcParams
      // with its flags and version copied as values.
      return c;
    }

    public override bool Equals(object other) {
      if (!(other is FmlRunParams)) {
        return false;
      } else {
        return IsEqual((FmlRunParams)other);
      }
    }

    /// <summary>
    /// other is not checked for null here; Equals screens null out through its type test.
    /// </summary>
    public bool IsEqual(FmlRunParams other) {
      if (this.TaskId != other.TaskId ||
         this.FormulaSchemeId != other.FormulaSchemeId ||
         this.RunFormId != other.RunFormId) {
        return false;
      }

      if (!ListEquals<int>(_runSchemeIds,other._runSchemeIds)) { 
        return false;
      }
      if (!ListEquals<int>(_runFormIds, other._runFormIds)) {
        return false;
      }
      if (!ListEquals<int>(_runFormulaIds, other._runFormulaIds)) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Lengths are taken as 0 for null, so null and [] compare equal. Order matters: [1,2] and
    /// [2,1] are unequal.
    /// </summary>
    public static bool ListEquals<T>(List<T> list1, List<T> list2) {
      int len1 = list1 != null ? list1.Count : 0;
      int len2 = list2 != null ? list2.Count : 0;
      if (len1 != len2) {
        return false;
      }
      for (int i = 0; i < len1; i++) {
        if (!object.Equals(list1[i], list2[i])) {
          return false;
        }
      }
      return true;
    }

    public override int GetHashCode() {
      // In C#, + binds tighter than <<, so this evaluates as TaskId << (8 + FormulaSchemeId) << (8
      // + RunFormId) << 8, with each int shift count reduced to its low 5 bits. For example,
      // TaskId 1, FormulaSchemeId 0 and RunFormId -1 give 1<<8=256, then <<7=32768, then
      // <<8=8388608.
      int hash = this.TaskId << 8 + this.FormulaSchemeId << 8 + this.RunFormId << 8;
      if (_runSchemeIds != null) {
        int len = _runSchemeIds.Count;
        for (int i = 0; i < len; i++) {
          // This shifts hash left by 5 plus the list value, masked to 5 bits; for example, value 3
          // shifts by 8. The same rule applies in the two loops below.
          hash <<= 5 + _runSchemeIds[i];
        }
      }
      if (_runFormIds!=null) {
        int len = _runFormIds.Count;
        for (int i = 0; i < len; i++) {
          hash <<= 5 + _runFormIds[i];
        }
      }
      if (_runFormulaIds != null) {
        int len = _runFormulaIds.Count;
        for (int i = 0; i < len; i++) {
          hash <<= 5 + _runFormulaIds[i];
        }
      }
      return hash;
    }
  }

  /// <summary>
  /// 公式计算参数
  /// </summary>
  public class FmlCalcParams:FmlRunParams {

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="taskId">任务标识</param>
    public FmlCalcParams(int taskId, int formulaSchemeId)
      : base(taskId,formulaSchemeId) { 
      // By default both kinds of formula run, and the version starts at the table definition's
      // minimum date version.
      this.RunAutoCalc = true;
      this.RunManualCalc = true;
      this.UpdateVersion = TableDefine.DateVersionMinValue;
    }

    /// <summary>
    /// 运行自动运算的公式
    /// </summary>
    public bool RunAutoCalc { get; set; }

    /// <summary>
    /// 运行手工录入的公式
    /// </summary>
    public bool RunManualCalc { get; set; }

    /// <summary>
    /// 计算后的数据属于版本号
    /// </summary>
    public System.DateTime UpdateVersion { get; set; }

    public override bool Equals(object other) {
      if (!(other is FmlCalcParams)) {
        return false;
      } else { 
        // The type test above also excludes null before the typed overload runs.
        return Equals((FmlCalcParams)other);
      }
    }
    public bool   Equals(FmlCalcParams other) {
      // The shared task, scheme, form and list fields are compared first. UpdateVersion is not
      // part of equality.
      if (!IsEqual(other)) { 
        return false;
      }
      return this.RunAutoCalc   == other.RunAutoCalc && 
             this.RunManualCalc == other.RunManualCalc;
    }
    public override int GetHashCode() {
      int i = base.GetHashCode();
      // Each true flag adds a fixed constant. For example, both true adds 0x10001 + 0x100010 =
      // 0x110011 to the base hash.
      i = i + (this.RunAutoCalc ? 0x1_0001 :0) + (this.RunManualCalc ? 0x10_0010 : 0);
      return i; 
    }
  }
}
