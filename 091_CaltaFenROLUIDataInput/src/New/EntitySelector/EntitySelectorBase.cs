/*
 * Implements the entity (unit) selector model. It keeps the current entity keys parsed from
 * Provider and raises task- and entity-selection events. Select reads the chosen task, period,
 * data area and entity from Provider and initializes the global IPFSServices with them. It then
 * fires the events and writes the current unit, period and title into the ROL environment
 * variables. PushEntity and PopEntity temporarily swap the cached keys on a stack to simulate
 * another entity's context.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New.EntitySelector
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class EntitySelectorBase : Model, IEntitySelector, CaltaFen.ROL.UI.DataInput.Plugin.IEntitySelector, IPluginModel
    {
        private readonly PriorityEvent<EntitySelectNotify> _onEntitySelect = new PriorityEvent<EntitySelectNotify>();
        private readonly PriorityEvent<TaskChangeNotify> _onTaskSelect = new PriorityEvent<TaskChangeNotify>();

        private NameValueSet _entityKeys;

        #region Overrides of Model

        /// <summary>
        /// Names other than "EntitySelect" are ignored.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "EntitySelect":
                    Select();
                    break;
            }
        }

        #endregion

        #region Implementation of IEntitySelector

        public string EntityTitle
        {
            get { return Provider["EntityTitle"].ToString(); }
        }

        /// <summary>
        /// The keys are parsed once and cached. Later changes to Provider["EntityKeys"] are not
        /// seen until PushEntity or PopEntity replaces the cache.
        /// </summary>
        public NameValueSet EntityKeys
        {
            get {
                if (_entityKeys == null)
                {
                    _entityKeys = new NameValueSet();
                    _entityKeys.ParseString(Provider["EntityKeys"].ToString());
                }
                return _entityKeys;
            }
        }

        public void DisableEntitySelect()
        {
            Provider["Disabled"] = true;
        }

        public void EnableEntitySelect()
        {
            Provider["Disabled"] = false;
        }

        /// <summary>
        /// Only stores the values in Provider for the view to use.
        /// </summary>
        public void UpdataEntityState(string entityKeyString, int state)
        {
            Provider["EntityKeyString"] = entityKeyString;
            Provider["State"] = state;
        }

        public PriorityEvent<EntitySelectNotify> OnEntitySelect
        {
            get { return _onEntitySelect; }
        }

        public PriorityEvent<TaskChangeNotify> OnTaskSelect
        {
            get { return _onTaskSelect; }
        }

        #endregion

        /// <summary>
        /// int.Parse throws if Provider["Task"] is missing or not an integer. The task change is
        /// checked before Init is called on the same services object, so the comparison sees the
        /// task in use before this selection.
        /// </summary>
        public void Select()
        {
            int task = int.Parse(Provider["Task"].ToString());
            string period = Provider["Period"].ToString();
            string dataArea = Provider["DataArea"].ToString();

            string newEntityId = Provider["NewEntityId"].ToString();

            bool taskChanged = IsTaskChanged(task);

            IModel model = Domain.FindModel("ModelNGlobalBase");
            CaltaFen.ROL.UI.DataInput.Plugin.IPFSServices ipfsVar = model.Origin<IPFSServices>();
            ipfsVar.Init(task, period, dataArea, newEntityId);

            if (taskChanged)
            {
                _onTaskSelect.Invoke(task, period, dataArea);
            }

            // Saving the current keys as OldEntityKeys makes IsEntityChanged return false until
            // Provider["EntityKeys"] changes again.
            Provider["OldEntityKeys"] = Provider["EntityKeys"].ToString();
            _onEntitySelect.Invoke(EntityKeys, int.Parse(Provider["EntityTableId"].ToString()), newEntityId, Provider["EntityTitle"]);

            // The environment variables are set after both events have been raised, so handlers
            // still see the previous unit and period there.
            Context.GetRolContext().EnvVariables.find(EnvironmentVariables.CurDw).Value = newEntityId;
            Context.GetRolContext().EnvVariables.find(EnvironmentVariables.CurSq).Value = period;

            Context.GetRolContext().EnvVariables.find(EnvironmentVariables.SYS_UNITTITLE).Value = Provider["EntityTitle"];


            SendMessage("test", new EntityChange(Provider["EntityKeys"].ToString()));
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, so a missing value and an empty one
        /// count as equal.
        /// </summary>
        public bool IsEntityChanged()
        {
            // This compares the two values by their string content.
            return !string.Equals(Convert.ToString(Provider["EntityKeys"]), Convert.ToString(Provider["OldEntityKeys"]));
        }

        private bool IsTaskChanged(int taskId)
        {
            IModel model = Domain.FindModel("ModelNGlobalBase");
            CaltaFen.ROL.UI.DataInput.Plugin.IPFSServices ipfsVar = model.Origin<IPFSServices>();
            // A null working task counts as a change, so the first selection always raises the
            // task event.
            if (ipfsVar.WorkingTask == null || ipfsVar.WorkingTask.ID != taskId)
            {
                return true;
            }
            return false;
        }

        // 方法-添加数据 模拟上下文
        public void PushEntity(string entityKeys)
        {
            // Reading EntityKeys here may first parse and cache the Provider value; that set is
            // what gets saved.
            _entityKeyss.Push(EntityKeys);
            _entityKeys = new NameValueSet();
            _entityKeys.ParseString(entityKeys);
        }

        private readonly Stack<NameValueSet> _entityKeyss = new Stack<NameValueSet>();

        // 方法-获取并删除数据
        public string PopEntity()
        {
            // Restores the saved keys. Stack.Pop throws InvalidOperationException when no
            // PushEntity call is waiting to be undone.
            _entityKeys = _entityKeyss.Pop();
            return _entityKeys.ToString();
        }

        public Dictionary<string, object> EntityData
        {
            get { return (Dictionary<string, object>) Provider["EntityData"]; }
        }
    }
}
