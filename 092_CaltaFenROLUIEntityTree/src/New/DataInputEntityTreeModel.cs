/*
 * Keeps the task and entity view a user is working in, together with their entity counts and
 * default entity, in the model's Provider. Load binds three message names to handlers. A task
 * selection stores TaskInfo and counts the task's default view. An entity view change replays that
 * task and then counts the chosen view. An entity selection stores the checked keys. The entity
 * view and stored task both come from "TaskInfo", so a task must be selected before a view change
 * or a path request is handled. The user's default entity is saved to and read from one profile
 * section.
 */
using System;
using System.Web;
using CaltaFen.ROL.UI.Core;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.UI.EntityTree.StaticTree;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    using TaskInfo = CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo;

    public class DataInputEntityTreeModel : Model
    {
        /// <summary>
        /// The version date used for queries that have no period key data.
        /// </summary>
        private DateTime GetQueryVersionDate()
        {
            return TableDefine.DateVersionForAll;
        }

        public override void Load()
        {
            base.Load();
            // The message names here must match the senders' names; "EntityViewChanged" is the
            // same string as EntitySelectConst's ActionEntityViewChanged.
            this.RegMessageListener("TaskSelectSubmit", new MessageListener(this.OnGetTaskInfo));
            this.RegMessageListener("EntitySelectModel", new MessageListener(this.OnEntitySelect));
            this.RegMessageListener("EntityViewChanged", new MessageListener(this.OnEntityViewChanged));
        }

        private void OnEntityViewChanged(string modelname, object msg)
        {
            int id;
            // A message that does not parse as an integer is ignored and changes no provider
            // value.
            if (int.TryParse(msg.ToString(), out id))
            {
                this.Provider["CurrentEntityViewId"] = id;
                TaskInfo info = (TaskInfo)this.Provider["TaskInfo"];
                // Replays the stored task so counts and the default path are rebuilt. This resets
                // "CurrentEntityViewId" to the task's default view, so it is set again below.
                this.OnGetTaskInfo("TaskSelectSubmit", new MSGTaskSelect(info.TaskId, info.TaskTitle,
                                                    info.HasPeriodTable, info.PeriodViewId, info.PeriodTableId, info.PeriodKeyData, info.PeriodEntitySelectInfo,
                                                    info.PeriodTitle, info.DataAreaCode, info.DataAreaTitle));
                this.Provider["CurrentEntityViewId"] = id;
                // Here the view is stored as an int, while the other handlers store it as a
                // string. EntityViewCount becomes this view's total, and AllEntityCount keeps the
                // default view's total set by the replay.
                IEntityTable tb = this.GetDefaultPathString(id);
                if (tb != null)
                {
                    using (tb)
                    {
                        this.Provider["EntityViewCount"] = tb.TotalCount;
                    }
                }
            }
        }

        /// <summary>
        /// 按EntityViewId重新读取EntityTable对象
        /// </summary>
        /// <param name="EntityViewId">实体视图Id</param>
        private IEntityTable GetEntityTable(int EntityViewId)
        {
            EntityViewDefine define = EntityUtil.GetEntityViewDefine(EntityViewId);
            // An unknown view id gives null; callers then leave the counts unchanged.
            if (define == null)
            {
                return null;
            }
            TaskInfo ti = (TaskInfo)this.Provider["TaskInfo"];
            IEntityQuery eq;
            // Without period key data, the query is dated by the version date and scoped by a
            // default task id. With period key data, the key and task id are passed into the query
            // itself.
            if (string.IsNullOrEmpty(ti.PeriodKeyData))
            {
                eq = EntityUtil.NewEntityQuery(this.Context, define, this.GetQueryVersionDate());
                eq.DefaultTaskId = ti.TaskId;
            }
            else
            {
                eq = EntityUtil.NewEntityQuery(this.Context, define, ti.PeriodKeyData, null, ti.TaskId);
            }
            eq.DataAreaCode = ti.DataAreaCode;
            // The table is returned open; the caller owns it and disposes it, as every caller here
            // does with using or Dispose.
            IEntityTable tb = eq.ExecuteReader(this.Context);
            return tb;
        }


        private void OnGetTaskInfo(string modelName, object msg)
        {
            MSGTaskSelect select = (MSGTaskSelect)msg;
            int tempViewId;
            // The period view id is kept only when the task has a period table and the id is
            // present; otherwise 0 is stored. For example, HasPeriodTable false with PeriodViewId
            // 5 stores 0.
            if (select.HasPeriodTable && select.PeriodViewId.HasValue)
            {
                tempViewId = select.PeriodViewId.Value;
            }
            else
            {
                tempViewId = 0;
            }
            int tempTableId;
            if (select.HasPeriodTable && select.PeriodTableId.HasValue)
            {
                tempTableId = select.PeriodTableId.Value;
            }
            else
            {
                tempTableId = 0;
            }
            int defaultViewId = EntityUtil.GetDefaultEntityView(this.Context, select.TaskId).ID;
            TaskInfo info = new TaskInfo(select.TaskId, select.TaskTitle, select.HasPeriodTable,
                tempViewId, tempTableId, select.PeriodKeyData, select.PeriodEntitySelectInfo,
                select.PeriodTitle, select.DataAreaCode, select.DataAreaTitle, defaultViewId);
            this.Provider["TaskInfo"] = info;
            // Stored as a string; Action reads it back through ToString, so both the string and
            // int forms parse.
            this.Provider["CurrentEntityViewId"] = defaultViewId.ToString();
            IEntityTable tb = GetDefaultPathString(defaultViewId);
            // When the default view has no definition, TaskInfo and CurrentEntityViewId are
            // already replaced, but both counts keep their previous values.
            if (tb == null)
            {
                return;
            }

            using (tb)
            {
                this.Provider["AllEntityCount"] = tb.TotalCount;
            }
            // Right after a task selection the current view is the default view, so the view count
            // equals the full count.
            this.Provider["EntityViewCount"] = this.Provider["AllEntityCount"];
        }


        private void OnEntitySelect(string modelName, object msg)
        {
            MSGSelectEntitys select = (MSGSelectEntitys)msg;
            Provider["IsAll"] = select.IsAllChecked;
            Provider["CurrentEntityViewId"] = select.EntityViewId.ToString();
            // ToList copies the keys into a new List<string> held by this provider.
            Provider["SelectedEntityKeyDatas"] = (select.SelectedEntityKeyDatas).ToList<string>();
        }

        public override void Action(string name)
        {
            switch (name)
            {
                case "GetDefaultPathString":
                    int entityId;
                    // A missing or non-numeric view id does nothing. Otherwise the table is opened
                    // only so that DefaultPathString is refreshed, then disposed at once.
                    if (this.Provider["CurrentEntityViewId"] != null && int.TryParse((this.Provider["CurrentEntityViewId"]).ToString(), out entityId))
                    {
                        IEntityTable tb = this.GetDefaultPathString(entityId);
                        if (tb != null)
                        {
                            tb.Dispose();
                        }
                    }
                    break;
                case "SeletedEntityChange":
                    this.SeletedEntityChange();
                    break;
            }
        }

        /// <summary>
        /// 已选中实体改变
        /// </summary>
        private void SeletedEntityChange()
        {
            // With no current entity nothing is written to the profile.
            if (this.Provider["CurrentEntity"] != null)
            {
                EntityData curEntity = (EntityData)this.Provider["CurrentEntity"];
                // Profile操作
                SaveDefaultEntityToProfile(this.Context, curEntity.EntityId);
            }
        }

        /// <summary>
        /// 设置默认实体
        /// </summary>
        public static void SaveDefaultEntityToProfile(IContext context, string entityKeyData)
        {
            // Writes the key unserialized to the same user and section that
            // GetDefaultEntityFromProfile reads, so the next read returns this key.
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profile.Section = "entitymanage_DefaultEntity";
            profile.IsSerialize = false;
            profile.Contents = entityKeyData;
            profileServices.SaveProfile(profile);
        }

        private IEntityTable GetDefaultPathString(int entityViewId)
        {
            IEntityTable tb = GetEntityTable(entityViewId);
            if (tb == null)
            {
                return null;
            }
            // The default entity comes from the user's profile and does not depend on
            // entityViewId, so every view gets the same value.
            string pathString = GetDefaultEntityFromProfile(this.Context);
            this.Provider["DefaultPathString"] = pathString;
            return tb;
        }

        /// <summary>
        /// 获取默认实体
        /// </summary>
        public static string GetDefaultEntityFromProfile(IContext context)
        {
            IProfileServices profileServices = new ProfileServices();
            ProfileDef<string> profile = new ProfileDef<string>();
            profile.UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID;
            profile.Section = "entitymanage_DefaultEntity";
            profile.IsSerialize = false;
            profile = profileServices.QueryProfile(profile);
            // Null when the user has no profile entry for this section.
            if (profile != null)
            {
                return profile.Contents;
            }
            return null;
        }

    }
}
