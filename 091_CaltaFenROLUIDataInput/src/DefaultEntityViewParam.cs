/*
 * Builds the choice list for a parameter editor: a fixed first item keyed "default", then one flat
 * tree item per entity view of the given task, keyed by the view id, then the success marker. The
 * list comes from an iterator, so the entity view lookup runs only once a caller enumerates past
 * the first item.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput
{
    public class DefaultEntityViewParam : ParaDefine
    {
        public DefaultEntityViewParam() { }
        /// <summary>
        /// Fills the inherited parameter fields and tags the definition with its fixed define type
        /// string.
        /// </summary>
        public DefaultEntityViewParam(string paramName, ParaDataType paramType, string paramTitle)
        {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = paramTitle;
            this.ParaDefineType = "DefaultEntityView";
        }

        public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, CaltaFen.Nep.IContext rolContext)
        {

            var treeItem1 = new Controls.TreeItem();
            treeItem1.Key = "default";
            treeItem1.HasChildren = false;
            treeItem1.Title = "不设置";
            yield return treeItem1;

            var entityViews = EntityViewUtil.GetAllEntittyViews(rolContext, task);
            foreach (EntityViewDefine define in entityViews)
            {
                var treeItem = new Controls.TreeItem();
                treeItem.Key = define.ID.ToString();
                treeItem.HasChildren = false;
                treeItem.Title = define.Title;
                yield return treeItem;
            }
            // The success marker always comes last, after every view item, even when the task has
            // no views.
            yield return Controls.Data.DataItem.ON_SUCCESS;
        }
         
    }
}
