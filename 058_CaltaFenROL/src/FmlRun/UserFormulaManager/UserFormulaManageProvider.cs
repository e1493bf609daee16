/*
 * Defines the data the formula management model exchanges with the client page. The ModelProvider
 * attribute names UserFormulaManageProvider as the default implementation. AlertMessage's script
 * setter shows a jAlert only when the value is truthy. Items move in two one-way properties: the
 * model writes SetItems to send rows to the client and reads GetItems to get the client's rows. In
 * the class they are two independent auto-properties, so setting one does not change the other.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Support.Web.Script.Serialization;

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
    /// UserFormulaManageProvider
    /// <para>个人资料公式管理窗口数据提供者</para>
    /// </summary>
    [ModelProvider(typeof(UserFormulaManageProvider))]
    public interface IUserFormulaManageProvider
    {
        /// <summary>
        /// AlertMessage
        /// <para>返回某个提示信息</para>
        /// </summary>
        [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
        string AlertMessage { set; }

        /// <summary>
        /// 任务id
        /// </summary>
        int TaskId { get;}

        /// <summary>
        /// The key the model uses on first load and after Save to read the stored formula items.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// When not null, the model passes these ids to the formula builder as the forms it may
        /// show.
        /// </summary>
        int[] TableIds { get; }
        /// <summary>
        /// 获取项目名称
        /// </summary>
        string AppName { get; }

        /// <summary>
        /// UserFormulaItemsSet
        /// <para>组态列表数据</para>
        /// </summary>
        UserFormulaItem[] SetItems { set; }

        /// <summary>
        /// UserFormulaItemsSet
        /// <para>服务器发送数据</para>
        /// </summary>
        UserFormulaItem[] GetItems { get; }

        /// <summary>
        /// 当前公式所在的行号
        /// </summary>
        int Index { get; }
       
    }
    /// <summary>
    /// UserFormulaManageProvider
    /// <para>个人资料公式管理窗口默认数据提供者</para>
    /// </summary>
    public class UserFormulaManageProvider : IUserFormulaManageProvider
    {
        /// <summary>
        /// 设置提示标识
        /// </summary>
        public string AlertMessage { get; set; }

        /// <summary>
        /// 任务id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// Used as the key when reading the profile entry.
        /// </summary>
        public string Key{get;set;}

        /// <summary>
        /// Left null, the builder gets no form limit.
        /// </summary>
        public int[] TableIds { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 用户公式列表集合
        /// </summary>
        public UserFormulaItem[] SetItems { get; set; }

        /// <summary>
        /// 用户公式列表集合
        /// </summary>
        public UserFormulaItem[] GetItems { get; set; }

        /// <summary>
        /// 当前设置公式
        /// </summary>
        public int Index { get; set; } 
    }


}
