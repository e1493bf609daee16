/*
 * Save hands a row edit straight to EntityUtil.SaveEntityRow, and CreateValue packs one field's
 * code, value, optional title and read-only flag into a dictionary.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    public class EntityEdit
    {
        public IDataRow Save(string[][] fieldsValue, int entityViewId, bool isnew, string entityKeyData, DateTime QueryVersionDate, IContext rolContext)
        {
            return EntityUtil.SaveEntityRow(rolContext, entityViewId, fieldsValue, QueryVersionDate, isnew, entityKeyData);
        }

        /// <summary>
        /// A null value or title becomes "". Code, Value and Readonly are always present, but Title
        /// is added only when ReferField is greater than 0.
        /// </summary>
        public static Dictionary<string, object> CreateValue(FieldDefine fieldDefine, object value, string title, bool isreadonly)
        {
            value = value == null ? "" : value;
            title = title == null ? "" : title;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Code", fieldDefine.Code);
            dictionary.Add("Value", value);

            if (fieldDefine.ReferField > 0)
            {
                dictionary.Add("Title", title);
            }
            dictionary.Add("Readonly", isreadonly);
            return dictionary;
        }
    }
}
