/*
 * Holds the entity tree control's settings as plain properties behind IEntityTreeProvider, with no
 * logic of its own. These cover the view and group ids with their previous values, the task,
 * period and area, the query version date, the current entity, filter paging and view display
 * options.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class EntityTreeProvider : IEntityTreeProvider
    {
        public int EntityGroupId { get; set; }         
          
        public string AlertMessage { get; set; }
        
        public string KeyWords { get; set; }
        public bool HasRootNode { get; set; } //查看权限全控制（MANAGE、CREATE、DELETE）,无填报权限（USER）是，是否显示根节点       
        public int EntityViewId { get; set; }
        public int OldEntityViewId { set; get; }
        public int OldEntityGroupId { set; get; }
        public bool CanChangeView { set; get; }        
        public int TaskId { set; get; }
        public string PeriodId { set; get; }
        public string AreaCode { set; get; }
        public long QueryVersionDate { set; get; }
        public string DefaultEntityKey { set; get; }
        public string SetCanChangeView { set; get; }
        public bool DSLoaded { set; get; }
        public string ModelNameBase { set; get; }

        public EntityData CurrentEntity { get; set; }

        public int FilterPageIndex
        {
            get;
            set;
        }

        public int FilterPageCount
        {
            get;
            set;
        }
        
        public bool IsDefaultSelectLastEntity
        {
            get;
            set;
        }
       
        public string[][] AllViews { get; set; }
        public int DisPlayViewMode { get; set; }
       /// <summary>
       /// Holds a data set name. The data set models in this code reload on a reset message only
       /// when that message's BindDS equals their own Name.
       /// </summary>
       public string BindDS { get; set; }
       public int AuthorityOperations { get; set; }
       
       public string ShowFlag { get; set; }
       public int ShowEntityViewId { get; set; }
       public int ShowEntityGroupId { get; set; }
    }
}
