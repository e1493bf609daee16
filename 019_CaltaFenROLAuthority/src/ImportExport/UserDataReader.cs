/*
 * Loads user import and export data into ImportExportData from one of two sources. ReadFromFile
 * opens the first sheet of an .xls or xlsx upload, finds header cells by their text with
 * GetFormStyle, checks their layout, and then GetData reads role columns and user rows. ReadFromDb
 * collects the given users with their unit keys, plus every role in the system and the users
 * linked to it. FormStyleInfo carries header positions between these steps, with -1 marking a
 * header that was not found.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Model.Types;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using com.miletra.authority.actors;
using static com.miletra.authority.Integration;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.UserService;

namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 负责将导出的对照表转换成数据，将数据转换成导出的对照表，或从数据库中读取数据以便导出
    /// </summary>
    internal class UserDataReader
    {
        internal static ImportExportData ReadFromFile(UploadFileStream.Section fileSection)
        {
            if (null == fileSection)
                throw new ArgumentNullException("fileSection");
            if (string.IsNullOrEmpty(fileSection.FileName))
            {
                throw new ImportExportException("导入异常，文件读取错误。");
            }

            #region 读取文档，获取格式数据，检查格式

            IWorkbook wk;
            // The suffix tests are case-sensitive, and the second one has no dot, so any name
            // ending in "xlsx" opens as XSSF; every other name is rejected.
            if (fileSection.FileName.EndsWith(".xls"))
                wk = new HSSFWorkbook(fileSection.DataStream);
            else if (fileSection.FileName.EndsWith("xlsx"))
                wk = new XSSFWorkbook(fileSection.DataStream);
            else
            {
                throw new ImportExportException("导入异常，文件类型错误。");
            }
            // Only the first sheet is read.
            ISheet sheet = wk.GetSheetAt(0);
            if (null == sheet)
            {
                throw new ImportExportException("导入异常，文件中未发现表单。");
            }

            //检查表单格式
            FormStyleInfo formStyleInfo = new FormStyleInfo();
            // GetFormStyle fills formStyleInfo in place, and the checks below treat -1 as "header
            // not found".
            GetFormStyle(sheet, formStyleInfo);
            //格式错误
            if (formStyleInfo.LoginName.RowIndex < 0)
            {
                throw new ImportExportException("导入异常，表单中缺少登录名信息。");
            }
            if (formStyleInfo.UserName.RowIndex < 0)
            {
                throw new ImportExportException("导入异常，表单中缺少姓名信息。");
            }
            // All three role headers must share one column. When none is present they are all -1,
            // so the test passes.
            if (formStyleInfo.RoleCode.ColIndex != formStyleInfo.RoleName.ColIndex || formStyleInfo.RoleName.ColIndex != formStyleInfo.RoleDesc.ColIndex)
            {
                throw new ImportExportException("导入异常，角色信息部分表头不在同一列。");
            }
            // When present, the role labels must be in column 1, or in column 2 if a unit header
            // exists; GetRoleColNum gives that expected column.
            if (formStyleInfo.RoleCode.ColIndex != -1 && formStyleInfo.RoleCode.ColIndex != GetRoleColNum(formStyleInfo))
            {
                throw new ImportExportException("导入异常，角色信息部分表头所在列错误。");
            }
            // && binds tighter than ||, so this fails when the login name and name headers are on
            // different rows. It also fails when a unit header is found on a row other than the
            // name header's row.
            if (formStyleInfo.LoginName.RowIndex != formStyleInfo.UserName.RowIndex || formStyleInfo.UserName.RowIndex != formStyleInfo.Entity.RowIndex && formStyleInfo.Entity.RowIndex > -1)
            {
                throw new ImportExportException("导入异常，用户信息部分表头不在同一行。");
            }

            #endregion

            var data = new ImportExportData();
            GetData(sheet, formStyleInfo, data);
            return data;
        }

        /// <summary>
        /// Links are keyed by User.Code, the same key ExportUserUtil looks them up by.
        /// </summary>
        public static ImportExportData ReadFromDb(List<User> users)
        {
            ImportExportData data = new ImportExportData();
            ActorManager service = Default.ActorManager;
            List<Role> roles = new List<Role>();
            // Every role is loaded, not only those linked to the given users, so the export gets a
            // column for each role.
            service.getAllRoles(roles);

            UserEntityLinkManager userEntityLinkManager = Default.UserEntityLinkManager;
            foreach (User user in users)
            {
                // AddUser ignores a repeated user, but that user's unit keys are still read again,
                // and AddUserEntityLink drops the repeats.
                data.AddUser(user);
                List<string> entitys = new List<string>();
                userEntityLinkManager.getUserLinkedEntitysKey(user.Key, entitys);

                foreach (var item in entitys)
                {
                    data.AddUserEntityLink(user.Code, item);
                }
            }

            foreach (var role in roles)
            {
                data.AddRole(role);
                List<IUser> userList = new List<IUser>();
                // Links are recorded for every user linked to the role, including users outside
                // the given list; the export only looks up the codes of users it exports.
                service.getRoleLinkedUsers(role.Key, userList);
                foreach (IUser user in userList)
                {
                    data.AddUserRoleLink(user.Code, role.Code);
                }
            }
            return data;
        }

        /// <summary>
        /// Expected zero-based column of the role labels: 1, or 2 when a unit header was found.
        /// </summary>
        private static decimal GetRoleColNum(FormStyleInfo formStyleInfo)
        {
            int colIndex = 1;
            if (formStyleInfo.Entity.ColIndex > -1)
                colIndex++;
            return (decimal)colIndex;
        }

        /// <summary>
        /// Scans rows from the top for the six header texts and keeps the first cell found for
        /// each. It stops as soon as all six are found, or after scanning the first row whose
        /// RowNum is above 2.
        /// </summary>
        private static void GetFormStyle(ISheet sheet, FormStyleInfo formStyleInfo)
        {
            System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
            while (rows.MoveNext())
            {
                IRow row = rows.Current as IRow;
                if (null != row)
                {
                    int cellnum = row.LastCellNum;
                    for (int j = 0; j < cellnum; j++)
                    {
                        ICell cell = row.GetCell(j);
                        if (null != cell)
                        {
                            // Cell text is trimmed and must match a header text exactly.
                            string cellStr = cell.ToString().Trim();
                            switch (cellStr)
                            {
                                case "登录名":
                                    // ColIndex -1 means the header is not yet found, so a later
                                    // duplicate header cell is ignored.
                                    if (formStyleInfo.LoginName.ColIndex == -1)
                                        formStyleInfo.LoginName = new Position(cell.RowIndex, cell.ColumnIndex);
                                    break;
                                case "姓名":
                                    if (formStyleInfo.UserName.ColIndex == -1)
                                        formStyleInfo.UserName = new Position(cell.RowIndex, cell.ColumnIndex);
                                    break;
                                case "所属单位":
                                    if (formStyleInfo.Entity.ColIndex == -1)
                                        formStyleInfo.Entity = new Position(cell.RowIndex, cell.ColumnIndex);
                                    break;
                                case "角色代码":
                                    if (formStyleInfo.RoleCode.ColIndex == -1)
                                        formStyleInfo.RoleCode = new Position(cell.RowIndex, cell.ColumnIndex);
                                    break;
                                case "角色名称":
                                    if (formStyleInfo.RoleName.ColIndex == -1)
                                        formStyleInfo.RoleName = new Position(cell.RowIndex, cell.ColumnIndex);
                                    break;
                                case "角色描述":
                                    if (formStyleInfo.RoleDesc.ColIndex == -1)
                                        formStyleInfo.RoleDesc = new Position(cell.RowIndex, cell.ColumnIndex);
                                    break;
                            }
                        }
                    }
                    //找到首行
                    if (
                        formStyleInfo.LoginName.RowIndex >= 0 &&
                        formStyleInfo.UserName.RowIndex >= 0 &&
                        formStyleInfo.Entity.RowIndex >= 0 &&
                        formStyleInfo.RoleCode.RowIndex >= 0 &&
                        formStyleInfo.RoleName.RowIndex >= 0 &&
                        formStyleInfo.RoleDesc.RowIndex >= 0
                        )
                    {
                        break;
                    }
                    // The limit is checked after the row is scanned, so the first row numbered
                    // above 2 is still searched.
                    if (row.RowNum > 2)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Roles are read first so their column map exists when user rows are read. With no role
        /// headers the map stays empty and no role links are made.
        /// </summary>
        private static void GetData(ISheet sheet, FormStyleInfo formStyleInfo, ImportExportData data)
        {
            var rolesColInfo = new Dictionary<int, string>();  //key = 列名， value = 角色编码
            if (formStyleInfo.RoleCode.RowIndex > -1)
                GetRoleData(sheet, formStyleInfo, data, out rolesColInfo);
            GetUserData(sheet, formStyleInfo, data, rolesColInfo);

        }

        private static void GetUserData(ISheet sheet, FormStyleInfo formStyleInfo, ImportExportData data, Dictionary<int, string> rolesColInfo)
        {
            bool hasEntityCol = formStyleInfo.Entity.RowIndex > -1;
            // Data rows are all rows below the login-name header through LastRowNum. A row missing
            // a login name or a name is skipped along with its unit and role cells.
            for (var r = formStyleInfo.LoginName.RowIndex + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (null == row)
                    continue;
                ICell cellLoginName = row.GetCell(formStyleInfo.LoginName.ColIndex);
                ICell cellUserName = row.GetCell(formStyleInfo.UserName.ColIndex);

                string loginName = (null == cellLoginName) ? null : cellLoginName.ToString().Trim();
                string userName = (null == cellUserName) ? null : cellUserName.ToString().Trim();
                if (string.IsNullOrEmpty(loginName) || string.IsNullOrEmpty(userName))
                    continue;
                // Unit and role links below are keyed by the login name string.
                var user = new RolUser(loginName, userName);
                data.AddUser(user);

                if (hasEntityCol)
                {
                    ICell cellEntity = row.GetCell(formStyleInfo.Entity.ColIndex);
                    if (null != cellEntity)
                    {
                        string entityJoinStr = cellEntity.ToString().Trim();
                        if (!string.IsNullOrEmpty(entityJoinStr))
                        {
                            // Unit codes are split on ';' and each part is trimmed. "code|title" text from
                            // an export is kept whole, and empty parts are skipped.
                            string[] entityCodes = entityJoinStr.Split(';');
                            foreach (var code in entityCodes)
                            {
                                string trimmedCode = code.Trim();
                                if (!string.IsNullOrEmpty(trimmedCode))
                                    data.AddUserEntityLink(loginName, trimmedCode);
                            }
                        }
                    }
                }

                foreach (KeyValuePair<int, string> kvp in rolesColInfo)
                {
                    // Any non-empty cell in a role column links the user to that role, not only a
                    // tick mark.
                    ICell cell = row.GetCell(kvp.Key);
                    if (null == cell || string.IsNullOrEmpty(cell.ToString()))
                        continue;
                    data.AddUserRoleLink(loginName, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Reads role columns to the right of the label column, up to the last cell of the code
        /// row. Example: labels in column 1 and codes in columns 2 to 4 give the map {2, 3, 4} to
        /// their codes. A column missing a code or a name is skipped and gets no entry.
        /// </summary>
        private static void GetRoleData(ISheet sheet, FormStyleInfo formStyleInfo, ImportExportData data, out Dictionary<int, string> rolesColInfo)
        {
            rolesColInfo = new Dictionary<int, string>();
            IRow roleCodeRow = sheet.GetRow(formStyleInfo.RoleCode.RowIndex);
            IRow roleNameRow = sheet.GetRow(formStyleInfo.RoleName.RowIndex);
            IRow roleDescRow = sheet.GetRow(formStyleInfo.RoleDesc.RowIndex);
            for (var colIndex = formStyleInfo.RoleCode.ColIndex + 1; colIndex < roleCodeRow.LastCellNum; colIndex++)
            {
                ICell roleCodeCell = roleCodeRow.GetCell(colIndex);
                ICell roleNameCell = roleNameRow.GetCell(colIndex);
                ICell roleDescCell = roleDescRow.GetCell(colIndex);

                string roleCode = (null == roleCodeCell) ? null : roleCodeCell.ToString().Trim();
                string roleName = (null == roleNameCell) ? null : roleNameCell.ToString().Trim();
                if (string.IsNullOrEmpty(roleCode) || string.IsNullOrEmpty(roleName))
                    continue;
                string roleDesc = (null == roleDescCell) ? null : roleDescCell.ToString().Trim();
                // Imported roles are marked as responsibilities and not for workflow use; the
                // description may be null.
                var role = new MyRole(roleCode, roleName);
                {
                    role.Description = roleDesc;
                    role.IsResponsibility = true;
                    role.UseInWorkFlow = false;
                }

                data.AddRole(role);
                // Keys are column indexes and each column is visited once, so Add never meets an
                // existing key.
                rolesColInfo.Add(colIndex, roleCode);
            }
        }
    }

    /// <summary>
    /// Header positions found in the sheet; every position starts at (-1, -1), meaning not found.
    /// </summary>
    internal class FormStyleInfo
    {
        internal Position LoginName { get; set; }
        internal Position UserName { get; set; }
        internal Position Entity { get; set; }
        internal Position RoleCode { get; set; }
        internal Position RoleName { get; set; }
        internal Position RoleDesc { get; set; }
        public FormStyleInfo()
        {
            LoginName = new Position(-1, -1);
            UserName = new Position(-1, -1);
            Entity = new Position(-1, -1);
            RoleCode = new Position(-1, -1);
            RoleName = new Position(-1, -1);
            RoleDesc = new Position(-1, -1);
        }
    }

    /// <summary>
    /// Zero-based row and column of a cell, set only by the constructor.
    /// </summary>
    internal class Position
    {
        internal int RowIndex { get; private set; }

        internal int ColIndex { get; private set; }

        public Position(int rowIndex, int colIndex)
        {
            this.RowIndex = rowIndex;
            this.ColIndex = colIndex;
        }
    }
}
