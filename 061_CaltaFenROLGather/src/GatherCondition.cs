/*
 * Holds the settings for one gather run: periods, which forms to include, the source and target
 * data areas, direction, recursion, the gather unit and the gather method. Per-region float row
 * settings are kept by integer key, and FloatSetting.CheckData checks one region's grouping setup
 * and returns a message, or null if the setup is valid. The target area falls back to the source
 * area whenever no target has been set.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.Gather
{
   [Serializable]
    public class GatherCondition
    {
        public Dictionary<int, FloatSetting> FloatGatherSetting { get; set; }

        /// <summary>
        /// 汇总时间段
        /// </summary>
        public string PeriodList { get; set; }

        /// <summary>
        /// 汇总表类型：包含符合条件表、不包含表
        /// </summary>
        public string GatherFormIdList { get; set; }

        /// <summary>
        ///汇总表类型：表达式
        /// </summary>
        public string GatherFormFilter { get; set; }

        /// <summary>
        /// 汇总方向
        /// </summary>
        public GatherDirection GatherDirection { get; set; }

        /// <summary>
        /// 是否递归
        /// </summary>
        public bool IsRecursive { get; set; }
        public TaskDefine CurTask { get; set; }
        public int EntityViewId { get; set; }

        /// <summary>
        /// 汇总表类型：表类型码
        /// </summary>
        public string GatherFormTypes { get; set; }

        public DataAreaDefine SourceDataArea { get; set; }

        DataAreaDefine _tarAreaDefine;
        /// <summary>
        /// Reads fall back to SourceDataArea while no target has been set, and setting null
        /// restores that fallback.
        /// </summary>
        public DataAreaDefine TargetDataArea
        {
            get
            {
                if (_tarAreaDefine == null)
                {
                    return SourceDataArea;
                }
                return _tarAreaDefine;
            }
            set
            {
                _tarAreaDefine = value;
            }
        }

       

        /// 单张汇总识别符
        internal bool NodeGather { get; set; }
        /// <summary>
        /// 汇总单位
        /// </summary>
        public EntityValue EntityValue { get; set; }

        /// <summary>
        /// 汇总方式
        /// </summary>
        public GatherFuncType GatherType { get; set; }
    }

    [Serializable]
    public class FloatSetting
    {
        public const char Spliter = ';';

        public int DataRegionTop { get; set; }

        /// <summary>
        /// 表编号
        /// </summary>
        public string FormCode { get; set; }

        /// <summary>
        /// 表名称
        /// </summary>
        public string FormTitle { get; set; }

        public TableGatherType IsGather { get; set; }

        /// <summary>
        /// 分类指标列表
        /// </summary>
        public string ClassifyFieldList
        {
            get { return GroupFieldList; }
            set { GroupFieldList = value; }
        }

        public string GroupFieldList { get; set; }

        /// <summary>
        /// 分组级次
        /// </summary>
        public string GroupLevelList { get; set; }

        /// <summary>
        /// 排序指标列表
        /// </summary>
        public string SortFieldList { get; set; }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly { get; set; }

        public int DataRegionId { get; set; }
        
        #region 方法

        /// <summary>
        /// 浮动行设置检测
        /// 判断浮动行分组中是否包含浮动行代码
        /// 判断浮动行分组层级数量是否正确
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public string CheckData(TaskDefine task)
        {
            if (string.IsNullOrEmpty(this.GroupFieldList))
            {
                return null;
            }
            //表编号(表名称)：
            string headStr = string.Format("[{0}]{1}：", this.FormCode, this.FormTitle);
            //无需检测
            if (!this.IsReadOnly)
            {
                if (string.IsNullOrEmpty(this.GroupFieldList))
                {
                    return null;
                }
                DataRegionDefine dataRegionDefine = GatherParamsGetter.FormCtrl.QueryDataRegionDefine(this.DataRegionId);

                //自由表无需检测
                if (dataRegionDefine.RegionKind == DataRegionKind.Free)
                {
                    return null;
                }

                //值相同的指标不应该被计算两遍
                Dictionary<string, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
                // For a composite region (SingleTableID 0), field codes are collected from every
                // linked table in the region; if a code repeats, the first field found is kept.
                if (dataRegionDefine.SingleTableID == 0)
                {
                    //当是复合表时
                    foreach (var item in ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetFieldsDictionaryByLinksInRegion(dataRegionDefine.ID).Values)
                    {
                        if (!fieldDic.ContainsKey(item.Code))
                        {
                            fieldDic.Add(item.Code, item);
                        }
                    }
                }

                string[] fieldsStr = this.GroupFieldList.Split(Spliter);
                List<string> fieldNames = new List<string>();
                foreach (string item in fieldsStr)
                {
                    //[].[]
                    string[] tmpStrs = item.Split(new char[] { '[', ']' });
                    // Splitting "[X].[Y]" on both brackets gives {"", "X", ".", "Y", ""}, so index
                    // 1 takes the text inside the first brackets, X.
                    fieldNames.Add(tmpStrs[1]);
                }
                for (int i = 0; i < fieldNames.Count; i++)
                {
                    FieldDefine tmpField;
                    // A single-table region looks the code up in its own table, while a composite
                    // region uses the dictionary built above.
                    if (dataRegionDefine.SingleTableID > 0)
                    {
                        tmpField = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldByCodeInTable(fieldNames[i], dataRegionDefine.SingleTableID);
                    }
                    else
                    {
                        fieldDic.TryGetValue(fieldNames[i], out tmpField);
                    }
                    if (tmpField == null)
                    {
                        return headStr + string.Format("指标{0}不存在", fieldNames[i]);
                    }

                    // With group levels set and more than one group field, every field except the
                    // last must be fixed size; for fields A;B;C, A and B are checked but C is not.
                    if (!string.IsNullOrEmpty(this.GroupLevelList) && fieldNames.Count > 1 && i < fieldNames.Count - 1 && !tmpField.FixedSize)
                    {
                        return headStr + "当分组指标设置为多个指标时，前面的指标必须为定长";
                    }

                    // A group field is used to group rows, so it must not be a summed field
                    // itself.
                    if (tmpField.GatherType != FieldGatherType.NonGather)
                    {
                        return headStr + "分组指标必须为非汇总类型的指标";
                    }
                }
                //检测是否包含浮动行代码
                TableDefine table = GatherParamsGetter.DataCtrl.QueryTableDefine(dataRegionDefine.SingleTableID);
                if (table != null)
                {
                    // Every float-code field of the table must appear among the group fields; the
                    // count of matches is then compared with the number of group fields.
                    int contains = 0;
                    List<FieldDefine> floatCodeList = GatherParamsGetter.DataCtrl.GetFloatCodeFields(task.ID, table.ID);
                    foreach (FieldDefine item in floatCodeList)
                    {
                        if (fieldNames.IndexOf(item.Code) < 0)
                        {
                            return headStr + string.Format("分组指标必须包含浮动行编码{0}", item.Code);
                        }
                        contains++;
                    }
                    // If there are more group fields than float-code fields and the table has no
                    // order field, the grouping cannot be changed.
                    if (contains < fieldNames.Count && GatherParamsGetter.GetOrderField(table) == null)
                    {
                        return headStr + "浮动行编码唯一时不允许修改浮动行分组设置";
                    }
                }
            }
            if (!string.IsNullOrEmpty(this.GroupLevelList))
            {
                // Each part separated by ";" must parse as an integer; "1;2;x" fails at "x", and
                // "1;;2" fails because the empty part does not parse.
                string[] tmpArr = this.GroupLevelList.Split(Spliter);
                foreach (string item in tmpArr)
                {
                    int tmp;
                    if (!int.TryParse(item, out tmp))
                    {
                        return headStr + "分组级次必须由数字组成";
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
