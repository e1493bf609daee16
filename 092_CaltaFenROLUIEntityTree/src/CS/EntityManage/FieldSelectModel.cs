/*
 * Builds the field picklist for one storage table: on the Init action, InitItems reads TableId
 * from Provider, loads every field of that table, and stores the resulting FieldSelectItem list
 * under FieldItems in Provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using EntitysExportConst = CaltaFen.ROL.UI.EntityTree.CS.EntityManage.EntityManageConst.EntitysExportConst;
namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    public class FieldSelectModel:Core.Model
    {
        /// <summary>
        /// 事件方法
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {
            switch (name)
            {
                case EntityManageConst.FieldSelectConst.ActionInit:
                    //初始化项集
                    InitItems();
                    break;
            }
        }

        /// <summary>
        /// 初始化项集
        /// </summary>
        private void InitItems()
        {
            //获取存储表Id
            int tableId = (int)Provider[EntityManageConst.FieldSelectConst.TableId];
            //获取当前的所有属性集
            var fields = EntityUtil.GetAllFieldsInTable(tableId);
            var items = new List<FieldSelectItem>();
            for (int i = 0; i < fields.Count; i++)
            {
                var field = fields.ElementAt(i);
                // Table-valued fields are left out of the list, so a table with five fields, one
                // of them table-valued, yields four items.
                if (field.ValueType==FieldValueType.Table)
                {
                    continue;
                }
                // Items keep the table's field order and carry the field id as a string, with its
                // code and title.
                items.Add(new FieldSelectItem(field.ID.ToString(),field.Code,field.Title));
            }
            Provider[EntityManageConst.FieldSelectConst.FieldItems] = items;
        }
    }

    // FieldSelectItem (id as Gid, code, title) stands in FieldSelectItem.cs.
}
