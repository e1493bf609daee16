/*
 * Builds the form list that a form selector shows for the current working task. Load subscribes to
 * entity change messages, and each message stores its entity keys in the provider's "Tag" slot.
 * GetFormGroupItems drains a lazy iterator into a list and publishes it under the FormGroupItems
 * key. The iterator reads the working task id from the "Global" provider and the group id from
 * "Other". FilterForms evaluates each form's active condition in one query against the keys parsed
 * from the "EntitySelector" provider.
 */
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Collections.Generic;
using System;
namespace CaltaFen.ROL.UI.DataInput.New.FormSelector
{
    public class FormSelectorDataSetConst
    {
        /// <summary>
        /// Provider key under which GetFormGroupItems publishes its item list.
        /// </summary>
        public const string FormGroupItems = "FormGroupItems";
    }

    public class FormSelectorDataSetBase : Core.Model
    {
        public override void Load()
        {
            base.Load();
            // Messages are handled only after this registration, so the "Tag" slot stays unset
            // until Load has run.
            RegMessageListener(EntityChange.MsgTypeStr, new MessageListener(OnEntityChange));
        }

        void OnEntityChange(string modelName, object msgEntityChange)
        {
            var _msgEntityChange = msgEntityChange as EntityChange;
            // A null payload, or a payload of any other type, throws here and leaves "Tag"
            // unchanged.
            if (_msgEntityChange == null)
                throw new NullReferenceException();
            Provider["Tag"] = _msgEntityChange.EntityKeys;
        }

        IEnumerable<FormItem> GetFromGroupItems()
        {
            IRunTimeViewCtlWithAuthority rt = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);

            IProvider provider = Domain.FindProvider("Global");
            // Convert.ToInt32 turns a null value into 0, so a missing task id ends the sequence
            // with no items.
            int workingTask = Convert.ToInt32(provider["WorkingTaskId"]);
            if (workingTask <= 0)
                yield break;

            TaskDefine task = _runTimeViewControl.QueryTaskDefine(workingTask);

            int groupId = GroupId;
            FormGroup formGroup = rt.GetFormGroupByTask(workingTask);
            if (formGroup == null)
                yield break;

            // Group id 0 means no group is chosen, so the list offers the task's group and its
            // top-level groups rather than forms.
            if (groupId == 0)
            {
                yield return new FormItem { FormId = formGroup.ID, Title = formGroup.Title };
                var topLevelGroups = rt.GetRootFormGroupsByTask(task.ID);

                foreach (var formGroupItem in topLevelGroups)
                {
                    var childGroups = rt.GetChildFormGroups(formGroupItem.ID);
                    // A top-level group with zero or one child appears as itself, while one with
                    // two or more children is replaced by those children; for example, a group
                    // with children B and C lists B and C but not the group.
                    if (childGroups == null || childGroups.Count == 0 || childGroups.Count == 1)
                        yield return new FormItem { FormId = formGroupItem.ID, Title = formGroupItem.Title };
                    else
                    {
                        foreach (var childGroup in childGroups)
                            yield return new FormItem { FormId = childGroup.ID, Title = childGroup.Title };
                    }
                }
                yield break;
            }

            IList<FormDefine> formItems = null;
            // Choosing the task's own group lists every form of the task, and any other id lists
            // only that group's forms.
            if (groupId == formGroup.ID)
                formItems = rt.GetAllFormByTask(workingTask);
            else
                formItems = rt.GetAllFormsInGroup(groupId);

            if (formItems != null && formItems.Count > 0)
            {
                foreach (var item in formItems)
                {
                    yield return new FormItem
                    {
                        FormId = item.ID,
                        Title = item.Title,
                        SubTitle = item.SubTitle,
                        Code = item.Code,
                        SerialNumber = item.SerialNumber
                    };
                }
            }
        }
        public void GetFormGroupItems()
        {
            List<FormItem> fgs = new List<FormItem>();
            // The iterator is lazy, so this loop runs all the queries before the provider receives
            // a concrete list.
            foreach (FormItem item in GetFromGroupItems())
            {
                fgs.Add(item);
            }
            Provider[FormSelectorDataSetConst.FormGroupItems] = fgs;
        }

        public int GroupId
        {
            get
            {
                // The unboxing cast works only when "Other" holds a boxed int, and any other
                // stored type throws.
                if (Provider["Other"] != null)
                    return (int)Provider["Other"];
                else
                    return 0;
            }
        }

        public string EntityKeys
        {
            get
            {
                return Provider["Tag"] as string;
            }
        }

        private NameValueSet _entityKeys;
        public NameValueSet EntityKey
        {
            get
            {
                // The parsed keys are cached after the first success, but if "EntitySelector" is
                // missing the result is null and the lookup is tried again on the next read.
                if (_entityKeys == null)
                {
                    var IpfsServices = Domain.FindProvider("EntitySelector");
                    if (IpfsServices != null)
                    {
                        _entityKeys = new NameValueSet();
                        _entityKeys.ParseString(IpfsServices["EntityKeys"].ToString());
                    }
                }
                return _entityKeys;
            }
        }

        private Dictionary<int, bool> FilterForms(IList<FormDefine> formDefines)
        {
            IModel model = Domain.FindModel<IPFSServices>();

            Dictionary<int, bool> retValue = new Dictionary<int, bool>();
            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(Context);
            query.DataAreaCode = "";
            query.DefaultTaskId = 10000;
            Dictionary<int, FormDefine> query2Forms = new Dictionary<int, FormDefine>();
            foreach (var item in formDefines)
            {
                if (string.IsNullOrEmpty(item.ActiveCondition))
                    continue;
                // Each returned column index is mapped to its form, and forms without a condition
                // get no column.
                int colIndex = query.AddExpressionColumn(item.ActiveCondition);
                query2Forms.Add(colIndex, item);
            }
            query.MasterKeys = EntityKey;
            IReadonlyTable table = query.ExecuteQuery(base.Context);
            if (table != null && table.Count > 0)
            {
                // Only the first row is read, and each column that evaluates to false records that
                // form's id with false. Forms whose condition is true, or that have no condition,
                // are left out of the result.
                for (int i = 0; i < table.FieldsInfo.FieldCount; i++)
                {
                    bool v;
                    try
                    {
                        v = table[0].GetValue(i).AsBool;
                        if (v == false)
                            retValue.Add(query2Forms[i].ID, false);
                    }
                    catch
                    {
                        // Any failure while reading a column becomes an exception whose message
                        // names the form's title and condition.
                        throw new Exception("表单：" + query2Forms[i].Title + "条件‘" + query2Forms[i].ActiveCondition + "’设置错误 ");
                    }
                }

            }
            return retValue;
        }

        IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
    }
}
