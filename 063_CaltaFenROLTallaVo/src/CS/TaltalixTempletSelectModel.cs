using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.CS.TallaVo;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.TallaVo.CS
{
    /// <summary>
    /// The Taltalix scheme chooser (048 TaltalixTempletSelect, ModelNTaltalixTempletSelect): Init gives the
    /// transfer schemes (SYS_TRANSFERSCHEME) as TaltalixTempletGroup and, for the first, its task;
    /// TaltalixTempletChange gives the task of the chosen scheme (CurrentTaltalixTemplet). The task's
    /// periods and data areas (TaskChanged) and the chosen task, period and data area (Submit) are the
    /// print task chooser's (074 PrintTaskSelectModel), whose provider members this window binds too.
    /// </summary>
    public class TaltalixTempletSelectModel : PrintTaskSelectModel
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "Init":
                    IList<TaltalixSchemeBaseInfo> schemes = TaltalixAccessFactory.GetTaltalixSchemeAccess(false).QueryAllSchemeBaseInfo(Context);
                    Provider["TaltalixTempletGroup"] = schemes.Select(s => new TaltalixTempletGroupItem(s.SchemeGuid, s.Title)).ToList();
                    if (schemes.Count > 0)
                    {
                        Provider["CurrentTaltalixTemplet"] = schemes[0].SchemeGuid;
                        LoadSchemeTask();
                    }
                    break;
                case "TaltalixTempletChange":
                    LoadSchemeTask();
                    break;
                default:
                    base.Action(name);
                    break;
            }
        }

        /// <summary>The chosen scheme's task as the only task item, with its periods and data areas.</summary>
        private void LoadSchemeTask()
        {
            TaltalixSchemeBaseInfo scheme = TaltalixAccessFactory.GetTaltalixSchemeAccess(false)
                .QuerySchemeBaseInfo(Context, (Guid)Provider["CurrentTaltalixTemplet"]);
            var task = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).QueryTaskDefine(scheme.RoTaskId);
            Provider["TaskItems"] = new ListItems { Items = new List<string> { task.Title }, Id = new List<int> { task.ID }, SelectedIndex = 0 };
            Provider["TaskId"] = task.ID.ToString();
            SendMessage("PrintTaskSelectModel", new MSGTaskDDChanged(task, EntityUtil.GetPeriodEntityView(Context, task)));
        }
    }
}
