/*
 * Maps the logical topic table types to physical table names and sequence names, and fetches the
 * next sequence value through the current context's DAO. GetTableName adds the "SYS_" prefix to
 * each name and adds "DES_" as well for design-time parameters. GetSeqValueForNext builds a
 * one-row "select <seq>.nextval from dual" query through GetSqlForNextSeq and GetSeqName, runs it
 * as a scalar, and converts the result to int.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    /// 表结构操作的提供类, 统一存放方法, 主要作用：
    ///     1、方便表结构的替换：例如，需要将某一个表，转换成视图，或使用其他的View之类的。只需要修改此类就可以了
    ///     2、对数据表进行的预先的方法定义，简化编码。
    ///     3、由于经常使用到TableName, FieldName, SQL ，采用常量的方式定义，方便项目的变更
    ///     4、统一表的存储类型，为方便移植，统一3个类型。List(列表，主要用于启动时的数据表数据缓存)，PK(主键查询)，HC(hibernate cache方式的查询)
    /// 
    /// </summary>
    public class TopicTableProvider
    {
        #region 内部函数
        /// <summary>
        /// 获取当前的 DAO
        /// </summary>
        /// <returns></returns>
        public static IDao GetDAO()
        {
            // Every call reads the DAO from the ambient application context, so the result follows
            // whichever context is current at that moment.
            return CaltaFen.Nep.AppUtils.CurrentContext.Dao;
        }
        #endregion 内部函数

        #region 提供类的外部接口
        /// <summary>
        /// 取得TableName
        /// </summary>
        /// <param name="tableType">Table类型，取值iisTableType中定义的常数</param>
        /// <param name="paramType">参数中，取值霎参数类型中定义的常数</param>
        /// <returns></returns>
        public static string GetTableName(TopicTableType tableType, TopicParamType paramType)
        {
            string tableName;
            // Only the three listed table types are mapped. Any other value throws
            // NotImplementedException before any prefix is applied.
            switch (tableType)
            {
                case TopicTableType.pt_TopicGroup:
                    tableName = TopicTableFieldConst.Table_Name_TopicGroup;
                    break;
                case TopicTableType.pt_TopicGroupLink:
                    tableName = TopicTableFieldConst.Table_Name_TopicGroupLink;
                    break;
                case TopicTableType.pt_TopicDefine:
                    tableName = TopicTableFieldConst.Table_Name_TopicDefine;
                    break;
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }

            tableName = TopicTableFieldConst.PRE_SYS_TABLE + tableName;
            // For example, pt_TopicGroup with pt_DesignTime gives "DES_SYS_TopicGroup", and any
            // other parameter type gives "SYS_TopicGroup".
            if (paramType == TopicParamType.pt_DesignTime)
            {
                return TopicTableFieldConst.PRE_DESIGN_TIME + tableName;
            }
            else
            {
                return tableName;
            }
        }

        /// <summary>
        /// 从 数据表的系列号 中，取得当前指针的下一个值
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        public static int GetSeqValueForNext(TopicTableType tableType)
        {
            IDao dao = GetDAO();

            // ExecuteScalar returns the sequence value as an object. Convert.ToInt32 turns it into
            // int and throws if the value is outside the Int32 range.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq(tableType)));
        }

        #region function: for Seq Value
        private static string GetSqlForNextSeq(TopicTableType tableType)
        {
            // For pt_TopicDefine this produces "select SEQ_TOPIC.nextval from dual".
            return string.Format("select {0}.{1} from {2}",
                            GetSeqName(tableType), TopicTableFieldConst.Seq_Sys_NextVal, TopicTableFieldConst.Seq_Sys_Dual);
        }

        private static string GetSeqName(TopicTableType tableType)
        {
            string seqName;
            // pt_TopicGroupLink has no case here, so asking for its sequence throws
            // NotImplementedException.
            switch (tableType)
            {
                case TopicTableType.pt_TopicGroup:
                    seqName = TopicTableFieldConst.SEQ_TOPICGROUP;
                    break;
            
                case TopicTableType.pt_Topic:
                    seqName = TopicTableFieldConst.SEQ_TOPIC;
                    break;

                case TopicTableType.pt_TopicDefine:
                    seqName = TopicTableFieldConst.SEQ_TOPIC;
                    break;
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }
            return seqName ;
        }
        #endregion function: for Seq Value

        #endregion 提供类的外部接口
    }
   
}
