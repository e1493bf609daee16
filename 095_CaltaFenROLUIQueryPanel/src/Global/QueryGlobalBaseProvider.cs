/*
 * Holds state shared across the query panels as plain auto-properties on a StudioProvider, exposed
 * through IQueryGlobalBaseProvider. It does no validation or coordination, so the code that reads
 * and writes each value must agree on its format.
 */
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Base;
using CaltaFen.ROL.UI.EntityTree;


namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    /// <summary>
    /// 查询模板共用状态数据提供器
    /// </summary>
    public class QueryGlobalBaseProvider : StudioProvider, IQueryGlobalBaseProvider
    {
        #region 属性显式实现

        public int ModalId { get; set; }

        public int[] TaskIds { get; set; }

        public string Condition { get; set; }

        public QueryDragDefine[] ConditionDrags { get; set; }

        /// <summary>
        /// Same MSGSelectEntitys type that SelectModel casts its entity selection to when building
        /// a block.
        /// </summary>
        public MSGSelectEntitys SelectUnits { get; set; }

        public string DataArea { get; set; }

        public bool IsQueryMode { get; set; }

        public bool CanEdit { get; set; }

        public bool IsShowConditionDialog { get; set; }

        public bool IsModifyed { get; set; }

        public bool IsDataModifyed { get; set; }

        public bool CanDig { get; set; }

        public string EntityKey { get; set; }

        public string EntityTitle { get; set; }

        public string Period { get; set; }

        public string SetMingCiClient { get; set; }

        public string SetMingCiValue { get; set; }

        public string GetMingCiValue { get; set; }

        public string TxtCondition { get; set; }

        public string GetClientCondition { get; set; }

        public string SetServerCondition { get; set; }

        public string GetFormula { get; set; }

        public string IsConditionValidate { get; set; }

        public bool Setting { get; set; }

        public bool CanChangerange { get; set; }

        public string ExportHtml { get; set; }

        public string OwnblockId { get; set; }

        public string TransBlockId { get; set; }
        #endregion
    }
}
