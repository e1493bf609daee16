/*
 * Exports chosen entities of one storage table to a txt or Excel byte array. Action sends the
 * Submit name to Submit, which reads the table id, entity keys, file type and field ids from
 * Provider. It then queries the table's default view at the version from GetQueryVersionDate and
 * collects the matching rows. ExportTxt or ExportExcel turns those rows into bytes under
 * ExportData in Provider, or, if it throws, puts the exception message under AlertMessage.
 * Provider is the only channel in and out, so callers must fill its entries before invoking the
 * action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.BLL;
namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    public class EntitysExportModel : Core.Model
    {
        /// <summary>
        /// 事件方法
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {
            // Names other than Submit do nothing.
            switch (name)
            {
                case EntityManageConst.EntitysExportConst.ActionSubmit:
                    Submit();//执行提交操作
                    break;
            }
        }

        /// <summary>
        /// 获取查询版本
        /// </summary>
        /// <returns></returns>
        public DateTime GetQueryVersionDate()
        {
                try
                {
                    // The version is stored as a long in DateTime binary form; a missing or
                    // non-long entry throws, the exception is swallowed, and the current time is
                    // used instead.
                    return DateTime.FromBinary((long)Provider[EntityManageConst.EntitysExportConst.QueryVersionDate]);
                }
                catch (Exception)
                {
                }

            return DateTime.Now;
        }

        /// <summary>
        /// 提交操作
        /// </summary>
        private void Submit()
        {
            // These casts sit outside any try, so a missing or wrongly typed Provider entry throws
            // out of the action rather than landing in AlertMessage.
            int tableId = (int)Provider[EntityManageConst.EntitysExportConst.TableId];
            var selectedEntityKeyDatas = (List<string>)Provider[EntityManageConst.EntitysExportConst.SelectedEntityKeyDatas];
            var fileType = Provider[EntityManageConst.EntitysExportConst.FileType].ToString();
            var fieldIds = (List<int>)Provider[EntityManageConst.EntitysExportConst.FieldIds];
            var queryVersion =(long) Provider[EntityManageConst.EntitysExportConst.QueryVersionDate];

            EntityViewDefine _EntityViewDefine = EntityUtil.GetDefaultView(tableId);

            //创建实体查询
            var query = EntityUtil.NewEntityQuery(Context, _EntityViewDefine, this.GetQueryVersionDate());
                    
            //添加属性
            var fields = EntityUtil.AddFields(query, fieldIds.ToArray());

            using (IEntityTable table = query.ExecuteReader(Context))
            {
                IList<IDataRow> allRows = new List<IDataRow>();
                // Rows follow the order of the keys; keys with no row are dropped and repeats are
                // kept once, so keys a, b, a, x with x absent give two rows, a then b.
                for (int i = 0; i < selectedEntityKeyDatas.Count; i++)
                {
                    var row = table.FindByEntityKey(selectedEntityKeyDatas.ElementAt(i));
                    if (row!=null&&!allRows.Contains(row))
                    {
                        allRows.Add(row);
                    }
                }

                // Any type other than txt or excel writes neither ExportData nor AlertMessage.
                switch (fileType)
                {
                    case "txt":
                        ExportTxt(fields, allRows);//导出Txt文本
                        break;
                    case "excel":
                        ExportExcel(fields, allRows, table.EntityTableDefine);//导出Excel
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="fields">属性集</param>
        /// <param name="allRows">数据行</param>
        /// <param name="define">当前视图对应的存储表定义</param>
        private void ExportExcel(List<FieldDefine>fields,IList<IDataRow>allRows,TableDefine define)
        {
            try
            {
                ExportToExcelHelper excelHelper = new ExportToExcelHelper(Context,define);
                excelHelper.AppendSheet(fields, allRows);
                this.Provider[EntityManageConst.EntitysExportConst.ExportData] = excelHelper.GetExcelData();

            }
            catch (Exception ex)
            {
                Provider[EntityManageConst.EntitysExportConst.AlertMessage] = ex.Message;
            }
        }

        /// <summary>
        /// 导出Txt文本
        /// </summary>
        /// <param name="fields">属性集</param>
        /// <param name="allRows">数据行</param>
        private void ExportTxt(List<FieldDefine> fields, IList<IDataRow> allRows)
        {
            try
            {
                // The text export is set up with the field list before rows are appended, and is
                // flushed before its bytes are read out into ExportData.
                IExport formExport = new CaltaFen.ROL.FormDataIO.Export(new EntityFormDataAdapter());
                formExport.Init(fields);
                formExport.AppendEntityDatas(allRows);
                formExport.Flush();
                this.Provider[EntityManageConst.EntitysExportConst.ExportData] = formExport.ToByteArray();
            }
            catch (Exception ex)
            {
                Provider[EntityManageConst.EntitysExportConst.AlertMessage] = ex.Message;
            }
        }



    }
}
