/*
 * Answers two context-menu queries about a task's forms for one period and data area. GetNullForms
 * takes the entity key from the task's first master entity that is not a period entity. It then
 * stores the helper's form-emptiness map under NullFormsDic. GetUploadForms takes its form IDs
 * from that map, so it expects GetNullForms to have run on the same provider, and it stores a
 * per-form upload flag under FormState.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.ContextMenu
{
    public class ModelTContextMenu : UI.Core.Model
    {
        /// <summary>
        /// Created once per instance and shared by both actions for task lookups.
        /// </summary>
        private IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public override void Action(string name)
        {
            switch (name)
            {
                case "GetUploadForms":
                    GetUploadForms();
                    break;
                case "GetNullForms":
                    GetNullForms();
                    break;
            }
        }

        private void GetNullForms()
        {
            var task = _runTimeViewControl.QueryTaskDefine(Convert.ToInt32(Provider["TaskId"]));
            var entityKey = string.Empty;
            var synManager = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            // EntityKeys is indexed by master-dimension field name to get the entity key value.
            var eKeys = ((com.miletra.expression.common.NameValueSet)Provider["EntityKeys"]);
            var util = DefaultDataAccessProvider.NewSimpleAccess(Context);
            // The loop stops at the first master entity that is not a period entity; if all of
            // them are period entities, the key stays empty.
            foreach (var masterEntityID in task.MasterEntitiesID)
            {
                var entityView = synManager.QueryEntityView(masterEntityID);
                var isPeriodEntity = util.IsPeriodEntity(entityView.TableID);
                if (!isPeriodEntity)
                {
                    var filedName = util.GetMasterDimensionName(entityView.ID);
                    entityKey = eKeys[filedName].ToString();
                    break;
                }
            }
            var helper = CaltaFen.ROL.BLL.FormOperation.FormOperationHelper.CreateHepler();
            var dirForms = helper.QueryFormIsEmpty(Convert.ToInt32(Provider["TaskId"]), entityKey, Provider["Period"].ToString(), Provider["DataAreaCode"].ToString());
            Provider["NullFormsDic"] = dirForms;
        }

        private void GetUploadForms()
        {
            var task = _runTimeViewControl.QueryTaskDefine(Convert.ToInt32(Provider["TaskId"]));
            var dirForms = (Dictionary<int, bool>)Provider["NullFormsDic"];
            var synManager = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            string entityKey = string.Empty;
            var eKeys = ((com.miletra.expression.common.NameValueSet) Provider["EntityKeys"]);
            // Unlike GetNullForms, this loop does not stop, so the key comes from the last
            // non-period master entity.
            foreach (var masterEntityID in task.MasterEntitiesID)
            {
                var entityView = synManager.QueryEntityView(masterEntityID);
                var util = DefaultDataAccessProvider.NewSimpleAccess(Context);
                var isPeriodEntity = util.IsPeriodEntity(entityView.TableID);
                var filedName = util.GetMasterDimensionName(entityView.ID);
                if (!isPeriodEntity)
                {
                    entityKey = eKeys[filedName].ToString();
                }
            }

            Dictionary<int, bool> dic;
            // Only these three run options produce FormState; for any other option nothing is
            // written.
            if (task.RunOptions == TaskRunOptions.DataLoad || task.RunOptions == TaskRunOptions.DataUpdate || task.RunOptions == TaskRunOptions.DirectReport)
            {
                // The map's keys are copied into an array in enumeration order, so the returned
                // states can be matched to forms by index.
                var listarrays = new int[dirForms.Count];
                var i = 0;
                foreach (var t in dirForms)
                {
                    listarrays[i] = t.Key;
                    i++;
                }
                var uploadStates = DataState.DataUploadManager.Instance.GetFormsState(task.ID, Provider["Period"].ToString(), Provider["DataAreaCode"].ToString(), entityKey, listarrays);

                dic = new Dictionary<int, bool>();
                for (var j = 0; j < i; j++)
                {
                    // NoUpload, HasComplete and Checked map to false, and any other state maps to
                    // true. For example, form 7 in Checked state gives {7: false}.
                    switch (uploadStates[j])
                    {
                        case ROL.DataState.RolDataState.NoUpload:
                        case ROL.DataState.RolDataState.HasComplete:
                        case ROL.DataState.RolDataState.Checked:
                            dic.Add(listarrays[j], false);
                            break;
                        default:
                            dic.Add(listarrays[j], true);
                            break;
                    }
                }
                Provider["FormState"] = dic;
            }
        }
    }
}
