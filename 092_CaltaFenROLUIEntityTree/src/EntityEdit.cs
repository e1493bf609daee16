/*
 * Builds the client-side field description for editing an entity and saves the values the client
 * posts back. RefreshDefine loads a view definition, gathers the parent pointer ids, the main and
 * other input fields and the referenced views into JSON on the provider, and clears any values set
 * earlier. Save reads the posted Code/Value pairs and finds the value of the first parent pointer.
 * It writes the row only after checking that this parent exists and may be operated on. The static
 * CreateValue overloads build the per-field Code/Value/Title/Readonly objects the client uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.BSContext;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState.RowState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Menu;
using CaltaFen.ROL.UI.Controls.Menu.Items;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI2;
using System.Linq;
using CaltaFen.ROL.BLL.EntityCommon;
using CaltaFen.Nep.Lazy;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Model]
    public class EntityEdit : Model<IEntityEditProvider>, IEntityEdit
    {
        /// <summary>
        /// Resolves the view id first; the field collection returned by the other overload is
        /// discarded here.
        /// </summary>
        public void RefreshDefine(int entityViewId, DateTime queryVersionDate)
        {
            EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);
            RefreshDefine(entityViewDefine, queryVersionDate);
        }

        public ICollection<FieldDefine> RefreshDefine(EntityViewDefine entityViewDefine,
                                                      DateTime queryVersionDate)
        {
            // An unknown view yields null and leaves FieldsInfo and SetFieldsValue unchanged.
            if (entityViewDefine != null)
            {
                TableDefine tableDefine = EntityUtil.GetTableDefine(entityViewDefine.TableID);
                FieldDefineHelper fieldDefineHelper = new FieldDefineHelper(
                    Context,
                    entityViewDefine,
                    queryVersionDate);

                JsonObject fieldsInfo = new JsonObject();
                // 上级吉针字段
                fieldsInfo.Add("ParentPointerFieldIDs", fieldDefineHelper.ParentFieldIds);
                // 主输入字段
                fieldsInfo.Add("MainFieldsInfo", fieldDefineHelper.MainFields);
                // 关联输入字段
                fieldsInfo.Add("OtherFieldsInfo", fieldDefineHelper.OtherFields);

                // 取表的业务主键字段名
                string key = EntityUtil.GetFieldDefine(tableDefine.BizKeyFieldsID[0]).FieldName;
                // 若业务主键字段被关联选择所选中，则删除
                if (fieldDefineHelper.ReferViews.Keys.Contains(key))
                {
                    // Removing the key field from ReferViews means the client is not given a
                    // reference view for it.
                    fieldDefineHelper.ReferViews.Remove(key);
                }
                fieldsInfo.Add("ReferViews", fieldDefineHelper.ReferViews);

                ICollection<FieldDefine> allTableFields = EntityUtil.GetAllFieldsInTable(entityViewDefine.TableID);
                // The JsonObject is turned into its string form through an explicit cast before
                // being stored.
                Provider.FieldsInfo = (string)fieldsInfo;
                // Values set earlier are dropped, so a refreshed definition goes out without
                // values until SetFieldsValue is called again.
                Provider.SetFieldsValue = null;

                return allTableFields;
            }
            return null;
        }

        public void SetFieldsValue(string fieldsValue)
        {
            Provider.SetFieldsValue = fieldsValue;
        }

        public IDataRow Save(int entityViewId, bool isnew, string entityKeyData, DateTime QueryVersionDate)
        {
            // GetFieldsValue holds the posted JSON; when it converts to null, nothing is saved and
            // null is returned.
            JsonArray jsonArray = (JsonArray)Provider.GetFieldsValue;
            if (null == jsonArray)
            {
                return null;
            }

            // Each element is an object with Code and Value; for example
            // {"Code":"A1","Value":"001"} becomes the pair ["A1","001"].
            string[][] fieldsValue = new string[jsonArray.Count][];
            for (int i = 0; i < jsonArray.Count; i++)
            {
                Dictionary<string, object> obj = (Dictionary<string, object>)jsonArray[i];
                fieldsValue[i] = new string[] { (string)obj["Code"], (string)obj["Value"] };
            }

            EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(entityViewId);

            IEntityQuery entityQuery = EntityUtil.NewEntityQuery(this.Context, entityViewDefine, QueryVersionDate);
            // Authority filtering is turned off so the parent lookup below can see every row;
            // permission is checked separately through DataAuthority.CanOperateEntity.
            entityQuery.FilterRowByAuthority = false;

            //获取父级指针实体ID，组织机构特殊处理，默认取第一个父级吉针的值
            IEntityTable parentPointTable;
            FieldDefineHelper fieldDefineHelper = new FieldDefineHelper(Context, entityViewDefine, QueryVersionDate);
            int[] parentIds = fieldDefineHelper.ParentFieldIds;
            parentPointTable = entityQuery.ExecuteQuery(Context);//此处默认不能为空，UI已经做过计数判断
            IDataRow keyRow;
            ICollection<FieldDefine> allFields = EntityUtil.GetAllFieldsInTable(entityViewDefine.TableID);
            string fieldCode = "";
            string entityKey = "";

            // Finds the code of the field whose id equals the first parent pointer id; if none
            // matches, fieldCode stays empty.
            foreach (FieldDefine fd in allFields)
            {
                if (fd.ID == parentIds[0])
                {
                    fieldCode = fd.Code;
                }
            }

            // If the same code is posted more than once, the last value wins.
            foreach (string[] items in fieldsValue)
            {
                if (items[0] == fieldCode)
                {
                    entityKey = items[1];//组织机构的上级组织机构值
                }
            }

            // An empty parent value skips the parent checks and saves directly.
            if (!string.IsNullOrEmpty(entityKey))
            {
                // The parent must be present in the unfiltered query result before its authority
                // is checked.
                keyRow = parentPointTable.FindByEntityKey(entityKey);

                if (keyRow != null)
                {
                    // Checks the parent key against the query's data area code and its version
                    // start and end dates, with the operation argument 2 passed as given.
                    if (DataAuthority.CanOperateEntity(
                        Context,
                        entityViewDefine,
                        ((ICommonQuery)entityQuery).DataAreaCode,
                        entityKey,
                        2,
                        ((ICommonQuery)entityQuery).QueryVersionStartDate,
                        ((ICommonQuery)entityQuery).QueryVersionDate))
                    {
                        return EntityUtil.SaveEntityRow(this.Context, entityViewId, fieldsValue, QueryVersionDate, isnew, entityKeyData);
                    }
                    else
                    {
                        // Refusal returns a new empty row rather than null; null is returned only
                        // when no values were posted.
                        return parentPointTable.NewEmptyRow(false);
                    }
                }
                else
                {
                    return parentPointTable.NewEmptyRow(false);
                }
            }
            else
            {
                return EntityUtil.SaveEntityRow(this.Context, entityViewId, fieldsValue, QueryVersionDate, isnew, entityKeyData);
            }
        }

        /// <summary>
        /// Maps each pointer field's code to the id of the default view for its referenced field.
        /// The view's own parent pointer field is skipped, as are referenced fields that have no
        /// default view. IDictionary.Add throws if a code is already present.
        /// </summary>
        static void __AppendReferViews(IDictionary<string, object> referViews,
                                       IEnumerable<FieldDefine> fieldDefines,
                                       EntityViewDefine entityViewDefine)
        {
            foreach (FieldDefine item in fieldDefines)
            {
                // 不包含上级吉针字段
                if (entityViewDefine.ParentPointerFieldID != item.ID)
                {
                    // 主键字段以外的指针字段
                    if (item.ReferField != 0)
                    {
                        EntityViewDefine joinEntityView = EntityUtil.GetDefaultViewByFieldDefine(item.ReferField);
                        if (joinEntityView != null)
                        {
                            referViews.Add(item.Code, joinEntityView.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends the field definitions to the array in list order.
        /// </summary>
        static void __InitFieldArray(JsonArray fieldArray, List<FieldDefine> fieldDefines)
        {
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                fieldArray.Add(fieldDefines[i]);
            }
        }

        /// <summary>
        /// A null value or title becomes an empty string; Title is written only when ReferField is
        /// positive, so a plain field gives just Code, Value and Readonly.
        /// </summary>
        public static JsonObject CreateValue(FieldDefine fieldDefine, object value, string title, bool isreadonly)
        {
            value = value ?? "";
            title = title ?? "";
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("Code", fieldDefine.Code);
            jsonObject.Add("Value", value);
            if (fieldDefine.ReferField > 0)
            {
                jsonObject.Add("Title", title);
            }
            jsonObject.Add("Readonly", isreadonly);
            return jsonObject;
        }

        /// <summary>
        /// Unlike the overload above, a null value stays null. The title is looked up only for a
        /// non-zero ReferField with a non-null value, and it is left out when the lookup returns
        /// null or empty.
        /// </summary>
        public static JsonObject CreateValue(
            CaltaFen.Nep.IContext context, FieldDefine fieldDefine, DateTime QueryVersionDate, object value, bool isreadonly)
        {
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("Code", fieldDefine.Code);
            jsonObject.Add("Value", value);
            if (fieldDefine.ReferField != 0 && value != null)
            {
                string title = EntityUtil.GetTitleByFieldDefine(context, fieldDefine.ReferField, value.ToString());
                if (!string.IsNullOrEmpty(title))
                {
                    jsonObject.Add("Title", title);
                }
            }
            jsonObject.Add("Readonly", isreadonly);
            return jsonObject;
        }

    }
}
