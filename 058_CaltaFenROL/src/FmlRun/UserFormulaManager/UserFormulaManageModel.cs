/*
 * Drives the user formula management window. On first load it fills the provider's items from the
 * formula manager the factory picks by AppName. Edit opens the formula builder for the row at
 * Provider.Index and tags the request with an identify string. When the builder replies with
 * MsgFormulaResultReturn, onGetFormulas checks that tag and writes the new expression into the
 * same row. Save and Select filter the client's items, save them under the task id, and send
 * change messages; Select also reports the selected row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Support.Web.Script.Serialization;
using System.Collections.Generic;

using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Framework;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.BLL;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;

using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Model.EntityTree.Provider;
using CaltaFen.ROL.UI.Model.EntityTree.Class;

using CaltaFen.ROL.UI2.DefaultBinding;


using CaltaFen.ROL.UI2.Action;
using CaltaFen.ROL.UI2.Script;



using CaltaFen.ROL.UI.Model.EntityTree.Linker;



namespace CaltaFen.ROL.FmlRun.UserFormulaManager
{
    /// <summary>
    /// UserFormulaManageModel
    /// <para>个人资料公式管理窗口数据逻辑者</para>
    /// </summary>
    public interface IUserFormulaManageModel
    {
        /// <summary>
        /// 编辑公式
        /// </summary>
        void Edit();

        /// <summary>
        /// 保存公式
        /// </summary>
        void Save();

        /// <summary>
        /// 选择公式
        /// </summary>
        void Select();

    }

    [ModelAttribute]
    public class UserFormulaManageModel : Model<IUserFormulaManageProvider>, IUserFormulaManageModel
    {

        public override void OnInit(HttpContext context)
        {
            // Runs base init logic first.
            base.OnInit(context);
            // The handler is registered at init, so the builder's reply can reach onGetFormulas on
            // a later request.
            Register<MsgFormulaResultReturn>(onGetFormulas);//注册返回
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // Only the first load reads the store. On postbacks the client's current items come in
            // through GetItems instead.
            if (IsPostBack) return;
            Provider.SetItems = UserFormulaManagerFactory.CreateInstance(Provider.AppName, Domain).GetUserFormulaArray(Context, Provider.Key);


        }
        /// <summary>
        ///  公式定义界面编辑进行后得到数据 
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="msg">返回的公式的数据</param>
        private void onGetFormulas(Object sender, MsgFormulaResultReturn msg)
        {
            // The flag is the one set in Edit, so replies from builder sessions opened elsewhere
            // are skipped.
            if (msg.FormulaAccessList.IdentifyFlag != "userformulamanage_formulacreate")
                return;
            UserFormulaItem[] items = Provider.GetItems;
            FormulaBuild.ModelDefine.Public.FormulaAccessList formulaAccessList = msg.FormulaAccessList;

            // Only the first formula in the reply is used. It replaces the row at Provider.Index,
            // and the whole array goes back through SetItems.
            items[Provider.Index].Formula = formulaAccessList.FormulaList[0].FormulaExpr;
            Provider.SetItems = items;
        }
        /// <summary>
        /// 编辑 公式定义公式
        /// </summary>
        public void Edit()
        {

            // With no rows there is nothing to edit, so the user gets an alert and no builder is
            // opened.
            if (Provider.GetItems.Length <= 0)
            {
                Domain.AfterScript += "jAlert('没有选中任何项！', '提示');";
                return;
            }

            FormulaBuild.ModelDefine.Public.FormulaAccessList formulaAccessList = new FormulaBuild.ModelDefine.Public.FormulaAccessList(
                        new List<FormulaBuild.ModelDefine.Public.FormulaAccess>(){
                        new FormulaBuild.ModelDefine.Public.FormulaAccess(
                            Provider.GetItems[Provider.Index].Formula,
                            ExprType.Arithmetic
                            )},
                            Provider.TaskId, false,// 原来的formula,taskid forbid isSetAsDefault,
                            true, //是否全部设置  true设置全部 false 只设置前一个
                            -1, ExprType.Arithmetic);//输入公式的类型
            // A non-null TableIds limits the builder to those forms; when it is null, no list is
            // set.
            if(Provider.TableIds!=null)
            {
             formulaAccessList.SetShowFormList(new List<int>(Provider.TableIds));
            }
           
            formulaAccessList.SetIdentify("userformulamanage_formulacreate");//返回识别标志

            // The request goes into domain state under "FormulaInputParam", and the builder URL
            // below carries this domain's id as ShareDomain.
            Domain.UserState["FormulaInputParam"]
                = (Dictionary<string, object>)formulaAccessList;
            {
                WebWindowDefine define = new WebWindowDefine("公式生成器", ResolveControlUrl(string.Format("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain={0}", Domain.Id)), true);
                define.FullScreen = true;
                define.Name = "UserFormulaManage_FormulaCreate";
                SendMessage(new MSGWindowOpen(define));
            }

        }
       

        /// <summary>
        /// 保存 整个公式管理界面
        /// </summary>
        public void Save()
        {
            IList<string> dump = new List<string>();
            List<UserFormulaItem> array = new List<UserFormulaItem>();
            // Empty formulas are dropped and only the first item with a given formula text is
            // kept. For formulas ["x", "", "x", "y"], items 0 and 3 are saved.
            for (int i = 0; i < Provider.GetItems.Length; i++)
            {
                UserFormulaItem item = Provider.GetItems[i];
                if (!string.IsNullOrEmpty(item.Formula) && !dump.Contains(item.Formula))
                {
                    array.Add(item);
                    dump.Add(item.Formula);
                }
            }
            UserFormulaItem[] saveArray = array.ToArray();
            // The save key is the task id as text, while the reload below reads with Provider.Key.
            UserFormulaManagerFactory.CreateInstance(Provider.AppName, Domain).SaveUserFormulaArray(Context, Provider.TaskId.ToString(), saveArray);
            SendMessage(new MSGUserFormulaChanged(saveArray));
            Provider.SetItems = UserFormulaManagerFactory.CreateInstance(Provider.AppName, Domain).GetUserFormulaArray(Context, Provider.Key);
            Provider.AlertMessage = "保存成功！";
        }

        /// <summary>
        /// 保存选择公式
        /// </summary>
        public void Select()
        {
            int index = -1;
            List<UserFormulaItem> array = new List<UserFormulaItem>();
            for (int i = 0; i < Provider.GetItems.Length; i++)
            {
                UserFormulaItem item = Provider.GetItems[i];
                // A row is kept if it has a name or a formula. Index is mapped into the filtered
                // list: for rows [A, empty, B] with Index 2, B is saved at 1 and index is 1. If
                // the selected row was dropped, index stays -1.
                if (!string.IsNullOrEmpty(item.Name) || !string.IsNullOrEmpty(item.Formula))
                {
                    if (Provider.Index == i)
                    {
                        index = array.Count;
                    }
                    array.Add(item);
                }
            }
            UserFormulaItem[] saveArray = array.ToArray();

            UserFormulaManagerFactory.CreateInstance(Provider.AppName, Domain).SaveUserFormulaArray(Context, Provider.TaskId.ToString(), saveArray);
            SendMessage(new MSGUserFormulaChanged(saveArray));
            // The change message goes out before the select message, and both carry the same saved
            // array.
            SendMessage(new MSGUserFormulaSelect(index, saveArray));
        }


    }

}
