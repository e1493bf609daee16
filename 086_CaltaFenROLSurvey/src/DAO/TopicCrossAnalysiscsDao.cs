/*
 * Reads the sample rows for a cross analysis of two survey topics from one data table named at
 * construction. For a given period it returns unit code, period, topic, dimension and integer
 * value for rows whose topic is either the independent or the dependent topic. QueryTopicSpecimen
 * builds SQL with ':' placeholders, and GetInsertParams supplies the three values under matching
 * names. The query runs through the DAO of the current application context.
 */
using System;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System.Data;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Survey.DAO
{
  internal class TopicCrossAnalysiscsDao : ITopicCrossAnalysisDao
  {
    /// <summary>
    /// Concatenated into the SQL text as given, unlike the three values, which are bound as
    /// parameters.
    /// </summary>
    private readonly string _tableName;

    public TopicCrossAnalysiscsDao(string tableName)
    {
      _tableName=tableName;
    }

    /// <summary>
    /// Reads AppUtils.CurrentContext on every access, so the DAO used is the one current when the
    /// query runs.
    /// </summary>
    private IContext Context
    {
      get
      {
        return AppUtils.CurrentContext ;
      }
    }

    private string GetTableName()
    {
        return _tableName;
    } 

    /// <summary>
    /// 查询题目样本
    /// </summary>
    /// <param name="period">时期</param>
    /// <param name="topicIndependent">自变量题目</param>
    /// <param name="topicDependent">因变量题目</param>
    public DataTable QueryTopicSpecimen(string period,string topicIndependent,string topicDependent)
    {
      // For table T this builds " select DWZDM,SQ,TOPIC,WD,FDINT from T where SQ=:SQ and
      // (TOPIC=:INDEPENDENT or TOPIC=:DEPENDENT)".
      StringBuilder sb=new StringBuilder();

      sb.Append(" select "); 
      sb.Append(TopicCrossAnalysiscsFieldConst.DWZDM).Append(",");
      sb.Append(TopicCrossAnalysiscsFieldConst.SQ).Append(",");
      sb.Append(TopicCrossAnalysiscsFieldConst.TOPIC).Append(",");
      sb.Append(TopicCrossAnalysiscsFieldConst.WD).Append(",");
      sb.Append(TopicCrossAnalysiscsFieldConst.FDINT);
      sb.Append(" from ").Append(GetTableName());
      sb.Append(" where ");
      sb.Append(TopicCrossAnalysiscsFieldConst.SQ).Append("=");
      sb.Append(TopicCrossAnalysiscsFieldConst.SQL_PARAM_MARK).Append(TopicCrossAnalysiscsFieldConst.SQ);
      sb.Append(" and (");
      sb.Append(TopicCrossAnalysiscsFieldConst.TOPIC).Append("=");
      sb.Append(TopicCrossAnalysiscsFieldConst.SQL_PARAM_MARK).Append(TopicCrossAnalysiscsFieldConst.INDEPENDENT);
      sb.Append(" or ");
      sb.Append(TopicCrossAnalysiscsFieldConst.TOPIC).Append("=");
      sb.Append(TopicCrossAnalysiscsFieldConst.SQL_PARAM_MARK).Append(TopicCrossAnalysiscsFieldConst.DEPENDENT);
      sb.Append(")");

      IDao dao=Context.Dao;
      var data=dao.ExecuteDataSet(sb.ToString() ,GetInsertParams(dao,period,topicIndependent,topicDependent));

      var dataTableCollection = data.Tables;  

      // The result table is taken by position, because the data set gives it a default name
      // rather than the table name.
      DataTable dataTable = dataTableCollection.Count > 0 ? dataTableCollection[0] : null ;

      return dataTable; 
    } 

    private IDaParameter[] GetInsertParams(IDao dao,string period,string topicIndependent,string topicDependent)
    {
      // Parameter names omit the ':' mark and must equal the placeholder names in
      // QueryTopicSpecimen. The second and third names are literals with the same text as
      // INDEPENDENT and DEPENDENT.
      IDaParameter[] ret = new IDaParameter[3];

      IDaParameter dbParamItemSq = dao.CreateParameter();
      dbParamItemSq.DbType = DbType.String;
      dbParamItemSq.ParameterName = TopicCrossAnalysiscsFieldConst.SQ;
      dbParamItemSq.Value = period;
      ret[0] = dbParamItemSq;

      IDaParameter dbParamItemIndependent = dao.CreateParameter();
      dbParamItemIndependent.DbType = DbType.String;
      dbParamItemIndependent.ParameterName = "INDEPENDENT";
      dbParamItemIndependent.Value = topicIndependent;
      ret[1] = dbParamItemIndependent;

      IDaParameter dbParamItemDependent = dao.CreateParameter();
      dbParamItemDependent.DbType = DbType.String;
      dbParamItemDependent.ParameterName = "DEPENDENT";
      dbParamItemDependent.Value = topicDependent;
      ret[2] = dbParamItemDependent;
     

      return ret;
    }
  } 
}
