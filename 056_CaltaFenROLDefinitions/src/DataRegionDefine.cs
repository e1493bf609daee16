/*
 * Describes a data region of a form as a serializable definition. It records which form owns the
 * region, its kind, the single table or list paging it uses, and its rectangle given by left, top,
 * right and bottom coordinates. It also holds the binding, filter, sort, input order and gather
 * settings. All state lives in plain properties with no logic of their own. The only rules sit in
 * CheckAndComplete, which runs the base checks and then validates the title, filter length,
 * paging, rectangle ordering and reserved float rows. CopyFrom overwrites every settable property
 * declared here, plus the base ID, Title and Order, from another region.
 */
using System;
using com.miletra.period;

namespace CaltaFen.ROL.Definitions 
{
    /// <summary>
    /// 数据域定义
    /// </summary>
    [Serializable]
    public class DataRegionDefine : BaseDefine
    {

        /// <summary>
        /// 表单主键
        /// </summary>
        private int _FormID;

        /// <summary>
        /// 数据域定义
        /// </summary>
        private DataRegionKind _RegionKind;

        /// <summary>
        /// 单记录数据域对应的表
        /// </summary>
        private int _SingleTableID;

        /// <summary>
        /// 从表单删除时是否全删
        /// </summary>
        private bool _FullDeleteByForm;

        /// <summary>
        /// 表单是否有数据征集
        /// </summary>
        private bool _FormHasDataProof;

        /// <summary>
        /// 列表数据域每页的记录数量
        /// </summary>
        private int _ListPageSize;

        /// <summary>
        /// 区域左侧坐标
        /// </summary>
        private int _RegionLeft;

        /// <summary>
        /// 区域顶部坐标
        /// </summary>
        private int _RegionTop;

        /// <summary>
        /// 区域右侧坐标
        /// </summary>
        private int _RegionRight;

        /// <summary>
        /// 区域底部坐标
        /// </summary>
        private int _RegionBottom;

        /// <summary>
        /// 绑定表达式
        /// </summary>
        private string _BindingExpression;

        /// <summary>
        /// 区域过滤条件
        /// </summary>
        private string _FilterCondition;

        /// <summary>
        /// 数据区域录入时的顺序取值
        /// </summary>
        private int _InputOrderFieldID;

        /// <summary>
        /// 采集区域排序的字段设置
        /// 如：table1.feild2:asc|table2.field3:desc
        /// 如：resid1:asc|restid2:desc
        /// </summary>
        private String _SortFieldsList;

        /// <summary>
        /// 保留浮动区域的行数字段
        /// </summary>
        private int _RowsInFloatRegion;

        /// <summary>
        /// 表单主键
        /// </summary>
        public int FormID
        {
            // The owning form's key is stored as given; nothing in this class checks it against an
            // actual form.
            get { return _FormID; }
            set { _FormID = value; }
        }

        /// <summary>
        /// 数据域类型
        /// </summary>
        public DataRegionKind RegionKind
        {
            get { return _RegionKind; }
            set { _RegionKind = value; }
        }

        /// <summary>
        /// 单记录数据域对应的表
        /// </summary>
        public int SingleTableID
        {
            // Only stored and copied here; CheckAndComplete puts no range on it.
            get { return _SingleTableID; }
            set { _SingleTableID = value; }
        }

        /// <summary>
        /// 从表单删除时是否全删
        /// </summary>
        public bool FullDeleteByForm
        {
            get { return _FullDeleteByForm; }
            set { _FullDeleteByForm = value; }
        }

        /// <summary>
        /// 表单是否有数据征集
        /// </summary>
        public bool FormHasDataProof
        {
            get { return _FormHasDataProof; }
            set { _FormHasDataProof = value; }
        }

        /// <summary>
        /// 列表数据域每页的记录数量
        /// </summary>
        public int ListPageSize
        {
            // CheckAndComplete rejects negative values, with 0 as the minimum it passes for the
            // page size.
            get { return _ListPageSize; }
            set { _ListPageSize = value; }
        }

