/*
 * Gathers the string keys that the main window code shares: INI file names, section and key names,
 * server path segments that begin with a slash, and pairs of server-side and client plugin
 * identifiers, all as const fields grouped in nested classes. Each public action method joins a
 * private module-name constant and a private action-name constant with a dot, so "loginInfoModal"
 * and "Login" become "loginInfoModal.Login". The two SetParentInfo overloads give the parent of a
 * WinForms form or of a UIControl the fixed title 主界面, and do nothing when the control or its
 * parent is missing. No field can change at run time.
 */
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.WinMain.Common
{
    /// <summary>
    /// main form 常量定义
    /// </summary>
    public static class MainFormConst
    {
        #region 反射加载dll所在目录
        /// <summary>
        /// 加载dll的路径
        /// </summary>
        public const string DllDirectory = "DllDirectory";
        #endregion

        #region 加载插件的控件
        /// <summary>
        /// 插件配置文件
        /// </summary>
        public const string XMLMapFile="XMLMapFile.XML";
        #endregion

        #region Login

        /// <summary>
        ///   用户登录的相关信息
        /// </summary>
        public class LoginConst
        {
            /// <summary>
            /// Suffix text that starts with a dot; unlike the server segment constants below, which
            /// begin with a slash, it carries no path separator.
            /// </summary>
            public const string lastTag = ".rem";

            /// <summary>
            /// 应用服务器
            /// </summary>
            public const string AppServer = "/AppServer";

            /// <summary>
            /// 会话服务器
            /// </summary>
            public const string SessionServer = "/SessionServer";

            /// <summary>
            /// 定义服务器
            /// </summary>
            public const string DefineServer = "/DefineServer";

            /// <summary>
            /// 实体数据服务器
            /// </summary>
            public const string EntityServer = "/EntityServer";

            /// <summary>
            /// 权限服务器
            /// </summary>
            public const string AuthServer = "/AuthServer";

            /// <summary>
            /// 引擎服务器
            /// </summary>
            public const string EngineServer = "/EngineServer";

            ///<summary>
            /// 登录相关配置文件
            ///</summary>
            public const string LoginFile = "Login.ini";

            /// <summary>
            /// 用户配置
            /// </summary>
            public const string UserSec = "UserInfoSection";

            /// <summary>
            /// 用户标识
            /// </summary>
            public const string UserIdent = "LastUser";

            /// <summary>
            /// Url配置
            /// </summary>
            public const string UrlSec = "LoginUrlSection";

            /// <summary>
            /// Url标识
            /// </summary>
            public const string UrlIdent = "LastUrl";

            /// <summary>
            /// Despite the member name, the key text stored here is "LastPwd", which differs from
            /// the "LastUrl" text held by UrlIdent, so the two members name separate keys.
            /// </summary>
            public const string Url = "LastPwd";

            /// <summary>
            /// 用户数量
            /// </summary>
            public const string UserCountStr = "iUserCount";

            /// <summary>
            /// 地址数量
            /// </summary>
            public const string UrlCountStr = "iUrlCount"; 
           
            /// <summary>
            /// 当前用户
            /// </summary>
            public const string CurUser = "CurUser";
            /// <summary>
            /// 当前密码
            /// </summary>
            public const string CurPwd = "CurPwd";
            /// <summary>
            /// 当前地址
            /// </summary>
            public const string CurUrl = "CurUrl";
            /// <summary>
            /// 当前用户ID
            /// </summary>
            public const string CurUserID = "UserID";
            /// <summary>
            /// 当前用户描述
            /// </summary>
            public const string CurDescription = "Description";
        }

        /// <summary>
        /// 服务器常量 
        /// </summary>
        public class ServerConst
        {
            /// <summary>
            /// 当前服务器配置常量
            /// </summary>
            public const string ServerSec = "ServerSec";

            /// <summary>
            /// 字符串常量
            /// </summary>
            public const string ServerStr = "ServerStr";
        }

        /// <summary>
        /// 错误信息常量
        /// </summary>
        public class ErrMsgConst
        {
            /// <summary>
            /// 错误信息配置常量
            /// </summary>
            public const string ErrSection = "ErrSection";

            /// <summary>
            /// 当前错误信息
            /// </summary>
            public const string CurErrMsg="ErrMsg";
        }

        /// <summary>
        /// 提示信息常量
        /// </summary>
        public class InformationMsgConst
        {
            /// <summary>
            /// 提示信息配置常量
            /// </summary>
            public const string InformationSection = "InformationSection";

            /// <summary>
            /// 当前提示信息
            /// </summary>
            public const string CurInformationMsg="InformationMsg";
        }

        /// <summary>
        /// 登录信息对象
        /// </summary>
        private const string loginInfoModal = "loginInfoModal";

        /// <summary>
        /// 登录方法名称
        /// </summary>
        private const string action_Login = "Login";

        /// <summary>
        /// 获取用户id方法名称
        /// </summary>
        private const string action_GetUserID = "GetUserID";

        /// <summary>
        /// 退出登录方法名称
        /// </summary>
        private const string action_LoginOut = "LoginOut";

        /// <summary>
        /// Concatenates the private loginInfoModal and action_Login constants with a dot, giving
        /// "loginInfoModal.Login". Every action method in this class uses the same module.action
        /// form, and because both parts are private, callers can only obtain the combined string.
        /// </summary>
        public static string GetLoginActionStr()
        {
            return loginInfoModal + "." + action_Login;
        }

        /// <summary>
        /// 获取用户id的方法名称
        /// </summary>
        /// <returns></returns>
        public static string GetUserIDActionStr()
        {
            // Returns "loginInfoModal.GetUserID". The login, user-id and logout strings share the
            // loginInfoModal prefix, so editing that one constant changes all three results
            // together.
            return loginInfoModal + "." + action_GetUserID;
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public static string GetLoginOutActionStr()
        {
            // Returns "loginInfoModal.LoginOut", with the action text exactly as written in
            // action_LoginOut.
            return loginInfoModal + "." + action_LoginOut;
        }

        #endregion

        #region 自定义

        /// <summary>
        /// 自定义控件字符常量
        /// </summary>
        public class CtrlConst
        {
            /// <summary>
            /// 浏览次数常量定义
            /// </summary>
            public const string cViewCount = "viewcount";
            /// <summary>
            /// 数据下载常量
            /// </summary>
            public const string cFileDataDownLoad = "FileDataDownLoad";

            /// <summary>
            /// 首页导航
            /// </summary>
            public const string cIndexNavigation = "IndexNavigation";

            /// <summary>
            /// 通知公告
            /// </summary>
            public const string cnotice = "notice";

            /// <summary>
            /// 重要通知
            /// </summary>
            public const string cImportant="important";
            /// <summary>
            /// 工作动态
            /// </summary>
            public const string cWorkNotice="worknotice";
            /// <summary>
            /// 首页左边位置
            /// </summary>
            public const string cLeftPosition = "IndexLayout_Left";

            /// <summary>
            /// 首页中间位置
            /// </summary>
            public const string cCenterPosition = "IndexLayout_Center";
        }

        #region 设置权限

        ///<summary>
        /// 定义方案对象
        /// </summary>
        private const string selfSetControlModal = "SelfSetControl";

        /// <summary>
        /// 或得定义方案内容得方法名称
        /// </summary>
        private const string action_GetSchemeProperty = "GetSchemeProperty";

        /// <summary>
        /// Returns "SelfSetControl.GetSchemeProperty", built from the two private constants
        /// declared just above it in the same region.
        /// </summary>
        public static string GetSelfSetCtrlActionStr()
        {
            return selfSetControlModal + "." + action_GetSchemeProperty;
        }

        #endregion 

        #region 数据加载

        /// <summary>
        /// 数据加载相关常量定义
        /// </summary>
        private const string dataLoadControlModal = "DataLoadModalControl";

        /// <summary>
        /// 或得数据加载数据方法名称
        /// </summary>
        private const string action_GetDataLoadList = "GetDataLoadList";

        /// <summary>
        /// 通过文件名查找文件
        /// </summary>
        private const string action_GetFileByID="GetFileByID";

        /// <summary>
        /// Returns "DataLoadModalControl.GetDataLoadList"; it shares the DataLoadModalControl
        /// prefix with GetFileByID below.
        /// </summary>
        public static string GetDataLoadCtrlActionStr()
        {
            return dataLoadControlModal + "." + action_GetDataLoadList;
        }

        /// <summary>
        /// Unlike the other builders, its name lacks an ActionStr suffix, but it still only returns
        /// text, "DataLoadModalControl.GetFileByID", and performs no lookup of its own.
        /// </summary>
        public static string GetFileByID()
        {
            return dataLoadControlModal + "." + action_GetFileByID;
        }

        #endregion 

        #region 重要通知

        /// <summary>
        ///  重要通知相关常量定义
        /// </summary>
        private const string importanceCtrlModal = "ImportanceModalCtrl";

        /// <summary>
        /// 或得重要通知数据方法名称
        /// </summary>
        private const string action_GetImportList = "GetImportList";

        /// <summary>
        /// Builds its result from infoModalControl, a constant declared further down, so it returns
        /// "InfoModalControl.GetImportList". C# allows this forward reference because const values
        /// are fixed at compile time, whatever their order in the source.
        /// </summary>
        public static string GetImportCtrlList()
        {
            return infoModalControl + "." + action_GetImportList;
        }
        #endregion

        #region 公告

        /// <summary>
        /// 通知公告
        /// </summary>
        private const string infoModalControl = "InfoModalControl";

        /// <summary>
        /// 或得公告数据方法名称
        /// </summary>
        private const string action_GetInfoList = "GetInfoList";

        /// <summary>
        /// Returns "InfoModalControl.GetInfoList"; the import list, notice list and work list
        /// strings all start with the same InfoModalControl prefix.
        /// </summary>
        public static string GetInfoListActionStr()
        {
            return infoModalControl + "." + action_GetInfoList;
        }
        #endregion

        #region 工作动态

        /// <summary>
        /// 获得工作动态方法
        /// </summary>
        private const string action_GetWorkNotice = "GetWorkNotice";

        /// <summary>
        /// Returns "InfoModalControl.GetWorkNotice", taking action_GetWorkNotice from this region
        /// and infoModalControl from the notice region above.
        /// </summary>
        public static string GetWorkListActionStr()
        {
            return infoModalControl + "." + action_GetWorkNotice;
        }

        #endregion

        #endregion

        #region 加载dll定义

        /// <summary>
        /// 加载dll文件的对象
        /// </summary>
        private const string AssemblyDefineModal = "FileByte";

        /// <summary>
        /// Action text that GetLoadDllFile joins with AssemblyDefineModal.
        /// </summary>
        private const string action_LoadDllFile = "LoadDllFile";
        /// <summary>
        /// 返回加载dll的相关信息
        /// </summary>
        private const string action_GetAssemblys = "GetAssemblys";

        /// <summary>
        /// 查找到所有的dll文件
        /// </summary>
        private const string ActionLoadAllFile = "LoadAllFile";
        /// <summary>
        /// 加载dll文件放到缓存中
        /// </summary>
        /// <returns></returns>
        public static string GetLoadDllFile()
        {
            // Returns "FileByte.LoadDllFile"; FileByte is the value of AssemblyDefineModal, which
            // GetLoadAllFile also uses as its prefix.
            return AssemblyDefineModal + "." + action_LoadDllFile;
        }

        /// <summary>
        /// 或者dll对象
        /// </summary>
        /// <returns></returns>
        public static string GetLoadAllFile()
        {
            // Returns "FileByte.LoadAllFile", taking the action part from ActionLoadAllFile, which
            // is named without the action_ prefix used by the other action constants.
            return AssemblyDefineModal + "." + ActionLoadAllFile;
        }

        #endregion

        #region 加载tabs配置信息

        /// <summary>
        /// 加载tabs,菜单的定义的对象
        /// </summary>
        private const string TabMenuModal="TabMenuModal";

        /// <summary>
        /// 获得所有的tabs
        /// </summary>
        private const string action_LoadTabs="LoadTabsList";

        /// <summary>
        /// Returns "TabMenuModal.LoadTabsList". The action constant is called action_LoadTabs while
        /// its text is LoadTabsList, and only that text reaches the result.
        /// </summary>
        public static string GetTabs()
        {
            return TabMenuModal + "." + action_LoadTabs;
        }
        #endregion

        #region 数据加载文件其他

        /// <summary>
        /// 文件存储路径配置
        /// </summary>
        public class LoadFileName
        {
            /// <summary>
            /// 加载需要 更新软件配置文件
            /// </summary>
            public const string UpDateFile = "UpDateFile.ini";
        }

        #endregion

        #region 权限控制
        /// <summary>
        /// 权限控制对象
        /// </summary>
        private const string AuthorityModal="AuthorityMgrCtrl";
        /// <summary>
        /// 获得所有得角色的名称
        /// </summary>
        private const string action_AllRoles="GetAllRoles";

        /// <summary>
        /// 首次登录后获得所有该角色的用户
        /// </summary>
        private const string action_FirstGetUsers="FirstGetUser";

        /// <summary>
        /// Returns "AuthorityMgrCtrl.GetAllRoles", the role-list action of the same
        /// AuthorityMgrCtrl module that FirstGetUser uses.
        /// </summary>
        public static string GetAllRoles()
        {
            return AuthorityModal + "." + action_AllRoles;
        }
        
        /// <summary>
        /// Returns "AuthorityMgrCtrl.FirstGetUser"; the text is singular even though the constant
        /// is named action_FirstGetUsers.
        /// </summary>
        public static string FirstGetUser()
        {
            return AuthorityModal + "." + action_FirstGetUsers;
        }
        #endregion

        #region DataInputForm 数据录入

        /// <summary>
        /// 数据录入的定义
        /// </summary>
        public class DataInputStr
        {
            /// <summary>
            /// 数据录入服务器段定义定义字符
            /// </summary>
            public const string ServerDataInputStr = "DataInput";
            /// <summary>
            /// 数据录入插件定义字符 
            /// </summary>
            public const string DataInputPluginStr = "CsDataInputPlugin";
        }
        #endregion

        #region 批量更改数据状态

        /// <summary>
        /// 批量更改数据状态
        /// </summary>
        public class BatchUpDate
        {
            /// <summary>
            /// 批量更改数据服务器段定义查找字符
            /// </summary>
            public const string ServerBatchUpdate = "DataState";

            /// <summary>
            /// 批量更改数据更改客户端字符常量定义
            /// </summary>
            public const string BatchUpDatePluginStr = "DataUpload";
        }
        #endregion

        #region 公式检查
        /// <summary>
        /// 公式检查
        /// </summary>
        public class CheckFomula
        {
            /// <summary>
            /// 公式检查服务器段定义常量
            /// </summary>
            public const string ServerFomuCheck = "BatchCheck";
            /// <summary>
            /// 公式检查客户端定义常量
            /// </summary>
            public const string FomulaCheckPluginStr = "FormCheckGuide";
        }
        #endregion

        #region 批量变更(计算汇总)

        /// <summary>
        /// 批量变更(计算汇总)
        /// </summary>
        public class BatchCalc
        {
            /// <summary>
            /// 服务器指定节点
            /// </summary>
            public const string ServerBatchCalc = "BatchCalculate";

            /// <summary>
            /// 客户端读取
            /// </summary>
            public const string BatchCalcPluginStr = "FormCalcGuide";
        }
        #endregion

        #region 表页审核

        /// <summary>
        /// 表页审核
        /// </summary>
        public class CheckResult
        {
            /// <summary>
            /// 服务器节点
            /// </summary>
            public const string ServerCheckResult = "CheckResult";
            /// <summary>
            /// 客户端字符常量
            /// </summary>
            public const string CheckResultPluginStr = "CheckResultCtrl";
        }
        #endregion

        #region 批量导出

        /// <summary>
        /// 批量导出
        /// </summary>
        public class BatchExportExcel
        {
            ///<summary>
            /// 服务器节点段
            /// </summary>
            public const string ServerBatchExcelExport = "BatchExport";
            /// <summary>
            /// 客户端常量读取
            /// </summary>
            public const string BatchExcelExport = "BatchExport";
        }
        #endregion

        #region 节点数据汇总

        /// <summary>
        /// 节点数据汇总
        /// </summary>
        public class NodeSum
        {
            /// <summary>
            /// 服务器读取节点
            /// </summary>
            public const string ServerNodeSum = "NodeGather";
            /// <summary>
            ///  客户端插件读取
            /// </summary>
            public const string NodeSumPlubginStr = "NodeGather";
        }
        #endregion

        #region 界面导出

        /// <summary>
        /// 界面导出
        /// </summary>
        public class TaltalixUpLoad
        {
            /// <summary>
            /// 服务器配置段定义
            /// </summary>
            public const string ServerTaltalixUpLoad = "TaltalixUp";
            /// <summary>
            ///  客户端配置端定义
            /// </summary>
            public const string ClientTaltalixUpLoad = "TaltalixUp";
        }
        #endregion

        #region 界面数据导入

        /// <summary>
        /// 界面数据导入
        /// </summary>
        public class TaltalixDownLoad
        {
            /// <summary>
            /// 服务器配置端
            /// </summary>
            public const string ServerTaltalixDownLoad = "TaltalixDown";
            /// <summary>
            /// 客户端插件配置段
            /// </summary>
            public const string ClientTaltalixUpLoad = "TaltalixDown";
        }
        #endregion

        #region 实体数据管理

        /// <summary>
        /// 实体数据管理
        /// </summary>
        public class EntityManage
        {
            /// <summary>
            /// 服务器端读取段定义
            /// </summary>
            public const string ServerEntityManage = "entitymanage";
            /// <summary>
            /// 客户端插件读取段定义
            /// </summary>
            public const string ClientEntityManage = "EntityDataManage";
        }
        #endregion

        #region 自定义数据录入

        /// <summary>
        /// 自定义数据录入
        /// </summary>
        public class CustomInput
        {
            /// <summary>
            /// 服务器端读取段定义
            /// </summary>
            public const string ServerCustomInput = "custominput";
            /// <summary>
            /// 客户端插件读取段定义
            /// </summary>
            public const string ClientCustomInput = "custominput";
        }
        #endregion

        #region 表页管理

        /// <summary>
        /// 数据查询
        /// </summary>
        public class DataQuery
        {
            /// <summary>
            /// 服务器端读取段定义查询字符
            /// </summary>
            public const string ServerDataQuery = "simplequery";
            /// <summary>
            /// 客户端插件定义读取字符
            /// </summary>
            public const string ClientDataQuery = "simplequery";
        }
        #endregion

        #region 通用的字符定义

        /// <summary>
        /// 父窗口标题名称修改
        /// </summary>
        /// <param name="control"></param>
        public static void SetParentInfo(Form control)
        {
            // A null form is ignored, so the method returns quietly instead of throwing.
            if (control == null)
            {
                return;
            }

            // Parent is the containing control in WinForms; a top-level form has none, so the
            // method then leaves every title unchanged.
            var parentControl = control.Parent;

            // A form that sits in no container has nothing to rename.
            if (parentControl == null)
            {
                return;
            }

            // Only the parent's Text changes, to the fixed string 主界面, and the form passed in
            // keeps its own text. When the parent is itself a window, this is its caption.
            parentControl.Text = "主界面";
        }

        /// <summary>
        /// 父窗口标题名称修改
        /// </summary>
        /// <param name="control"></param>
        public static void SetParentInfo(UIControl control)
        {
            // A null control is ignored, matching the Form overload.
            if (control == null)
            {
                return;
            }

            // ParentWindow is read once into a local. It may be null or a type other than
            // UIControl, and each of those cases below leads to an early return.
            var tempControl = control.ParentWindow;
            
            UIControl parentControl = null;

            // Stops before any type test when there is no parent window at all.
            if (tempControl == null)
            {
                return;
            }
            // The type test leaves parentControl null when ParentWindow is some other kind of
            // window, so only UIControl parents get a new title.
            if (tempControl is UIControl)
            {
                parentControl =tempControl as UIControl;
            }
            // This check is reached with null whenever the parent window exists but is not a
            // UIControl.
            if (parentControl == null)
            {
                return;
            }

            // Uses the same fixed title as the Form overload, so both routes leave the parent with
            // the caption 主界面.
            parentControl.Text = "主界面"; 
        }
        /// <summary>
        /// 应用程序域已卸载提示
        /// </summary>
        public const string UnloadDomainStr = "曾经运行该线程的应用程序域已卸载";

        /// <summary>
        /// 程序更新常量
        /// </summary>
        public const string UpdateFileStr = "程序已经更新，稍后将自动重启！"; 
        #endregion

    }
}
