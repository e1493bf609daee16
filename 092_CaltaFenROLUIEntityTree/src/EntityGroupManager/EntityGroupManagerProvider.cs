/*
 * Auto-property store for the manager page's form state. EntityGroupManagerModel writes GroupName,
 * Description, MatchedFormula and SelectedEntity into it, and no property has logic or a default
 * beyond null and false.
 */
using System.Web;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    public class EntityGroupManagerProvider : WebFromProvider, IEntityGroupManagerProvider
    {
        public string GroupName
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string ParentGroup
        {
            get;
            set;
        }

        public string MatchedFormula
        {
            get;
            set;
        }

        public string SelectedEntity
        {
            get;
            set;
        }

        public string SelectedParentGroup
        {
            get;
            set;
        }

        public bool GetAutoGroup
        {
            get;
            set;
        }
    }
}
