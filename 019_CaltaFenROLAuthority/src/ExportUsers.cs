/*
 * Exports users picked by a data source (one entity, a set of entities, a responsibility, an
 * entity plus responsibility, or everyone). The output is a tab-separated text file, an .xls
 * workbook, or grid data for another exporter. Each public entry point first has SelectUsers fill
 * an empty list, then builds a name with GenerateFileName and hands both to a writer. The file
 * writers put the file in a fresh tick-stamped folder under the UploadTempPath setting and return
 * that folder, or an empty string if anything throws. The grid path also drops users the operator
 * may not act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using com.miletra.authority;
using com.miletra.authority.actors;
using CaltaFen.ROL.Authority.ActorManage;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;

namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 导出用户
    /// </summary>
    public class ExportUsers
    {
        private const string TempFileBaseAddress = "Data\\";
        private const string DefaultFileName = "用户数据";

        /// <summary>
        /// Returns the folder that holds the written .txt file, not the file path itself. An empty
        /// string means writing failed.
        /// </summary>
        public static string ExportUsersToTxt(ExportUserParameter.DataSourceID sourceID, System.Collections.IList entityKeys, int resposibiltyKey, int operatorKey, string entityTitle, string resposibiltyTitle, HttpContext context)
        {
            List<Actor> users = new List<Actor>();
            // 选出符合条件的用户
            ExportUsers.SelectUsers(sourceID, entityKeys, resposibiltyKey, operatorKey, users);

            return ExportUsers.SaveAsTxtFile(users, ExportUsers.GenerateFileName(sourceID, entityTitle, resposibiltyTitle), context);
        }
        /// <summary>
        /// Follows the same flow as ExportUsersToTxt but writes an .xls workbook. The return value
        /// is again the containing folder, or empty on failure.
        /// </summary>
        public static string ExportUsersToExcel(ExportUserParameter.DataSourceID sourceID, System.Collections.IList entityKeys, int resposibiltyKey, int operatorKey, string entityTitle, string resposibiltyTitle, HttpContext context)
        {
            List<Actor> users = new List<Actor>();
            // 选出符合条件的用户
            ExportUsers.SelectUsers(sourceID, entityKeys, resposibiltyKey, operatorKey, users);

            return ExportUsers.SaveAsExcelFile(users, ExportUsers.GenerateFileName(sourceID, entityTitle, resposibiltyTitle), context);
        }

        /// <summary>
        /// Unlike the file exports, this filters the selected users by permission and passes them
        /// to ExportUserUtil, which fills grids. It returns that utility's collected error text,
        /// which may be empty.
        /// </summary>
        public static string GetUserExportGrid(ExportUserParameter.DataSourceID sourceId, System.Collections.IList entityKeys, int resposibiltyKey, int operatorKey,
            string entityTitle, string resposibiltyTitle, CaltaFen.Nep.IContext context, out string  fileName, out Dictionary<string, com.miletra.grid.GridData> grids)
        {
            System.Collections.Generic.List<User> list = new System.Collections.Generic.List<User>();
            // 选出符合条件的用户
            ExportUsers.SelectUsers(sourceId, entityKeys, resposibiltyKey, operatorKey, list);
            AuthorityJudger judge = com.miletra.authority.Integration.Default.GetJudger("sys_actors");
            // Walks from the end so RemoveAt never shifts an entry that hasn't been checked yet.
            // With 3 users it visits list[2], list[1], then list[0].
            for (int index = list.Count; index > 0; index--)
            {
                var user = list[index - 1];
                // A user stays only if the sys_actors judger lets the operator act on that user's
                // ResKey.
                if (!judge.canAct(operatorKey, user.ResKey, 0))
                {
                    list.RemoveAt(index - 1);
                }
            }
            ImportExport.UserColConfig config = new ImportExport.UserColConfig(true, true, true, true, true, true);
            fileName = GenerateFileName(sourceId, entityTitle, resposibiltyTitle);
            ImportExport.ExportUserUtil exportUserUtil = new ImportExport.ExportUserUtil(context, list, config);
            exportUserUtil.GetExportGrid(out grids);
            return exportUserUtil.ErrorInfo.ToString();
        }

        #region 私有方法
        /// <summary>
        /// 选出符合条件的用户
        /// </summary>
        private static void SelectUsers(ExportUserParameter.DataSourceID sourceID, System.Collections.IList entityKeys, int resposibiltyKey, int operatorKey, System.Collections.IList users)
        {
            // Appends into the caller's list instead of replacing it, so callers pass a new empty
            // list. An unhandled source such as None leaves the list empty.
            switch (sourceID)
            {
                // Only entityKeys[0] is used for this source. An empty key list returns with no
                // users.
                case ExportUserParameter.DataSourceID.OnlyCurEntity:     
                    // 若未传入任何对象
                    if(entityKeys.Count == 0)
                        return;
                    // 根据单位获取用户
                    ExportUsers.GetEntityLinkedUsers(entityKeys[0].ToString(), users);

                    break;
                // Every key is queried, and GetEntityLinkedUsers skips users already collected. A
                // user linked to several of these entities therefore appears once.
                case ExportUserParameter.DataSourceID.OnlyCurEntityWithChildren:
                    // 若未传入任何对象
                    if (entityKeys.Count == 0)
                        return;
                    // 根据单位和下级单位集合获取用户
                    foreach (object _id in entityKeys)
                    { 
                        // 根据单位获取用户
                        ExportUsers.GetEntityLinkedUsers(_id.ToString(), users);      
                    }   
                    break;
                case ExportUserParameter.DataSourceID.OnlyCurRole:
                    // 根据职责获取用户
                    Integration.Default.ActorManager.getRoleLinkedUsers(operatorKey, resposibiltyKey, (IList)users);
                    break;
                // Takes the users of the first entity, then CheckUsersByRole removes each one that
                // lacks the responsibility. The result is the intersection of the two.
                case ExportUserParameter.DataSourceID.CurEntityAndCurRole:               
                    // 若未传入任何对象
                    if(entityKeys.Count == 0)
                        return;
                    // 根据单位获取用户
                    ExportUsers.GetEntityLinkedUsers(entityKeys[0].ToString(), users);
                    // 判断用户是否属于职责
                    ExportUsers.CheckUsersByRole(resposibiltyKey, users, operatorKey);
                    break;
                case ExportUserParameter.DataSourceID.All:
                    Integration.Default.ActorManager.getAllUsers(operatorKey, (IList)users);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 把内容写到txt文件里
        /// </summary>
        /// <param name="users"></param>
        /// <returns></returns>
        private static string SaveAsTxtFile(IList users, string fileName, HttpContext context) {
            // Any exception is swallowed and turns into the empty-string return. This includes a
            // missing UploadTempPath setting (null Replace) and a list item that isn't an Actor.
            try
            {
                // 获取临时文件存储地址
                string tempAddress = ConfigurationManager.AppSettings["UploadTempPath"].Replace("~/", context.Request.PhysicalApplicationPath);
                // Appending DateTime.Now.Ticks gives each export its own subfolder, e.g. the
                // setting ~/Temp/ becomes <app root>Temp/<ticks>\. Exports with the same file name
                // then land in different folders unless they share a tick.
                tempAddress += string.Format("{0}\\", DateTime.Now.Ticks.ToString());
                string saveAddress = string.Empty;
                if (!string.IsNullOrEmpty(fileName))
                {
                    saveAddress = tempAddress + fileName + ".txt";
                }
                else
                {
                    saveAddress = tempAddress + DefaultFileName + ".txt";
                }
                // 若路径不存在创建之
                if (!Directory.Exists(tempAddress))
                    Directory.CreateDirectory(tempAddress);

                StreamWriter sw = new StreamWriter(File.Create(saveAddress));
                // 写表头
                sw.WriteLine(string.Format("用户ID\t用户姓名"));
                // 逐行写内容
                foreach (object obj in users)
                {
                    // Each row is the user's Code and Title separated by a tab, matching the two
                    // header columns. A tab inside a title would create an extra column.
                    string line = string.Format("{0}\t{1}"
                        , ((Actor)obj).Code, ((Actor)obj).Title);
                    sw.WriteLine(line);
                }
                sw.Close();

                // Returns the folder, not saveAddress. A caller must know the file name separately
                // to reach the file.
                return tempAddress;
            }
            catch (Exception)
            { 
                
            }
            return string.Empty;
        }
        /// <summary>
        /// 把内容写到excel文件里
        /// </summary>
        /// <param name="users"></param>
        /// <returns></returns>
        private static string SaveAsExcelFile(IList users, string fileName, HttpContext context)
        {
            try
            {
                // Uses the same per-export folder scheme as SaveAsTxtFile, with an .xls extension
                // instead.
                string tempAddress = ConfigurationManager.AppSettings["UploadTempPath"].Replace("~/", context.Request.PhysicalApplicationPath);
                tempAddress += string.Format("{0}\\", DateTime.Now.Ticks.ToString());
                string saveAddress = string.Empty;
                if (!string.IsNullOrEmpty(fileName))
                {
                    saveAddress = tempAddress + fileName + ".xls";
                }
                else
                {
                    saveAddress = tempAddress + DefaultFileName + ".xls";
                }
                // 若路径不存在创建之
                if (!Directory.Exists(tempAddress))
                    Directory.CreateDirectory(tempAddress);

                // The sheet name is derived from the file name, trimmed and cleaned so that NPOI
                // accepts it as a sheet name.
                HSSFWorkbook wb = GenerateExcel(NPOI.SS.Util.WorkbookUtil.CreateSafeSheetName(fileName), users);
                // FileMode.Create replaces any file of the same name already in the folder.
                FileStream stream = new FileStream(saveAddress, FileMode.Create);
                wb.Write(stream);
                stream.Close();

                return tempAddress;
            }
            catch (Exception)
            { 
                
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取某单位的用户（去重）
        /// </summary>
        private static void GetEntityLinkedUsers(string entityKey, System.Collections.IList users)
        {
            // Fetches the entity's users into a local list, then adds only those whose Key is not
            // already in users. Additions go into users at once, so duplicates within the fetched
            // list are dropped as well. Each check is a linear scan, so cost grows with existing
            // count times fetched count.
            List<Actor> myUsers = new List<Actor>();
            // 根据单位获取用户
            Integration.Default.UserEntityLinkManager.getEntityLinkedUsers(entityKey, (IList)myUsers);
            foreach(Actor a in myUsers)
            {
                bool hasSame = false;
                foreach(Actor u in users)
                {
                    if(a.Key == u.Key)
                    {
                        hasSame = true;
                        break;
                    }
                }
                if (!hasSame)
                {
                    users.Add(a);
                }
            }
        }
        /// <summary>
        /// 检查用户列表，根据职责筛选
        /// </summary>
        private static void CheckUsersByRole(int rolekey, System.Collections.IList users, int operatorKey)
        {
            // Iterates backwards so RemoveAt(i) leaves the unvisited indices below i unchanged.
            // Each user costs one query for its linked responsibility keys.
            for (int i = users.Count - 1; i >= 0; i-- )
            {
                List<int> roleKeyList = new List<int>();
                // 获取某用户的职责（关联）
                Integration.Default.ActorManager.getUserLinkedRolesKey(operatorKey, ((Actor)users[i]).Key, roleKeyList);

                // 若未包含目标职责，从用户列表中移除
                if (!roleKeyList.Contains(rolekey))
                    users.RemoveAt(i);
            }
        }
        /// <summary>
        /// 生成默认文件名
        /// </summary>
        /// <returns></returns>
        private static string GenerateFileName(ExportUserParameter.DataSourceID sourceID, string entityTitle, string resposibiltyTitle)
        {
            // Builds a prefix from the titles relevant to the source and always ends with
            // DefaultFileName. Entity A and responsibility B under CurEntityAndCurRole give A_B_
            // followed by DefaultFileName. All gives 全部 with no underscore. None, or empty titles,
            // give DefaultFileName alone, so the result is never empty.
            string fileName = string.Empty;

            switch (sourceID)
            {
                case ExportUserParameter.DataSourceID.OnlyCurEntity:
                    if (!string.IsNullOrEmpty(entityTitle))
                        fileName += string.Format("{0}_", entityTitle);
                    break;
                case ExportUserParameter.DataSourceID.OnlyCurEntityWithChildren:
                    if (!string.IsNullOrEmpty(entityTitle))
                        fileName += string.Format("{0}_", entityTitle);
                    break;
                case ExportUserParameter.DataSourceID.OnlyCurRole:
                    if (!string.IsNullOrEmpty(resposibiltyTitle))
                        fileName += string.Format("{0}_", resposibiltyTitle);
                    break;
                case ExportUserParameter.DataSourceID.CurEntityAndCurRole:
                    if (!string.IsNullOrEmpty(entityTitle))
                        fileName += string.Format("{0}_", entityTitle);
                    if (!string.IsNullOrEmpty(resposibiltyTitle))
                        fileName += string.Format("{0}_", resposibiltyTitle);
                    break;
                case ExportUserParameter.DataSourceID.All:
                    fileName += "全部";
                    break;
                default:
                    break;
            }

            fileName += DefaultFileName;

            return fileName;
        }
        /// <summary>
        /// 生成Excel
        /// </summary>
        private static HSSFWorkbook GenerateExcel(string defaultSheetName, IList users)
        {
            // Creates three sheets, but only the first, named from the file name, receives data.
            // sheet2 and sheet3 stay empty.
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();
            hssfworkbook.CreateSheet(defaultSheetName);
            hssfworkbook.CreateSheet("sheet2");
            hssfworkbook.CreateSheet("sheet3");

            // Empty summary property sets are attached to the workbook before it is written.
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            hssfworkbook.DocumentSummaryInformation = dsi;
            hssfworkbook.SummaryInformation = si;

            NPOI.SS.UserModel.ISheet sheet = hssfworkbook.GetSheetAt(0);
            #region 设置表头
            // Row 0 is the header, so user i goes to row i + 1; two users fill rows 1 and 2.
            NPOI.SS.UserModel.IRow row0 = sheet.CreateRow(0);
            row0.CreateCell(0).SetCellValue("用户ID");
            row0.CreateCell(1).SetCellValue("用户姓名");
            #endregion
            // 逐行写内容
            for (int i = 0; i < users.Count; i++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(i + 1);
                row.CreateCell(0).SetCellValue(((Actor)users[i]).Code);
                row.CreateCell(1).SetCellValue(((Actor)users[i]).Title);
            }

            return hssfworkbook;
        }

        #endregion
    }
}
