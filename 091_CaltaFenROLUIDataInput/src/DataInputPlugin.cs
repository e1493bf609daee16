/*
 * Builds the toolbar button lists for a data entry screen, with one ToolbarPlugin subclass per
 * menu area: data entry, upload, formulas, other tools, printing, attachments, EFDC and gather
 * details. Each InitPlugin override first builds a ModuleConfigration from the tab and moduleRef
 * it is given. It then asks the inherited InitButton for each button in turn, passing the context,
 * that configuration, a plugin name string and the task id. A button is appended only when
 * InitButton returns something other than null. Nothing is kept between calls: every call builds a
 * fresh list, and the list keeps the order of the calls.
 */
using System.Collections.Generic;
using System.Web;
using System.Collections;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.ModuleButton;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.Resource;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Notification;
using CaltaFen.ROL.UI.Common.Common;
using CaltaFen.ROL.UI.Common.Authority;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep;
using CaltaFen.ROL.Query.DataAccess;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 数据填报菜单按钮插件
    /// </summary>
    public class DataInputPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            // Every InitButton call below receives this same config, so all buttons in this list
            // are resolved against one tab and module reference, with the literal "DataInput" as
            // the third argument.
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");
            List<ToolItem> lstToolbar = new List<ToolItem>();
            // One variable is reused for every button. It is overwritten by each InitButton call
            // before its null check, so a null result drops only that one button and later buttons
            // keep their relative order.
            ToolItem item;

            // Save and Export are the only buttons in this plugin that pass true as the boolean
            // argument. Save also passes the trailing integer 10, while Refresh, Desc and Graph
            // use the shorter form with no integer.
            item = InitButton("DataInupt_Save", "保存", "default", true, context, config, "DataInputPlugin", taskId, 10);
            // A null from InitButton leaves the button out of the list; the list then just has
            // fewer entries, and nothing else in the method depends on which buttons made it in.
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInupt_Refresh", "刷新", "default", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInupt_Desc", "填报说明", "default", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            // Export takes true like Save but no trailing integer, so these two buttons differ in
            // that argument only.
            item = InitButton("DataInupt_Export", "导出", "default", true, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInupt_Graph", "图表", "default", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // From here on the buttons pass "form" instead of "default" as the target argument.
            // deleteAll passes 25 and LockTitle passes 23, while most of the row and paging
            // buttons that follow pass no integer.
            item = InitButton("DataInput_deleteAll", "删表", "form", false, context, config, "DataInputPlugin", taskId, 25);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_LockTitle", "锁定表头", "form", false, context, config, "DataInputPlugin", taskId, 23);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // The &nbsp; padding keeps the row-insert labels the same length. "前插1行" has four
            // characters plus two &nbsp;, "后插10行" has five plus one, and "后插100行" has six and no
            // padding, so each takes six positions. Changing a label's digit count changes how
            // much padding it needs.
            item = InitButton("DataInput_BeforInsert", "前插1行&nbsp;&nbsp;", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // The row insert buttons differ only in name, label and the row count written into
            // that name and label. DataInput_AfterInsertAny is the one whose name and label carry
            // no fixed count.
            item = InitButton("DataInput_AfterInsert", "后插1行&nbsp;&nbsp;", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsert10", "后插10行&nbsp;", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsert15", "后插15行&nbsp;", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsert20", "后插20行&nbsp;", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsert50", "后插50行&nbsp;", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsert100", "后插100行", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsert200", "后插200行", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_AfterInsertAny", "后插自定义行", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // Row deletion, sort, filter and grouped total buttons all use the shorter InitButton
            // form, so none of them passes an integer.
            item = InitButton("DataInput_delete", "删除选择的行", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInupt_Sort", "排序设置", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInupt_Filter", "浮动行数据筛选", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInupt_Total", "浮动行分级合计", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // The six paging buttons (FirstPage, UpPage, NextPage, LastPage, Go, PageSetting) are
            // added back to back with the "form" target and no integer.
            item = InitButton("DataInput_FirstPage", "最前页", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_UpPage", "上一页", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_NextPage", "下一页", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_LastPage", "最后页", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_Go", "转至", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = InitButton("DataInput_PageSetting", "设置分页大小", "form", false, context, config, "DataInputPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // EnterDirection passes 23, the same integer LockTitle passes, so two buttons in this
            // list share that value.
            item = InitButton("DataInput_EnterDirection", "回车方向", "form", false, context, config, "DataInputPlugin", taskId, 23);
            if (item != null)
            {
                lstToolbar.Add(item);
            }


            // These buttons switch back to the "default" target. Pickup passes 999, and the two
            // batch check, the two gather and the Cwsjct buttons then pass the consecutive values
            // 1000 to 1004 in call order.
            item = InitButton("DataInupt_Pickup", "上期数提取", "default", false, context, config, "DataInputPlugin", taskId, 999);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_BatchCheck_Children", "审核直接下级", "default", false, context, config, "DataInputPlugin", taskId, 1000);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_BatchCheck_AllChildren", "审核所有下级", "default", false, context, config, "DataInputPlugin", taskId, 1001);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_Gather_Children", "汇总直接下级", "default", false, context, config, "DataInputPlugin", taskId, 1002);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_Gather_AllChildren", "汇总所有下级", "default", false, context, config, "DataInputPlugin", taskId, 1003);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInupt_Cwsjct", "财务数据穿透", "default", false, context, config, "DataInputPlugin", taskId, 1004);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // Mean (888) and CellCode (24) are appended last even though their integers are lower
            // than several earlier ones. The list order follows the order of the calls, not these
            // values.
            item = InitButton("DataInput_Mean", "数值计算", "form", false, context, config, "DataInputPlugin", taskId, 888);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_CellCode", "当前", "form", false, context, config, "DataInputPlugin", taskId, 24);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // When every InitButton call returns null this is an empty list, never null.
            return lstToolbar;
        }
    }
    /// <summary>
    /// 报送菜单按钮插件
    /// </summary>
    public class UploadPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            // The counter is post-incremented at each use. CurrentState gets 17, Comment gets 18
            // and ViewComment gets 19, after which orderindex holds 20 and is not read again.
            int orderindex = 17;
            // This plugin passes ModuleType.DataInput where the other plugins pass the string
            // "DataInput", and it passes "Upload" as the plugin name to InitButton.
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, ModuleType.DataInput);
            List<ToolItem> lstToolbar = new List<ToolItem>();
            ToolItem item;

            // Titles here come from StaticNames.StaticName instead of string literals, so the
            // label text is whatever those members hold.
            item = InitButton("CurrentState", StaticNames.StaticName.State, "form", false, context, config, "Upload", taskId, orderindex++);//状态
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("Comment", StaticNames.StaticName.Comment, "form", false, context, config, "Upload", taskId, orderindex++);//批注
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // The upload, confirm, return, task state and sub check buttons pass the fixed
            // integers 5, 6, 7, 8 and 9 and do not touch orderindex.
            item = InitButton("DataInput_Upload_DataUpload", StaticNames.StaticName.Upload, "default", false, context, config, "Upload", taskId, 5);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_Upload_DataConfirm", StaticNames.StaticName.Confirm, "default", false, context, config, "Upload", taskId, 6);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_Upload_DataReject", StaticNames.StaticName.Return, "default", false, context, config, "Upload", taskId, 7);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_Upload_ViewTaskUploadState", StaticNames.StaticName.TaskState, "default", false, context, config, "Upload", taskId, 8);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            // ViewComment sits between buttons with fixed values, but it still takes the next
            // counter value, 19, because only the three counter calls advance orderindex.
            item = InitButton("DataInput_ViewComment", StaticNames.StaticName.LookComment, "default", false, context, config, "Upload", taskId, orderindex++);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            item = InitButton("DataInput_Upload_SubCheck", StaticNames.StaticName.SubCheck, "default", false, context, config, "Upload", taskId, 9);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // With eight calls the list holds at most eight items, in call order.
            return lstToolbar;
        }

    }

    /// <summary>
    /// 运算菜单按钮插件
    /// </summary>
    public class FmlPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {


            List<ToolItem> lstToolbar = new List<ToolItem>();
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");

            // These buttons build a ToolItem first and pass it to the InitButton form that takes
            // an item. The returned value replaces item, so the null check tests what InitButton
            // gave back, not the object built here.
            ToolItem item = new ToolItem();
            item.Name = "DataInput_Fml_CalcForm";
            item.Title = "运算";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-Calc";
            item.Target = "default";
            // CalcForm, CalcAll, CheckForm and CheckAll all pass true and the consecutive integers
            // 1 to 4.
            item = InitButton(item, true, context, config, "FmlPlugin", taskId, 1);
            if (item != null)
            {
                lstToolbar.Add(item);
            }


            // A new ToolItem is created for each button, so settings such as Style or Group from
            // the previous button do not carry over to the next one.
            item = new ToolItem();
            item.Name = "DataInput_Fml_CalcAll";
            item.Title = "全部运算";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-Calcall";
            item.Target = "default";
            item = InitButton(item, true, context, config, "FmlPlugin", taskId, 2);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "DataInput_Fml_CheckForm";
            item.Title = "审核";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-check";
            item.Target = "default";
            item = InitButton(item, true, context, config, "FmlPlugin", taskId, 3);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // CheckAll sets no Style, so it keeps whatever Style a new ToolItem starts with rather
            // than "none".
            item = new ToolItem();
            item.Name = "DataInput_Fml_CheckAll";
            item.Title = "全部审核";
            item.ImageCssClass = "datainput datainput-checkall";
            item.Target = "default";
            item = InitButton(item, true, context, config, "FmlPlugin", taskId, 4);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "DataInput_Fml_Warning";
            item.Title = "预警审核";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-warning";
            item.Target = "default";
            // Warning is the only button in this plugin that passes false before reaching ViewFml;
            // it uses the integer 11.
            item = InitButton(item, false, context, config, "FmlPlugin", taskId, 11);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // ViewFml is the one button here with Style "image" and Target "form"; it passes 26.
            item = new ToolItem();
            item.Name = "DataInput_Fml_ViewFml";
            item.Title = "查看公式";
            item.ImageCssClass = "datainput datainput-fmlview";
            item.Style = "image";
            item.Target = "form";
            item = InitButton(item, false, context, config, "FmlPlugin", taskId, 26);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // ButtonConfig is the only button in this plugin with a Group set ("Other_Group"). It
            // reuses the Calc image class and passes 17.
            item = new ToolItem();
            item.Name = "ButtonConfig";
            item.Title = "按钮配置";
            item.Group = "Other_Group";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-Calc";
            item.Target = "default";
            item = InitButton(item, true, context, config, "FmlPlugin", taskId, 17);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            // Up to seven items, in the order built above.
            return lstToolbar;
        }
    }


    /// <summary>
    /// 其他菜单按钮插件
    /// </summary>
    public class OtherPlugin : ToolbarPlugin
    {
        private const string OtherGroup = "other";
        /// <summary>
        /// This constant is the Group value shared by the three sync buttons below, which also all
        /// use the "grouptext" style.
        /// </summary>
        private const string MSDDataSyn = "MSDDataSyn";

        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            List<ToolItem> lstToolbar = new List<ToolItem>();
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");
            // Starts as null and is replaced by a new ToolItem before each button, so every
            // InitButton call gets its own object.
            ToolItem item = null;

            item = new ToolItem();
            item.Name = "MSDSynDataSelf";
            item.Title = "同步当前单位";
            item.ImageCssClass = "datainput datainput-MSDSynDataSelf";
            item.Target = "default";
            item.Style = "grouptext";
            item.Group = MSDDataSyn;
            // The three sync buttons use the InitButton form with no integer and pass false.
            item = InitButton(item, false, context, config, "OtherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "MSDSynDataChilds";
            item.Title = "同步直接下级";
            item.ImageCssClass = "datainput datainput-MSDSynDataChilds";
            item.Target = "default";
            item.Style = "grouptext";
            item.Group = MSDDataSyn;
            item = InitButton(item, false, context, config, "OtherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "MSDSynDataAllChilds";
            item.Title = "同步所有下级";
            item.ImageCssClass = "datainput datainput-MSDSynDataAllChilds";
            item.Target = "default";
            item.Style = "grouptext";
            item.Group = MSDDataSyn;
            item = InitButton(item, false, context, config, "OtherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }


            // MSDSynDataView sets no Group and uses Style "none", so unlike the three buttons
            // above it does not carry the MSDDataSyn group.
            item = new ToolItem();
            item.Name = "MSDSynDataView";
            item.Title = "数据同步查看";
            item.ImageCssClass = "datainput datainput-MSDSynDataView";
            item.Target = "default";
            item.Style = "none";
            item = InitButton(item, false, context, config, "OtherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // AmountConversion passes true and the integer 18.
            item = new ToolItem();
            item.Name = "DataInupt_AmountConversion";
            item.Title = "金额转换";
            item.ImageCssClass = "datainput datainput-moneychange";
            item.Target = "default";
            item.Style = "none";
            item = InitButton(item, true, context, config, "OtherPlugin", taskId, 18);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // FillStatus passes false and no integer, like the sync buttons.
            item = new ToolItem();
            item.Name = "DataInupt_FillStatus";
            item.Title = "填毕";
            item.Target = "default";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-close";
            item = InitButton(item, false, context, config, "OtherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // MeasureUnit is the one button here with Style "select" and a set Width (50). It has
            // no ImageCssClass and passes true with 19.
            item = new ToolItem();
            item.Name = "DataInupt_MeasureUnit";
            item.Title = "单位";
            item.Target = "default";
            item.Style = "select";
            item.Width = 50;
            item = InitButton(item, true, context, config, "OtherPlugin", taskId, 19);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // Up to seven items; any button InitButton returns null for is simply absent.
            return lstToolbar;
        }
    }


    /// <summary>
    /// 打印菜单按钮插件
    /// </summary>
    public class PrintPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");
            List<ToolItem> lstToolbar = new List<ToolItem>();
            ToolItem item = null;

            // Both print buttons share Group "print", Style "grouptext" and Width 70, and both use
            // the InitButton form without an integer, passing false.
            item = new ToolItem();
            item.Name = "print_print";
            item.Title = "打印";
            item.ImageCssClass = "datainput datainput-print";
            item.Target = "default";
            item.Group = "print";
            item.Style = "grouptext";
            item.Width = 70;
            item = InitButton(item, false, context, config, "PrintPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "print_print_all";
            item.Title = "批量打印";
            item.ImageCssClass = "datainput datainput-print-batch";
            item.Target = "default";
            item.Group = "print";
            item.Style = "grouptext";
            item.Width = 70;
            item = InitButton(item, false, context, config, "PrintPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            // Holds zero, one or two items, with print before batch print when both are present.
            return lstToolbar;
        }
    }


    /// <summary>
    /// 附件管理菜单按钮插件
    /// </summary>
    public class AttachPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");
            List<ToolItem> lstToolbar = new List<ToolItem>();
            ToolItem item = null;

            // All four buttons in this plugin use Target "form" and Style "none", set no
            // ImageCssClass, and pass false with no integer.
            item = new ToolItem();
            item.Name = "file_upload";
            item.Title = "上传"; 
            item.Target = "form";
            item.Style = "none";
            item = InitButton(item, false, context, config, "AttachPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "file_download";
            item.Title = "下载"; 
            item.Target = "form";
            item.Style = "none";
            item = InitButton(item, false, context, config, "AttachPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "file_delete";
            item.Title = "删除"; 
            item.Target = "form";
            item.Style = "none";
            item = InitButton(item, false, context, config, "AttachPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // analysis_modalselect is built like the three file buttons, and it is added to this
            // attachment list.
            item = new ToolItem();
            item.Name = "analysis_modalselect";
            item.Title = "选择模板";
            item.Target = "form";
            item.Style = "none";
            item = InitButton(item, false, context, config, "AttachPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            return lstToolbar;
        }
    }

    /// <summary>
    /// EFDC菜单按钮插件
    /// </summary>
    public class EfdcPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");
            List<ToolItem> lstToolbar = new List<ToolItem>();
            ToolItem item = null;

            // The only button in this plugin. It passes 999, the same integer DataInupt_Pickup
            // passes in DataInputPlugin.
            item = new ToolItem();
            item.Name = "DataInupt_FinancePickup";
            item.Title = "财务数据提取";
            item.Target = "default";
            item.Style = "none";
            item.ImageCssClass = "datainput datainput-efdcpickup";
            item = InitButton(item, false, context, config, "EfdcPlugin", taskId, 999);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            // Holds at most one item, and is empty when InitButton returns null.
            return lstToolbar;
        }
    }

    /// <summary>
    /// 汇总详细菜单按钮插件
    /// </summary>
    public class ShowGatherPlugin : ToolbarPlugin
    {
        public string Code { get; set; }

        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        public override IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            ModuleConfigration config = new ModuleConfigration(tab, moduleRef, "DataInput");
            List<ToolItem> lstToolbar = new List<ToolItem>();
            ToolItem item = null;

            // All three buttons share Group "dataquery", Style "grouptext" and Target "form", and
            // pass false with no integer.
            item = new ToolItem();
            item.Name = "databrowse_gather";
            item.Title = "汇总明细查看";
            item.Target = "form";
            item.Group = "dataquery";
            item.Style = "grouptext";
            item = InitButton(item, false, context, config, "ShowGatherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }


            item = new ToolItem();
            item.Name = "databrowse_history";
            item.Title = "历史数据查看";
            item.Target = "form";
            item.Group = "dataquery";
            item.Style = "grouptext";
            item = InitButton(item, false, context, config, "ShowGatherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }

            item = new ToolItem();
            item.Name = "databrowse_analdetail";
            item.Title = "分析公式查看";
            item.Target = "form";
            item.Group = "dataquery";
            item.Style = "grouptext";
            item = InitButton(item, false, context, config, "ShowGatherPlugin", taskId);
            if (item != null)
            {
                lstToolbar.Add(item);
            }
            // Up to three items, in the order gather, history and analysis detail.
            return lstToolbar;
        }
    }
}
