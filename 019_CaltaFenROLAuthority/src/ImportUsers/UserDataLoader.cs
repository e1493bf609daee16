/*
 * Loads user and responsibility data from an uploaded Excel workbook into a UserImportData. The
 * file name picks the format: .xls is read with NPOI's HSSF and .xlsx with XSSF, and anything else
 * throws. LoadDataFromExcel scans the first sheet for fixed Chinese header labels wherever they
 * sit, then checks that user labels share a row and role labels share a column. Roles are read
 * from the columns to the right of the role labels, and users from the rows below the user header,
 * together with their unit codes and marked roles. With checkOnly set, a supported file returns
 * null without being read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ImportUsers
{
    /// <summary>
    /// Stateless; everything lives in locals of its methods.
    /// </summary>
    internal static class UserDataloader
    {
        #region 公共静态方法
        /// <summary>
        /// 从用户导入文件加载数据
        /// </summary>
        /// <param name="uploadFileSection">用户导入文件文件流段</param>
        /// <param name="checkOnly">仅用于判断导入文件的格式是否正确。</param>
        /// <returns></returns>
        public static UserImportData LoadDataFromFile(UploadFileStream.Section uploadFileSection, bool checkOnly)
        {
            if (uploadFileSection == null)
            {
                throw new ArgumentNullException("uploadFileSection");
            }

            // A missing file name means nothing was uploaded, and this is checked before the
            // extension.
            if (string.IsNullOrEmpty(uploadFileSection.FileName))
            {
                throw new ImportUserException("导入用户错误，未能获取上传的文件。");
            }

            // EndsWith is case-sensitive, so ".XLS" or ".XLSX" falls through to the
            // unsupported-format error.
            if (uploadFileSection.FileName.EndsWith(".xls"))
            {
                // In check mode only the file name is checked; the workbook is not opened, so a
                // damaged file still passes.
                if (checkOnly)
                {
                    return null;
                }

                return LoadDataFromExcel(uploadFileSection.DataStream, excelVersion.v97_03);
            }
            else if (uploadFileSection.FileName.EndsWith(".xlsx"))
            {
                if (checkOnly)
                {
                    return null;
                }

                return LoadDataFromExcel(uploadFileSection.DataStream, excelVersion.v07_10);
            }

            throw new ImportUserException("导入用户错误，不支持的文件格式。");
        }
        #endregion

        #region 私有辅助方法

        private enum excelVersion{
            v97_03,
            v07_10
        }

        /// <summary>
        /// Finds the header labels in the first sheet, validates their layout, then reads roles
        /// from the label columns and users from the rows below the user header.
        /// </summary>
        private static UserImportData LoadDataFromExcel(Stream stream, excelVersion excelVersion)
        {
            IWorkbook workbook;
            switch (excelVersion)
            {
                case excelVersion.v97_03:
                    // HSSF parses the binary .xls format and XSSF the .xlsx format, matching the
                    // extension chosen by the caller.
                    workbook = new HSSFWorkbook(stream);
                    break;
                default:
                    workbook = new XSSFWorkbook(stream);
                    break;
            }

            // Only the first sheet is read; any other sheets are ignored.
            var sheet = workbook.GetSheetAt(0);
            if (sheet == null)
            {
                throw new ImportUserException("导入用户错误，Excel文件缺少表。");
            }

            // A coordinate of -1, -1 means the label has not been found; a later match overwrites
            // an earlier one, so the last occurrence scanned wins.
            var uIDCoordinate = new Coordinate(-1, -1);
            var uNameCoordinate = new Coordinate(-1, -1);
            var mpcCoordinate = new Coordinate(-1, -1);
            var emCoordinate = new Coordinate(-1, -1);            
            var uelCoordinate = new Coordinate(-1, -1);
            var roleCodeCoordinate = new Coordinate(-1, -1);
            var roleNameCoordinate = new Coordinate(-1, -1);
            var roleDescCoordinate = new Coordinate(-1, -1);
                        
            //从Excel中查找数据
            #region 查找数据
            var rowEnumerator = sheet.GetRowEnumerator();
            // Rows are scanned top-down, stopping as soon as all eight labels have been seen.
            while (rowEnumerator.MoveNext())
            {
                var currentRow = rowEnumerator.Current as IRow;
                if (currentRow == null)
                {
                    continue;
                }

                // LastCellNum is one past the last cell index, so the loop covers every cell, and
                // it is negative for a row with no cells, so the loop does not run.
                for (var i = 0; i < currentRow.LastCellNum; i++)
                {
                    var cell = currentRow.GetCell(i);

                    if (cell == null)
                    {
                        continue;
                    }

                    // Labels match only as whole trimmed cell text; a label with extra words
                    // around it is not recognised.
                    var cellValue = cell.ToString().Trim();
                    switch (cellValue)
                    {
                        // Either label marks the user ID column.
                        case "登录名":
                        case "用户ID":
                            uIDCoordinate.RowIndex = cell.RowIndex;
                            uIDCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                        case "姓名":
                            uNameCoordinate.RowIndex = cell.RowIndex;
                            uNameCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                        case "手机号码":
                            mpcCoordinate.RowIndex = cell.RowIndex;
                            mpcCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                        case "邮箱地址":
                            emCoordinate.RowIndex = cell.RowIndex;
                            emCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;          
                        case "所属单位":
                            uelCoordinate.RowIndex = cell.RowIndex;
                            uelCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                        case "职责代码":
                            roleCodeCoordinate.RowIndex = cell.RowIndex;
                            roleCodeCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                        case "职责名称":
                            roleNameCoordinate.RowIndex = cell.RowIndex;
                            roleNameCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                        case "职责描述":
                            roleDescCoordinate.RowIndex = cell.RowIndex;
                            roleDescCoordinate.ColumnIndex = cell.ColumnIndex;
                            break;
                    }
                }

                // Stops early only when all eight labels are found; otherwise the whole sheet is
                // scanned.
                if (uIDCoordinate.RowIndex >= 0 && uNameCoordinate.RowIndex >= 0 && mpcCoordinate.RowIndex >= 0
                    && emCoordinate.RowIndex >= 0 && uelCoordinate.RowIndex >= 0 && roleCodeCoordinate.RowIndex >= 0
                    && roleNameCoordinate.RowIndex >= 0 && roleDescCoordinate.RowIndex >= 0)
                {
                    break;
                }
            }
            #endregion
            
            #region 验证数据
            //验证数据
            if (uIDCoordinate.RowIndex < 0)
            {
                throw new ImportUserException("导入用户错误，未能找到用户ID列。");
            }

            if (uNameCoordinate.RowIndex < 0)
            {
                throw new ImportUserException("导入用户错误，未能找到用户姓名列。");
            }           

            // Phone, email, unit and description labels are not checked one by one; a missing one
            // keeps index -1 and fails the layout checks below.
            if (roleCodeCoordinate.RowIndex < 0)
            {
                throw new ImportUserException("导入用户错误，未能找到职责代码行。");
            }

            if (roleNameCoordinate.RowIndex < 0)
            {
                throw new ImportUserException("导入用户错误，未能找到职责名称行。");
            }

            // Role labels must sit in one column: a missing description label has column -1, which
            // differs from the code column and throws here.
            if (roleCodeCoordinate.ColumnIndex != roleNameCoordinate.ColumnIndex || roleNameCoordinate.ColumnIndex != roleDescCoordinate.ColumnIndex)
            {
                throw new ImportUserException("导入用户错误，职责信息部分表头不在同一列。");
            }

            // User labels must sit in one header row: a missing phone label has row -1, which
            // differs from the ID row and throws here.
            if (uIDCoordinate.RowIndex != uNameCoordinate.RowIndex || uNameCoordinate.RowIndex != mpcCoordinate.RowIndex ||
                mpcCoordinate.RowIndex != emCoordinate.RowIndex || emCoordinate.RowIndex != uelCoordinate.RowIndex)
            {
                throw new ImportUserException("导入用户错误，用户信息部分表头不在同一行。");
            }
            #endregion

            var userImportData = new UserImportData();
            // Sheet column index to role code for role columns that user rows can mark.
            var dicAdadedRoles = new Dictionary<int,string>();
            {
                //从Excel加载职责信息
                var rowR1 = sheet.GetRow(roleCodeCoordinate.RowIndex);
                var rowR2 = sheet.GetRow(roleNameCoordinate.RowIndex);
                var rowR3 = sheet.GetRow(roleDescCoordinate.RowIndex);

                // Role columns start just right of the role label column and run to the end of the
                // code row, with name and description read from the same column of their rows.
                for (var columnIndex = roleCodeCoordinate.ColumnIndex + 1; columnIndex < rowR1.LastCellNum; columnIndex++)
                {
                    var roleCodeCell = rowR1.GetCell(columnIndex);
                    var roleNameCell = rowR2.GetCell(columnIndex);
                    var roleDescCell = rowR3.GetCell(columnIndex);

                    var roleCode = roleCodeCell == null ? null : roleCodeCell.ToString().Trim();
                    var roleName = roleNameCell == null ? null : roleNameCell.ToString().Trim();

                    // A column needs both code and name to define a role; the description may be
                    // null.
                    if (!string.IsNullOrEmpty(roleCode) && !string.IsNullOrEmpty(roleName))
                    {
                        var roleDesc = roleDescCell == null ? null : roleDescCell.ToString().Trim();

                        var myRole = new MyRole(roleCode, roleName);
                        myRole.Description = roleDesc;
                        myRole.IsResponsibility = true;
                        myRole.UseInWorkFlow = false;
                        userImportData.AddRole(myRole);

                        // Only role columns to the right of the unit column are read as marks:
                        // with units in column 4, a role in column 6 is used, one in column 3 is
                        // not.
                        if (columnIndex > uelCoordinate.ColumnIndex)
                        {
                            dicAdadedRoles.Add(columnIndex, roleCode);
                        }
                    }
                }
            }
            {
                //从Excel加载用户信息
                for (var rowIndex = uIDCoordinate.RowIndex + 1; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    // Rows run from just below the user header through LastRowNum, a zero-based
                    // index, so the last row is included; missing rows come back null and are
                    // skipped.
                    var currentRow = sheet.GetRow(rowIndex);
                    if (currentRow == null)
                    {
                        continue;
                    }

                    var uIDCell = currentRow.GetCell(uIDCoordinate.ColumnIndex);
                    var uNameCell = currentRow.GetCell(uNameCoordinate.ColumnIndex);
                    var uid = uIDCell == null ? null : uIDCell.ToString().Trim();
                    var uName = uNameCell == null ? null : uNameCell.ToString().Trim();

                    // Rows with an empty ID or name are skipped, together with their units and
                    // role marks.
                    if (!string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(uName))
                    {
                        var user = new RolUser(uid, uName);

                        var mpcCell = currentRow.GetCell(mpcCoordinate.ColumnIndex);
                        var emCell = currentRow.GetCell(emCoordinate.ColumnIndex);

                        // Phone and email are set only when their cells exist; otherwise the
                        // RolUser keeps its defaults.
                        if (mpcCell != null)
                        {
                            user.MobilePhone = mpcCell.ToString().Trim();
                        }

                        if (emCell != null)
                        {
                            user.EmailAddress = emCell.ToString().Trim();
                        }

                        userImportData.AddUser(user);
                        
                        //所属单位
                        var uelCell = currentRow.GetCell(uelCoordinate.ColumnIndex);
                        if (uelCell != null)
                        {
                            var uelStr = uelCell.ToString().Trim();

                            if (!string.IsNullOrEmpty(uelStr))
                            {
                                // Unit codes are split on ',' or ';', trimmed, and empty pieces
                                // dropped: "A01; A02,,A03" gives A01, A02 and A03.
                                var uels = uelStr.Split(',', ';');
                                foreach (var uel in uels)
                                {
                                    var unitCode = uel.Trim();
                                    if (!string.IsNullOrEmpty(unitCode))
                                    {
                                        userImportData.AddUserUnitLink(uid, unitCode);
                                    }
                                }
                            }
                        }

                        
                        //使用的职责
                        foreach (var item in dicAdadedRoles)
                        {
                            var rCell = currentRow.GetCell(item.Key);
                            // Any non-empty cell text links the role; the text is not trimmed, so
                            // a cell holding only spaces still counts.
                            if (rCell != null && !string.IsNullOrEmpty(rCell.ToString()))
                            {
                                userImportData.AddUserRoleLink(uid, item.Value);
                            }
                        }                        
                    }
                }
            }

            return userImportData;
        }
        #endregion

        #region 辅助结构
        
        /// <summary>
        /// A mutable struct whose fields are assigned on the locals directly during the header
        /// scan.
        /// </summary>
        private struct Coordinate
        {
            public int RowIndex;
            public int ColumnIndex;

            public Coordinate(int rowIndex, int columnIndex)
            {
                RowIndex = rowIndex;
                ColumnIndex = columnIndex;
            }
        }
        #endregion
    }
}
