/*
 * Export options form of the wizard. It answers MsgExportOptionInit by listing field options,
 * answers MsgGetResultRequest by sending the chosen options as a MsgExportOption, and manages the
 * amount unit choice. The selected amount unit profile is kept in session under one key: cleared
 * on first load, written when a unit is chosen or a user-defined profile arrives, and read back
 * through GetAmountUnit when report values are fetched. Handlers are registered on every load,
 * postbacks included, so messages are handled whenever the model is loaded.
 */
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.AmountConvert;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Util;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    [Model]
    public class ExportOptionForm : WebForm<IExportOptionProvider>
    {
        /// <summary>
        /// These constants are the keys of MsgExportOption's two dictionaries: the values starting
        /// with cb key the boolean options, and the rest key the string options.
        /// </summary>
        public const string IsExportBackGroud = "cbIsExportBG";//是否导出背景图
        public const string IsExportPrintLabel = "cbIsExportPL";//是否导出异型坐标
        public const string FileName = "FileName";//文件名
        public const string IsExportEmptyTable = "cbExportEmptyTable";//是否导出空表
        public const string ContainStyle = "cbContainStyle";//是否受样式影响
        public const string FieldList = "FieldList";//输出字段
        public const string EnumExportMean = "cbEnumExportMean";//是否导出枚举值含义
        public const string FileType = "FileType";

        public override void OnLoad(HttpContext context)
        {
            this.Register<MsgGetResultRequest>(OnResponseResultRequest);
            this.Register<MsgExportOptionInit>(OnInitOptionData);
            this.Register<MsgSetUserDefineAmoutUnit>(OnSetAmount);

            if (!IsPostBack)
            {
                // A fresh page starts without a saved profile, so the list is built with the
                // default unit's code marked.
                ClearAmountUnit();
                IList<AmountUnitDefine> list = AmountUnitManager.BuildAmountUnitList();

                StringBuilder html = AmountUnitManager.LoadAmountUnit(list, AmountUnitManager.GetDefaultAmountUnit().Code);
                Provider.AmountUnitHtml = html.ToString();
            }
        }

        #region 量纲设置

        private void OnSetAmount(object sender, MsgSetUserDefineAmoutUnit msg)
        {
            var defineProfile = msg.AmountUserDefine;
            IList<AmountUnitDefine> list = null;
            list = AmountUnitManager.BuildAmountUnitList(defineProfile);

            var userSelectCode = AmountUnitManager.GetUserDefineAmountUnit().Code;//量纲标识格式为“UnitCode+编码”
            var defaultCode = AmountUnitManager.GetDefaultAmountUnit().Code;
            // With no profile the default unit stays selected; otherwise the user-defined unit,
            // with UnitCodePrefix prepended, is selected.
            StringBuilder html = AmountUnitManager.LoadAmountUnit(list, defineProfile == null ? defaultCode : AmountUnitManager.UnitCodePrefix + userSelectCode);
            Provider.AmountUnitHtml = html.ToString();
            //SessionData中存放BLL.Meansure的value对象
            SaveAmountUnit(defineProfile);
        }

        internal static void ClearAmountUnit()
        {
            // ClearAmountUnit, SaveAmountUnit and GetAmountUnit share this session key, so all
            // three need an HTTP context with session state.
            HttpContext.Current.Session["AmountUnitInExportExcel"] = null;
        }

        internal static void SaveAmountUnit(MeasureConvertProfileDefine amountUserDefine)
        {
            HttpContext.Current.Session["AmountUnitInExportExcel"] = amountUserDefine;
        }
        /// <summary>
        /// 报表取值时为了取出值需要使用此方法
        /// </summary>
        /// <returns></returns>
        internal static MeasureConvertProfileDefine GetAmountUnit()
        {
            var aumObj = HttpContext.Current.Session["AmountUnitInExportExcel"];
            // Returns null when nothing has been saved or after ClearAmountUnit.
            if (aumObj == null) return null;
            return (MeasureConvertProfileDefine)aumObj;
        }
        #endregion

        private static string GetUserName(IContext context)
        {
            ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);

            return rolContext.UserName;
        }

        protected void OnResponseResultRequest(object sender, MsgGetResultRequest msg)
        {
            // Only a request naming this model is answered, and ExportOptionStep.Request sends the
            // ExportOptionForm name.
            if (msg.ModelName == Name)
            {
                string fileName = Provider.ExportFileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    // Without a typed name, the default is the user name, an underscore and a
                    // 14-digit local timestamp in yyyyMMddHHmmss order.
                    fileName = string.Format("{0}_{1}", GetUserName(Context), System.DateTime.Now.ToString("yyyyMMddHHmmss"));
                }

                var titleCheckedOpt = new Dictionary<string, bool>()
                {
                    {IsExportBackGroud,Provider.cbImportBackGround},
                    {IsExportPrintLabel,Provider.cbExportPrintLabel},
                    {IsExportEmptyTable,Provider.cbExportEmptyTable},
                    {ContainStyle,Provider.cbContainStyle},
                    {EnumExportMean,Provider.cbEnumExportMean}
                };
                // Characters not allowed in file names are replaced before sending, in a typed
                // name as well as in the default one.
                var cleanFileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
                var choiceOpt = new Dictionary<string, string>
                                    {
                                        {FileName,cleanFileName},
                                        {FieldList,Provider.FieldList},
                                        {FileType,Provider.FileType}
                                    };

                SendMessage(new MsgExportOption(titleCheckedOpt, choiceOpt));
            }
        }

        public override void Command()
        {
            if (Provider.CommandName == "AmountSelect")
            {
                string code = Provider.CommandArgs;
                // Choosing the user-defined unit opens the setting window and saves nothing. Any
                // other code is resolved to a profile, rendered as selected and saved to session
                // at once.
                if (code == AmountUnitManager.GetUserDefineAmountUnit().Code)
                {
                    var profDefine = AmountUnitManager.GetAmountUnitSettedWindow(Domain.Id);
                    SendMessage(new MSGWindowOpen(profDefine));
                }
                else
                {
                    // The code from the client is resolved, with its prefix, to a unit definition
                    // and then to a profile.
                    var profileDefine = AmountUnitManager.GetAmountUnitProfile(AmountUnitManager.GetAmountUnitDefineWithPrefix(Provider.CommandArgs, this.Context), this.Context);
                    var list = AmountUnitManager.BuildAmountUnitList(profileDefine);//生成量纲列表
                    var html = AmountUnitManager.LoadAmountUnit(list, code);
                    Provider.AmountUnitHtml = html.ToString();
                    SaveAmountUnit(profileDefine);
                }
            }
        }

        protected void OnInitOptionData(object sender, MsgExportOptionInit msg)
        {
            // The task id is used directly as the entity view id.
            int viewId = msg.TaskId;
            EntityViewDefine ev = QueryCommon.GetEntityViewDefine(viewId, Context);//获取可视化实体
            // Fields are read for the table of the resolved entity view, by its ID.
            var fields = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(ev.ID);

            string selectOption = GetSelectOption(fields);
            Provider.fieldSelectHtml = selectOption;
        }

        private string GetSelectOption(
            ICollection<FieldDefine> fieldDefines)
        {
            StringBuilder htmlBuilder = new StringBuilder();

            const string hasPrintLabel = "DWMC";
            // The markup is a single option element built from the constant and its display text.
            htmlBuilder
                .Append("<option name='").Append(hasPrintLabel).Append("'>")
                .Append("单位名称").Append("</option>");

            return htmlBuilder.ToString();
        }
    }
}
