/*
 * Publishes the CharacterNoticeType enum to the script side as list items, each with the member's
 * integer value as Name and its member name as Html, followed by the success marker. One member
 * with a fixed name is left out.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.PortalIndexModules;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class CharacterTypeDataSetModel : WebDataSet, IResultScriptModel
    {
        public CharacterTypeDataSetModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope) { }
        public override IEnumerable<ResultData> GetScriptObjects()
        {   //绑定相关对象到javaScript类型
            Type type = typeof(CharacterNoticeType);
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo field in fields)
			{
                // GetFields also returns the enum's instance value field, whose type is the
                // underlying integer type; comparing FieldType with the enum type keeps only the
                // members.
                if ((field.FieldType == type)&&field.Name!="用户提示")
                {
                    var item = new WebListItem();
                    item.Name = ((int)Enum.Parse(type, field.Name)).ToString();
                    item.Html = field.Name;
                    yield return item;
                }
			}
            yield return ON_SUCCESS;
        }

        public override void OnLoad(System.Web.HttpContext context)
        {

        }
    }
}