        /// <summary>
        /// 区域左侧坐标
        /// </summary>
        public int RegionLeft
        {
            // RegionLeft is the minimum that CheckAndComplete applies to RegionRight, so moving
            // this edge can make a region that passed before fail.
            get { return _RegionLeft; }
            set { _RegionLeft = value; }
        }

        /// <summary>
        /// 区域顶部坐标
        /// </summary>
        public int RegionTop
        {
            // RegionTop is the minimum that CheckAndComplete applies to RegionBottom.
            get { return _RegionTop; }
            set { _RegionTop = value; }
        }

        /// <summary>
        /// 区域右侧坐标
        /// </summary>
        public int RegionRight
        {
            // Checked with the current RegionLeft as its minimum: left 5 with right 3 fails.
            get { return _RegionRight; }
            set { _RegionRight = value; }
        }

        /// <summary>
        /// 区域底部坐标
        /// </summary>
        public int RegionBottom
        {
            // Checked with the current RegionTop as its minimum: top 10 with bottom 4 fails.
            get { return _RegionBottom; }
            set { _RegionBottom = value; }
        }

        /// <summary>
        /// 绑定表达式
        /// </summary>
        public string BindingExpression
        {
            // Stored and copied as given, with no length or format rule in CheckAndComplete.
            get { return _BindingExpression; }
            set { _BindingExpression = value; }
        }

        /// <summary>
        /// 区域过滤条件
        /// </summary>
        public string FilterCondition
        {
            // CheckAndComplete allows an empty filter and at most 4000 characters.
            get { return _FilterCondition; }
            set { _FilterCondition = value; }
        }

        /// <summary>
        /// 数据区域录入时的顺序取值
        /// </summary>
        public int InputOrderFieldID
        {
            // Only stored and copied; no range check applies.
            get { return _InputOrderFieldID; }
            set { _InputOrderFieldID = value; }
        }

        /// <summary>
        /// 采集区域排序的字段设置
        /// </summary>
        public String SortFieldsList
        {
            // The string is stored and copied as given; no parsing or format check happens in this
            // class.
            get { return _SortFieldsList; }
            set { _SortFieldsList = value; }
        }

        /// <summary>
        /// 保留浮动区域的行数
        /// </summary>
        public int RowsInFloatRegion
        {
            // CheckAndComplete uses 0 as its minimum, so a negative count of reserved rows fails.
            get { return _RowsInFloatRegion; }
            set { _RowsInFloatRegion = value; }
        }

        /// <summary>
        /// 汇总字段，汇总字段格式：所有符合条件的Code汇总字段Code[,require|noShow][;...]
        /// require:不必选的采集表单，必须为空
        /// noShow:汇总表中不显示的列
        /// 在汇总表形态定义时用到，初始化一次，则只读
        /// </summary>
        public String GatherFields { get; set; }

        /// <summary>
        /// 汇总配置，一共分三组
        /// 第1组:
        /// &lt;configuration&gt;
	    ///  &lt;createmode&gt;1&lt;/createmode&gt;　&lt;!-- &lt;!&ndash;EMS_NS_TABLE_CREATE_MODE;参见NvwaServiceBean.wsdl&ndash;&gt;--&gt;
	    ///  &lt;obtainfilter&gt;expression&lt;/obtainfilter&gt;　&lt;!-- 收集范围 任务ID;基础数据库;基表 --&gt;
	    ///  &lt;obtaindim&gt;&lt;/obtaindim&gt;　&lt;!-- 收集范围的额外维度 --&gt;
	    ///  &lt;customrangetype&gt;1&lt;/customrangetype&gt; --
	    ///&lt;/configuration&gt;
        /// 第2组:
        /// &lt;configuration&gt;
        ///  &lt;createmode&gt;1&lt;/createmode&gt;　&lt;!-- &lt;!&ndash;EMS_NS_TABLE_CREATE_MODE;参见NvwaServiceBean.wsdl&ndash;&gt;--&gt;
        ///  &lt;obtainfilter&gt;&lt;/obtainfilter&gt;　&lt;!-- 收集范围 任务ID;基础数据库;基表 --&gt;
        ///  &lt;customrangetype&gt;1&lt;/customrangetype&gt; --
        ///&lt;/configuration&gt;
        /// 第三组:
        /// &lt;configuration&gt;
        ///  &lt;createmode&gt;{0}&lt;/createmode&gt;　&lt;!-- &lt;!&ndash;EMS_NS_TABLE_CREATE_MODE;参见NvwaServiceBean.wsdl&ndash;&gt;--&gt;
        ///  &lt;obtainfilter&gt;&lt;/obtainfilter&gt;　&lt;!-- 收集范围 任务ID;基础数据库;基表 --&gt;
        ///  &lt;customrangetype&gt;{1}&lt;/customrangetype&gt; --
        ///&lt;/configuration&gt;
        /// </summary>
        public String GetherSetting { get; set; }

