/*
 * Formula list that starts on item "0" at first load and moves when MsgSelFormulaNext arrives. If
 * the message names an item, that item is selected. Otherwise the item after the current one is
 * selected and MsgCreateNextFormula is sent.
 */
using System;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.TreeView;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;


namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FormulaWebList : WebList
    {
        public FormulaWebList(string name, ScopeCode scope)
            : base(name,scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {                    
            base.Register<MsgSelFormulaNext>(OnSelNextFormula);
            if (!IsPostBack)
            {
                // Only on the first request; postbacks keep whatever is already selected.
                Provider.SelectedKeys = new string[] { "0" };//选中第0个公式
            }                                    
        }
       
        protected void CreateNewFormula(ExprType eType)
        {
        }

        protected void OnSelNextFormula(object sender,MsgSelFormulaNext msg)
        {
            // Needs at least one selected item whose Name is numeric: a selected "2" gives 3.
            int curIndex = Convert.ToInt32(Provider.SelectedItems[0].Name) + 1;            
            if (msg.selNextItem != null)
            {
                Provider.SelectedKeys = new string[] { msg.selNextItem };                
                return;
            }
            else
            {
                // Moves to the next index and asks for a new formula to fill it.
                Provider.SelectedKeys = new string[] { curIndex.ToString() };
                SendMessage(new MsgCreateNextFormula());
            }
        }
    }
}
