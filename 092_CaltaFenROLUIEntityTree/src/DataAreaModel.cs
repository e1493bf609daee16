/*
 * Lists the active data areas and keeps the selection in step with the task selector. The first
 * load fills the items and selects the first area. Every MSGTaskDDChanged message, registered in
 * OnInit, reselects from the profile entry for the new task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 数据分区模型: lists the active data areas and, when a task is chosen, selects the one
    /// remembered in the profile for that task (else the first).
    /// </summary>
    [Model]
    public class DataAreaModel : WebList
    {
        public DataAreaModel(string name, ScopeCode scope) : base(name, scope) { }

        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            Register<MSGTaskDDChanged>(OnTaskChanged);
        }

        public override void OnLoad(HttpContext context)
        {
            // Postbacks keep the items and selection that the provider already holds.
            if (IsPostBack) return;
            IList<DataAreaDefine> areas = EntityUtil.GetAllActiveDataAreas(Context);
            Provider.Items = areas.Select(a => new WebListItem(a.Code, a.Title, a.Description)).ToArray();
            if (areas.Count > 0)
            {
                Provider.SelectedKeys = new string[] { areas[0].Code };
            }
        }

        protected void OnTaskChanged(object sender, MSGTaskDDChanged msg)
        {
            try
            {
                IList<DataAreaDefine> areas = EntityUtil.GetAllActiveDataAreas(Context);
                if (areas.Count == 0) return;
                string code = CurrentTaskOperatorAtProfile.GetDataAreaFromProfile(Context, msg.CurrentTask.ID);
                // A missing or unknown profile code falls back to the first area. With areas A and
                // B, a stored B selects B, and no stored code selects A.
                DataAreaDefine area = areas.FirstOrDefault(a => a.Code == code) ?? areas[0];
                Provider.SelectedKeys = new string[] { area.Code };
            }
            catch (Exception)
            {
                // Any failure while reading the areas or the profile leaves the selection
                // unchanged and only sets the alert text.
                Provider.AlertMessage = "数据分区加载失败！";
            }
        }
    }
}
