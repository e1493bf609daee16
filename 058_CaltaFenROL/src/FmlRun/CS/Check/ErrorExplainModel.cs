/*
 * Loads, saves and deletes a user's explanation for one failed check result. Init reads the
 * result's parameters by the Guid held in the ErrorId slot, checks edit rights, and stores the
 * parameters as the ErrorInfo list. Submit and Delete later index that list by position. Submit
 * repeats the rights check, then inserts or updates the explanation and sends a four-item status
 * list to the page. Delete lets only permitted users or the first author remove the explanation,
 * and sends a reset status list. Init must run first, since Submit and Delete both read ErrorInfo.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Core;
using CaltaFen.Nep;
using CaltaFen.Nep.DataAccess;
using CaltaFen.Nep.ModelDefine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.FmlRun.CS.Check {
    public class ErrorExplainModel : Model {
        public const string CheckResultLogModuleName = "审核结果查看模块";
        public const string UserState_FirstUserCode = "CheckErrorExplainFirstUserCode";
        /// <summary>
        /// Created anew in Init and Submit; its ErrorMsg gives the reason for a refusal after
        /// CanErrorUpdate returns false.
        /// </summary>
        private IGetErrorExplainStatus _getErrorExplainStatus;
        private int ErrorId {
            get { return Convert.ToInt32(Provider[ErrorExplainConst.ErrorId]); }
        }
        /// <summary>
        /// Positions used below: 0 entity key, 1 form id, 2 form name, 3 explanation text, 4
        /// formula expression, 5 value key, 6 parsed as an int, 7 passed through unchanged, 8 first
        /// author's user code, 9 original creation time. The getter stores an empty list when the
        /// slot is empty.
        /// </summary>
        private List<string> ErrorInfo {
            get { if (Provider[ErrorExplainConst.ErrorInfo] == null) {Provider[ErrorExplainConst.ErrorInfo] = new List<string>();} return (List<string>)Provider[ErrorExplainConst.ErrorInfo]; }
            set { if (Provider[ErrorExplainConst.ErrorInfo] == null) { Provider[ErrorExplainConst.ErrorInfo] = new List<string>(); } Provider[ErrorExplainConst.ErrorInfo] = value; }
        }
        /// <summary>
        /// Status list for the page: the explanation text or a default label, "1" after a save or
        /// "0" after a delete, the current user name, and "1" or "0" for the show-all-users option.
        /// </summary>
        private List<string> ModifyErrorExplainStr { set { if (Provider[ErrorExplainConst.ModifyErrorExplainStr] == null) { Provider[ErrorExplainConst.ModifyErrorExplainStr] = new List<string>(); } Provider[ErrorExplainConst.ModifyErrorExplainStr] = value; } }
        private string AlertMsg { set { Provider[ErrorExplainConst.AlertMsg] = value; } }
        public override void Action(string name) {
            switch (name) {
                case ErrorExplainConst.ActionInit:
                    Init();
                    break;
                case ErrorExplainConst.ActionSubmit:
                    Submit();
                    break;
                case ErrorExplainConst.ActionDelete:
                    Delete();
                    break;
            }
        }

        private int GetUserId(IContext context) {
            var rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

        private static string GetUserName(IContext context) {
            var rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserName;
        }

        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName) {
            Context.LogInsideTransaction(LogUtils.NewLogInfo
            (logKind, desc, detail, userId, moduleName));
        }

        private void Init() {
            // The Guid constructor throws on text that is not a Guid, so the ErrorId slot must
            // hold the check result's Guid text.
            Guid checkResultKey = new Guid(Provider[ErrorExplainConst.ErrorId].ToString()); //从快照中获得审核结果标识
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            var temp = checkDataAccess.GetErrorExplainParam(checkResultKey, GetUserName(Context));
            ICheckBaseInfo checkResultBaseInfo = checkDataAccess.GetCheckBaseInfoByErrorId(checkResultKey);
            _getErrorExplainStatus = new GetErrorExplainStatus();
            // Items 1 and 6 of the returned parameters are parsed as ints and item 0 is passed as
            // a string; a value that is not a number throws before any alert is set.
            bool can = _getErrorExplainStatus.CanErrorUpdate(checkResultBaseInfo.TaskId,checkResultBaseInfo.PeriodCode,string.Empty,
                        Convert.ToInt32(temp[1]), temp[0], Convert.ToInt32(temp[6]), Context);
            // A refusal only sets the alert here; ErrorInfo is still loaded and Submit checks
            // the rights again.
            if (!can) {
                Provider[ErrorExplainConst.AlertMsg] = string.Format("用户{0}不能编辑此出错说明！原因：{1}",
                    GetUserName(Context), _getErrorExplainStatus.ErrorMsg);
            }
            // Stores a copy of the parameters. Submit and Delete take their values from this slot,
            // so what gets saved or deleted is whatever the slot holds at that time, not a fresh
            // read.
            ErrorInfo = temp.ToList();
        }

        private void Submit() {
            Guid checkResultKey = new Guid(Provider[ErrorExplainConst.ErrorId].ToString());
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            // param is used only for the rights check; the values that are saved come from
            // ErrorInfo.
            var param = checkDataAccess.GetErrorExplainParam(checkResultKey, GetUserName(Context));
            ICheckBaseInfo checkResultBaseInfo = checkDataAccess.GetCheckBaseInfoByErrorId(checkResultKey);
            _getErrorExplainStatus = new GetErrorExplainStatus();
            if (!_getErrorExplainStatus.CanErrorUpdate(checkResultBaseInfo.TaskId, checkResultBaseInfo.PeriodCode, string.Empty,
                        Convert.ToInt32(param[1]), param[0], Convert.ToInt32(param[6]), Context)) {
                AlertMsg = string.Format("用户{0}不能编辑此出错说明！原因：{1}",
                    GetUserName(Context), _getErrorExplainStatus.ErrorMsg);
                return;
            }
            // The success log and the page status are written only when SaveInfo returns true; on
            // failure SaveInfo has already set the alert.
            if (SaveInfo()) {
                StringBuilder logDetail = new StringBuilder("保存EntityKey:");
                logDetail.Append(ErrorInfo[0]).Append(",fmlExpr:").Append(ErrorInfo[4]).Append(",FormId:").Append(ErrorInfo[1])
                    .Append(",ValueKey:").Append(ErrorInfo[5]);
                logDetail.Append(",错误解释信息").Append(ErrorInfo[3]).Append("成功");
                WriteLog(LogKind.Error, logDetail.ToString(), "", GetUserId(Context), CheckResultLogModuleName);
                var temp = new List<string>();
                temp.AddRange(new[]{ErrorInfo[3], "1", GetUserName(Context), CheckSysOption.IsShowAllUserErrorExplain ? "1" : "0"});
                ModifyErrorExplainStr =temp;
            }
        }

        private string FirstUserCode
        {
            get { return ErrorInfo[8]; }
        }

        /// <summary>
        /// Inserts a new record when the stored text is empty or CheckCommon allows adding for this
        /// user against the first author; otherwise it updates the record. Returns false, with the
        /// exception text in the alert, when the write throws.
        /// </summary>
        private bool SaveInfo() {
            bool isAddErrorExplain = CheckCommon.JudgeIsAddErrorExplain(GetUserName(Context), FirstUserCode);
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            var explain = new CheckErrorExplainInfo(
                ErrorInfo[5],
                Convert.ToInt32(ErrorInfo[6]),
                ErrorInfo[3],
                ErrorInfo[0],
                ErrorInfo[7],
                DateTime.Now,
                GetUserName(Context));
            var explainList = new List<ICheckErrorExplain>(1) {
                explain
            };
            try {
                if (string.IsNullOrEmpty(ErrorInfo[3]) || isAddErrorExplain)
                {
                    checkDataAccess.WriteCheckExplain(explainList);
                }
                else
                {
                    //更新
                    var newExplain = new CheckErrorExplainInfo(
                        ErrorInfo[5],
                        Convert.ToInt32(ErrorInfo[6]),
                        ErrorInfo[3],
                        ErrorInfo[0],
                        ErrorInfo[7],
                        Convert.ToDateTime(ErrorInfo[9]), //使用原来的创建时间
                        ErrorInfo[8]); //使用原来的创建人
                    // Passes explain, stamped with the current time and user, as the first
                    // argument. The second argument is a copy that keeps the original creation
                    // time and author from positions 9 and 8.
                    checkDataAccess.UpdataCheckExplain(explain, newExplain);
                }
                return true;
            }
            catch (Exception e) {
                StringBuilder logDetail = new StringBuilder("保存EntityKey：");
                logDetail.Append(ErrorInfo[0]).Append("，fmlExpr：").Append(ErrorInfo[4]).Append("，FormId：")
                    .Append(string.Format("[{0}]{1}", ErrorInfo[1], ErrorInfo[2])).Append("，ValueKey：").Append(ErrorInfo[5]);
                logDetail.Append("，错误解释信息出错");
                WriteLog(LogKind.Error, logDetail.ToString(), e.Message, GetUserId(Context), CheckResultLogModuleName);
                AlertMsg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletion is allowed when CheckCommon permits it for this user or the user is the first
        /// author. A refusal names the author when one is stored.
        /// </summary>
        private void Delete() {
            bool isDelErrorExplain = CheckCommon.JudgeIsDelErrorExplain(GetUserName(Context), FirstUserCode);
            if (!isDelErrorExplain && GetUserName(Context) != FirstUserCode)
            {
                if (string.IsNullOrEmpty(FirstUserCode))
                {
                    AlertMsg = "不能删除其他用户填写的出错说明信息！";
                }
                else
                {
                    AlertMsg = string.Format("不能删除用户 {0} 填写的出错说明信息！", FirstUserCode);
                }
                return;
            }
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            // The record to delete is identified by the stored values, including the original
            // creation time and author from positions 9 and 8.
            var someInfo = new CheckErrorExplainInfo(
                ErrorInfo[5],
                Convert.ToInt32(ErrorInfo[6]),
                ErrorInfo[3],
                ErrorInfo[0],
                ErrorInfo[7],
                Convert.ToDateTime(ErrorInfo[9]),
                ErrorInfo[8]);
            try {
                checkDataAccess.DeleteCheckExplain(someInfo);
                StringBuilder logDetail = new StringBuilder("删除EntityKey：");
                logDetail.Append(ErrorInfo[0]).Append("，fmlExpr：").Append(ErrorInfo[4]).Append("，FormId：")
                    .Append(string.Format("[{0}]{1}", ErrorInfo[1], ErrorInfo[2])).Append("，ValueKey：").Append(ErrorInfo[5]);
                logDetail.Append("，错误解释信息").Append(ErrorInfo[3]).Append("成功");
                WriteLog(LogKind.Error, "删除出错说明", logDetail.ToString(), GetUserId(Context), CheckResultLogModuleName);
                var temp = new List<string>();
                temp.AddRange(new[]{"添加错误说明", "0", GetUserName(Context), CheckSysOption.IsShowAllUserErrorExplain ? "1" : "0"});
                ModifyErrorExplainStr = temp;
            }
            catch (Exception e){
                StringBuilder logDetail = new StringBuilder("删除EntityKey：");
                logDetail.Append(ErrorInfo[0]).Append("，fmlExpr：").Append(ErrorInfo[4]).Append("，FormId：")
                    .Append(string.Format("[{0}]{1}", ErrorInfo[1], ErrorInfo[2])).Append("，ValueKey：").Append(ErrorInfo[5]);
                logDetail.Append("，错误解释信息").Append(ErrorInfo[3]).Append("出错");
                WriteLog(LogKind.Error, logDetail.ToString(), e.Message, GetUserId(Context), CheckResultLogModuleName);
                AlertMsg = e.Message;
            }
        }
    }
}
