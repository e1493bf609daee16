/*
 * Plain data carriers for the fetch-between-documents feature: a plan record, a field-mapping row,
 * a source/target field-ID pair, a success/failure tally, and the parameter bundle handed to a
 * fetch run. None of these types holds logic; the constructors only copy their arguments into
 * members. Whatever a constructor does not take stays at its default, which is null for reference
 * members and zero for ints.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO
{
    /// <summary>
    /// 单据互取方案
    /// </summary>
    public class FetchCoverCodePlans
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        
        /// <summary>
        /// 源单ID。
        /// </summary>
        public int SourceTaskId { get; set; }

        /// <summary>
        /// 目标单ID。
        /// </summary>
        public int TargetTaskId { get; set; }

        /// <summary>
        /// 默认方案标志。
        /// </summary>
        public int DefaultFlag { get; set; }

        /// <summary>
        /// 单据互取方案名称
        /// </summary>
        public string Name { get; set; }

    }
    /// <summary>
    /// 装单字段对应关系
    /// </summary>
    class FetchCoverCodeTaskMapping
    {
        /// <summary>
        /// This class has no access modifier, so it is internal. Its fields are ints, while the
        /// manager's mapping writes accept the field IDs as strings.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Holds the ID of the plan this mapping row belongs to.
        /// </summary>
        public int Fcctm_fccp_id { get; set; }
        
        public int SourceTaskField { get; set; }

        public int TargetTaskFeild { get; set; }
    }

    /// <summary>
    /// A bare pair of source and target field IDs, with no plan ID attached.
    /// </summary>
    public class FetchCoverCodeFieldId
    {
        public int SourceTaskFieldId { get; set; }

        public int TargetTaskFieldId { get; set; }
    }

    /// <summary>
    /// 单据互取明细结果
    /// </summary>
    public class FetchDataResult
    {
        /// <summary>
        /// With this overload SourTskToDesTskName stays null.
        /// </summary>
        public FetchDataResult(int successCount, int faildCount, List<KeyValuePair<string, string>> details)
        {
            this.SuccessCount = successCount;
            this.FaildCount = faildCount;
            this.Details = details;
        }

        /// <summary>
        /// The caller's details list is stored by reference, not copied. Entries added to that list
        /// later also show up in Details.
        /// </summary>
        public FetchDataResult(int successCount, int faildCount, List<KeyValuePair<string, string>> details,string sourTskToDesTskName)
        {
            this.SuccessCount = successCount;
            this.FaildCount = faildCount;
            this.Details = details;
            this.SourTskToDesTskName = sourTskToDesTskName;
        }

        /// <summary>
        /// Leaves both counts at 0 and Details null. Callers must assign Details before adding to
        /// it.
        /// </summary>
        public FetchDataResult()
        {

        }

        public int SuccessCount{get;set;}

        public int FaildCount{get;set;}

        public string SourTskToDesTskName { get; set; }

        public List<KeyValuePair<string,string>> Details {get;set;}
    }

    /// <summary>
    /// 单据互取参数
    /// </summary>
    public class FetchCoverCodeParameter
    {
        /// <summary>
        /// These are public fields, not properties. Any caller can overwrite them after
        /// construction.
        /// </summary>
        public Dictionary<string, string> DicFeildMapp;

        /// <summary>
        /// This member is only set by the seven-argument constructor. The other constructors leave
        /// it null.
        /// </summary>
        public Dictionary<FieldDefine, string> FieldUserInputStringDic;

        public int SourcetTaskId;

        public int TargetTaskId;

        /// <summary>
        /// Per the constructor docs, when the source document has no period this holds the period
        /// of the target document's main area.
        /// </summary>
        public string Period;

        public string AreaCode;

        /// <summary>
        /// Per the constructor docs, this holds the main-area entities plus detail-area data found
        /// in the source document.
        /// </summary>
        public List<string> Entitys;

        /// <summary>
        /// Leaves every member null or 0. Callers fill in the fields themselves.
        /// </summary>
        public FetchCoverCodeParameter()
        { }

        /// <summary>
        /// 单据互取规则参数
        /// </summary>
        /// <param name="dicFieldMapp">单据互取字段对应关系字典</param>
        /// <param name="fieldUserInputStringDic">固定值对应关系字典</param>
        /// <param name="sourceTaskId">源单据Id</param>
        /// <param name="targetTaskId">目标单据Id</param>
        /// <param name="period">期间：如果源单据没有期间，为目标单据所在主区期间</param>
        /// <param name="areaCode">主区域，如UNIT+ORG</param>
        /// <param name="entitys">主区域实体列表+源单据中存在的从区数据</param>
        public FetchCoverCodeParameter(Dictionary<string, string> dicFieldMapp, Dictionary<FieldDefine, string> fieldUserInputStringDic, int sourceTaskId, int targetTaskId
            , string period, string areaCode, List<string> entitys)
        {
            this.DicFeildMapp = dicFieldMapp;
            this.FieldUserInputStringDic = fieldUserInputStringDic;
            this.SourcetTaskId = sourceTaskId;
            this.TargetTaskId = targetTaskId;
            this.Period = period;
            this.AreaCode = areaCode;
            this.Entitys = entitys;
        }

        /// <summary>
        /// 单据互取规则参数
        /// </summary>
        public FetchCoverCodeParameter(Dictionary<string, string> dicFieldMapp,int sourceTaskId, int targetTaskId
            , string period, string areaCode, List<string> entitys)
        {
            // Identical to the full constructor except that FieldUserInputStringDic is left null.
            this.DicFeildMapp = dicFieldMapp;
            this.SourcetTaskId = sourceTaskId;
            this.TargetTaskId = targetTaskId;
            this.Period = period;
            this.AreaCode = areaCode;
            this.Entitys = entitys;
        }

        /// <summary>
        /// 单据互取参数
        /// </summary>
        public FetchCoverCodeParameter(int sourceTaskId, int targetTaskId
            , string period, string areaCode, List<string> entitys)
        {
            // Both DicFeildMapp and FieldUserInputStringDic are left null here.
            this.SourcetTaskId = sourceTaskId;
            this.TargetTaskId = targetTaskId;
            this.Period = period;
            this.AreaCode = areaCode;
            this.Entitys = entitys;
        }
    }

    
}
