/*
 * Web form control that builds table rows listing the chosen entities, each with its caption and
 * an ExcelPath input. The client supplies the selected keys and the entity view id through script
 * getters on IEntityFileFormProvider. On the GoThePage or InitData command, the model looks up
 * each key's caption in that view and pushes the rows back through the TbodyHtml script setter,
 * which appends them to the client table.
 */
using System;
using System.Web.UI;
using Portal.API;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Common.Encode;
using CaltaFen.ROL.UI.Controls;
using System.Web;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.View;
using System.Text;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
    [UsingModels(typeof(EntityFileFormModel))]
    public partial class EntityFileForm : ModelUserControl
    {
        protected CaltaFen.ROL.UI.Controls.View.WebFormControl EntityFileForm1;
        protected void Page_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Server-side provider that holds the values the interface maps to client script. The
        /// model reads SelEntityKeys and EntityViewId, and writes TbodyHtml.
        /// </summary>
        public class EntityFileFormProvider : WebFromProvider, IEntityFileFormProvider
        {
            /// <summary>
            /// 返回前台的实体表主体html
            /// </summary>
            public string TbodyHtml { get; set; }

            /// <summary>
            /// 前台选中实体keys
            /// </summary>
            public string[] SelEntityKeys { get; set; }

            /// <summary>
            /// 传入的实体视图ID
            /// </summary>
            public int EntityViewId { get; set; }
        }
        [Model]
        public class EntityFileFormModel : WebForm<IEntityFileFormProvider>
        {
            public EntityFileFormModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            { }

            public override void OnLoad(HttpContext context)
            {

            }

            /// <summary>
            /// Both recognised commands rebuild the rows from the keys currently selected on the
            /// client; any other command leaves TbodyHtml unset.
            /// </summary>
            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "GoThePage": //当forEach点击一个新的分区的时候，获取分区对应的Html。
                        Provider.TbodyHtml = GetTbodyHtml(Provider.SelEntityKeys);
                        break;
                    case "InitData":
                        Provider.TbodyHtml = GetTbodyHtml(Provider.SelEntityKeys);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// 根据实体keys 组成前台可显实体名称表主体内容
            /// </summary>
            /// <param name="entityKeys">要显示的实体Keys</param>
            /// <returns></returns>
            private string GetTbodyHtml(string[] entityKeys)
            {
                // Titles come back in a parallel array, so entityTitles[i] belongs to
                // entityKeys[i]. Both key and title are HTML-encoded, and a null title adds no
                // text to its cell.
                string[] entityTitles = GetEntityTitle(entityKeys);
                StringBuilder tbodyhtml = new StringBuilder();
                for (int i = 0; i < entityKeys.Length; i++)
                {
                    tbodyhtml.Append("<tr><td>")
                        .Append(HttpUtility.HtmlEncode(entityKeys[i]))
                        .Append("</td><td>")
                        .Append(HttpUtility.HtmlEncode(entityTitles[i]))
                        .Append("</td><td>")
                        .Append("<input class=\"\" name=\"ExcelPath\" /><td>");
                }


                return tbodyhtml.ToString();

            }


            /// <summary>
            ///获取实体标题
            /// </summary>
            /// <param name="entityKeys">要显示的实体Keys</param>
            /// <returns>实体名称数组</returns>
            private string[] GetEntityTitle(string[] entityKeys)
            {

               
                IDataDefinitionsManager ddManager = DataDefinitionsManagerFactory.NewInstance();
                IEntityViewRuntimeController entityViewRuntime = ddManager.GetEntityViewRuntimeController();
                EntityViewDefine entityViewDefine = entityViewRuntime.QueryEntityView(Provider.EntityViewId);
                // The query loads full rows of the requested view and drops rows the current
                // context is not permitted to see, so the lookups below find only permitted
                // entities.
                var query = DefaultDataAccessProvider.NewEntityQuery(Context);
                query.LoadMode = EntityLoadMode.Full;
                query.FilterRowByAuthority = true;
                query.EntityView = entityViewDefine;

                string[] entityTitles = new string[entityKeys.Length];

                // The reader is disposed when this block ends, so every caption is copied into
                // entityTitles inside it.
                using (var tbl = query.ExecuteReader(Context))
                {
                    int i = 0;
                    foreach (string key in entityKeys)
                    {
                        // A key outside the view or hidden by authority has no row and gets no title.
                        var entityRow = tbl.FindByEntityKey(key);
                        entityTitles[i++] = entityRow == null ? null : entityRow.RowCaption;
                    }
                }

                return entityTitles;
            }



        }

        [ModelProvider(typeof(EntityFileFormProvider))]
        public interface IEntityFileFormProvider : IWebFormProvider
        {
            /// <summary>
            /// The client appends only when the value is truthy, so an empty key list, which yields
            /// an empty string, adds no rows.
            /// </summary>
            [ModelScriptSetter("if(value) this.onAppendToTbody(value);")]
            string TbodyHtml { set; }

            /// <summary>
            /// Read from the client's onGetPartEntityKeys whenever the model needs the selected
            /// keys.
            /// </summary>
            [ModelScriptGetter("return this.onGetPartEntityKeys();")]
            string[] SelEntityKeys { get; }

            /// <summary>
            /// Declared as a script getter on a get-only property; the id is read from the client's
            /// onGetEntityViewId.
            /// </summary>
            [ModelScriptGetter("return this.onGetEntityViewId();")]
            int EntityViewId { get; }
        }
    }
}
