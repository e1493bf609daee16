/*
 * Builds a spreadsheet-style GridData of users for export. The constructor loads the given users
 * from the database into an ImportExportData, together with every role and the user–unit and
 * user–role links. GetExportGrid checks its inputs, calls LoadGrid and returns either the grid
 * under a single sheet name or an error text in ErrorInfo. LoadGrid sizes the grid, writes the
 * optional role block and the column headers, and SetUserInfo then fills one row per user.
 * SetUserInfo ticks role columns through a role-code-to-column map built by SetRoleInfo, and unit
 * titles come from EntityTable, which is queried once and cached.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

using com.miletra.authority.actors;
using static com.miletra.authority.Integration;
using com.miletra.authority.resources;
using com.miletra.grid;

using CaltaFen.Framework.DataAccess;
using CaltaFen.Library.IO;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UserService;

namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 用户导出工具类
    /// </summary>
    public class ExportUserUtil
    {
        /// <summary>
        /// 获取错误信息
        /// </summary>
        public StringBuilder ErrorInfo { get; private set; }

        /// <summary>
        /// Filled once in the constructor; every layout method reads its counts and links from it.
        /// </summary>
        private readonly ImportExportData _data;
        private readonly UserColConfig _colConfig;
        private readonly IContext _context;

        /// <summary>
        /// Cache behind EntityTable; it stays null until the first unit lookup.
        /// </summary>
        private IEntityTable _entityTable;

        /// <summary>
        /// ExportUserUtil 构造函数
        /// </summary>
        /// <param name="context">创建人，以此判断用户是否可读取对应的单位信息</param>
        /// <param name="users">要导出的用户列表</param>
        /// <param name="colConfig">导出用户的用户信息列</param>
        public ExportUserUtil(IContext context, List<User> users, UserColConfig colConfig)
        {
            // Data is read here, so database errors come out of the constructor rather than out of
            // GetExportGrid.
            _data = UserDataReader.ReadFromDb(users);
            _colConfig = colConfig;
            _context = context;
        }

        /// <summary>
        /// 获取要导出的GridData
        /// </summary>
        /// <param name="grids">要导出的GridData</param>
        public bool GetExportGrid(out Dictionary<string, GridData> grids)
        {
            // A new builder on each call, so messages from an earlier call are dropped.
            ErrorInfo = new StringBuilder();

            // Each failure path returns false with an empty dictionary, never null, so callers can
            // enumerate grids without a check.
            if (!Checked())
            {
                ErrorInfo.Append("信息不全，无法导出用户！");
                grids = new Dictionary<string, GridData>();
                return false;
            }

            if (_data.UserCount == 0)
            {
                ErrorInfo.Append("没有用户可供导出！");
                grids = new Dictionary<string, GridData>();
                return false;
            }
            var grid = new GridData();
            try
            {
                // Any exception while filling is caught below and its message becomes the error
                // text. Examples are a role code with no column in SetUserInfo or a duplicate role
                // code in SetRoleInfo.
                LoadGrid(grid);

                // On success the dictionary holds exactly one grid, keyed by the sheet title.
                grids = new Dictionary<string, GridData> { { "用户导出", grid } };
            }
            catch (Exception e)
            {
                ErrorInfo.Append(e.Message);
                grids = new Dictionary<string, GridData>();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 单位信息表
        /// </summary>
        public IEntityTable EntityTable
        {
            get
            {
                // The unit table is queried on first use only, and the same table serves every
                // later lookup on this instance.
                if (_entityTable != null)
                    return _entityTable;

                IEntityQuery query = ROL.DataAccess.DefaultDataAccessProvider.NewEntityQuery(_context);
                query.EntityView = GetDefaultView();
                // The query runs under the caller's context, and units missing from the returned
                // table are skipped later by GetEntityInfo.
                _entityTable = query.ExecuteReader(_context);
                // The tree is built once here, before the table is cached and shared by every
                // later FindByEntityKey call.
                _entityTable.BuildFullTree();
                return _entityTable;
            }
        }

        /// <summary>
        /// 获取单位实体动态视图
        /// </summary>
        /// <returns>单位实体动态视图</returns>
        private static EntityViewDefine GetDefaultView()
        {
            var ctl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();  //获取动态树库运行时控制器         
            // The unit table is found by its definition code, and the query uses that table's
            // default entity view.
            TableDefine tableDefine = ctl.QueryTableDefineByCode("DW");  //查询表定义
            EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDefine.ID);
            return entityViewDefine;
        }

        /// <summary>
        /// 填充 GridData
        /// </summary>
        /// <param name="grid">待填充的GridData</param>
        private void LoadGrid(GridData grid)
        {
            // Example with roles shown: 10 users, phone and unit columns on, email off, 3 roles.
            // userColCount is 4, so ColCount is 4 + 3 + 1 = 8, for role columns 5 to 7. RowCount
            // is 10 + 2 + 3 = 15, for user rows 5 to 14.
            grid.RowCount = GetRowCount();
            int userColCount = GetUserColCount();
            grid.ColCount = userColCount + _data.RoleCount + 1;

            string[] showTexts;
            int[] width;
            // width is offset by one against showTexts because its first entry is a 0 placeholder,
            // so width[c] belongs to grid column c.
            GetShowTextAndWidth(out showTexts, out width);

            int startRow;
            var rolesColInfo = new Dictionary<string, int>();  //key = 角色编码，value = Cell Col
            int backColor = SystemOptionConst.TColorToInt("#92CDDC");
            // With roles shown, rows 1 to 3 hold each role's code, name and description in the
            // role's own column. The column header row then moves to row 4 and users start at row
            // 5.
            if (_colConfig.ShowLinkedRole)
            {
                startRow = 4;
                // Merges row 4 across all role columns, so the single role header text spans them.
                grid.mergeCells(userColCount + 1, 4, grid.ColCount - 1, 4);
                // The block above the user headers is merged across rows 1 to 3, but column
                // userColCount is left free for the three role labels written next.
                grid.mergeCells(1, 1, userColCount - 1, 3);

                grid.setCell(GetCell(grid, userColCount, 1, "职责代码", TextAlignments.Center, backColor));
                grid.setCell(GetCell(grid, userColCount, 2, "职责名称", TextAlignments.Center, backColor));
                grid.setCell(GetCell(grid, userColCount, 3, "职责描述", TextAlignments.Center, backColor));
                // Role columns start right after the user columns, and the map filled here is how
                // SetUserInfo finds the column to tick for a role code.
                SetRoleInfo(grid, userColCount + 1, ref rolesColInfo);

            }
            else
            {
                startRow = 1;
                grid.mergeCells(userColCount + 1, 1, grid.ColCount - 1, 1);
            }

            #region 转换Cell
            // Header i goes to column i + 1. When roles are shown, the last header text lands on
            // the first role column, inside the merge made above.
            for (int i = 0; i < showTexts.Length; i++)
            {
                grid.setColWidths(i + 1, width[i + 1]);
                grid.setCell(GetCell(grid, i + 1, startRow, showTexts[i], TextAlignments.Center, backColor));
            }
            #endregion

            // User rows start directly below the header row.
            SetUserInfo(grid, startRow + 1, rolesColInfo);

        }

        /// <summary>
        /// 设置 GridData 用户信息
        /// </summary>
        /// <param name="grid">待设置的GridData</param>
        /// <param name="starRow">起始行位置</param>
        /// <param name="rolesColInfo">角色信息</param>
        private void SetUserInfo(GridData grid, int starRow, Dictionary<string, int> rolesColInfo)
        {
            // Walks the users in the order they were added, one row each. Links are looked up by
            // User.Code, the key ReadFromDb stores them under.
            var userEnumerator = _data.GetUserEnumerator();
            while (userEnumerator.MoveNext())
            {
                var user = userEnumerator.Current;
                // Phone and email come from the actor manager's copy of the user, found with the
                // operator's user ID taken from the context. When that lookup returns null, those
                // cells get empty text.
                var jcUser = Default.ActorManager.queryUser(Context.GetRolContext(_context).UserID, user.Key) as IUser;
                if (user == null)
                    continue;
                grid.setCell(GetCell(grid, 1, starRow, user.Code, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                grid.setCell(GetCell(grid, 2, starRow, user.Title, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                // Columns 1 and 2 are fixed. Each optional column pre-increments col in the same
                // order GetShowTextAndWidth adds headers (phone, email, unit), so each value sits
                // under its header.
                int col = 2;
                if (_colConfig.ShowPhone)
                {
                    grid.setCell(GetCell(grid, ++col, starRow, jcUser == null ? string.Empty : jcUser.MobilePhone, TextAlignments.Center, SystemOptionConst.TColorToInt("#FFFFFF")));
                }
                if (_colConfig.ShowEmail)
                {
                    grid.setCell(GetCell(grid, ++col, starRow, jcUser == null ? string.Empty : jcUser.EmailAddress, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                }
                // A user with no unit links gets no unit cell. Because the unit column is the last
                // optional one, no later column shifts.
                if (_colConfig.ShowLinkedEntity && _data.UserEntityLink.ContainsKey(user.Code))
                {
                    string links = GetEntityInfo(_data.UserEntityLink[user.Code]);
                    grid.setCell(GetCell(grid, ++col, starRow, links, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                }
                if (_colConfig.ShowLinkedRole && _data.UserRoleLink.ContainsKey(user.Code))
                {
                    foreach (var roleCode in _data.UserRoleLink[user.Code])
                    {
                        if (string.IsNullOrEmpty(roleCode))
                            continue;
                        // A code with no mapped column raises KeyNotFoundException, which
                        // GetExportGrid catches and reports.
                        int roleCellColIndex = rolesColInfo[roleCode];
                        grid.setCell(GetCell(grid, roleCellColIndex, starRow, "√", TextAlignments.Center, SystemOptionConst.TColorToInt("#FFFFFF")));
                    }
                }

                starRow++;
            }
        }

        /// <summary>
        /// Turns unit codes into "code|title" pairs joined by ";" and skips codes that EntityTable
        /// does not contain. Example: codes A and B, where only A is found with title X, give
        /// "A|X"; when no code is found the result is an empty string.
        /// </summary>
        private string GetEntityInfo(IEnumerable<string> entityCodes)
        {
            var list = new List<string>();
            foreach (var code in entityCodes)
            {
                IDataRow temp = EntityTable.FindByEntityKey(code);
                if (temp == null)
                    continue;
                list.Add(string.Format("{0}|{1}", code, temp.Title));
            }
            return string.Join(";", list.ToArray());
        }

        /// <summary>
        /// 设置 GridData 角色信息
        /// </summary>
        /// <param name="grid">待设置的GridData</param>
        /// <param name="startCol">角色信息起始列</param>
        /// <param name="rolesColInfo">返回角色信息</param>
        private void SetRoleInfo(GridData grid, int startCol, ref Dictionary<string, int> rolesColInfo)
        {
            // rolesColInfo must be non-null. A duplicate role code makes Add throw, which also
            // ends the export through GetExportGrid's catch.
            if (rolesColInfo == null)
                throw new ArgumentNullException("rolesColInfo");
            foreach (var role in _data.Roles)
            {
                if (role == null)
                    continue;
                // Rows 1 to 3 of each role column line up with the labels LoadGrid writes in
                // column userColCount.
                grid.setCell(GetCell(grid, startCol, 1, role.Code, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                grid.setCell(GetCell(grid, startCol, 2, role.Title, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                grid.setCell(GetCell(grid, startCol, 3, role.Description, TextAlignments.Fore, SystemOptionConst.TColorToInt("#FFFFFF")));
                rolesColInfo.Add(role.Code, startCol);
                startCol++;
            }
        }

        /// <summary>
        /// 获取要导出的用户的信息列
        /// </summary>
        /// <param name="showTexts">要导出字段的显示名</param>
        /// <param name="width">要导出字段的宽度</param>
        private void GetShowTextAndWidth(out string[] showTexts, out int[] width)
        {
            // The fixed headers come first, then phone, email and unit, then one header for all
            // roles; SetUserInfo writes values in the same order.
            var showTextList = new List<string>();
            var widthList = new List<int>();

            showTextList.AddRange(new[] { "登录名", "姓名" });
            // Three widths for two headers: the leading 0 makes the list line up with 1-based grid
            // columns.
            widthList.AddRange(new[] { 0, 80, 80 });   //首行不填写宽度

            if (_colConfig.ShowPhone)
            {
                showTextList.Add("手机号码");
                widthList.Add(100);
            }
            if (_colConfig.ShowEmail)
            {
                showTextList.Add("邮箱地址");
                widthList.Add(100);
            }
            if (_colConfig.ShowLinkedEntity)
            {
                showTextList.Add("所属单位");
                widthList.Add(100);
            }
            // One header text covers all roles, while each role column gets its own width entry of
            // 80.
            if (_colConfig.ShowLinkedRole && _data.RoleCount > 0)
            {
                showTextList.Add("用户职责关联");
                for (int i = 0; i < _data.RoleCount; i++)
                {
                    widthList.Add(80);
                }
            }
            showTexts = showTextList.ToArray();
            width = widthList.ToArray();
        }

        /// <summary>
        /// 快速生成GridCell的方法
        /// </summary>
        private GridCell GetCell(GridData gridData, int col, int row, string showText, int horzAlign, int backColor)
        {
            // Every caller passes the returned cell on to grid.setCell after the text, alignment
            // and colours are filled in.
            GridCell cell = gridData.getCellEx(col, row);
            cell.ShowText = showText;
            cell.HorzAlign = horzAlign;
            cell.BackColor = backColor;
            cell.BackStyle = (int)BackStyles.Clear;
            return cell;
        }

        /// <summary>
        /// 获取用户信息的列数
        /// </summary>        
        private int GetUserColCount()
        {
            // The two fixed columns are counted regardless of the configuration, and each optional
            // column that is shown adds one, giving 2 to 5.
            int ret = 2;
            if (_colConfig.ShowLinkedEntity)
                ret++;
            if (_colConfig.ShowPhone)
                ret++;
            if (_colConfig.ShowEmail)
                ret++;
            return ret;
        }

        /// <summary>
        /// 获取要导出数据的行数
        /// </summary>        
        private int GetRowCount()
        {
            // The user rows plus two; three more when the role code, name and description rows are
            // shown.
            int ret = _data.UserCount + 2;
            if (_colConfig.ShowLinkedRole)
                ret += 3;
            return ret;
        }

        /// <summary>
        /// 验证信息是否完整
        /// </summary>        
        private bool Checked()
        {
            // Only nulls are checked here; an empty user list passes and is stopped by the
            // UserCount test in GetExportGrid.
            if (_data == null || _colConfig == null || _context == null)
                return false;

            return true;
        }
    }
}
