/*
 * Declares the model contract for the entity result form, which lists check errors by formula and
 * by entity. It carries the entity search box, the selected entities saved and loaded through page
 * script, alert pop-ups, and flags for statistics and for showing all entities. It also has two
 * sets of paging members, one for the formula error list and one for the error entity list. Each
 * set is split into Get members for reading and Set members for writing.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.Grid;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.TaskSetting.Interface;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI2.DataEntry;
using CaltaFen.Framework.Common;
using CaltaFen.Framework.Exceptions;
using CaltaFen.Framework.Common.DataBase;
using CaltaFen.ROL.SystemOption.CheckCal;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.Interface;
using CaltaFen.Nep.opSession;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Model.Common.Export_Import;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Domains.CheckHistory;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// ModelProvider names EntityResultFormProvider as the implementing type. The formula list
    /// paging members have no script attribute. The entity list paging members call page functions,
    /// and EntityTotalCountGet reads through loadEntityTotalPage. Each int setter script tests
    /// if(value), so writing 0 to EntityCurrentPageSet, EntityTotalCountSet or EntityPageCountSet
    /// makes no call. For example, a total of 0 for an empty entity list cannot be pushed that way.
    /// alertMsg calls jAlert directly with a fixed title instead of a form function.
    /// </summary>
    [ModelProvider(typeof(EntityResultFormProvider))]
    public interface IEntityResultFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 实体编辑框
        /// </summary>
        string searchInputBox { get; set; }
        /// <summary>
        /// 保存选中实体
        /// </summary>
        [ModelScriptSetter("if(value) this.onSaveSelectedEntitys(value);")]
        [ModelScriptGetter("return this.onGetSelectedEntitys();")]
        string[] selectedEntitys { get; set; }

        /// <summary>
        /// 弹出警告信息
        /// </summary>
        [ModelScriptSetter("if(value) jAlert(value,\"提示\",function(){});")]
        string alertMsg { set; }

        /// <summary>
        /// 获取统计状态
        /// </summary>
        bool cbStatistics { get; set; }

        /// <summary>
        /// Write-only, with no summary or script attribute. Further down, ModifyErrorExplainStr
        /// passes its array to modifyErrorExplainStr unless it is null.
        /// </summary>
        string ErrorInfo { set; }

        /// <summary>
        /// 公式错误列表当前页获取
        /// </summary>
        int CurrentPageGet { get; }
        /// <summary>
        /// 公式错误列表当前页的设置
        /// </summary>
        int CurrentPageSet { set; }
        /// <summary>
        /// 公式错误列表总页数获取
        /// </summary>
        int TotalPageGet { get; }
        /// <summary>
        /// 公式错误列表总页数的设置
        /// </summary>
        int TotalPageSet { set; }
        /// <summary>
        /// 公式错误列表页面最大行数获取
        /// </summary>
        int PageCountGet { get; }
        /// <summary>
        /// 公式错误列表页面最大行数的设置
        /// </summary>
        int PageCountSet { set; }
        /// <summary>
        /// 公式错误列表页面数据初始化的设置
        /// </summary>
        string[] InitData { set; }
        /// <summary>
        /// 显示全部实体获取或设置
        /// </summary>
        bool cbShowAllEntity { get; set; }
        /// <summary>
        /// 错误实体列表页面最大行数获取
        /// </summary>
        [ModelScriptGetter("return this.getEntityPageCount();")]
        int EntityPageCountGet { get; }
        /// <summary>
        /// 错误实体列表页面最大行数的设置
        /// </summary>
        [ModelScriptSetter("if(value) this.setEntityPageCount(value);")]
        int EntityPageCountSet { set; }
        /// <summary>
        /// 错误实体列表总页数获取
        /// </summary>
        [ModelScriptGetter("return this.loadEntityTotalPage();")]
        int EntityTotalCountGet { get; }
        /// <summary>
        /// 错误实体列表总页数的设置
        /// </summary>
        [ModelScriptSetter("if(value) this.saveEntityTotalPage(value);")]
        int EntityTotalCountSet { set; }
        /// <summary>
        /// 错误实体列表当前页获取
        /// </summary>
        [ModelScriptGetter("return this.loadEntityCurrentPage();")]
        int EntityCurrentPageGet { get; }
        /// <summary>
        /// 错误实体列表当前页的设置
        /// </summary>
        [ModelScriptSetter("if(value) this.saveEntityCurrentPage(value);")]
        int EntityCurrentPageSet { set; }

        /// <summary>
        /// 修改错误说明信息
        /// </summary>
        [ModelScriptSetter("if(value) this.modifyErrorExplainStr(value);")]
        string[] ModifyErrorExplainStr { set; }

        /// <summary>
        /// 功能模块名称
        /// </summary>
        [ModelScriptGetter("return this.onGetFunctionName();")]
        string FunctionName { get; }

        /// <summary>
        /// 数据输入节点下级的URL
        /// </summary>
        string DataInputUrl { set; }
    }
}
