/*
 * Server-side model for the source task and period picker, built on the plain ITaskSelectProvider.
 * Like the destination model, it limits tasks to the init parameters' default groups when there
 * are any. It overrides the send step so the picked selection is only kept in TaskSelectResult for
 * other code to read.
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
using CaltaFen.ROL.Portal.Modules.Common;


namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [ModelAttribute]
    public class SourTaskSelectModel : TaskSelectModelBase<ITaskSelectProvider>
    {
        /// <summary>
        /// 源任务时期的选择结果
        /// </summary>
        public MSGTaskSelect TaskSelectResult { get; private set; }

        protected override string[] GetFilterGroupNames()
        {
            string filterGroupNames = string.Empty;
            // A ';'-separated value such as "A;B" gives ["A","B"]. Otherwise the base class's
            // groups apply.
            if (ModuleInitPara.InitParam.TryGetDefaultTaskGroup(this, out filterGroupNames))
                return filterGroupNames.Split(';');
            return base.GetFilterGroupNames();
        }

        /// <summary>
        /// args is ignored and nothing is forwarded, so TaskSelectResult stays null until a
        /// selection is made.
        /// </summary>
        protected override void SendTaskSelectMessage(MSGTaskSelect msgTaskSelect, JsonObject args)
        {
            TaskSelectResult = msgTaskSelect;

        }
        /// <summary>
        /// Must equal the ModelName SourDesTaskPeriod puts in MainSourEntryDiv's options, which
        /// links that client picker to this model.
        /// </summary>
        protected override string ModelName
        {
            get { return "SourTaskSelectClient"; }
        }

        public SourTaskSelectModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
