/*
 * Server side of the window where the user picks how a batch check runs. The provider carries the
 * chosen flags string and the check scope, plus two outputs: a close signal and an alert text. On
 * btnOk the model parses the flags and, if they are valid, sets the close signal and sends a
 * BatchCheckMsg; other commands are ignored.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CaltaFen.ROL.Definitions.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.DataState;
namespace CaltaFen.ROL.UI.DataInput
{
    public class BatchCheckTypeProvider : WebFromProvider, IBatchCheckTypeProvider
    {
        /// <summary>
        /// int 检查范围 aboveDef-void,selfDef-void,childrenDef-void
        /// </summary>
        public string CheckString { set; get; }
        /// <summary>
        /// 关闭
        /// </summary>
        public string CloseWindow { set; get; }
        /// <summary>
        /// 检查范围
        /// </summary>
        public int CheckScop { set; get; }

        /// <summary>
        /// Error text shown when parsing the check flags fails.
        /// </summary>
        public string AlertMsg { set; get; }
    }


    //检查方式选择Model
    [Model]
    public class BatchCheckTypeModel : WebForm<IBatchCheckTypeProvider>
    {

        /// <summary>
        /// 选择检查方式窗口
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public BatchCheckTypeModel(string name, ScopeCode scope)
            : base(name, scope)
        {
           
        }


        public override void OnLoad(System.Web.HttpContext context)
        {
        }
        /// <summary>
        /// 按钮点击触发方法
        /// </summary>
        public override void Command()
        {
            if (Provider.CommandName.Equals("btnOk"))
            {
                try
                {
                    // Expects three dash-separated integers, with any nonzero value meaning true:
                    // 1-0-1 gives above true, self false and children true. Any other part count
                    // sets the alert.
                    string[] str = Provider.CheckString.Split(new char[] { '-' });
                    if (str.Length == 3)
                    {
                        bool above = Convert.ToBoolean(Convert.ToInt32(str[0]));
                        bool self = Convert.ToBoolean(Convert.ToInt32(str[1]));
                        bool child = Convert.ToBoolean(Convert.ToInt32(str[2]));
                        int scop = Provider.CheckScop;
                        Provider.CloseWindow = "close";
                        SendMessage(new MSG.BatchCheckMsg(scop, above, self, child));
                    }
                    else
                    {
                        Provider.AlertMsg = "审核出现错误，请关闭重试！";
                    }
                }
                catch (Exception)
                {
                    // A null CheckString or a non-integer part lands here and gets the same alert
                    // as a wrong part count.
                    Provider.AlertMsg = "审核出现错误，请关闭重试！";
                }
            }
        }




    }
}
