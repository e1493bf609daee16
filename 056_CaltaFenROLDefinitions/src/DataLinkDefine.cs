/*
 * Holds the serializable definition of one data link: the data region it belongs to, its row and
 * column cell position, its link and binding expressions, its selector view, and its edit and enum
 * display settings. Callers set the properties and may call FixProperties to run a non-empty title
 * through the 300-character limit. They then call CheckAndComplete, which runs the base checks
 * before its own title, region and position rules. CopyFrom overwrites this instance with another
 * link's values, including its ID. ObjCaption builds a display name from the position or, failing
 * that, from the ID.
 */
using System;
using System.Data.Common;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据链接定义
    /// </summary>
    [Serializable]
    public class DataLinkDefine : BaseDefine
    {     
        private int _DataRegionID;
        private string _LinkExpression;
        private string _BindingExpression;
        private int _PosX;
        private int _PosY;
        private int _ColNum;
        private int _RowNum;
        private int _SelectorViewID;
        /// <summary>
        /// Defaults to dl_Default, so a link built without setting EditMode still carries a defined
        /// mode.
        /// </summary>
        private DataLinkEditMode _EditMode = DataLinkEditMode.dl_Default;

        /// <summary>
        /// Backs RuntimeInfo. CopyFrom never touches it, so a link that is copied into keeps its
        /// own runtime object.
        /// </summary>
        private object _runtimeInfo;

        /// <summary>
        /// 数据域编号
        /// </summary>
        public int DataRegionID
        {
            get { return _DataRegionID; }
            set { _DataRegionID = value; }
        }

        /// <summary>
        /// 单元格对象名称
        /// </summary>
        public string ObjCaption
        {
            get
            {
                // Both numbers must be positive to use the cell form. A link with RowNum 0 or
                // ColNum 0, which CheckAndComplete still accepts, falls back to the ID form.
                if ((ColNum > 0) && (RowNum > 0))
                {
                    // Row comes before column: RowNum 3 and ColNum 5 give 数据链接[3,5].
                    return string.Format("数据链接[{0},{1}]", RowNum, ColNum);
                }
                else
                {
                    // With ID 12 and no full position, this gives 数据链接12.
                    return string.Format("数据链接{0}", ID);
                }
            }
        }

        /// <summary>
        /// 链接表达式
        /// </summary>
        public string LinkExpression
        {
            get { return _LinkExpression; }
            set { _LinkExpression = value; }
        }

        /// <summary>
        /// 绑定表达式
        /// </summary>
        public string BindingExpression
        {
            get { return _BindingExpression; }
            set { _BindingExpression = value; }
        }

        /// <summary>
        /// 仅供查询用
        /// </summary>
        public int PosX
        {
            get { return _PosX; }
            set { _PosX = value; }
        }

        /// <summary>
        /// 仅供查询用
        /// </summary>
        public int PosY
        {
            get { return _PosY; }
            set { _PosY = value; }
        }

        /// <summary>
        /// 数据链接所在列号
        /// </summary>
        public int ColNum
        {
            get { return _ColNum; }
            set { _ColNum = value; }
        }

        /// <summary>
        /// 数据链接所在行号
        /// </summary>
        public int RowNum
        {
            get { return _RowNum; }
            set { _RowNum = value; }
        }

        /// <summary>
        /// 选择器视图代码
        /// </summary>
        public int SelectorViewID
        {
            get { return _SelectorViewID; }
            set { _SelectorViewID = value; }
        }

        /// <summary>
        /// 数据链接编辑模式
        /// </summary>
        public DataLinkEditMode EditMode
        {
            get { return _EditMode; }
            set { _EditMode = value; }
        }

        /// <summary>
        /// 枚举显示类型
        /// </summary>
        public DataLinkEnumStyle EnumStyle { get; set; }

        /// <summary>
        /// 是否已生成加密的表单字段
        /// </summary>
        public bool FormMaked { get; set; }

        /// <summary>
        /// 不做业务用途，仅供界面或者其他程序开发用，带入其他属性
        /// </summary>
        public object RuntimeInfo
        {
            get { return _runtimeInfo; }
            set { _runtimeInfo = value; }
        }

        /// <summary>
        /// 修正数据链接的属性
        /// </summary>
        public void FixProperties()
        {
            // Null or empty titles are skipped. A non-empty one goes through
            // DefinitionCheck.CalcLength with 300, the same upper bound that CheckAndComplete
            // applies to Title.
            if (!String.IsNullOrEmpty(this.Title))
            {
                this.Title = DefinitionCheck.CalcLength(this.Title, 300);
            }
        }


        /// <summary>
        /// 取得或设置数据链接的更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 取得或设置数据链接的服务器编码
        /// </summary>
        public String ServerCode { get; set; }

        public bool UseRowCond { get; set; }

        public bool UseColCond { get; set; }

        public bool FilterEnumItemByAuthority { get; set; }

        public int EnumItemFilterSrcLinkId { get; set; }

        /// <summary>
        /// 检查和补全
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            // Title must be 1 to 300 characters long, so an empty title fails here even though
            // FixProperties leaves empty titles alone.
            DefinitionCheck.StringLenCheck("数据链接检查错误", "数据链接标题", 1, 300, Title);

            // A link must point at a region: a DataRegionID below 1, including the default 0,
            // fails.
            DefinitionCheck.IntValueCheck("数据链接检查错误", "所属数据域主键", 1, null, DataRegionID);

            // Column and row only need to be non-negative, so 0 passes here even though ObjCaption
            // then switches to the ID form.
            DefinitionCheck.IntValueCheck("数据链接检查错误", "数据链接栏编号", 0, null, ColNum);
            DefinitionCheck.IntValueCheck("数据链接检查错误", "数据链接行编号", 0, null, RowNum);
        }

        /// <summary>
        /// 拷贝属性
        /// </summary>
        /// <param name="dataLink"></param>
        public void CopyFrom(DataLinkDefine dataLink)
        {
            // Every settable property declared in this class except RuntimeInfo is copied, along
            // with the base ID, Title and Order.
            this.BindingExpression = dataLink.BindingExpression;
            this.ColNum = dataLink.ColNum;
            this.DataRegionID = dataLink.DataRegionID;
            this.EditMode = dataLink.EditMode;
            // The ID is written to the base field _ID directly, so the copy takes on the source's
            // identity instead of keeping its own.
            this._ID = dataLink.ID;
            this.LinkExpression = dataLink.LinkExpression;
            this.PosX = dataLink.PosX;
            this.PosY = dataLink.PosY;
            this.RowNum = dataLink.RowNum;
            this.SelectorViewID = dataLink.SelectorViewID;
            this.Title = dataLink.Title;
            this.Order = dataLink.Order;
            this.EnumStyle = dataLink.EnumStyle;

            this.UseColCond = dataLink.UseColCond;
            this.UseRowCond = dataLink.UseRowCond;
            this.FormMaked = dataLink.FormMaked;
            this.ServerCode = dataLink.ServerCode;
            this.UpdateTime = dataLink.UpdateTime;
            this.FilterEnumItemByAuthority = dataLink.FilterEnumItemByAuthority;
            this.EnumItemFilterSrcLinkId = dataLink.EnumItemFilterSrcLinkId;
        }
    }
}
