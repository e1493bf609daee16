/*
 * Page model for editing the versions of one unit. The first, non-postback load copies the current
 * title and query date from EntityManageModel in the shared Domain, sets up the entity tree data
 * source to list every version date, and loads the unit's versions into the provider. SaveChange
 * writes the provider's edited tables through DWMVController, logs the operation, then clears the
 * entity caches for DW and for every table reached from it through business key fields that refer
 * to one another.
 */
using CaltaFen.Framework;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Resources;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CaltaFen.Framework.Cache;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Workflow;
namespace CaltaFen.ROL.UI.EntityTree
{
    [ModelAttribute]
    public class DWManageModel : Model<IDWManageProvider>, IDWManageModel
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            // Postbacks keep whatever the provider already holds, so the user's edits are not
            // reloaded over.
            if (base.IsPostBack)
            {
                return;
            }

            EntityManage manage = (EntityManage)Domain["EntityManageModel"];
            Provider.CurrentTitle = manage.Provider.CurrentEntityTitle;
            Provider.CurrentDate = manage.Provider.QueryVersionDate;

            EntityTreeDSModel model = (EntityTreeDSModel)Domain["DWEditor_EntityTreeDS"];

            EntityTreeData etd = new EntityTreeData();
            etd.EntityViewId = Provider.ViewID;
            etd.HasRootNode = true;
            // The tree is set to all version dates instead of the current query date.
            etd.QueryVersionDate = TableDefine.DateVersionForAll.ToBinary();

            ((IResultScriptModelProvider)model.Provider).Tag = etd;


            RefreshTables();

           
        }

        public void RefreshTables()
        {
            DWMVController mmgr = DWMVController.GetInstance();
            // The parent column comes from the view's parent pointer field.
            List<Table> tables = mmgr.QueryTables(Provider.CurrentEntityID, mmgr.GetParentField(Provider.ViewID), Context);

            Provider.Tables = tables.ToArray();
        }

        public void SaveChange()
        {
            // Saves NewTables rather than Tables, the edited set held by the provider.
            Table[] newtables = Provider.NewTables;
            String code = Provider.CurrentEntityID;
            int viewid = Provider.ViewID;
            DWMVController mmgr = DWMVController.GetInstance();
            mmgr.ChangeData(code, newtables, mmgr.GetParentField(viewid), Context);

            Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.Operation, "修改单位版本信息", String.Format("单位主代码：【{0}】，实体视图ID：{1}", code, viewid), Nep.Context.GetRolContext(Context).UserID, "DWManageModel"));
         
            ResetCache("");

        }
        /// <summary>
        /// Reassigned on each ResetCache call before use.
        /// </summary>
        IDataDefinitionsRuntimeController controller;
        private void ResetCache(string dataAreaCode)
        {
            IDataDefinitionsManager ddm = DataDefinitionsManagerFactory.NewInstance();
            this.controller = ddm.GetRuntimeController();

            //初始化需要清除缓存的实体表ID
            List<TableDefine> allTableDefines = new List<TableDefine>(controller.GetAllTableDefine());
            // Entity tables are data or reference tables with at least one business key field.
            List<TableDefine> allEntityDefines = allTableDefines.Where(n => (n.Kind == TableKind.DATATABLE || n.Kind == TableKind.REFERTABLE) && n.BizKeyFieldCount > 0).ToList();

            List<int> relatedBizKeys = allEntityDefines.Select(n => n.BizKeyFieldsID[0]).Distinct().ToList();
            // Maps a referenced field ID to the business key fields that refer to it, so the walk
            // can go from a key to its dependants.
            Dictionary<int, List<int>> fdBizDic = new Dictionary<int, List<int>>();
            for (int j = 0; j < relatedBizKeys.Count; j++) {
                FieldDefine fd = controller.QueryFieldDefine(relatedBizKeys[j]);
                if (fd.ReferField > 0) {
                    List<int> TDids;
                    if (fdBizDic.TryGetValue(fd.ReferField, out TDids))
                    {
                        TDids.Add(fd.ID);
                    }
                    else
                    {
                        fdBizDic[fd.ReferField] = new List<int>() { fd.ID };
                    }
                }
            }

            List<int> entityIds = new List<int>();
            // DW is always cleared, even when it has no business key.
            TableDefine table = controller.QueryTableDefineByCode("DW");
            entityIds.Add(table.ID);

            if (table.BizKeyFieldsID.Length > 0)
            {
                call(table.BizKeyFieldsID[0], entityIds, allTableDefines, fdBizDic);
            }

            // Removes repeats before clearing each cache once.
            entityIds = entityIds.Distinct().ToList();

            for (int i = 0; i < entityIds.Count; i++)
            {
                DefaultDataAccessProvider.NewDataAssist(Context).ResetEntityCache(entityIds[i], dataAreaCode);
            }
            
        }

        /// <summary>
        /// Recursive walk from one field: for each business key field that refers to it, adds every
        /// table whose keys contain that field, then walks from that field. The entry is removed
        /// before recursing, so no field is expanded twice and cyclic references end. For example,
        /// DW key 10, table A key 20 referring to 10, and table B key 30 referring to 20 yield DW,
        /// A and B.
        /// </summary>
        private void call(int fieldid, List<int> tdids, ICollection<TableDefine> alltables, Dictionary<int, List<int>> fdBizDic) {
            List<int> relatedBizKeys;
            if (fdBizDic.TryGetValue(fieldid, out relatedBizKeys))
            {
                fdBizDic.Remove(fieldid);
                foreach (int id in relatedBizKeys)
                {
                    IEnumerable<TableDefine> relatedTable = alltables.Where(n => n.BizKeyFieldsID.Contains(id));

                    foreach (TableDefine ta in relatedTable)
                    {
                        if (!tdids.Contains(ta.ID))
                            tdids.Add(ta.ID);
                    }

                    call(id, tdids, alltables, fdBizDic);

                }
            }
        }
    }
}
