/*
 * Describes one gather job for the SQL generators: the form, region and table definitions, the
 * value fields to sum, the classify fields with their prefix lengths, the key, period and order
 * fields, filter fragments, and the source and target table names. CopyForm fills a new instance
 * from an existing one.
 */
namespace CaltaFen.ROL.Gather
{
    using CaltaFen.Nep.Extensions;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.StaticNames;
    using System.Collections.Generic;

    /// <summary>
    /// 汇总表内部类
    /// </summary>
    class GatherTableInfo
    {
        public FormDefine Form;
        public DataRegionDefine DataRegion;
        public TableDefine Table;

        // 汇总填报值字段(包括外部核算单位关系取的值也放在此)
        public List<FieldDefine> GatherFields; // 汇总填报值字段
        public List<FieldDefine> ClassifyFields; // 分类字段
        /// <summary>
        /// Indexed in parallel with ClassifyFields. Entry i lists the prefix lengths used to cut
        /// field i into levels, e.g. [2,4,6]; an empty or single-entry list means the field is not
        /// split.
        /// </summary>
        public List<List<int>> ClassifyLevels; // 分类字段级次，例如按单位分类 11223 //单位的5级单位汇总
        public FieldDefine BizField;
        public FieldDefine PeriodField; // 有此项表示是主表自动生成的值表，有期间，会计期过滤
        public FieldDefine OrderField; // 有此项表示是主表自动生成的值表，有时序，每次都要删除
        public List<string> Filters;

        public bool FilterHBRec = false; // 按单位汇总时层级统计是否过滤HB_REC<>0  仅任务清册中合并录入底层级次行记录的的取合并值需要过滤为HB_REC=1

        public string SrcTableName; // 源数据表
        public string TargetTableName; // 目标表

        public GatherTypeEnum GatherType; // 汇总类型

        /// <summary>
        /// Assigns references, so both instances share the same lists afterwards. A caller wanting
        /// a smaller GatherFields must assign a new list here rather than edit the shared one, or
        /// the source changes too.
        /// </summary>
        public void CopyForm(GatherTableInfo srcObject)
        {
            this.Form = srcObject.Form;
            this.DataRegion = srcObject.DataRegion;
            this.Table = srcObject.Table;
            this.GatherFields = srcObject.GatherFields;
            this.ClassifyFields = srcObject.ClassifyFields;
            this.ClassifyLevels = srcObject.ClassifyLevels;
            this.BizField = srcObject.BizField;
            this.PeriodField = srcObject.PeriodField;
            this.OrderField = srcObject.OrderField;
            this.SrcTableName = srcObject.SrcTableName;
            this.TargetTableName = srcObject.TargetTableName;
            this.GatherType = srcObject.GatherType;
            this.Filters = srcObject.Filters;
            this.FilterHBRec = srcObject.FilterHBRec;
        }
    }
}
