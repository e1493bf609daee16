/*
 * Opens a modal formula-editing dialog and feeds it data through callbacks. Each getFormulaForm
 * overload builds a FormulaForm, attaches the same private handlers to its events, shows it
 * modally and reports whether it closed with OK; GetReturn then reads the result from that dialog.
 * Most handlers read task, form, field, table and group definitions from three controllers fetched
 * in the constructor and hand them back as lists. CheckFormula and LoadTreeView switch the shared
 * parameter-access mode to web service for one server call and restore local mode in a finally
 * block. GetAllFieldsInForm and GetReportDataFromForm read from a form parameter cache instead.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BM.BusinessInterface;
using System.Windows.Forms;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.Client.FormulaMaker;
using CaltaFen.ROL.Client.FormulaMaker.CommonClass;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.CS.DataInput.DataCache.DataController;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BM.Common;

namespace CaltaFen.ROL.CS.Formula
{
    public class FormulaBuilder
    {
        #region Fields
        /// <summary>
        /// Data-definition controller used for fields, field groups and tables; requested from the
        /// factory while it is in local mode.
        /// </summary>
        private IDataDefinitionsRuntimeController _dataRunTimeController;
        /// <summary>
        /// View controller used for tasks, forms, form groups, data links and data regions.
        /// </summary>
        private IRunTimeViewController _viewRunTimeController;
        /// <summary>
        /// Design-time controller; only used here to load the list of formula functions.
        /// </summary>
        private IDesignTimeDefinitionsController _formulaCtrl;
        #endregion

        #region Properties

        /// <summary>
        /// Most recent dialog; every getFormulaForm call replaces it, and GetReturn reads from it,
        /// so GetReturn needs at least one earlier getFormulaForm call or this field is still null.
        /// </summary>
        private FormulaForm formulaForm;
        #endregion

        /// <summary>
        /// Both the shared info variable and the factory are set to Local before the three
        /// controllers are requested, so they are obtained while the access mode is local.
        /// </summary>
        public FormulaBuilder()
        {
            LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.Local;
            ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.Local;
            _viewRunTimeController = ParamAccessFactory.NewInstance().GetRunTimeViewController();
            _dataRunTimeController = ParamAccessFactory.NewInstance()
                .GetDataDefinitionsRunTimeController();

            _formulaCtrl = ParamAccessFactory.NewInstance()
                .GetDesignTimeDefinitionsController();
        }

        /// <summary>
        /// Opens the dialog with only an expression type and the existing formula text.
        /// </summary>
        public bool getFormulaForm(CheckExprType type, string oldFmlStr)
        {
            // A new form per call, so handlers attached to an earlier dialog never fire for this
            // one.
            formulaForm = new FormulaForm(type, oldFmlStr);

            #region 提供数据委托方法
            formulaForm.GetAllTaskDefines += GetAllTaskDefines;
            formulaForm.QueryAllFormDefines += QueryAllFormDefines;
            formulaForm.QueryAllFormDefinesByTask += QueryAllFormDefinesByTask;
            formulaForm.GetAllLinksInForm += GetAllLinksInForm;
            formulaForm.QueryFieldDefine += QueryFieldDefine;
            formulaForm.QueryAllFieldGroups += QueryAllFieldGroups;
            formulaForm.GetAllTableDefine += GetAllTableDefine;
            formulaForm.LoadFormulaFun += LoadFormulaFun;
            formulaForm.GetAllFieldsInGroup += GetAllFieldsInGroup;
            formulaForm.GetAllFieldsInTable += GetAllFieldsInTable;
            formulaForm.QueryRootGroups += QueryRootGroups;
            formulaForm.QueryRootGroupsByTask += QueryRootGroupsByTask;
            formulaForm.GetAllFormsInGroup += GetAllFormsInGroup;
            formulaForm.QueryDataLinkDefine += QueryDataLinkDefine;
            formulaForm.QueryDataRegionDefine += QueryDataRegionDefine;
            formulaForm.CheckFormula += CheckFormula;
            formulaForm.LoadTreeView += LoadTreeView;
            formulaForm.GetReportDataFromForm += GetReportDataFromForm;
            formulaForm.GetAllFieldsInForm += GetAllFieldsInForm;
            #endregion

            // Blocks until the user closes the dialog; the handlers below are invoked from the
            // dialog during this call.
            formulaForm.ShowDialog();
            // True only for OK; Cancel or closing the window gives false, and GetReturn should
            // then not be relied on.
            return formulaForm.DialogResult == DialogResult.OK;
        }

        /// <summary>
        /// Same as the first overload, but the dialog is also given a task id.
        /// </summary>
        public bool getFormulaForm(int taskid, CheckExprType fmlType, string oldStr)
        {
            formulaForm = new FormulaForm(taskid, fmlType, oldStr);
            #region 提供数据委托方法
            formulaForm.GetAllTaskDefines += GetAllTaskDefines;
            formulaForm.QueryAllFormDefines += QueryAllFormDefines;
            formulaForm.QueryAllFormDefinesByTask += QueryAllFormDefinesByTask;
            formulaForm.GetAllLinksInForm += GetAllLinksInForm;
            formulaForm.QueryFieldDefine += QueryFieldDefine;
            formulaForm.QueryAllFieldGroups += QueryAllFieldGroups;
            formulaForm.GetAllTableDefine += GetAllTableDefine;
            formulaForm.LoadFormulaFun += LoadFormulaFun;
            formulaForm.GetAllFieldsInGroup += GetAllFieldsInGroup;
            formulaForm.GetAllFieldsInTable += GetAllFieldsInTable;
            formulaForm.QueryRootGroups += QueryRootGroups;
            formulaForm.QueryRootGroupsByTask += QueryRootGroupsByTask;
            formulaForm.GetAllFormsInGroup += GetAllFormsInGroup;
            formulaForm.QueryDataLinkDefine += QueryDataLinkDefine;
            formulaForm.QueryDataRegionDefine += QueryDataRegionDefine;
            formulaForm.CheckFormula += CheckFormula;
            formulaForm.LoadTreeView += LoadTreeView;
            formulaForm.GetReportDataFromForm += GetReportDataFromForm;
            formulaForm.GetAllFieldsInForm += GetAllFieldsInForm;
            #endregion

            formulaForm.ShowDialog();
            return formulaForm.DialogResult == DialogResult.OK;
        }

        /// <summary>
        /// Same as the first overload, but the dialog is given a list of form definitions.
        /// </summary>
        public bool getFormulaForm(IList<FormDefine>  list,CheckExprType fmlType, string fmlOldStr)
        {
            formulaForm = new FormulaForm(list, fmlType, fmlOldStr);
            #region 提供数据委托方法
            formulaForm.GetAllTaskDefines += GetAllTaskDefines;
            formulaForm.QueryAllFormDefines += QueryAllFormDefines;
            formulaForm.QueryAllFormDefinesByTask += QueryAllFormDefinesByTask;
            formulaForm.GetAllLinksInForm += GetAllLinksInForm;
            formulaForm.QueryFieldDefine += QueryFieldDefine;
            formulaForm.QueryAllFieldGroups += QueryAllFieldGroups;
            formulaForm.GetAllTableDefine += GetAllTableDefine;
            formulaForm.LoadFormulaFun += LoadFormulaFun;
            formulaForm.GetAllFieldsInGroup += GetAllFieldsInGroup;
            formulaForm.GetAllFieldsInTable += GetAllFieldsInTable;
            formulaForm.QueryRootGroups += QueryRootGroups;
            formulaForm.QueryRootGroupsByTask += QueryRootGroupsByTask;
            formulaForm.GetAllFormsInGroup += GetAllFormsInGroup;
            formulaForm.QueryDataLinkDefine += QueryDataLinkDefine;
            formulaForm.QueryDataRegionDefine += QueryDataRegionDefine;
            formulaForm.CheckFormula += CheckFormula;
            formulaForm.LoadTreeView += LoadTreeView;
            formulaForm.GetReportDataFromForm += GetReportDataFromForm;
            formulaForm.GetAllFieldsInForm += GetAllFieldsInForm;
            #endregion

            formulaForm.ShowDialog();
            return formulaForm.DialogResult == DialogResult.OK;
        }

        /// <summary>
        /// Returns whatever the last dialog reports as its result.
        /// </summary>
        public List<string> GetReturn()
        {
            return formulaForm.getReturn();
        }

        #region 提供数据委托方法

        private IList<TaskDefine> GetAllTaskDefines()
        {
            return _viewRunTimeController.GetAllTaskDefines();
        }
        /// <summary>
        /// The controller's result is copied into a new List, so the dialog receives a list
        /// separate from the controller's collection.
        /// </summary>
        private IList<FormDefine> QueryAllFormDefines()
        {
            var formdefines = _viewRunTimeController.QueryAllFormDefines();
            List<FormDefine> forms = new List<FormDefine>(formdefines);
            return forms;
        }
        /// <summary>
        /// Forms belonging to one task, copied into a new List in the same way.
        /// </summary>
        private IList<FormDefine> QueryAllFormDefinesByTask(int taskid)
        {
            var formdefines = _viewRunTimeController.QueryAllFormDefinesByTask((int)taskid);
            List<FormDefine> forms = new List<FormDefine>(formdefines);
            return forms;
        }
        private IList<DataLinkDefine> GetAllLinksInForm(int formid)
        {
            return _viewRunTimeController.GetAllLinksInForm((int)formid);
        }
        private FieldDefine QueryFieldDefine(int id)
        {
            return _dataRunTimeController.QueryFieldDefine((int)id);
        }
        private IList<FieldGroup> QueryAllRootFieldGroups()
        {
            return new List<FieldGroup>(_dataRunTimeController.QueryAllRootFieldGroups());
        }

        private IList<FieldGroup> GetChildFieldGroups(int groupid)
        {
            return new List<FieldGroup>(_dataRunTimeController.GetChildFieldGroups(groupid));
        }

        /// <summary>
        /// Builds the list by enumerating the controller's groups one by one; an empty source gives
        /// an empty list.
        /// </summary>
        private List<FieldGroup> QueryAllFieldGroups()
        {
            List<FieldGroup> list = new List<FieldGroup>();
            foreach (var group in _dataRunTimeController.QueryAllFieldGroups())
            {
                list.Add(group);
            }
            return list;
        }
        private IList<TableDefine> QueryTableDefineByGroupId(int groupid)
        {
            return new List<TableDefine>(_dataRunTimeController.QueryTableDefineByGroupId(groupid));
        }
        private FieldGroup QueryFieldGroup(int id)
        {
            return _dataRunTimeController.QueryFieldGroup(id);
        }

        /// <summary>
        /// Same enumerate-and-add pattern as QueryAllFieldGroups, for table definitions.
        /// </summary>
        public List<TableDefine> GetAllTableDefine()
        {
            List<TableDefine> list = new List<TableDefine>();
            foreach (var table in _dataRunTimeController.GetAllTableDefine())
            {
                list.Add(table);
            }
            return list;
        }

        /// <summary>
        /// The controller's list is returned as is, without a copy.
        /// </summary>
        public List<FormulaFunItem> LoadFormulaFun()
        {
            return _formulaCtrl.GetAllFormulaFunItems();
        }

        private List<FieldDefine> GetAllFieldsInGroup(int id)
        {
            return new List<FieldDefine>(_dataRunTimeController.GetAllFieldsInGroup((int)id));
        }
        private List<FieldDefine> GetAllFieldsInTable(int id)
        {
            return new List<FieldDefine>(_dataRunTimeController.GetAllFieldsInTable((int)id));
        }
        /// <summary>
        /// ToList throws if the controller returns null, unlike the by-task version below.
        /// </summary>
        private List<FormGroup> QueryRootGroups()
        {
            return _viewRunTimeController.QueryRootGroups().ToList();
        }
        /// <summary>
        /// Passes a null result through as null instead of an empty list, so the dialog must handle
        /// null here.
        /// </summary>
        private List<FormGroup> QueryRootGroupsByTask(int taskid)
        {
            var rootgroups = _viewRunTimeController.QueryRootGroupsByTask((int)taskid);
            if(rootgroups == null)
            {
                return null;
            }
            return new List<FormGroup>(rootgroups);
        }
        private IList<FormDefine> GetAllFormsInGroup(int groupid, bool flag)
        {
            var forms = _viewRunTimeController.GetAllFormsInGroup((int)groupid,(bool)flag);
            var list = new List<FormDefine>(forms);
            return list;
        }
        private DataLinkDefine QueryDataLinkDefine(int formid, int posX, int posY)
        {
            return _viewRunTimeController.QueryDataLinkDefine((int)formid, (int)posX, (int)posY);
        }
        private DataRegionDefine QueryDataRegionDefine(int dataRegionid)
        {
            return _viewRunTimeController.QueryDataRegionDefine((int)dataRegionid);
        }

        /// <summary>
        /// Runs a syntax check on the server and returns its message string to the dialog
        /// unchanged.
        /// </summary>
        public string CheckFormula(CheckExprType exprType, int taskId, int formId,
            string mainExpression, string subExpression)
        {
            string username, password, webServiceAddress;
            // Only the web service address from the current login is used; the user name and
            // password are read but not passed on.
            LoginInfoMgr.GetCurInfo(out username, out password, out webServiceAddress);
            // The info variable and the factory are both switched so the next factory call goes to
            // the web service at that address.
            LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.WebService;
            LocalFactory.GetInfoVariable().CurUrl = webServiceAddress;
            ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.WebService;
            string returnstr;
            try
            {
                // The result of the check is whatever the server returns for the two expressions
                // in this task and form.
                returnstr = ParamAccessFactory.NewInstance().GetEnumDataDesignController().SyntaxCheck(exprType, taskId, formId, mainExpression, subExpression);
            }
            finally
            {
                // Runs even when SyntaxCheck throws, so the other handlers, which expect local
                // access, see local mode again; the URL set above is left as it is.
                LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.Local;
                ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.Local;
            }
            return returnstr;
        }

        private List<FieldDefine> GetAllFieldsInForm(int formId)
        {
            // A cache is obtained on each call; GetFormParas returns null when there is nothing
            // for the form id, and then null is returned.
            var cache = CsDataInputCacheManager.NewFormParaCache();
            var formParaPackage = cache.GetFormParas(formId);
            if (formParaPackage != null)
            {
                // The field definitions are the values of the package's Fields collection, in that
                // collection's enumeration order.
                return formParaPackage.Fields.Values.ToList();
            }
            return null;
        }

        private string GetReportDataFromForm(int formId)
        {
            var cache = CsDataInputCacheManager.NewFormParaCache();
            var formParaPackage = cache.GetFormParas(formId);
            if (formParaPackage != null)
            {
                // Returns the form definition's text data, or null when no package exists for the
                // id.
                return formParaPackage.FormDefine.TextData;
            }
            return null;
        }

        /// <summary>
        /// Depth-first recursion: each node adds itself, then its children beneath it in index
        /// order. Text is code and title joined by a bar, e.g. code "01" with title "Cash" gives
        /// "01|Cash", and Tag keeps just the code. A null node adds nothing.
        /// </summary>
        private void AddNodeToTreeView(TreeNodeCollection Treenodes, EnumNode node)
        {

            if (node != null)
            {
                TreeNode TreeNodenew = Treenodes.Add(node.Code + "|" + node.Title);
                TreeNodenew.Tag = node.Code;
                if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                {
                    for (int i = 0; i <= node.ChildNodes.Count - 1; i++)
                    {
                        AddNodeToTreeView(TreeNodenew.Nodes, node.ChildNodes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the given tree collection with the enumeration tree of one view, fetched from the
        /// web service.
        /// </summary>
        private void LoadTreeView(TreeNodeCollection Treenodes, int viewid)
        {
            string username, password, webServiceAddress;
            // Switches to web service access as CheckFormula does, using the current login's
            // address.
            LoginInfoMgr.GetCurInfo(out username, out password, out webServiceAddress);
            LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.WebService;
            LocalFactory.GetInfoVariable().CurUrl = webServiceAddress;
            ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.WebService;
            try
            {
                // Fetched before Clear, so if the call throws, the nodes already in the tree are
                // kept.
                EnumClass returnClass = ParamAccessFactory.NewInstance().GetEnumDataDesignController().GetEnumDataByEntityView(viewid);
                Treenodes.Clear();
                // Each root node is added with its whole subtree through AddNodeToTreeView.
                for (var i = 0; i <= returnClass.Nodes.Count - 1; i++)
                {
                    AddNodeToTreeView(Treenodes, returnClass.Nodes[i]);
                }
            }
            finally
            {
                // Local mode is restored after the tree has been filled, or when loading it fails.
                LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.Local;
                ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.Local;
            }
        }

        #endregion

    }
}
