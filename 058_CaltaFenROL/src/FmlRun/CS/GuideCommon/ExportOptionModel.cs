/*
 * Handles the "Init" action of the export options page by loading the field names and titles of
 * the task's entity view into Provider under FileNameRule.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.DataQuery;

namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// 导出选项模型
    /// </summary>
    public class ExportOptionModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "Init":
                    Init();
                    break;
            }
        }

        /// <summary>
        /// 初始化信息
        /// </summary>
        private void Init()
        {
            var entityId = (int)Provider["TaskId"];
            var view = QueryCommon.GetEntityViewDefine(entityId, Context);
            var fields = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(view.ID);
            var dictionary = new Dictionary<string, string>();
            if (fields != null && fields.Count > 0)
            {
                foreach (var field in fields)
                {
                    // The first title seen for a field name is kept and later duplicates are
                    // skipped; a null or empty field list leaves the dictionary empty.
                    if (!dictionary.ContainsKey(field.FieldName))
                    {
                        dictionary.Add(field.FieldName, field.Title);
                    }
                }
            }
            Provider["FileNameRule"] = dictionary;
        }
    }
}
