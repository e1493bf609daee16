namespace CaltaFen.ROL.Query {
  using System.Collections.Generic;

  /// <summary>
  /// 字符串键字典类
  /// </summary>
  /// <typeparam name="TValue">类型参数。值的类型。</typeparam>
  public class QueryDictionary<TValue> : System.Collections.Generic.Dictionary<string, TValue> {
  }
}
