/*
 * Server-side model for the destination task and period picker. It narrows the task list to the
 * default task groups from the module's init parameters when there are any. It overrides the send
 * step so that the chosen selection is only stored in TaskSelectResult, where other code reads it.
 */
using System;
using System.Web;
using CaltaFen.ROL.Definitions.Basic;
using CaltaFen.ROL.UI.EntityTree;
using Portal;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Binding;
using CaltaFen.ROL.UI.Model.Events;
using CaltaFen.ROL.UI.Model.Transport;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.BasicBizServices.FieldFilter;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.CommData;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model.Base;
using CaltaFen.ROL.UI.Model.Json;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [ModelAttribute]
    public class DesTaskSelectModel : TaskSelectModelBase<IDesTaskSelectProvider>
    {
        /// <summary>
        /// 目标任务时期的选择结果
        /// </summary>
        public MSGTaskSelect TaskSelectResult { get; private set; }

        protected override string[] GetFilterGroupNames()
        {
            string filterGroupNames = string.Empty;
            // TryGetDefaultTaskGroup yields a ';'-separated list, so "G1;G2" becomes ["G1","G2"].
            // Without a default group the base class's groups are used.
            if (ModuleInitPara.InitParam.TryGetDefaultTaskGroup(this, out filterGroupNames))
                return filterGroupNames.Split(';');
            return base.GetFilterGroupNames();
        }

        /// <summary>
        /// Only stores the message and ignores args, so TaskSelectResult stays null until a
        /// selection arrives.
        /// </summary>
        protected override void SendTaskSelectMessage(MSGTaskSelect msgTaskSelect, JsonObject args)
        {
            TaskSelectResult = msgTaskSelect;
        }


        /// <summary>
        /// Matches the ModelName that SourDesTaskPeriod writes into MainDesEntryDiv's options,
        /// which ties that client picker to this model.
        /// </summary>
        protected override string ModelName
        {
            get { return "DesTaskSelectClient"; }
        }

        public DesTaskSelectModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
