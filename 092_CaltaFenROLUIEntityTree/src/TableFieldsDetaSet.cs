/*
 * Streams one FieldListItem for each field of the table whose ID is held in Provider.Tag, and
 * always ends with the success marker.
 */
using System.Collections.Generic;
using System.Globalization;
using CaltaFen.ROL.BasicBizServices.FieldFilter;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 导出对话框的字段列表数据：Provider.Tag 为实体表 ID，每个字段一行，行 Gid 为字段 ID
    /// </summary>
    [Model]
    public class TableFieldsDetaSet : WebDataSet
    {
        public TableFieldsDetaSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Tag must hold a boxed int; anything else, including null, yields only ON_SUCCESS.
            if (Provider.Tag is int)
            {
                int index = 1;
                foreach (FieldDefine field in EntityUtil.GetAllFieldsInTable((int)Provider.Tag))
                {
                    // ItemOrder counts from 1 in the order GetAllFieldsInTable returns the fields,
                    // so three fields get "1", "2" and "3".
                    yield return new FieldListItem
                    {
                        Gid = field.ID.ToString(CultureInfo.InvariantCulture),
                        ItemOrder = (index++).ToString(CultureInfo.InvariantCulture),
                        FieldCode = field.Code,
                        FieldTitle = field.Title
                    };
                }
            }
            yield return ON_SUCCESS;
        }
    }
}
