/*
 * Defines the view state and the form for multi-selecting fields. The form reacts to two
 * registered messages. A tree-select message reloads the field list for the selected group or
 * table into addItems as HTML. An enum-view change message sets enumEntityViewID. The "GetEnumId"
 * command looks up the enum entity view for FirstSelectFieldId. DataOperationManager supplies the
 * data access, choosing runtime or design time from the Domain.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.TreeView;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 指标信息多选Form的ViewProvider
    /// </summary>
    public class FormulaFieldFormProvider : WebFromProvider, IFormulaFieldFormProvider
    {
        /// <summary>
        /// HTML for the selectable field entries, produced by
        /// MultiSelectWebForm.GetFieldSelectHtml.
        /// </summary>
        public string addItems { get; set; }
        /// <summary>
        /// Set to -1 when the first selected field has no enum entity view.
        /// </summary>
        public int enumEntityViewID { get; set; }
        public int FirstSelectFieldId { get; set; }
        public bool ShowAllChild { get; set; }
    }
}

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 指标信息多选Form
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FormulaFieldForm : WebForm<IFormulaFieldFormProvider>
    {
        public FormulaFieldForm(string name, ScopeCode scope)
            : base(name,scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {          
            // Handlers are registered on each load, tying this form to FormulaFieldTree selections
            // and enum-view changes.
            base.Register<MsgFormulaFieldTreeSelect>(OnRefresh);
            base.Register<MsgEnumViewIdChange>(enumIdChange);
        }

        public override void Command()
        {
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(this.Domain), Context);
            // Only the "GetEnumId" command does anything; any other command name is ignored.
            if (Provider.CommandName == "GetEnumId")//获取第一个初始选中Item对应的枚举表ID
            {
                int fieldId = Provider.FirstSelectFieldId;
                string enumEntityViewId = dataOperation.GetEnumEntityViewId(fieldId);
                if (!string.IsNullOrEmpty(enumEntityViewId))
                {
                    // The id comes back as a string, and Convert.ToInt32 throws if it is not
                    // numeric.
                    Provider.enumEntityViewID = Convert.ToInt32(enumEntityViewId);
                    return;
                }
                // A null or empty result falls through to the -1 marker.
                Provider.enumEntityViewID = -1;
            }
        }

        protected void enumIdChange(object sender,MsgEnumViewIdChange msg)
        {
           Provider.enumEntityViewID = msg.EnumViewId;
        }

        /// <summary>
        /// 当选择指标树中的某个节点后，需要重新加载Items项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        protected void OnRefresh(object sender,MsgFormulaFieldTreeSelect msg)
        {
            IDataOperation dataOperatoin = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(this.Domain), Context);
            // PublicFormulaParam splits the selected key's Id into a numeric tree id and a type
            // code, which picks the loader below.
            int selectTreeKeyId = Convert.ToInt32(PublicFormulaParam.GetFieldTreeID(msg.SelectedTreeKey.Id));
            string fieldType = PublicFormulaParam.GetFieldType(msg.SelectedTreeKey.Id);
            List<FieldDefine> list= null;
            switch (fieldType)
            {
                case "FG":
                    list = dataOperatoin.GetAllField(selectTreeKeyId);
                    break;
                case "TD":
                    list = dataOperatoin.GetAllFieldInTable(selectTreeKeyId);
                    break;
                // Any code other than "FG" or "TD" throws rather than loading fields.
                default:
                    throw new Exception("指标读取错误，即不在指标分组中，也不在表格中");
            }
            TableDefine tableDefine = null;
            // An empty field list leaves addItems as it was after the previous selection.
            if (list.Count != 0)
            {
                // Only the first field's OwnerTableID is checked, and that table's Code is used
                // for the whole list.
                tableDefine = dataOperatoin.GetTable(list[0].OwnerTableID);
                if (tableDefine == null)
                {
                    throw new CaltaFen.ROL.DataAccess.ROLDataException(string.Format("存储表{0}不存在", list[0].OwnerTableID));
                }                                                     
                // The display style is read from the sibling "ShowStyleWebForm" in the Domain; the
                // cast fails if that entry is missing or of another type.
                Provider.addItems = MultiSelectWebForm.GetFieldSelectHtml(((ShowStyleWebForm)Domain["ShowStyleWebForm"]).Provider.selDesStyle, list, tableDefine.Code);//将页面选择样式和SelectedTreeKeyId传入，生成添加字符串html                
            }                                   
        }    
    }   
}
