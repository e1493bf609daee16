/*
 * Supplies the formula editor's operand tree one level at a time. GetTreeItem returns the children
 * of a parent id, and GetScriptObjects sends them in pages. An empty id yields five fixed roots,
 * and each root id has its own branch: common items, operators and function groups from the
 * expression parser's default syntax, context environment variables, and fields of the DW table.
 * Any other id is taken as a function-group name and yields that group's functions. Leaf Gid
 * values join several parts with semicolons, ending in a kind marker.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Data;
using com.miletra.expression.functions;
using com.miletra.expression.operators;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.ROL.UI.Model;
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet
{
    /// <summary>
    /// 操作数数据集
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class OperationDataSet : CaltaFen.ROL.UI.Controls.Data.WebTreeDataSet, CaltaFen.ROL.UI.Model.IResultScriptModel
    {
        public OperationDataSet(string name, ScopeCode scope) : base(name, scope) { }

        /// <summary>
        /// 获取菜单下的子项
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private UI.Controls.WebTreeItem[] GetTreeItem(string parentId)
        {
            UI.Controls.WebTreeItem[] returnValue = null;
            StringBuilder sb = new StringBuilder();

            //页面初始化
            if (parentId == "")
            {
                // These root ids come back later as parentId, so they must match the branch checks
                // below; only the common node starts opened.
                returnValue = new UI.Controls.WebTreeItem[5];

                returnValue[0] = new UI.Controls.WebTreeItem("FGID", "常用");
                returnValue[0].HasChild = true;
                returnValue[0].Tag = "PARENT";
                returnValue[0].Title = "常用";
                returnValue[0].Opened = true;

                returnValue[1] = new UI.Controls.WebTreeItem("FOID", "操作符");
                returnValue[1].HasChild = true;
                returnValue[1].Title = "操作符";
                returnValue[1].Tag = "PARENT";

                returnValue[2] = new UI.Controls.WebTreeItem("FFID", "函数");
                returnValue[2].Title = "函数";
                returnValue[2].HasChild = true;
                returnValue[2].Tag = "PARENT";

                returnValue[3] = new UI.Controls.WebTreeItem("FSID", "系统参数");
                returnValue[3].Title = "系统参数";
                returnValue[3].HasChild = true;
                returnValue[3].Tag = "PARENT";

                returnValue[4] = new UI.Controls.WebTreeItem("FEID", "单位标题");
                returnValue[4].Title = "单位标题";
                returnValue[4].Tag = "PARENT";
                returnValue[4].HasChild = true;

                return returnValue;
            }


            int i = 0;

            List<Function> functions = null;
            List<UI.Controls.WebTreeItem> menItems = null;


            //得到公式常用菜单下的子项
            if (parentId == "FGID")
            {
                // Common items come entirely from PublicFormulaParam.
                return PublicFormulaParam.GetCommonOperFunItem(PublicFormulaParam.GetCommonOperFun()).ToArray();
            }



            //遍历操作符
            if (parentId == "FOID")
            {
                List<Operator> opers = new List<Operator>();
                // The parser fills the list, and the array is sized to its count, one leaf per
                // operator.
                com.miletra.expression.parsing.Parser.DEFAULT_SYNTAX.listOperators(opers);
                returnValue = new UI.Controls.WebTreeItem[opers.Count];
                i = 0;
                foreach (Operator oper in opers)
                {
                    // Gid is "sign;title;operator marker". The builder is cleared after each use
                    // so that it can be reused for Html and for the next operator.
                    sb.Append(oper.Sign).Append(";").Append(oper.Title).Append(";").Append(PublicFormulaParam.AsOperator);
                    returnValue[i] = new UI.Controls.WebTreeItem();
                    returnValue[i].Gid = sb.ToString();
                    sb.Remove(0, sb.Length);
                    sb.Append(oper.sign).Append("&nbsp&nbsp&nbsp&nbsp").Append(oper.Title);
                    returnValue[i].Html = sb.ToString();
                    sb.Remove(0, sb.Length);
                    returnValue[i].HasChild = false;
                    returnValue[i].Title = oper.title;
                    returnValue[i].Tag = PublicFormulaParam.AsOperator;
                    i++;
                }
                return returnValue;
            }



            //系统参数
            if (parentId == "FSID")
            {
                ////得到所有系统变量
                IEnumerator<com.miletra.expression.var.Variable> enumEnvVar = CaltaFen.Nep.Context.GetRolContext(this.Context).EnvVariables.GetEnumerator();

                UI.Controls.WebTreeItem systemVar = null;
                menItems = new List<UI.Controls.WebTreeItem>();
                int index = 0;
                // Null variables are skipped, so the result can be shorter than the variable
                // collection.
                while (enumEnvVar.MoveNext())
                {
                    if (enumEnvVar.Current != null)
                    {
                        systemVar = new UI.Controls.WebTreeItem();
                        systemVar.Html = enumEnvVar.Current.VarName;
                        systemVar.HasChild = false;
                        ////通过gid保存系统变量的英文和中文信息
                        StringBuilder sbGid = new StringBuilder(enumEnvVar.Current.VarName);
                        // Gid repeats the variable name, then adds the SYSP marker and a counter.
                        sbGid.Append(";").Append(enumEnvVar.Current.VarName).Append(";").Append("SYSP").Append(";").Append(i);
                        systemVar.Gid = sbGid.ToString();
                        systemVar.Title = enumEnvVar.Current.VarTitle;

                        index++;
                        menItems.Add(systemVar);
                    }
                }

                return menItems.ToArray();
            }

            //扩大单位
            if (parentId == "FEID")
            {
                // 得到所有单位
                UI.Controls.WebTreeItem unitVar = null;
                menItems = new List<UI.Controls.WebTreeItem>();
                // The run-time check decides which data store supplies the DW table definition.
                IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
                TableDefine tableDefineDW= dataOperation.QueryTableDefineByCode("DW");
                ICollection<FieldDefine> fieldDefines = dataOperation.GetAllFieldsInTable(tableDefineDW.ID);
                StringBuilder str = new StringBuilder();
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    unitVar = new UI.Controls.WebTreeItem();
                    // For example, a field coded NAME gives Html and Title "DW[NAME]" and Gid
                    // "DW[NAME];DW[NAME];DwInfo".
                    unitVar.Html = string.Format("DW[{0}]", fieldDefine.Code);
                    unitVar.HasChild = false;
                    ////将gid改为单位的编码和扩展类型以及前台判断参数
                    string join = ";";    //默认以";"隔开
                    string[] gidStrs = new string[] { unitVar.Html, unitVar.Html, "DwInfo"};
                    unitVar.Gid = String.Join(join, gidStrs);
                    unitVar.Title = unitVar.Html;
                    
                    menItems.Add(unitVar);
                }

                return menItems.ToArray();
            }


            //得到公式函数菜单下的子项
            if (parentId == "FFID")
            {
                functions = new List<Function>();
                com.miletra.expression.parsing.Parser.DEFAULT_SYNTAX.listFunctions(functions);
                if (functions == null || functions.Count == 0)
                {
                    // An empty function list is treated as an error and thrown to the caller.
                    throw new Exception("没有得到函数");
                }

                menItems = new List<UI.Controls.WebTreeItem>();

                //遍历函数
                if (parentId == "FFID")
                {
                    // Used as a set, so each distinct group appears once. The group name is both
                    // the node id and the text, so expanding a group reaches the final branch
                    // below.
                    Dictionary<String, byte> groups = new Dictionary<string,byte>();
                    foreach (Function function in functions)
                    {
                        if (!groups.ContainsKey(function.Group))
                        {
                            groups.Add(function.Group, 0);
                        }
                    }

                    foreach (String groupName in groups.Keys)
                    {
                        UI.Controls.WebTreeItem item = new UI.Controls.WebTreeItem(groupName, groupName);
                        item.HasChild = true;
                        item.Tag = "PARENT";
                        item.Title = groupName;
                        menItems.Add(item);
                    }
                }

                return menItems.ToArray();
            }



            //遍历该函数分类下所有函数
            functions = new List<Function>();
            // Fallback for any other id: only functions whose Group equals parentId are returned,
            // so an unknown id yields an empty array.
            com.miletra.expression.parsing.Parser.DEFAULT_SYNTAX.listFunctions(functions);
            StringBuilder sbHtml = new StringBuilder();
            menItems = new List<UI.Controls.WebTreeItem>();
            foreach (Function function in functions)
            {
                if (parentId != function.Group)
                    continue;

                UI.Controls.WebTreeItem item = new UI.Controls.WebTreeItem();
                // The display text is the syntax followed by the title; Gid is
                // "syntax;name;function marker".
                sbHtml.Append(function.Syntax).Append("&nbsp&nbsp&nbsp&nbsp").Append(function.Title);
                item.Html = sbHtml.ToString();
                sbHtml.Remove(0, sbHtml.Length);
                
                sb.Append(function.Syntax).Append(";").Append(function.Name).Append(";").Append(PublicFormulaParam.AsFunction);
                item.Gid = sb.ToString();
                item.HasChild = false;
                sb.Remove(0, sb.Length);
                item.Tag = PublicFormulaParam.AsFunction;
                item.Title = function.Title;

                menItems.Add(item);
            }

            return menItems.ToArray();
        }

        #region IResultScriptModel 成员

        /// <summary>
        /// Returns at most 100 items per request, starting at the provider's Index. For example,
        /// with 150 items and Index 60, items 60 to 149 are sent. The success marker always follows
        /// the items.
        /// </summary>
        public override IEnumerable<CaltaFen.ROL.UI.Model.ResultData> GetScriptObjects()
        {
            string parentId = this.ParentId;
            // The whole child list is rebuilt on every request, and only the requested page of it
            // is sent.
            UI.Controls.WebTreeItem[] treeItems = this.GetTreeItem(parentId);

            int index = ((IResultScriptModelProvider)this.Provider).Index;
            // If Index exceeds the item count, c falls below index and no items are sent.
            for (int i = index, c = index + Math.Min(100, treeItems.Length - index); i < c; i++)
            {
                yield return treeItems[i];
            }
            yield return CaltaFen.ROL.UI.Controls.Data.DataItem.ON_SUCCESS;
            yield break;

        }
        #endregion

        /// <summary>
        /// No load-time work; data is produced only when script objects are requested.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
        }
    }
}
