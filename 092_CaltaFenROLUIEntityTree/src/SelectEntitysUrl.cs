using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// Builds the address of the entity selection page (SelectEntitys.ascx) for a task, an entity
    /// view or an entity group; the page reads each setting from the query string under the name
    /// of the provider value it fills (Domains, TaskId, TaskIdToFindView, EntityViewId,
    /// EntityGroupId, DisplayMode, Period, DataArea, QueryVersionDate, OperateName,
    /// CanChangeView).
    /// </summary>
    public class SelectEntitysUrl
    {
        public const string PageUrl = "~/Modules/Entity/EntityTree/SelectEntitys.ascx";

        private int _taskId;
        private int _taskIdToFindView;
        private int _entityViewId;
        private int _entityGroupId;

        private SelectEntitysUrl()
        {
        }

        /// <summary>
        /// For a task: the page finds the task's entity view itself (TaskIdToFindView).
        /// </summary>
        public static SelectEntitysUrl CreateInstanceForTask(int taskId, IContext context)
        {
            return new SelectEntitysUrl { _taskId = taskId, _taskIdToFindView = taskId };
        }

        public static SelectEntitysUrl CreateInstanceForEntityView(int entityViewId)
        {
            return new SelectEntitysUrl { _entityViewId = entityViewId };
        }

        public static SelectEntitysUrl CreateInstanceForEntityView(int entityViewId, int taskId)
        {
            return new SelectEntitysUrl { _entityViewId = entityViewId, _taskId = taskId };
        }

        public static SelectEntitysUrl CreateInstanceForEntityGroup(int entityViewId, int entityGroupId, int taskId)
        {
            return new SelectEntitysUrl { _entityViewId = entityViewId, _entityGroupId = entityGroupId, _taskId = taskId };
        }

        /// <summary>
        /// The domains the page's models join, as a script array, e.g. "['Client']".
        /// </summary>
        public string Domains { get; set; }

        public bool CanChangeView { get; set; }

        public int DisplayMode { get; set; }

        public string Period { get; set; }

        public string DataArea { get; set; }

        /// <summary>
        /// The version date as DateTime.ToBinary(); 0 leaves it to the page.
        /// </summary>
        public long QueryVersionDate { get; set; }

        /// <summary>
        /// Tags the selection message, so that only the model that opened the page takes it.
        /// </summary>
        public string OperateName { get; set; }

        public string GetSelectEntitysUrl()
        {
            var args = new List<KeyValuePair<string, string>>();
            if (Domains != null)
            {
                args.Add(new KeyValuePair<string, string>("Domains", Domains));
            }
            if (_taskId > 0)
            {
                args.Add(new KeyValuePair<string, string>("TaskId", _taskId.ToString()));
            }
            if (_taskIdToFindView > 0)
            {
                args.Add(new KeyValuePair<string, string>("TaskIdToFindView", _taskIdToFindView.ToString()));
            }
            if (_entityViewId > 0)
            {
                args.Add(new KeyValuePair<string, string>("EntityViewId", _entityViewId.ToString()));
            }
            if (_entityGroupId > 0)
            {
                args.Add(new KeyValuePair<string, string>("EntityGroupId", _entityGroupId.ToString()));
            }
            args.Add(new KeyValuePair<string, string>("DisplayMode", DisplayMode.ToString()));
            args.Add(new KeyValuePair<string, string>("CanChangeView", CanChangeView ? "true" : "false"));
            if (Period != null)
            {
                args.Add(new KeyValuePair<string, string>("Period", Period));
            }
            if (DataArea != null)
            {
                args.Add(new KeyValuePair<string, string>("DataArea", DataArea));
            }
            if (QueryVersionDate != 0)
            {
                args.Add(new KeyValuePair<string, string>("QueryVersionDate", QueryVersionDate.ToString()));
            }
            if (!string.IsNullOrEmpty(OperateName))
            {
                args.Add(new KeyValuePair<string, string>("OperateName", OperateName));
            }

            var url = new StringBuilder(PageUrl);
            for (int i = 0; i < args.Count; i++)
            {
                url.Append(i == 0 ? '?' : '&').Append(args[i].Key).Append('=').Append(HttpUtility.UrlEncode(args[i].Value));
            }
            return url.ToString();
        }
    }
}
