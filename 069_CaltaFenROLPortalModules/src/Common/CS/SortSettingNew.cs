/*
 * Backs a sort-setting popup. On "Open" it loads the user's saved sort string for a form and
 * region, parses it into the static SortField dictionary, and builds one row per region field for
 * the dialog. On "Save" it forwards the edited sort string as an MSGSortSetted message. GetData
 * holds SortFieldLock only while resetting and refilling SortField, then works on its own
 * reference. Saving sets SortField to null, so the next open reparses from the stored profile.
 * When ProviderUseUserState is true, no rows are built and SortField stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting;
using Helper = CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting.Helper;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library.FrameworkEx.Provider;
using CaltaFen.ROL.UI2.Controls.Grid;

namespace CaltaFen.ROL.Portal.Modules.Common.CS
{
    /// <summary>
    /// 排序设置类
    /// </summary>
    public class SortSettingNew : Model
    {
        /// <summary>
        /// Static, so one dictionary is shared by every instance and every user in the process.
        /// Null means nothing is loaded. GetData reloads it from the stored profile on every open.
        /// </summary>
        static Dictionary<string, int> SortField = new Dictionary<string, int>();//设置过的实体集合
        /// <summary>
        /// Guards the reset and reparse of the static SortField in GetData, so one request's parse
        /// result is captured before another request can overwrite it.
        /// </summary>
        private static readonly object SortFieldLock = new object();
        /// <summary>
        /// Dispatches by action name; any name other than "Save" or "Open" does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "Save": SaveStr(); break;
                case "Open": GetData(); break;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void SaveStr()
        {
            // RetStr is the sort string posted back by the dialog. ChangeFlag stays false when the
            // SettingFlag user data is absent.
            string RetValue = Provider["RetStr"].ToString();
            bool ChangeFlag = false;
            if (Domain.GetUserData("SettingFlag") != null)
            {
                ChangeFlag = Convert.ToBoolean(Domain.GetUserData("SettingFlag"));
            }
            // Trailing semicolons and surrounding spaces are stripped, so "a[F1]+;b[F2]-;" is sent
            // as "a[F1]+;b[F2]-".
            SendMessage(typeof(MSGSortSetted).FullName, new MSGSortSetted(RetValue.TrimEnd(';').Trim(), ChangeFlag));
            // Dropping the parsed dictionary forces the next Open to rebuild it from the stored
            // profile.
            SortField = null;
        }
        private static int GetUserId(IContext context)
        {
            // Resolves the ROL context from the framework context and returns its user ID, which
            // keys the stored sort profile.
            ROLContext roleCtx = CaltaFen.Nep.Context.GetRolContext(context);
            return roleCtx.UserID;
        }
        /// <summary>
        /// 得到数据信息
        /// </summary>
        private void GetData()
        {
            // This reads the saved sort string for the current user, form and region.
            // InitFrmProvider parses it on every open, so SortField always matches this request.
            string value = SortSetProfileProvider.QueryProfile(GetUserId(Context), (int)Provider["ProviderActiveFormId"], (int)Provider["ProviderRegionId"]);
            // Also serves as the next free row in strData: saved fields fill rows from 0, and the
            // remaining fields continue from there.
            int index = 0;//记录设置过的顺序字段个数
            Dictionary<string, int> loadedSortField;
            lock (SortFieldLock)
            {
                // This reset matters because InitFrmProvider leaves SortField untouched when the
                // stored value is null or user state is used; without it, an earlier request's
                // dictionary would remain.
                SortField = null;
                this.InitFrmProvider(value, (bool)Provider["ProviderUseUserState"]);//初始化SortField
                // Kept as a local, so the code below is unaffected if another request replaces the
                // static after the lock is released.
                loadedSortField = SortField;
            }
            if (!(bool)Provider["ProviderUseUserState"])//不使用 使用 排序设置弹出框 内默认的已经设置过的排序集合
            {
                //指定区域字段的集合
                Helper helper = this.InitHelper((int)Provider["ProviderTaskId"]);
                // This is the dictionary loaded above for this request, not a copy.
                Dictionary<string, int> LoadSortField = loadedSortField;
                List<FieldDefine> FieldList = helper.GetFieldInRegion((int)Provider["ProviderRegionId"]);
                int Fieldcount = FieldList.Count();
                // One row per region field, with four columns: key, title, type label and sort
                // mark ("0" none, "1" ascending, "2" descending).
                string[][] strData = new string[Fieldcount][];
                for (int i = 0; i < Fieldcount; i++)
                {
                    strData[i] = new string[4];
                }
                if (LoadSortField != null && LoadSortField.Count != 0)
                {
                    // Maps each field's key "TableCode[FieldCode]" to its definition. Two fields
                    // with the same table and field code would make Add throw.
                    Dictionary<string, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
                    TableDefine fTable = new TableDefine();
                    foreach (FieldDefine field in FieldList)
                    {
                        // The table definition is fetched only when the owner table differs from
                        // the previous field's, so a run of fields from one table needs one
                        // lookup.
                        if (field.OwnerTableID != fTable.ID)
                        {
                            fTable = this.InitHelper((int)Provider["ProviderTaskId"]).GetTableDefineById(field.OwnerTableID);
                        }
                        fieldDic.Add(fTable.Code + "[" + field.Code + "]", field);
                    }
                    // Saved fields come first, in the order the dictionary enumerates them. Saved
                    // keys that no longer match a region field are skipped and take no row.
                    foreach (KeyValuePair<string, int> pair in LoadSortField)
                    {
                        if (fieldDic.ContainsKey(pair.Key.Trim()))
                        {
                            strData[index][0] = pair.Key;
                            strData[index][1] = fieldDic.ContainsKey(pair.Key.Trim()) ? fieldDic[pair.Key.Trim()].Title : "";
                            strData[index][2] = fieldDic.ContainsKey(pair.Key.Trim()) ? FieldTypeConverter(fieldDic[pair.Key.Trim()].Type) : "";
                            // Maps the stored value 1 to "1", 0 to "0" and anything else to "2";
                            // InitFrmProvider only produces 1 or 2.
                            strData[index][3] = pair.Value.ToString() == "0" ? "0" : (pair.Value.ToString() == "1" ? "1" : "2");
                            index++;
                        }
                    }
                }
                TableDefine table = new TableDefine();
                foreach (FieldDefine field in FieldList)
                {
                    if (field.OwnerTableID != table.ID)
                    {
                        table = this.InitHelper((int)Provider["ProviderTaskId"]).GetTableDefineById(field.OwnerTableID);
                    }
                    // Fields not already placed get an unsorted row. With fields A, B, C and a
                    // saved "B-", the rows are B (2), A (0), C (0), and every row is filled.
                    if (LoadSortField == null || !LoadSortField.ContainsKey(table.Code + "[" + field.Code + "]"))
                    {
                        strData[index][0] = table.Code + "[" + field.Code + "]";
                        strData[index][1] = field.Title;
                        strData[index][2] = this.FieldTypeConverter(field.Type);
                        strData[index][3] = "0";
                        index++;
                    }
                }
                // Hands the rows to the dialog through the provider; nothing is written here when
                // user state is used.
                Provider["ProviderValue"] = strData;
            }
        }
        /// <summary>
        /// 保存排序数据需要发送的消息
        /// </summary>
        /// <param name="datachanged"></param>
        private bool SaveData(Dictionary<string, string> datachanged)
        {
            string RetValue = string.Empty;
            bool ChangeFlag = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();//存储所有改变过的顺序值的code
            if (!(bool)Provider["ProviderUseUserState"])
            {
                foreach (KeyValuePair<string, string> pair in datachanged)
                {
                    ChangeFlag = true;
                    if (pair.Value != "0")
                    {
                        RetValue += pair.Key;
                        switch (pair.Value)
                        {
                            case "1": RetValue += "+"; break;
                            case "2": RetValue += "-"; break;
                        }
                        RetValue += ";";
                    }
                    dic.Add(pair.Key, pair.Key);
                }
                if (ChangeFlag)
                {
                    Dictionary<string, int> LoadSortField = new Dictionary<string, int>();//当前设置过的排序字段
                    if (SortField != null)
                    {
                        LoadSortField = SortField;
                    }
                    foreach (KeyValuePair<string, int> pair in LoadSortField)
                    {
                        if (!dic.ContainsKey(pair.Key.Trim()))
                        {
                            string str = pair.Key + (pair.Value == 1 ? "+" : "-") + ";";
                            RetValue = str + RetValue.TrimEnd(';');
                        }
                    }
                    bool Flag = false;
                    if (Domain.GetUserData("SettingFlag") != null)
                    {
                        Flag = Convert.ToBoolean(Domain.GetUserData("SettingFlag"));
                    }
                    SendMessage(typeof(MSGSortSetted).FullName, new MSGSortSetted(RetValue.TrimEnd(';').Trim(), Flag));
                    SortField = null;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 存储设置过的排序字段
        /// </summary>
        /// <param name="InputValue">'#f_5[F1]-;#dt_4[F1]+;</param>
        /// <param name="UseUserState">是否使用用户默认的</param>
        private void InitFrmProvider(string InputValue, bool UseUserState)
        {
            // Parses only when user state is off. With user state on, or with a null input,
            // SortField is not assigned.
            if (!UseUserState)
            {
                if (InputValue == null)
                {
                    return;
                }
                // Example: "#f_5[F1]-;#dt_4[F1]+;" splits into two entries and a trailing empty
                // one, which is skipped, giving {#f_5[F1]: 2, #dt_4[F1]: 1}.
                string[] ary = InputValue.Split(';');
                Dictionary<string, int> dic = new Dictionary<string, int>();
                foreach (string str in ary)//每一个字段有序
                {
                    if (string.IsNullOrEmpty(str))
                        continue;
                    string retstr = "";
                    int type = -1;
                    // Any '-' anywhere in the entry marks it descending. Otherwise a trailing '+'
                    // is trimmed and the entry is ascending, so an entry with no mark at all is
                    // also ascending.
                    if (str.Contains("-"))//降序
                    {
                        retstr = str.TrimEnd('-').Trim();
                        type = 2;
                    }
                    else//升序
                    {
                        retstr = str.TrimEnd('+').Trim();
                        type = 1;
                    }
                    if (!string.IsNullOrEmpty(retstr) && !(type == -1))
                    {
                        // A code repeated in the input makes Add throw an ArgumentException.
                        dic.Add(retstr, type);
                    }
                }
                SortField = dic;
            }
        }
        /// <summary>
        /// Creates a fresh Helper bound to the task on every call; GetData calls this repeatedly
        /// inside its loops.
        /// </summary>
        private Helper InitHelper(int taskId)//加载全局定义类
        {
            Helper helper = new Helper();
            helper.TaskId = taskId;
            return helper;
        }
        /// <summary>
        /// 将字段类型转换为中文
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string FieldTypeConverter(FieldType type)
        {
            string TypeStr = "";
            // Groups field types into four labels (character, date, numeric, binary); every other
            // type gets the formula label.
            switch (type)
            {
                case FieldType.BIGSTRING:
                case FieldType.STRING: TypeStr = "字符"; break;
                case FieldType.DATE:
                case FieldType.DATETIME: TypeStr = "日期"; break;
                case FieldType.REAL:
                case FieldType.NUMERIC:
                case FieldType.INTEGER: TypeStr = "数值"; break;
                case FieldType.PICTURE:
                case FieldType.BINARY: TypeStr = "二进制"; break;
                default: TypeStr = "运算公式"; break;
            }
            return TypeStr;
        }
    }
}
