/*
 * Collects the options for exporting selected entities and prepares the export file for download.
 * On the first load it points the field-list dataset at the table behind the current entity view.
 * Export then reads the chosen field ids, queries the view at the requested version date, keeps
 * only rows whose entity keys were selected, and builds either an Excel helper or a text exporter.
 * The result is stored in the session under "Export_File", where ExportHandler picks it up after
 * the returned script closes the window and navigates to Export.ashx.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls.Data;

namespace CaltaFen.ROL.UI.EntityTree {
	/// <summary>
	/// 数据导出模型类
	/// </summary>
	public class ExportEntitysProvider : IExportEntitysProvider {
		#region IExportEntitysProvider 成员

		/// <summary>
		/// Script handed back to the page; Export sets it to the close-and-download script on
		/// success.
		/// </summary>
		public string EvalScript { get; set; }

		/// <summary>获取或设置当前实体视图ID</summary>
		public int EntityViewId { get; set; }

		/// <summary>导出的版本时间短</summary>
		public long QueryVersionDate { get; set; }

		/// <summary>获取所选择的数据主键</summary>
		public string[] SelectedEntityKeyDatas { get; set; }

		/// <summary>文件类型</summary>
		public string FileType { get; set; }
		#endregion
	}

	[Model]
	public class ExportEntitysModel : Model<IExportEntitysProvider>, IExportEntitysModel
    {
        /// <summary>
        /// Window name used by the success script to close this dialog.
        /// </summary>
        public const string WindowName = "EntityManage_ExportEntitys";

		#region 常量

		public const string EntityManage_ExportEntitys_EntityKeyArray = "EntityManage_ExportEntitys_EntityKeyArray";

		public const string FieldsTableDataSetModelName = "FieldsTableDS";
        public const string FieldsTableModelName = "FieldsTable";

		#endregion

		public override void OnLoad(HttpContext context) {
			base.OnLoad(context);

			// Setup runs only on the initial request; postbacks leave the dataset provider as it
			// was configured then.
			if (IsPostBack) {
				return;
			}
			TableFieldsDetaSet fieldsTableDataSet = (TableFieldsDetaSet)Domain[FieldsTableDataSetModelName];
			// Tag carries the table id of the entity view selected by Provider.EntityViewId.
			fieldsTableDataSet.Provider.Tag = EntityUtil.GetEntityViewDefine(Provider.EntityViewId).TableID;
			fieldsTableDataSet.Provider.EvalScript = (string)new WebDataSet.Reload();
		}

		#region Event Handler

        public void Export()
        {
            FieldsTableModel fieldsTable = (FieldsTableModel)Domain[FieldsTableModelName];
            WebTableKey[] sks = fieldsTable.Provider.SelectedKeys;
            int[] fieldIds = new int[sks.Length];
            for (int i = 0; i < sks.Length; i++)
            {
                // Each selected key's Gid must be an integer field id. int.Parse sits outside the
                // try block, so a non-numeric Gid throws a FormatException instead of producing
                // the alert below.
                fieldIds[i] = int.Parse(sks[i].Gid);
            }
            try
            {
                EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(Provider.EntityViewId);
                // QueryVersionDate holds a DateTime in the 64-bit binary form, which FromBinary
                // turns back into a date.
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, viewDefine, DateTime.FromBinary(Provider.QueryVersionDate));
                //查询出所有齐套应的列
                List<FieldDefine> fields = EntityUtil.AddFields(query, fieldIds);

                using (IEntityTable dataset = query.ExecuteReader(Context))
                {
                    IList<IDataRow> dataRows = new List<IDataRow>();
                    // Rows follow the order of SelectedEntityKeyDatas, and keys with no matching
                    // row are skipped silently.
                    for (int i = 0; i < Provider.SelectedEntityKeyDatas.Length; i++)
                    {
                        IDataRow row = dataset.FindByEntityKey(Provider.SelectedEntityKeyDatas[i]);
                        if (row != null)
                            dataRows.Add(row);
                    }

                    // The match is case-sensitive: only the exact string "excel" yields the Excel
                    // helper. Any other value, null included, produces the text exporter.
                    if (Provider.FileType == "excel")
                    {
                        var export = new ExportToExcelHelper(Context, dataset.EntityTableDefine);

                        export.AppendSheet(fields, dataRows);
                        // This session key must match the one ExportHandler reads.
                        HttpContext.Session["Export_File"] = export;
                    }
                    else
                    {
                        IExport dw = new CaltaFen.ROL.FormDataIO.Export(new EntityFormDataAdapter());
                        dw.Init(fields);
                        dw.AppendEntityDatas(dataRows);
                        HttpContext.Session["Export_File"] = dw;
                    }
                }

                string html = string.Format("$.ui.window.close('{0}');", WindowName);

                // The Guid query parameter makes every download URL distinct.
                html += string.Format("window.location='{0}';", ResolveUrl("~/Modules/Entity/EntityManage/Export.ashx") + "?r=" + Guid.NewGuid());

                Domain.AfterScript += "$(document.body).hideloadingbar();";

                Provider.EvalScript = html;
            }
            catch (Exception)
            {
                // Any failure while querying or building the export ends here: the response is
                // cleared and an alert saying the file could not be found is written. In that case
                // neither EvalScript nor the loading-bar script is set.
                HttpContext.Response.Clear();

                HttpContext.Response.Write("<script>alert('找不到文件！');</script>");
            }
        }

        #endregion
	}
}
