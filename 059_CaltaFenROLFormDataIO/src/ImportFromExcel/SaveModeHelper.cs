/*
 * Decides from a float region's data links whether an import may only update rows matched by
 * business key. The constructor resolves the region's table from the first link whose expression
 * parses as a field ID. It collects the links bound to that table's business-key fields and checks
 * whether any key field is text-typed. It then sets IsOnlyUpdateMode when no key field is text and
 * some key link is disabled. SaveFormDataBAT reads IsOnlyUpdateMode and BizKeyDataLinks to choose
 * between matching rows by key and syncing them by position.
 */
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    /// <summary>
    /// 导入模式助手类
    /// ①仅更新模式：
    ///     含有仅读BizKey数据链接
    ///     不允许多个BizKey字段，并存仅读和可读数据链接（需要修改辅助代码）
    ///     不可向表追加行
    /// </summary>
    class SaveModeHelper
    {
        #region 变量
        IList<DataLinkDefine> allLinks;
        /// <summary>
        /// Table of the first resolvable link; all links are assumed to belong to it.
        /// </summary>
        TableDefine tableDefine;
        readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        #endregion

        #region 属性
        public List<DataLinkDefine> BizKeyDataLinks { get; set; }
        public bool IsAllowBizkeyMore { get; set; }
        public bool HasError { get; set; }
        public bool HasOnlyReadDataLink { get; set; }
        public bool IsOnlyUpdateMode { get; set; }
        #endregion

        #region 构造
        public SaveModeHelper(IList<DataLinkDefine> links)
        {
            allLinks = links;
            // HasError starts true and is cleared only once a link resolves to a table. If none
            // does, BizKeyDataLinks stays null and IsOnlyUpdateMode false.
            HasError = true;
            if (allLinks != null)
            {
                foreach (var link in allLinks)
                {
                    try
                    {
                        // A link whose expression is not a numeric field ID, or does not resolve,
                        // is skipped and the next one is tried.
                        FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(int.Parse(link.LinkExpression));
                        tableDefine = _dataDefineRuntimeCtl.QueryTableDefine(field.OwnerTableID);
                        HasError = false;
                        break;
                    }
                    catch
                    {
                        ;
                    }
                }
            }
            if (HasError == false)
            {
                BizKeyDataLinks = _GetBizKeyDataLinks();
                IsAllowBizkeyMore = _IsAllowBizkeyMore();

                foreach (var biz in BizKeyDataLinks)
                {
                    if (biz.EditMode == DataLinkEditMode.Disable)
                    {
                        HasOnlyReadDataLink = true;
                        break;
                    }
                }

                // Example: a table whose single key field is numeric and whose key link is
                // disabled gives only-update mode; a text key field rules it out.
                if (!IsAllowBizkeyMore && HasOnlyReadDataLink)
                {
                    IsOnlyUpdateMode = true;
                }
            }
        }
        #endregion

        #region 内部函数

        /// <summary>
        /// Keeps the links whose parsed field ID is among the table's business-key field IDs, in
        /// link order; links with non-numeric expressions are skipped.
        /// </summary>
        private List<DataLinkDefine> _GetBizKeyDataLinks()
        {
            int[] fieldKeys = tableDefine.BizKeyFieldsID;
            List<DataLinkDefine> result = new List<DataLinkDefine>();
            foreach (var link in allLinks)
            {
                try
                {
                    if (fieldKeys.Contains<int>(int.Parse(link.LinkExpression)))
                    {
                        result.Add(link);
                    }
                }
                catch
                {
                    ;
                }
            }
            return result;
        }

        /// <summary>
        /// True as soon as any business-key field is text-typed, false when none is.
        /// </summary>
        private bool _IsAllowBizkeyMore()
        {
            int[] fieldKeys = tableDefine.BizKeyFieldsID;
            foreach (var fieldKey in fieldKeys)
            {
                FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(fieldKey);
                if (field.ValueType == FieldValueType.FIELD_TYPE_TEXT)
                {
                    //跳过mrvCode这种允许多值的字段
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
