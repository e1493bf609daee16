/*
 * Builds the TreeItem the client tree shows for one entity row, or for the virtual root when the
 * row is null. Each item carries a caption, CSS classes, HTML tooltip text and an EntityData JSON
 * payload. The constructor records the task, period, area, view and table. It also finds the BBLX
 * or DWLX field and reads the multi-stage deploy flag. It creates an UpdateStateWrapper only for a
 * positive task id. Callers pass the sibling rows or keys to InitUpdateStates before creating
 * items, so that per-entity upload states can be read from the wrapper while each item is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree.Common;
using System.Collections;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.BLL.FinalAccountsAudit;

namespace CaltaFen.ROL.UI.EntityTree
{
    class EntityTreeItemBuilder
    {
        private int _taskId;
        private string _period;
        private string _dataAreaCode;
        private EntityViewDefine _entityViewDefine;
        private IEntityTable _entityTable;
        private FieldDefine _bblxField;
        /// <summary>
        /// Null when the task id is zero or less. Every use in this class checks for null first, so
        /// nodes then get no upload-state class from it.
        /// </summary>
        public UpdateStateWrapper UpdateStateWrapper;
        /// <summary>
        /// Read once at construction from the deploy manager; it controls the deploy-server lookup
        /// and the ◆ caption.
        /// </summary>
        public bool allowmsd;
        public EntityTreeItemBuilder(int taskId, string period, string dataAreaCode, EntityViewDefine entityViewDefine, IEntityTable entityTable)
        {
            _taskId = taskId;
            _period = period;
            _dataAreaCode = dataAreaCode;
            _entityViewDefine = entityViewDefine;
            _entityTable = entityTable;
            // Null when the table has neither field, and then BBLX is left unset on every node.
            _bblxField = FindBBLXField(entityTable.FieldsInfo);
            allowmsd = MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy;
            if (_taskId > 0)
            {
                UpdateStateWrapper = new UpdateStateWrapper(_taskId, _period, _dataAreaCode);
            }
        }

        public void InitUpdateStates(ICollection<IDataRow> rows)
        {
            if (UpdateStateWrapper != null)
            {
                List<string> allkeys = rows.Select(t => t.EntityKeyData).ToList();
                UpdateStateWrapper.Init(allkeys);
            }
        }

        public void InitUpdateStates(List<string> keys)
        {
            if (UpdateStateWrapper != null)
            {
                UpdateStateWrapper.Init(keys);
            }
        }

        /// <summary>
        /// A null row produces the virtual root, using the defaults below. For a real row, level is
        /// the ancestor count plus one: a row with two ancestors is at level 3. If the parent path
        /// is null, level stays 0 and the deploy lookup is skipped.
        /// </summary>
        public TreeItem CreateWebTreeItem(IDataRow oneentity, int childCount, int realChildCount, int index, int count)
        {
            string rowCaption ="根结点";
            string entityKey = "$root_0AZ$";
            string entitySelectInfo = null;
            int entityViewId = ((BaseDefine)_entityViewDefine).ID;
            int entityTableId = _entityViewDefine.TableID;
            string rowkeyData = null;
            string[] parents = new string[0];
            string css = "entity_root";
            string customClassName = null;
            int level = 0;
            int serverid = 0;
            string showName = null;
            string tipMessage = null;
            bool isvirtual = true;
            if (oneentity != null)
            {
                entityKey = oneentity.EntityKeyData;
                entitySelectInfo = oneentity.EntitySelectInfo;
                rowkeyData = oneentity.RowKeyData;
                parents = _entityTable.GetParentsEntityKeyDataPath(oneentity);
                isvirtual = false;
                if (parents != null)
                {
                    level = parents.Length + 1;
                    if (allowmsd)
                    {
                        // Fills serverid and showName for the entity. showName later becomes
                        // EntityData.RootEntity and the name used to query the last sync time.
                        MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsMsdEntity(parents, oneentity.EntityKeyData, out serverid,out showName);
                    }
                }
                // Null leaves the default style. Only detail tables get a class built from the
                // row's EntityCss, such as "entity_" plus that value.
                css = null;//默认取样式
                if (_entityTable.EntityTableDefine.Kind == TableKind.DetailTable)
                {
                    css = "entity_" + oneentity.EntityCss;
                    //客户端状态中的更新状态显示
                    try
                    {   //有决算审批数据时取决算审批对应的显示颜色状态，无则取客户端状态
                        // An approval state from final-accounts data wins. Otherwise the update
                        // state from the wrapper is used. If neither applies, state keeps the
                        // value the TryGet call wrote to its out parameter.
                        RolDataState state;
                        if (!FinalAccountsHelper.TryGetApprovalStatusToEntityColorStatus(_taskId, _period, _dataAreaCode, oneentity.EntityKeyData, out state))
                        {
                            if (UpdateStateWrapper != null)
                            {
                                state = UpdateStateWrapper.GetUpdateState(entityKey);
                            }
                        }
                        if (state != RolDataState.Unknow)
                        {
                            // The class name ends in the state's numeric enum value, for example
                            // "uploadstate_3" for value 3.
                            customClassName = "uploadstate_" + (int)state;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Nodes on a child deploy server get a ◆ before the caption. Their tooltip gets a
                // last-sync line only when a task and a period are both set.
                if (allowmsd && MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsChildServer(serverid))
                {
                    var lastTimeInfo = string.Empty;
                    if (_taskId > 0 && !string.IsNullOrEmpty(_period))
                    {
                        var lasttime = MSDManagerFactory.GetDataManageInstance().SynIncRecordManager.QueryLastTime(_taskId, _period, SynDirection.DataUpload, SynchType.GenerateIncreData, showName);
                        lastTimeInfo = string.Format("<br/>最近同步时间：{0}", lasttime.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    rowCaption = "◆" + oneentity.RowCaption;
                    // The child count reads "a/b" when the two counts differ. The select-entities
                    // tree passes 3 selected of 10 children as "3/10".
                    tipMessage = string.Format("{0}<br />第{1}级<br />子结点个数:{2}<br/>下级部署单位{3}", rowCaption, level, (childCount == realChildCount ? childCount.ToString() : childCount + "/" + realChildCount), lastTimeInfo);
                }
                else
                {
                    rowCaption = oneentity.RowCaption;
                    tipMessage = string.Format("{0}<br />第{1}级<br />子结点个数:{2}", rowCaption, level, (childCount == realChildCount ? childCount.ToString() : childCount + "/" + realChildCount));
                }
            }

            // realChildCount, not childCount, is what the client receives as ChildrenCount.
            EntityData entData = new EntityData(entityViewId, entityTableId, entityKey, entitySelectInfo, rowkeyData,
                realChildCount, parents, index, count, serverid, showName);
            if (oneentity != null && _bblxField != null)
            {
                entData.BBLX = oneentity.GetAsString(_bblxField);
            }
            // The expand marker depends on childCount. A node whose children are all unselected in
            // the select-entities tree therefore shows no expander.
            TreeItem item = new TreeItem(entityKey, rowCaption, css, entData.ToString(),
                tipMessage, childCount > 0)
            {
                CustomClassName = customClassName,
                IsVirtualNode = isvirtual
            };
            return item;
        }

        /// <summary>
        /// Scans the fields in order and returns the first one coded BBLX or DWLX, or null if none
        /// is.
        /// </summary>
        private FieldDefine FindBBLXField(IFieldsInfo fieldsInfo)
        {
            for (int i = 0; i < fieldsInfo.FieldCount; i++)
            {
                FieldDefine fd = fieldsInfo.GetFieldDefine(i);
                if (fd != null)
                {//找表类型、行政区
                    if (fd.Code == "BBLX" || fd.Code == "DWLX")
                    {
                        return fd;
                    }
                }
            }
            return null;
        }
    }
}
