/*
 * Builds the column list of a topic insert. With paraMode each name gets the ':' parameter mark;
 * otherwise it gets the optional table prefix. For example, (false, false, "T") gives
 * "T.tp_title,T.tp_desc,T.tp_topictype,T.SERVERCODE,T.UPDATETIME,T.tp_order,T.tp_topicdata".
 * includeId puts tp_id first.
 */
using System.Text;

namespace CaltaFen.ROL.Survey.DAO
{
  public class TopicCrossAnalysiscsDaoHelper
  {
    #region OtherMethod

    /// <summary>
    /// 获取插入调查题目SQL语句
    /// </summary>
    /// <param name="paraMode">:=true:使用SqlParameter参数;=false:固定值方式</param>
    /// <param name="includeId">是否包含ID列</param>
    /// <param name="tableNamePre">前段语句：表名</param>
    /// <returns></returns>
    public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
    {
      var sb=new StringBuilder();

      // In paraMode tableNamePre is ignored; when it is null or empty outside paraMode, the names
      // are left bare.
      string pre =
        paraMode
          ? TopicCrossAnalysiscsFieldConst.SQL_PARAM_MARK
          : (string.IsNullOrEmpty(tableNamePre)
               ? ""
               : tableNamePre + ".");

      if (includeId)
      {
          sb.Append(pre).Append("tp_id").Append(",");
      }
      sb.Append(pre).Append("tp_title").Append(",");
      sb.Append(pre).Append("tp_desc").Append(",");
      sb.Append(pre).Append("tp_topictype").Append(",");
      sb.Append(pre).Append("SERVERCODE").Append(",");
      sb.Append(pre).Append("UPDATETIME").Append(",");
      sb.Append(pre).Append("tp_order").Append(",");
      sb.Append(pre).Append("tp_topicdata");
      return sb.ToString();

    }
    #endregion
  }
}
