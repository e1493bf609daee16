using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.EntityTree
{
    public partial class EntityTree
    {
        protected WebDataSetControl EntityTree_SelectEntitysDS;

        protected WebDataSetControl EntityTree_EntitysDS;

        protected BorderLayoutDiv BorderLayoutDiv1;

        protected BorderLayoutDiv ContainerDiv;

        protected BorderLayoutDiv BorderLayoutDiv2;

        protected TreeControl EntityTree_Entitys_WebTreeControl;

        protected BorderLayoutDiv BorderLayoutDiv3;

        protected BorderLayoutDiv BorderLayoutDiv4;

        protected BorderLayoutDiv BorderLayoutDiv5;

        protected WebListControl EntityTree_EntityFilter_WebListControl;

        protected BorderLayoutDiv BorderLayoutDiv6;

        protected BorderLayoutDiv BorderLayoutDiv7;
    }
}
