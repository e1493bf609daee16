/*
 * Lets the user tick report forms or floating areas in the cached split options. SplitFormsModel
 * handles the CheckAll, ClearCheck and CheckOne commands by setting the Checked text of entries in
 * ParamCacheController.SplitOptions, matched by Gid. SplitOptionFormsTableModel builds the table
 * header once as an HTML row template. The client fills its {Gid}, {Checked}, {Title} and
 * {Expression} placeholders per row, and its checkboxes call CheckAll and CheckIsAll on the
 * SplitForms client model. SplitOptionFormsDsModel turns the options carried in its Tag into row
 * items, and SplitOptionSchemeModel starts as an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.BLL;
using System.IO;
using System.Web.UI;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Model.MultiChoiceTree;
using CaltaFen.ROL.UI.QueryPanel.Common;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.Nep.Services;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.UIComponent;
using CaltaFen.ROL.UI.Model.Model.Data;
using CaltaFen.ROL.UI.Model.Model.QueryConditions;
using CaltaFen.ROL.UI.Model.Model.UIComponents;
using CaltaFen.ROL.UI.Model.Model.UIComponents.Data;
using CaltaFen.ROL.UI.Model.Primary;


namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    [UsingModels(typeof(SplitFormsModel),typeof(SplitOptionFormsTableModel), typeof(SplitOptionFormsDsModel),typeof(SplitOptionSchemeModel))]
    public class SplitFormsSelect : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        
        public class SplitFormsProvider:WebFromProvider,ISplitFormsProvider
        {
 
        }

        public interface ISplitFormsProvider : IWebFormProvider
        {
           
        }
        [Model]
        public class SplitFormsModel : WebForm<ISplitFormsProvider>, ICommand
        {

            public SplitFormsModel(string name, ScopeCode scope) : base(name, scope)
            {
               
            }

            public override void OnLoad(HttpContext context)
            {
                if (IsPostBack)
                    return;
            }

            /// <summary>
            /// Each access fetches the cache controller from ParamCacheManager; the model keeps no
            /// copy of it.
            /// </summary>
            public DataAreaParamCache ParamCacheController
            {
                get {
                    return ParamCacheManager.GetCacheController();
                }
            }

            private DataAreaMergerSplit.IDataAreaMegrAndSplitProvider GetFormProvider()
            {
                return ((WebForm<DataAreaMergerSplit.IDataAreaMegrAndSplitProvider>)Domain["DataAreaMegrAndSplit"]).Provider;
            }

            public override void Command()
            {
                // CommandArgs is a comma-separated Gid list for CheckAll and ClearCheck, and a
                // gid,flag pair for CheckOne.
                switch (Provider.CommandName)
                {
                    case "CheckAll":
                        string[] itemsAll = Provider.CommandArgs.Split(',');
                        SetItemCheckStatus(itemsAll, "Checked");
                        break;
                    case "ClearCheck":
                        string[] items = Provider.CommandArgs.Split(',');
                        SetItemCheckStatus(items, "");
                        break;
                    case "CheckOne":
                        string[] checkInfo = Provider.CommandArgs.Split(',');
                        string[] oneItem = new string[1]{checkInfo[0]};
                        // A flag of 0 clears the mark and any other integer sets it, so 12,1
                        // checks Gid 12 and 12,0 unchecks it. A missing or non-numeric flag makes
                        // the indexing or Convert.ToInt32 throw.
                        SetItemCheckStatus(oneItem, Convert.ToInt32(checkInfo[1])==0?"":"Checked");
                        break;
                }
            }

            private void SetItemCheckStatus(string[] items,string checkstr)
            {
                // A null Gid list or absent cached options leaves everything unchanged.
                var selectedAreas = ParamCacheController.SplitOptions;
                var sels = items;
                if (sels == null)
                    return;
                if (selectedAreas == null)
                    return;
                // Iterates over a ToList copy. A foreach variable of a value type could not be
                // assigned to, so the entries are reference objects and setting Checked changes
                // the cached options themselves. Gids with no matching entry are ignored.
                foreach (var area in selectedAreas.ToList())
                {
                    if (sels.Contains(area.Gid))
                    {
                        // Checked holds either the literal text Checked or an empty string; the
                        // row template inserts it as {Checked} inside the checkbox tag.
                        area.Checked = checkstr;
                    }
                }
            }

        }

        [Model]
        public class SplitOptionFormsTableModel : WebTable
        {
            public SplitOptionFormsTableModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    // The header HTML is built once, on the first load.
                    Provider.HeadHtml = GetHeader(true);
                }
            }


            private string GetHeader(bool isMerger)
            {
                StringWriter output = new System.IO.StringWriter();
                HtmlTextWriter writer = new System.Web.UI.HtmlTextWriter(output);
                // The tr carries the row template: {Gid} is replaced per row, and a click calls
                // OnRowSelected on the SplitForms client model with that Gid.
                writer.WriteBeginTag("tr");
                writer.WriteAttribute("gid", "{Gid}");
                writer.Write("onclick='$.m(\"SplitForms\").OnRowSelected({Gid});'");
                writer.Write(">");

                writer.WriteBeginTag("th");
                // The two-argument WriteAttribute writes the value unencoded, so the cell template
                // is stored already escaped. Once the browser decodes the attribute, it reads as a
                // centred checkbox with the row Gid and {Checked}, wired to CheckIsAll.
                writer.WriteAttribute("format", "&lt;center &gt;&lt;input  type='checkbox' class='chkcharacter' value='{Gid}' {Checked}  onclick=&quot;$.m('SplitForms').CheckIsAll(this);&quot; /&gt;&lt;/center &gt;");
                writer.WriteAttribute("style", "width: 30px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "选择");
                writer.Write(">");

                writer.WriteBeginTag("input ");
                writer.WriteAttribute("type", "checkbox");
                writer.WriteAttribute("class", "damscheckall");
                // The header checkbox checks or clears every row through the client CheckAll.
                writer.Write("onclick='$.m(\"SplitForms\").CheckAll(this);'");
                writer.Write("/>"); writer.WriteEncodedText("选择");
                writer.WriteEndTag("th");

                writer.WriteBeginTag("th");
                // The second column shows the row Title in a span tagged with the row Gid.
                writer.WriteAttribute("format", "&lt;center &gt;&lt;span gid={Gid} tag='报表名称或浮动区域' &gt; {Title} &lt;/span &gt;&lt;/center &gt;");
                writer.WriteAttribute("style", "width: 100px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "报表名称或浮动区域");
                writer.Write(">"); writer.WriteEncodedText("报表名称或浮动区域");
                writer.WriteEndTag("th");


                writer.WriteBeginTag("th");
                // The third column shows the row Expression, the filter condition text, without
                // the centre wrapper.
                writer.WriteAttribute("format", "&lt;span gid={Gid} tag='浮动区域筛选条件' &gt; {Expression} &lt;/span &gt;");
                writer.WriteAttribute("style", "width: 100px;");
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "浮动区域筛选条件");
                writer.Write(">"); writer.WriteEncodedText("浮动区域筛选条件");
                writer.WriteEndTag("th");


                writer.WriteEndTag("tr");
                // Closing the HtmlTextWriter also closes the StringWriter, but ToString still
                // returns the buffered text.
                writer.Close();
                return output.ToString();
            }
        }


        [Model]
        public class SplitOptionFormsDsModel : WebDataSet, IResultScriptModel
        {
            public SplitOptionFormsDsModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public IEnumerable<ResultData> GetScriptObjects()
            {
                // Rows are produced only when Tag is an IList whose first element is true and
                // whose second is a list of DataAreaSplitOptinos; otherwise only ON_SUCCESS is
                // yielded. A first element that is not a bool makes the unboxing cast throw.
                if (Provider.Tag != null)
                {
                    IList loadType = (IList)Provider.Tag;
                    if ((bool) loadType[0])
                    {
                        if (loadType[1] != null)
                        {
                            IList _allActiveDataAreas = (IList) loadType[1];
                            for (int j = 0; j < _allActiveDataAreas.Count; j++)
                            {
                                
                                DataAreaSplitOptinos option = (DataAreaSplitOptinos)_allActiveDataAreas[j];

                                // Each option is copied field by field into a new
                                // DataAreaSplitItems, so the client gets its Gid, Title, FormType,
                                // Expression, Checked, ParentCode and Index.
                                DataAreaSplitItems item = new DataAreaSplitItems();
                                item.Gid = option.Gid;
                                item.Title = option.Title;
                                item.FormType = option.FormType;
                                item.Expression = option.Expression;
                                item.Checked = option.Checked;
                                item.ParentCode = option.ParentCode;
                                item.Index = option.Index;
                                yield return item;
                            }


                        }
                    }
                }
                yield return DataItem.ON_SUCCESS;
            }

            public override void OnLoad(HttpContext context)
            {
            }
        }

        [Model]
        public class SplitOptionSchemeModel : WebList, ISelect
        {
            public SplitOptionSchemeModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                if (IsPostBack)
                    return;
                // On the first load the list is marked with the Tag load and given an empty item
                // array.
                Provider.Tag = "load";
                WebListItem[] wItems = new WebListItem[0];
                Provider.Items = wItems;
            }

            public void Select()
            {
               
            }
        }
    }
}
