/*
 * Static helpers for the formula-mapping screen. They look up the selected form code and scheme
 * through the form tree and scheme list models named after the formula-mapping ModelName. They
 * also validate these values and pass a save on to FormulaMappingGridModel.
 */
using System;

namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    using CaltaFen.ROL.UI.Model;
    using System.Web;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Common.FormSelect.FormTree;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    public class FormulaArgConst
    {
        public const string Colon = ":";
        public const string Equal = "=";

        public static bool SaveFormData(ModelDomain domain, string formCode, int schemeId)
        {
            // An empty code and a scheme id of 0 both count as nothing set. On success the method
            // always returns true, and failures surface as exceptions.
            if (string.IsNullOrEmpty(formCode) || schemeId == 0)
            {
                throw new ApplicationException("没有进行任何设置");
            }

            //保存表格
            string gridName = FormulaMappingConst.GetTableGridName();
            // The grid is found by the formula table-grid name and stores its rows against this
            // form code and scheme.
            FormulaMappingGridModel.SaveFormData(domain, gridName, formCode, schemeId);
            return true;
        }

        public static BaseMappingConst FormulaMappingConst
        {
            get { return BaseMappingConst.FormulaMappingConst; }
        }

        public static string GetFormCode(ModelDomain domain)
        {
            return FormTreeFormModel.GetSelectFormCode(domain, GetFormTreeModelName());
        }

        public static bool IsFormDefineSelect(ModelDomain domain)
        {
            return FormTreeFormModel.IsSelectFormCode(domain, GetFormTreeModelName());
        }

        public static int GetSchemeId(ModelDomain domain)
        {
            return FormulaSchemeList.GetSchemeId(domain);
        }

        public static bool IsSelectScheme(ModelDomain domain)
        {
            return FormulaSchemeList.IsSelectSchemeId(domain);
        }

        /// <summary>
        /// 编码项是否可编辑，可编辑项必须在第三列
        /// </summary>
        public static bool CanEdit(int colNum)
        {
            return colNum == 2;
        }

        /// <summary>
        /// Unlike SaveFormData, a scheme id of 0 passes here; only negative values are rejected.
        /// </summary>
        internal static void CheckArgment(string formCode, int schemeId, int pageCount)
        {
            if (string.IsNullOrEmpty(formCode))
            {
                throw new ArgumentNullException("formCode");
            }

            if (schemeId < 0)
            {
                throw new ArgumentOutOfRangeException("schemeId");
            }

            if (pageCount < 0)
            {
                throw new ArgumentOutOfRangeException("pageCount");
            }
        }

        public static string GetFormTreeModelName()
        {
            // The name is the prefix joined to the formula ModelName, e.g. "FormTree" + ModelName;
            // GetFormCode and IsFormDefineSelect find the tree by this name.
            return "FormTree" + FormulaMappingConst.ModelName;
        }

        public static string GetFormulaSchemeListName()
        {
            return "FormulaSchemeList" + FormulaMappingConst.ModelName;
        }

        internal static void IniFormulaSchemeList(ModelDomain Domain)
        {
            FormulaSchemeList.InitFormulaSchemeList(Domain);
        }
    }

}
