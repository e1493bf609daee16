/*
 * Imports users, responsibilities and their links from two tab-separated text streams into the
 * actor store, recording every outcome in an ImportUserLog that Import returns. The user stream is
 * read first, inserting or optionally updating users and filling _userKeys with codes that links
 * may use. Then three header lines of the authority stream supply role codes, names and
 * descriptions, filling _resposibilityKeys. The remaining lines link each user to units and roles.
 * The link step relies on both maps and on the same reader having passed the header lines, so the
 * three steps must run in that order.
 */
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.authority.impl.actors;
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.UserService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.Authority.ImportUsers
{
    /// <summary>
    /// Keeps key maps and the log across the import steps and closes both streams at the end, so
    /// one instance serves a single Import call.
    /// </summary>
    public class ImportUsers
    {
        #region Init
        private Stream _userStream;
        private Stream _authorityStream;
        /// <summary>
        /// Created in the constructor and returned from Import whatever happens; every counter and
        /// error message lands here.
        /// </summary>
        private readonly ImportUserLog _log;

        /// <summary>
        /// User code to actor key for users that link rows may attach to: newly inserted users,
        /// plus existing ones when _addLinkForRepeatUsers is set. GetNewUser also uses it to reject
        /// a code already seen in this import.
        /// </summary>
        private Dictionary<string, int> _userKeys;
        /// <summary>
        /// Role code to actor key for every header role that was inserted or already existed in the
        /// store.
        /// </summary>
        private Dictionary<string, int> _resposibilityKeys;
        /// <summary>
        /// Resource category through which a non-1 operator is given full control over each newly
        /// inserted user and role.
        /// </summary>
        private ResourceCategory _actorResCate;

        private readonly string _fullAccessControlString = ActorResourceCategory.FullAccessControlString;

        /// <summary>
        /// Both flags are overwritten by the constructor, so these initial values never take
        /// effect.
        /// </summary>
        private bool _updateRepeatUsers = false;
        private bool _addLinkForRepeatUsers = true;
        /// <summary>
        /// Role key to the users already linked to that role in the store; filled only for roles
        /// that existed before this import, and read by ExistRoleLink.
        /// </summary>
        private Dictionary<int, List<int>> _resposibilityLinkedUsersKey;

        public ImportUsers(Stream userStream, Stream authorityStream, bool updateRepeatUsers,bool addLinkForRepeatsers)
        {
            this._userStream = userStream;
            this._authorityStream = authorityStream;
            this._userKeys = new Dictionary<string, int>();
            this._resposibilityKeys = new Dictionary<string, int>();
            // Fetched once and reused by InsertUser and InsertRespsibilitys.
            this._actorResCate = ((ResourceRegistry)Integration.Default).getResourceCategory(ActorResourceCategory.CODE);
            this._updateRepeatUsers = updateRepeatUsers;
            this._addLinkForRepeatUsers = addLinkForRepeatsers;
            // The log carries the two flags so its counters can be read against the options in
            // force.
            _log = new ImportUserLog(updateRepeatUsers,addLinkForRepeatsers);
            _resposibilityLinkedUsersKey = new Dictionary<int, List<int>>();
        }
        #endregion

        #region 导入
        /// <summary>
        /// 从流导入用户
        /// </summary>
        /// <returns></returns>
        public ImportUserLog Import(int operatorKey, string passWord)
        {
            // When the check fails, only an error message is logged and neither stream is read.
            if (!AuthorityUtility.MSDCheck())
            {
                this._log.AppendErrorMsg("导入用户失败：多级网络不通，不能进行用户信息维护");
            }
            else
            {                
                // An exception from any step stops the steps after it and becomes one error
                // message; counters tallied so far stay in the log.
                try
                {
                    CheckAuthorityFile();
                    // Users must go first so that _userKeys is filled before ImportLink resolves
                    // user codes.
                    ImportUser(passWord, operatorKey);
                    // One reader serves both the role headers and the link rows, so lines consumed
                    // by ImportResposibility are not seen again by ImportLink.
                    StreamReader reader = new StreamReader(_authorityStream, Encoding.Default);
                    string[] roleCodes;
                    // roleCodes is the whole split first header line, including its three leading
                    // non-role fields, so its indexes match the columns of the link rows.
                    this.ImportResposibility(reader, out roleCodes, operatorKey);
                    this.ImportLink(reader, roleCodes);
                    reader.Close();
                    this._authorityStream.Close();
                }
                catch (Exception ex)
                {
                    this._log.AppendErrorMsg(ex.Message);
                }
            }
            return this._log;
        }

        /// <summary>
        /// 检查用户导入文件的标题行是否符合格式要求
        /// </summary>
        private void CheckAuthorityFile()
        {
        }

        /// <summary>
        /// 导入用户
        /// </summary>
        private void ImportUser(string passWord,int operatorKey)
        {
            // Disposing the reader at the end of the using block also closes _userStream.
            using (StreamReader reader = new StreamReader(this._userStream,Encoding.Default))
            {
                // The header line is skipped without being checked.
                reader.ReadLine();   //标题行
                // rowNum counts data rows from 1, so an error reported at row 1 is the second
                // physical line.
                int rowNum = 0;
                while (!reader.EndOfStream)
                {
                    this._log.Count_Users++;
                    rowNum++;
                    string strData = reader.ReadLine();
                    // Fields are read by position: code, title, then optional phone, email and
                    // type.
                    var data = strData.Split('\t');  
                    IUser user = GetNewUser(data, passWord);
                    // Null means an invalid code or title, or a code already in _userKeys; the row
                    // counts as an error and is skipped.
                    if (user == null)
                    {
                        this._log.Count_Users_Error++;
                        this._log.AppendErrorMsg("错误：用户ID重复或用户信息无效 在第" + rowNum + "行。");
                        continue;
                    }
                    // A non-null message is logged with the row number; the counters for that case
                    // are set inside InsertUser.
                    string msg = InsertUser(user, operatorKey);
                    if (msg != null)
                    {
                        this._log.AppendErrorMsg("错误：" + msg + " 在第" + rowNum + "行。");
                    }
                }

                reader.Close();
            }
        }

        /// <summary>
        /// 导入职责信息
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>职责编码</returns>
        private void ImportResposibility(StreamReader reader, out string[] roleCodes, int operatorKey)
        {
            // The three header lines are aligned by column: field i of each line describes the
            // same role.
            string titleL1 = reader.ReadLine();  //职责代码
            string[] roles = titleL1.Split('\t');
            string titleL2 = reader.ReadLine();   //职责名称
            string[] roleNames = titleL2.Split('\t');
            string titleL3 = reader.ReadLine();   //职责描述
            string[] roleDescription = titleL3.Split('\t');
            // Fields 0 to 2 are not roles; for a code line of five fields, roles come from fields
            // 3 and 4 and are reported as columns 4 and 5.
            for (int i = 3; i < roles.Length; i++)
            {
                this._log.Count_Roles++;
                // The name and description lines must have at least as many fields as the code
                // line.
                var role = GetNewResposibility(roles[i], roleNames[i], roleDescription[i]);
                if (role == null)
                {
                    this._log.Count_Roles_Error++;
                    this._log.AppendErrorMsg("错误：职责代码重复或职责信息无效 在第" + (i + 1) + "列。");
                    continue;
                }
                // A role already in the store also returns a message, so it is logged as an error
                // line while being counted as ignored.
                string msg = InsertRespsibilitys(role, operatorKey);
                if (msg != null)
                {
                    this._log.AppendErrorMsg("错误：" + msg + " 在第" + (i + 1) + "列。");
                }
            }
            roleCodes = roles;
        }

        /// <summary>
        /// 导入实体关联
        /// </summary>
        private void ImportLink(StreamReader reader, string[] rolecodes)
        {
            // The line after the three headers is skipped and never treated as a link row.
            string item = reader.ReadLine();    //首行没有规则
            while (!reader.EndOfStream)
            {
                // Link row fields: 0 user code, 1 unit keys, 2 not read, 3 onward role marks
                // aligned with rolecodes.
                string[] data = reader.ReadLine().Split('\t');
                // Returns 0 for unknown codes and removes a found code, so a second link row for
                // the same user is treated as unknown.
                var userKey = FindUserKey(data[0]);
                // Split keeps empty entries, so "U1;;U2" gives three keys, one of them empty, each
                // counted and passed on.
                var entityKeys = data[1].Split(',', ';');
                // For an unknown user the unit keys are still counted in Count_Elink but neither
                // imported nor ignored, so Count_Elink can exceed Imported plus Ignore.
                if (userKey == 0)
                    this._log.Count_Elink += entityKeys.Length;
                else
                {
                    foreach (var key in entityKeys)
                    {
                        this._log.Count_Elink++;
                        InsertEntityLinks(userKey, key, data[0]);
                    }
                }

                if (data.Length >= 4)
                {
                    for (int i = 3; i < data.Length; i++)
                    {
                        // An empty cell means no link; any other text, whatever it says, counts as
                        // a mark.
                        if (data[i] == string.Empty)
                            continue;

                        // Counted before the user and role checks, so marks skipped below still
                        // add to Count_Rlink.
                        this._log.Count_Rlink++;

                        if (userKey == 0)
                            continue;

                        // A link row must not have more fields than the role code line; 0 means
                        // the code was never recorded, as when GetNewResposibility rejected it.
                        var roleKey = FindRoleKey(rolecodes[i]);
                        if (roleKey == 0)
                            continue;
                        InsertRoleLinks(userKey, roleKey, data[0], rolecodes[i]);
                    }
                }
            }
        }
        #endregion

        #region 导入时的对象处理
        /// <summary>
        /// 按照规则创建IUsers
        /// </summary>
        private IUser GetNewUser(string[] data, string passWord)
        {
            // Each row must have at least two fields; a shorter one throws out of the whole import
            // through Import's catch.
            if (data == null) return null;

            try
            {
                // Only ActorNameException is turned into a rejection; any other exception
                // propagates.
                ActorNameChecker.CheckCode(data[0]);
                ActorNameChecker.CheckTitle(data[1]);
            }
            catch (ActorNameException)
            {
                return null;
            }

            // Only codes recorded in _userKeys count as duplicates, so a repeated code of an
            // existing user with _addLinkForRepeatUsers off is not caught here.
            if (_userKeys.Keys.Contains(data[0]))
                return null;
            // The key is reserved before InsertUser learns whether the code already exists.
            int key = UserServerProxy.CreateRoUserManager().GetNextKey();
            var user = UserServerProxy.CreateRoUserManager().NewUserObj(key, data[0], data[1]);
            user.ActiveStartTime = UserServerProxy.ROMinDateTime;
            user.ActiveStopTime = DateTime.MaxValue;
            user.AllowChangePwd = true;
            user.BindClients = null;
            user.IsLocked = false;
            user.LockTime = UserServerProxy.ROMinDateTime;
            user.LoginErrorTimes = 0;
            user.MemberLink = null;
            // With no password given, the user code becomes the initial password.
            user.Password = passWord == null ? data[0] : passWord;
            user.MobilePhone = data.Length > 2 ? data[2] : string.Empty;
            user.EmailAddress = data.Length > 3 ? data[3] : string.Empty;

            // The type is the first character of field 4 as an integer: "1abc" gives (UserType)1,
            // while an empty or non-numeric field throws and falls back to InnerUser.
            if (user is RolUser)
            {
                try
                {
                    (user as RolUser).Type = data.Length > 4 ? (UserType)(Convert.ToInt32(data[4].Substring(0, 1))) : UserType.InnerUser;
                }
                catch (Exception)
                {
                    (user as RolUser).Type = UserType.InnerUser;
                }
            }

            return user;
        }

        /// <summary>
        /// 按照规则创建MyRole
        /// </summary>
        private MyRole GetNewResposibility(string code, string title, string description)
        {
            try
            {
                ActorNameChecker.CheckCode(code);
                ActorNameChecker.CheckTitle(title);
            }
            catch (ActorNameException)
            {
                return null;
            }
            if (_resposibilityKeys.Keys.Contains(code))
                return null;
            var key = UserServerProxy.CreateRoUserManager().GetNextKey();
            var role = new MyRole(key, code, title);
            role.Description = description;
            role.IsResponsibility = true;
            return role;
        }
        #endregion

        #region 导入到数据库中
        /// <summary>
        /// 添加用户到数据库
        /// </summary>
        private string InsertUser(IUser user, int operatorKey)
        {
            string msg = null;
            // The existing user is looked up by code to choose between insert and update.
            IUser oldUser = Integration.Default.ActorManager.findUser(1, user.Code) as IUser;
            if (oldUser == null)
            {
                try
                {
                    Integration.Default.ActorManager.insertUser((User)user);
                    // Recorded only after a successful insert, so link rows never attach to a user
                    // that failed to insert.
                    _userKeys.Add(user.Code, user.Key);
                    // Operator key 1 skips the grant; any other operator gets the full-access
                    // control string on the new user.
                    if (operatorKey != 1)
                    {
                        _actorResCate.ControlStringManager.forceControlString(operatorKey, user.Key, _fullAccessControlString);
                    }
                    this._log.Count_Users_Imported++;
                }
                catch (Exception ex)
                {
                    this._log.Count_Users_Error++;
                    msg = ex.Message;
                }
            }
            else //用户ID已经存在
            {
                // Only title, phone and email are compared and copied; password, type and other
                // fields of the existing user are kept.
                if (_updateRepeatUsers)
                {
                    bool needChange = false;
                    if (oldUser.Title != user.Title)
                    {
                        oldUser.Title = user.Title;
                        needChange = true;
                    }
                    if (oldUser.MobilePhone != user.MobilePhone)
                    {
                        oldUser.MobilePhone = user.MobilePhone;
                        needChange = true;
                    }
                    if (oldUser.EmailAddress != user.EmailAddress)
                    {
                        oldUser.EmailAddress = user.EmailAddress;
                        needChange = true;
                    }
                    // When nothing differs, neither Count_Users_Updated nor Count_Users_Ignore is
                    // incremented.
                    if (needChange)
                    {
                        try
                        {
                            Integration.Default.ActorManager.updateUser(1, (User)oldUser);
                            this._log.Count_Users_Updated++;
                        }
                        catch (Exception ex)
                        {
                            // A failed update returns its message but adds to no counter.
                            msg = ex.Message;
                        }
                    }
                }
                else
                {
                    this._log.Count_Users_Ignore++;
                }

                // The existing user's key is used for links only under this flag; otherwise its
                // link rows find no key and are skipped.
                if (_addLinkForRepeatUsers)
                    _userKeys.Add(user.Code, oldUser.Key);
            }
            return msg;
        }

        /// <summary>
        /// 插入用户职责关联对象
        /// </summary>
        /// <param name="role"></param>
        private string InsertRespsibilitys(MyRole role, int operatorKey)
        {
            string msg = null;
            // Looked up by code with 1 as the first argument, as findUser does.
            Role oldRally = Integration.Default.ActorManager.findRole(1, role.Code);
            if (oldRally == null)
            {
                try
                {
                    Integration.Default.ActorManager.insertRole(operatorKey, role);
                    // Recorded only after a successful insert so link rows can resolve the new
                    // role.
                    this._resposibilityKeys.Add(role.Code, role.Key);

                    // As for users, operator key 1 skips the full-access grant.
                    if (operatorKey != 1)
                    {
                        _actorResCate.ControlStringManager.forceControlString(operatorKey, role.Key, _fullAccessControlString);
                    }

                    this._log.Count_Roles_Imported++;
                }
                catch (Exception ex)
                {
                    this._log.Count_Roles_Error++;
                    msg = ex.Message;
                }
            }
            else
            {
                _resposibilityKeys.Add(oldRally.Code, oldRally.Key);     //职责代码重复，但允许关联
                this._log.Count_Roles_Ignore++;
                // Snapshot of the role's current users, so ExistRoleLink skips links that already
                // exist for this pre-existing role.
                List<int> linkedUsers = new List<int>();
                Integration.Default.ActorManager.getRoleLinkedUsersKey(oldRally.Key, linkedUsers);
                _resposibilityLinkedUsersKey[oldRally.Key] = linkedUsers;
                msg = "职责代码已经存在";
            }
            return msg;
        }

        /// <summary>
        /// 插入用户实体关联
        /// </summary>
        /// <param name="userKey"></param>
        /// <param name="entityKey"></param>
        /// <param name="userId">错误消息用</param>
        private void InsertEntityLinks(int userKey, string entityKey, string userId)
        {
            // An existing link is counted as ignored and not inserted again.
            if (!Integration.Default.UserEntityLinkManager.ExistLink(userKey, entityKey))
            {
                try
                {
                    Integration.Default.UserEntityLinkManager.InsertUserLink(userKey, entityKey);
                    this._log.Count_Elink_Imported++;
                }
                catch (Exception ex)
                {
                    // A failed insert counts as ignored, not as an error, and logs the user ID and
                    // unit key.
                    this._log.Count_Elink_Ignore++;
                    this._log.AppendErrorMsg("错误：添加用户" + userId + "与单位" + entityKey + "关联时出错，"+ex.Message);
                }
            }
            else
            {
                this._log.Count_Elink_Ignore++;
            }
        }

        /// <summary>
        /// 插入用户职责关联
        /// </summary>
        /// <param name="userKey"></param>
        /// <param name="roleKey"></param>
        /// <param name="userId"></param>
        /// <param name="roleCode"></param>
        private void InsertRoleLinks(int userKey, int roleKey, string userId, string roleCode)
        {
            // Roles created in this import have no snapshot, so the check is always false for them
            // and the insert is attempted.
            if (!ExistRoleLink(roleKey, userKey))
            {
                try
                {
                    // Always passes 1 as the first argument, not operatorKey.
                    Integration.Default.ActorManager.insertUserLink(1, userKey, roleKey);
                    this._log.Count_Rlink_Imported++;
                }
                catch (Exception ex)
                {
                    this._log.Count_Rlink_Ignore++;
                    this._log.AppendErrorMsg("错误：添加用户" + userId + "与职责" + roleCode + "关联时出错，"+ex.Message);
                }
            }
            else
            {
                this._log.Count_Rlink_Ignore++;
            }

        }

        /// <summary>
        /// True only when the role existed before the import and its snapshot already holds the
        /// user.
        /// </summary>
        private bool ExistRoleLink(int roleKey, int userKey)
        {
            List<int> users;
            if (_resposibilityLinkedUsersKey.TryGetValue(roleKey, out users))
            {
                return users.Contains(userKey); 
            }
            else
                return false;
        }
        #endregion

        #region 获取本地值
        /// <summary>
        /// 从本地获取人员Key
        /// </summary>
        private int FindUserKey(string code)
        {
            // Removing the entry makes the lookup one-shot: if user U appears on two link rows,
            // only the first gets its key and the second returns 0.
            if (_userKeys.Keys.Contains(code))
            {
                var key = _userKeys[code];
                _userKeys.Remove(code);
                return key;
            }
            return 0;
        }

        /// <summary>
        /// 从本地获取职责Key
        /// </summary>
        private int FindRoleKey(string code)
        {
            // 0 signals not found, and callers skip the link.
            if (this._resposibilityKeys.Keys.Contains(code))
                return this._resposibilityKeys[code];
            return 0;
        }
        #endregion

        #region ImportUserLog
        /// <summary>
        /// 导入用户日志
        /// </summary>
        public class ImportUserLog
        {
            /// <summary>
            /// Both flags are fixed at construction and exposed read-only.
            /// </summary>
            private bool _updateRepeatUsers;
		    private bool _addLinkForRepeatUsers;
            /// <summary>
            /// Messages are kept in the order appended, and GetErrorMsgLines prints them in that
            /// order.
            /// </summary>
            private readonly List<string> _errorMsgs;

            public ImportUserLog(bool UpdateRepeatUsers,bool AddLinkForRepeatUsers)
            {
                _updateRepeatUsers = UpdateRepeatUsers;
                _addLinkForRepeatUsers = AddLinkForRepeatUsers;
                _errorMsgs = new List<string>();
            }

            /// <summary>
            /// 是否需要覆盖已经存在的用户。
            /// </summary>
            public bool UpdateRepeatUsers
            {
                get { return _updateRepeatUsers; }
            }

            /// <summary>
            /// 原用户已经存在时，是否增加本次导入用户与已经存在的本地用户“单位、职责”关联数据。
            /// </summary>
            public bool AddLinkForRepeatUsers
            {
                get { return _addLinkForRepeatUsers; }
            }

            /// <summary>
            /// Counts every data row read, including those rejected or failing.
            /// </summary>
            public long Count_Users { get; set; }
            public long Count_Users_Imported { get; set; }
            public long Count_Users_Updated { get; set; }
            public long Count_Users_Ignore { get; set; }

            public long Count_Roles { get; set; }
            public long Count_Roles_Imported { get; set; }
            public long Count_Roles_Ignore { get; set; }

            /// <summary>
            /// Counts every unit key on link rows, including those of unknown users.
            /// </summary>
            public long Count_Elink { get; set; }
            public long Count_Elink_Imported { get; set; }
            public long Count_Elink_Ignore { get; set; }

            /// <summary>
            /// Counts every non-empty role mark, including those skipped for unknown users or
            /// roles.
            /// </summary>
            public long Count_Rlink { get; set; }
            public long Count_Rlink_Imported { get; set; }
            public long Count_Rlink_Ignore { get; set; }

            /// <summary>
            /// Bumped for rejected rows and failed inserts; failed updates are not counted.
            /// </summary>
            public long Count_Users_Error { get; set; }
            public long Count_Roles_Error { get; set; }

            public void AppendErrorMsg(string msg)
            {
                // Null or empty messages are dropped, so callers may pass a message without
                // checking it.
                if(string.IsNullOrEmpty(msg))
                {
                    return;
                }

                this._errorMsgs.Add(msg);
            }

            /// <summary>
            /// Counts logged messages, which include non-error lines such as existing roles, so it
            /// can differ from the error counters.
            /// </summary>
            public int ErrorCount
            {
                get
                {
                    return this._errorMsgs.Count;
                }
            }

            /// <summary>
            /// With 5 messages and maxErrorCount 3, prints the first 3 lines plus a line saying 2
            /// more were not listed.
            /// </summary>
            public string GetErrorMsgLines(int maxErrorCount)
            {
                StringBuilder sb = new StringBuilder();

                int i = 0;
                int n = this._errorMsgs.Count;
                while (i < n && i < maxErrorCount)
                {
                    sb.Append(this._errorMsgs[i++]+"\n");
                }

                if (maxErrorCount < n)
                {
                    sb.AppendLine("还有" + (n - maxErrorCount) + "条错误未列出...");
                }

                return sb.ToString();
            }
        }
        #endregion
    }
}
