/*
 * Web list model that shows the formula schemes of the current task and selects the first one
 * after loading. On the first page load it fills itself only when the session holds the
 * formula-mapping source; other code can fill it through InitFormulaSchemeList. GetSchemeId and
 * IsSelectSchemeId read the selection, and all three static helpers find the list in a domain by
 * its fixed name. Selecting an item sends a MsgSchemeListChange message.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.FormulaMapping
{
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Model;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using System;
    using System.Collections.Generic;

    [ModelAttribute]
    public class FormulaSchemeList : WebList, CaltaFen.ROL.UI.Controls.Actions.ISelect
    {
        public FormulaSchemeList(string name, ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Postbacks keep the existing items and selection.
            if (this.IsPostBack) // 如果不是第一次加载这个页面，则不用初始化公式方案树
                return;

            if (System.Web.HttpContext.Current.Session[BaseMappingConst.FormulaMappingConst.SessionSource] != null) // 说明是列表映射，需要初始化公式方案树
            {
                Provider.Tag = "load";
                this.LoadScheme();
            }
        }

        private void LoadScheme()
        {
            int taskId = this.FormulaMappingConst.GetTaskId(this.Domain);
            ICollection<FormulaSchemeDefine> schemes = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskId);
            // Returning here when no schemes exist avoids GetAllSchemes, which throws in that
            // case; the list is then left unchanged.
            if (schemes == null || schemes.Count == 0)
                return;

            FormulaSchemeDefine firstScheme;
            this.Provider.Items = this.GetAllSchemes(out firstScheme);

            // firstScheme is non-null here because the collection was non-empty; the selected key
            // is its ID as text.
            this.Provider.SelectedKeys = new string[1] { firstScheme.ID.ToString() };
        }

        public static int GetSchemeId(ModelDomain domain)
        {
            if (domain == null)
                throw new ArgumentNullException("domain");

            // A missing list or an empty selection throws and no default is returned; the selected
            // item's Name is then parsed with Convert.ToInt32, which throws if it is not a number.
            FormulaSchemeList formulaSchemeList = domain[FormulaArgConst.GetFormulaSchemeListName()] as Mapping.FormulaMapping.FormulaSchemeList;
            if (formulaSchemeList == null)
                throw new NullReferenceException("类型转换失败，无法查询到公式方案list模型");

            if (formulaSchemeList.Provider.SelectedItems == null || formulaSchemeList.Provider.SelectedItems.Length == 0)
                throw new NullReferenceException("没有选择任何公式方案");

            return Convert.ToInt32(formulaSchemeList.Provider.SelectedItems[0].Name);
        }

        public static bool IsSelectSchemeId(ModelDomain domain)
        {
            if (domain == null)
                throw new ArgumentNullException("domain");

            FormulaSchemeList formulaSchemeList = domain[FormulaArgConst.GetFormulaSchemeListName()] as Mapping.FormulaMapping.FormulaSchemeList;
            if (formulaSchemeList == null)
                throw new NullReferenceException("类型转换失败，无法查询到公式方案list模型");

            // Unlike GetSchemeId, having no selection gives false, but a missing list still
            // throws.
            if (formulaSchemeList.Provider.SelectedItems == null || formulaSchemeList.Provider.SelectedItems.Length == 0)
                return false;
            else
                return true;
        }

        public static void InitFormulaSchemeList(ModelDomain domain)
        {
            if (domain == null)
                throw new ArgumentNullException("domain");

            FormulaSchemeList formulaSchemeList = domain[FormulaArgConst.GetFormulaSchemeListName()] as Mapping.FormulaMapping.FormulaSchemeList;
            if (formulaSchemeList == null)
                throw new NullReferenceException("类型转换失败，无法查询到公式方案list模型");

            formulaSchemeList.LoadScheme();
        }

        private BaseMappingConst FormulaMappingConst { get { return BaseMappingConst.FormulaMappingConst; } }

        private WebListItem[] GetAllSchemes(out FormulaSchemeDefine firstScheme)
        {
            int taskId = this.FormulaMappingConst.GetTaskId(this.Domain);
            ICollection<FormulaSchemeDefine> schemes = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskId);
            if (schemes == null || schemes.Count == 0)
                throw new NullReferenceException(string.Format("任务{0}参数有误，无法查找到任何公式方案", taskId));

            // Items keep the collection's enumeration order, and the first one enumerated becomes
            // firstScheme.
            WebListItem[] items = new WebListItem[schemes.Count];
            int i = 0;
            firstScheme = null;
            foreach (FormulaSchemeDefine exp in schemes)
            {
                if (i == 0)
                    firstScheme = exp;
                WebListItem item = new WebListItem(exp.ID.ToString(), exp.Title);
                items[i++] = item;
            }
            return items;
        }

        public void Select()
        {
            this.SendMessage(new MsgSchemeListChange());
        }
    }

    /// <summary>
    /// A message with no members; only its type is sent.
    /// </summary>
    public class MsgSchemeListChange
    {

    }
}
