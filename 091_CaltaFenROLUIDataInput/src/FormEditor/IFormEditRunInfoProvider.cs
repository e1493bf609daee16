using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.ROL.BLL.MultiDimInput;

namespace CaltaFen.ROL.UI.DataInput.FormEditor {
    /// <summary>
    /// 表单编辑器行为能力接口
    /// </summary>
    internal interface IFormEditRunInfoProvider {

        /// <summary>
        /// 编辑器上下文对象
        /// </summary>
        IContext Context { get; }

        /// <summary>
        /// 数据区域代码
        /// </summary>
        string DataAreaCode { get; }

        /// <summary>
        /// 工作任务
        /// </summary>
        TaskDefine WorkingTask { get; }

        /// <summary>
        /// 工作时期
        /// </summary>
        string WorkPeriod { get; }

        /// <summary>
        /// 行业维度值集合
        /// </summary>
        NameValueSet EntityKeys { get; }

        /// <summary>
        /// 数据版本
        /// </summary>
        int DataVer { get; }

        /// <summary>
        /// 表单ID
        /// </summary>
        int FormId { get; }

        /// <summary>
        /// 表单数据设置
        /// </summary>
        FormSetting LoadDataSetting { get; set; }

        /// <summary>
        /// 能否进行表样过滤
        /// </summary>
        bool CanFilterFlag { get; }

        /// <summary>
        /// 表样过滤参数
        /// </summary>
        string[] FilterContent { get; }

        /// <summary>
        /// 是否打印
        /// </summary>
        bool IsForPrint { get; }

        /// <summary>
        /// 设置单元格属性
        /// </summary>
        Dictionary<string, object> CellAttrs { set; }

        /// <summary>
        /// 判断表单是否被用户锁定
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        bool IsFormReadOnly(int formId);
        /// <summary>
        /// Marks one data link editable or locked; isReadOnly true blocks input on that cell.
        /// </summary>
        void SetDataLinkReadOnly(int dataLinkId, bool isReadOnly);
        /// <summary>
        /// 记录操作
        /// </summary>
        void LogOperate();
        /// <summary>
        /// 读取录入组件自定义数据
        /// </summary>
        /// <param name="setType"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegId"></param>
        /// <param name="profile"></param>
        void GetDataInputProfile(string setType, int formId, int dataRegId,
            out object profile);

        /// <summary>
        /// 外部自定义操作数据
        /// </summary>
        Dictionary<string, object> UserData { get; }

        /// <summary>
        /// 记录变色的单元格信息
        /// </summary>
        Dictionary<string, CellColorAttr> ColorChangedCells { get; }

        /// <summary>
        /// 数据过滤行
        /// </summary>
        Dictionary<int, string> RowFilter { get; set; }

        /// <summary>
        /// 各个浮动区内新建记录的标识
        /// </summary>
        Dictionary<int, bool> RegNewRecordMark { get; }

        /// <summary>
        /// 多维录入设置
        /// </summary>
        List<MultiDimItem> MultiDimSet { get; }

        /// <summary>
        /// Row primary keys keyed by data region id; the same shape as DataRegRowKeys on
        /// IFormEditorProvider.
        /// </summary>
        Dictionary<int, string> DataRegRowKeys { get; }
    }
}