        /// <summary>
        /// 数据区域的更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 数据区域的服务器编码
        /// </summary>
        public String ServerCode { get; set; }

        /// <summary>
        /// 数据区域的卡片录入的表单id
        /// </summary>
        public int CardInputFormID { get; set; }

        ///<summary>
        /// 检查和补全
        ///</summary>
        public override void CheckAndComplete()
        {
            // The base checks run before any of the region-specific rules below.
            base.CheckAndComplete();
            // The title gets both an empty check and a 1 to 300 length rule; the filter, by
            // contrast, may be empty.
            DefinitionCheck.StringEmptyCheck("数据区域检查错误", "数据域标题", this.Title);
            DefinitionCheck.StringLenCheck("数据区域检查错误", "数据域标题", 1, 300, this.Title);
            DefinitionCheck.StringLenCheck("数据区域检查错误", "区域记录过滤条件", 0, 4000, this.FilterCondition);
            DefinitionCheck.IntValueCheck("数据区域检查错误", "每页记录数", 0, null, this.ListPageSize);
            // The minimum here is the current RegionLeft rather than a constant, so the rectangle
            // must not be reversed horizontally. The next line applies the same rule vertically
            // with RegionTop and RegionBottom.
            DefinitionCheck.IntValueCheck("数据区域检查错误", "区域右侧坐标", RegionLeft, null, this.RegionRight);
            DefinitionCheck.IntValueCheck("数据区域检查错误", "区域顶部坐标", RegionTop, null, this.RegionBottom);
            // Mirrors the RowsInFloatRegion rule: 0 is the minimum passed.
            DefinitionCheck.IntValueCheck("数据区域检查错误", "浮动区域的保留行数", 0, null, this.RowsInFloatRegion);
        }

        /// <summary>
        /// 拷贝属性
        /// </summary>
        /// <param name="dataRegion"></param>
        public void CopyFrom(DataRegionDefine dataRegion)
        {
            // Every settable property declared in this class is copied, plus the base Title and
            // Order.
            this.BindingExpression = dataRegion.BindingExpression;
            this.FilterCondition = dataRegion.FilterCondition;
            this.FormHasDataProof = dataRegion.FormHasDataProof;
            this.FormID = dataRegion.FormID;
            this.FullDeleteByForm = dataRegion.FullDeleteByForm;
            // The ID goes to the base field _ID directly, so this region takes on the source's
            // identity.
            this._ID = dataRegion.ID;
            this.InputOrderFieldID = dataRegion.InputOrderFieldID;
            this.ListPageSize = dataRegion.ListPageSize;
            this.RegionBottom = dataRegion.RegionBottom;
            this.RegionKind = dataRegion.RegionKind;
            this.RegionLeft = dataRegion.RegionLeft;
            this.RegionRight = dataRegion.RegionRight;
            this.RegionTop = dataRegion.RegionTop;
            this.SingleTableID = dataRegion.SingleTableID;
            this.SortFieldsList = dataRegion.SortFieldsList;
            this.Title = dataRegion.Title;
            this.Order = dataRegion.Order;
            this.RowsInFloatRegion = dataRegion.RowsInFloatRegion;
            // GatherFields and GetherSetting are copied unchanged, so a region copied from another
            // one carries the same gather configuration.
            this.GatherFields = dataRegion.GatherFields;
            this.GetherSetting = dataRegion.GetherSetting;
            this.ServerCode = dataRegion.ServerCode;
            this.UpdateTime = dataRegion.UpdateTime;
            this.CardInputFormID = dataRegion.CardInputFormID;
        }
    }

}
