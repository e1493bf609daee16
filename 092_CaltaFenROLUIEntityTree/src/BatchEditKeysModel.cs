/*
 * Takes a spreadsheet uploaded through the BatchEditKeys_FileUpload control and renames entity
 * main codes in bulk. The first file section is checked for size and extension and loaded through
 * Import. Its two columns, oldDWZDM and newDWZDM, are read row by row into parallel arrays, which
 * are joined into comma-separated strings and passed together to ModifyZdmBatch with the current
 * context. Any exception along the way becomes a jAlert script appended to Domain.AfterScript
 * instead of propagating.
 */
using System;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;

namespace CaltaFen.ROL.UI.EntityTree
{
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
    public class BatchEditKeysModel : Model<IBatchEditKeysProvider>
    {
        
        public void BatchEditByImport()
        {
            try
            {
                WebFileUpload fileUpload = (WebFileUpload)Domain["BatchEditKeys_FileUpload"];
                ModelUploadServiceHandler.UploadContext uploadContext = fileUpload.UploadContext;

                CaltaFen.ROL.UI.Model.Types.UploadFileStream.Section section = null;
                //获取文件
                if (uploadContext.UploadFileStream != null)
                {
                    section = uploadContext.UploadFileStream.NextSection();
                    // A missing or zero-length section reports through Provider.AlertMessage and
                    // returns early, so no AfterScript alert is added in that case.
                    if (section == null || section.FileSize <= 0)
                    {
                        Provider.AlertMessage = "文件为空或超时!";
                        return;
                    }
                }
                FileType excelType = FileType.NULL;
                
                if (section.FileName.Length > 3)
                {
                    // The extension is the text after the last dot, compared case-insensitively.
                    // "data.XLSX" yields "XLSX", which maps to EXCEL2007. A name with no dot uses
                    // the whole name and stays NULL.
                    string fileType = section.FileName.Split('.')[section.FileName.Split('.').Length - 1];
                    if (fileType.ToLower() == "xls")
                    {
                        excelType = FileType.EXCEL97;
                    }
                    else if (fileType.ToLower() == "xlsx")
                    {
                        excelType = FileType.EXCEL2007;
                    }
                }

                // Names of three characters or fewer skip the extension check, so they also end up
                // here.
                if (excelType == FileType.NULL)
                {
                    throw new Exception("对不起，文件格式不正确。请选择.xls或.xlsx文件。");
                }

                Import importObj = new Import(new EntityFormDataAdapter());
                importObj.LoadFromStream(section.DataStream,excelType);
                string[] oldDWZDMs = new string[importObj.RowCount];
                string oldFieldName = string.Empty; //旧代码名称
                string[] newDWZDMs = new string[importObj.RowCount];
                string newFieldName = string.Empty; //新代码名称
             
                if(importObj.FieldNames.Length != 2)
                {
                    throw new Exception("请检查文件，只应有两列【oldDWZDM|旧主代码】，【newDWZDM|新主代码】");
                }
                // Header matching trims and lowercases each name but stores the original spelling,
                // because rows are read back by that exact field name.
                foreach (string fieldName in importObj.FieldNames)
                {
                    if ("olddwzdm".Equals(fieldName.ToLower().Trim()))
                    {
                        oldFieldName = fieldName;
                    }
                    if ("newdwzdm".Equals(fieldName.ToLower().Trim()))
                    {
                        newFieldName = fieldName;
                    }
                }
                if (string.IsNullOrEmpty(newFieldName)|| string.IsNullOrEmpty(oldFieldName))
                {
                    throw new Exception("请检查【oldDWZDM|旧主代码】，【newDWZDM|新主代码】");
                }

                {
                    for (int i = 0; i < importObj.RowCount; i++)
                    {
                        IFormDataRow row = importObj.Rows[i];
                        oldDWZDMs[i] = row.GetAsString(oldFieldName);
                        newDWZDMs[i] = row.GetAsString(newFieldName);
                    }
                    // Old and new codes are paired only by position in the two joined lists, so
                    // row i's old code maps to row i's new code.
                    string oldStr = string.Join(",", oldDWZDMs);
                    string newStr = string.Join(",", newDWZDMs);
                    ModifyEntityBizKey modifyObj = new ModifyEntityBizKey();
                    modifyObj.ModifyZdmBatch(oldStr, newStr, base.Context);
                    Domain.AfterScript += "jAlert('修改完成！');";
                }
                
              
            }
            catch(Exception ex)
            {
                // JavaScriptStringEncode escapes quotes and line breaks in the message so it
                // cannot end the single-quoted jAlert argument early.
                Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');";
               
            }
           
        }
       
    
    }
}
