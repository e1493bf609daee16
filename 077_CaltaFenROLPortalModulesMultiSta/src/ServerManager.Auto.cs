/*
 * Declares the provider contract for the server-management form, which the ModelProvider attribute
 * binds to ServerManagerProvider. The plain string members carry one server's fields between the
 * server-side models and the page. The four script-bound members instead route values through
 * client handlers. Server code writes InitRootEntityKeys and BindRootEntityKeys to push option
 * markup to the page. It reads GetOpenState and GetRootEntityKeys to collect what the user chose
 * before a save.
 */
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.EntityTree;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using Portal.API;
using System.ComponentModel;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.View.Services;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Html;
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public partial class ServerManager
    {
        /// <summary>
        /// Every member is a string, including numeric values such as KeyStart and KeyEnd, so
        /// callers convert with ToString when writing and int.Parse when reading. By their script
        /// text, the two write-only setters call their client handler only when the assigned value
        /// is non-empty, and the two read-only getters return whatever the client handler returns.
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(ServerManagerProvider))]
        public interface IServerManagerProvider: IWebFormProvider
         {

            /// <summary>
            /// 获取or设置 Id
            /// </summary>
            /// <returns></returns>
            string Id { get; set; }
            /// <summary>
            /// 获取or设置 Code
            /// </summary>
            /// <returns></returns>
            string Code { get; set; }
            /// <summary>
            /// 获取or设置 Title
            /// </summary>
            /// <returns></returns>
            string Title { get; set; }
            /// <summary>
            /// 获取or设置 IP
            /// </summary>
            /// <returns></returns>
            string IP { get; set; }
            /// <summary>
            /// 获取or设置 ServerUrl
            /// </summary>
            /// <returns></returns>
            string ServerUrl { get; set; }
            /// <summary>
            /// Holds the server's backup address. It is filled from BackupServerUrl when a tree
            /// node is selected and copied back to it on save, alongside ServerUrl.
            /// </summary>
            string Backup_ServerUrl { get; set; }
            /// <summary>
            /// 获取or设置 Description
            /// </summary>
            /// <returns></returns>
            string Description { get; set; }
            /// <summary>
            /// 获取or设置 UserCode
            /// </summary>
            /// <returns></returns>
            string UserCode { get; set; }
            /// <summary>
            /// 获取or设置 UserPwd
            /// </summary>
            /// <returns></returns>
            string UserPwd { get; set; }
            /// <summary>
            /// 获取or设置 KeyStart
            /// </summary>
            /// <returns></returns>
            string KeyStart { get; set; }
            /// <summary>
            /// 获取or设置 KeyEnd
            /// </summary>
            /// <returns></returns>
            string KeyEnd { get; set; }
            /// <summary>
            /// 获取or设置 ParentServerCode
            /// </summary>
            /// <returns></returns>
            string ParentServerCode { get; set; }
            /// <summary>
            /// 获取or设置 EntityCodePrefix
            /// </summary>
            /// <returns></returns>
            string EntityCodePrefix { get; set; }
            /// <summary>
            /// 获取 GetOpenState
            /// </summary>
            /// <returns></returns>
            [CaltaFen.ROL.UI.Model.Common.ModelScriptGetter("return this.onGetOpenState();")]
            string GetOpenState { get; }
            /// <summary>
            /// 设置 InitRootEntityKeys
            /// </summary>
            [CaltaFen.ROL.UI.Model.Common.ModelScriptSetter("if(value) this.onInitRootEntityKeys(value);")]
            string InitRootEntityKeys { set; }
            /// <summary>
            /// 获取 GetRootEntityKeys
            /// </summary>
            [CaltaFen.ROL.UI.Model.Common.ModelScriptGetter("return this.onGetRootEntityKeys();")]
            string GetRootEntityKeys { get; }
            /// <summary>
            /// 设置 BindRootEntityKeys
            /// </summary>
            [CaltaFen.ROL.UI.Model.Common.ModelScriptSetter("if(value) this.onBindRootEntityKeys(value);")]
            string BindRootEntityKeys { set; }
        }


    }
}
