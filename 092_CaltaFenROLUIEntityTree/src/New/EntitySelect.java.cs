/*
 * Lets a user pick items of a BBLX field and send the picked keys on. Init reads the field code
 * and table name for Provider["EntityViewId"]'s table. It then loads one item per row of the
 * default view of the table that owns the BBLX field into "BBLXItems". Submit sends the keys found
 * in "SelectKeys" as MSGSelectEntitys_BBLX.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class EntitySelect_BBLXModel : Model
    {
        private void OnSubmit()
        {
            // "SelectKeys" must be a List<string> placed in the provider before Submit.
            var selectKeys = (List<string>)Provider["SelectKeys"];
            SendMessage(EntitySelectConst.EntitySelectMSG.MSGEntitySelect_BBLXModel, new MSGSelectEntitys_BBLX
            {
                BBLXKeys = selectKeys.ToArray()
            });
        }


        private void OnInit()
        {
            // Any exception ends Init with no report. Values stored before the failure stay, so
            // BBLXCode can be set while BBLXItems is not.
            try
            {
                int entityViewId = (int)Provider["EntityViewId"];
                EntityViewDefine entityView = EntityUtil.GetEntityViewDefine(entityViewId);
                Provider["BBLXCode"] = EntityUtil.GetBBLXFieldCode(entityView.TableID);
                Provider["TableName"] = EntityUtil.GetTableDefine(entityView.TableID).TableName;

                FieldDefine fld = EntityUtil.GetBBLXFieldDefine();
                // With no BBLX field, Init stops after storing BBLXCode and TableName, and
                // BBLXItems is not set.
                if (fld == null) return;
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, EntityUtil.GetDefaultView(fld.OwnerTableID),
                    DateTime.Now);
                using (IEntityTable ent = query.ExecuteReader(Context))
                {
                    IList<IDataRow> rows = ent.GetAllRows();
                    List<EntitySelect_BBLXItem> lst = new List<EntitySelect_BBLXItem>();
                    foreach (IDataRow row in rows)
                    {
                        // Both Gid and BBLXKey take the row's entity key, and the row caption
                        // becomes the title.
                        lst.Add(new EntitySelect_BBLXItem(row.EntityKeyData, row.EntityKeyData, row.RowCaption));
                    }
                    Provider["BBLXItems"] = lst;
                }
            }
            catch (Exception)
            {
            }
        }

        public override void Action(string name)
        {
            switch (name)
            {
                case EntitySelectConst.EntitySelect_BBLXModelConst.ActionInit:
                    OnInit();
                    break;
                case EntitySelectConst.EntitySelect_BBLXModelConst.ActionSubmit:
                    OnSubmit();
                    break;
            }
        }

    }

    public class MSGSelectEntitys_BBLX
    {
        public string[] BBLXKeys { get; set; }
    }

    [Serializable]
    public class EntitySelect_BBLXItem
    {
        public string Gid { get; set; }
        public string BBLXKey { get; set; }
        public string BBLXTitle { get; set; }

        public EntitySelect_BBLXItem(string gid, string bblxKey, string bblxTitle)
        {
            Gid = gid;
            BBLXKey = bblxKey;
            BBLXTitle = bblxTitle;
        }
    }
}
