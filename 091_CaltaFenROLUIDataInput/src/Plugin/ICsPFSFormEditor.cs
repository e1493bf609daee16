using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    /// <summary>
    /// 单元格数据检查
    /// 返回：空值用于表示检查通过；
    /// 否则应返回错误信息；
    /// </summary>
    public delegate string CellDataCheck(int dataLinkId, string oldData, ref string newData);
    /// <summary>
    /// 单元格值修改后的通知
    /// </summary>
    public delegate void CellDataPost(int dataLinkId, string oldData, string newData);
    /// <summary>
    /// 数据链接通知,主要用于下拉和弹出
    /// </summary>
    public delegate void DataLinkNotify(int dataLinkId);
    /// <summary>
    /// 单元格(参数)焦点变化通知
    /// </summary>
    public delegate void CellFocusNotify(FormData formData, ICellInfo focusCell, ICellInfo oldCell);
    /// <summary>
    /// 通知数据发生变化:调查表用到
    /// </summary>
    /// <param name="formEditor"></param>
    /// <param name="state">数据变化的状态：insert=插入记录 update=修改数据 delete=删除记录
    ///  resetlayout=write为false,锁定表单重新布局 writeset=write为true,是否自动锁定表单删除
    /// addAutoLockForm=write为true,添加自动锁定表单</param>
    /// <param name="data"></param>
    public delegate void DataChangeNotify(CaltaFen.ROL.UI.DataInput.FormEditor.IFormEditor formEditor, string state, object data);
    /// <summary>
    /// 表单载入完成通知
    /// </summary>
    /// <param name="formId"></param>
    public delegate void FormLoadedNotify(int formId);
    /// <summary>
    /// 报表数据访问通知
    /// </summary>
    /// <param name="formId"></param>
    /// <param name="masterKeys"></param>
    public delegate void FormDataNotify(int formId, NameValueSet masterKeys);
    /// <summary>
    /// 数据可写性通知
    /// </summary>
    /// <param name="plugin"></param>
    /// <param name="writable"></param>
    public delegate void DataWritableNotify(IPlugin plugin, bool writable);

    /// <summary>
    /// Form editor plugin with selection, record edits and cell events.
    /// </summary>
    public interface ICsPFSFormEditor : IPFSFormEditor, IPluginModel {
        /// <summary>
        /// Key values of the entity whose data is edited.
        /// </summary>
        NameValueSet EntityKeys { get; set; }
        /// <summary>
        /// 当前区域唯一标识
        /// </summary>
        int CurRegionId { get; set; }
        /// <summary>
        /// 当前表单类型
        /// </summary>
        FormType FormType { get; }
        /// <summary>
        /// 是否弹出验证信息
        /// </summary>
        bool IsAlert { get; set; }
        /// <summary>
        /// 是否删除表
        /// </summary>
        bool IsDeleteForm { get; set; }
        /// <summary>
        /// 数据录入方向
        /// </summary>
        EnterDirection EnterDirection { get; set; }

        /// <summary>
        /// 锁定表单
        /// </summary>
        void SetDataWritable(bool value);

        /// <summary>
        /// 判断当前是不是只有一个浮动区选中
        /// 如果是返回true，同时参数返回选中区域ID
        /// 否则返回false,同时参数=-1
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        bool IsOnlySelectedOneRegion(out int regionId);
        /// <summary>
        /// 当前选中数据的单元格信息:Gid regionId 
        /// posX posY
        /// propName propRegionDataLinkId
        /// </summary>
        /// <returns></returns>
        ICellInfo[] GetSelectCellInfos();
        /// <summary>
        /// 获取当前选中的列标题
        /// </summary>
        /// <returns></returns>
        string[] GetSelectedColTitles();
        /// <summary>
        /// 获取当前选中的行标题
        /// </summary>
        /// <returns></returns>
        string[] GetSelectedRowTitles();

        /// <summary>
        /// 获取当前选中的单元格的的值
        /// </summary>
        /// <returns></returns>
        string[] GetSelectedData();
        /// <summary>
        /// 保存调查表
        /// </summary>
        /// <param name="alert">弹出错误提示</param>
        bool OnSaveConfirm(bool alert);
        /// <summary>
        /// 锁定正在编辑的浮动区数据
        /// </summary>
        void Lock();
        /// <summary>
        /// 取消锁定正在编辑的浮动区数据
        /// </summary>
        void UnLock();
        /// <summary>
        /// 获取表单分页长度设置
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        PageCountTag GetPageSetting(int regionId);

        /// <summary>
        /// 插入、追加新纪录
        /// </summary>
        /// <param name="count">要插入记录的条数</param>
        /// <param name="after">true在选中行后面插入，false在选中行前面插入</param>
        void InsertRec(int count, bool after);

        /// <summary>
        /// 追加记录
        /// </summary>
        /// <param name="count">追加记录的条数</param>
        void AppendRec(int count);

        /// <summary>
        /// 删除选中的行
        /// </summary>
        void DeleteSelectedRows();

        /// <summary>
        /// Floating region data for the selected rows.
        /// </summary>
        FormDataFloadRegionData[] GetSelectedFloadDatas();

        /// <summary>
        /// 单元格数据编辑前需要检查数据
        /// </summary>
        PriorityEvent<CellDataCheck> BeforeCellEdit { get; }
        /// <summary>
        /// 单元格数据编辑完成
        /// </summary>
        PriorityEvent<CellDataPost> AfterCellEdit { get; }

        /// <summary>
        /// 数据链接下拉列表弹出通知
        /// </summary>
        PriorityEvent<DataLinkNotify> OnCellDropDown { get; }
        /// <summary>
        /// 参数浏览
        /// </summary>
        PriorityEvent<DataLinkNotify> OnCellPopup { get; }
        /// <summary>
        /// 单元格焦点发生切换
        /// </summary>
        PriorityEvent<CellFocusNotify> OnCellFocus { get; }
        /// <summary>
        /// 数据发生变化
        /// </summary>
        PriorityEvent<DataChangeNotify> OnDataChange { get; }
        /// <summary>
        /// 表单载入完成
        /// </summary>
        PriorityEvent<FormLoadedNotify> AfterFormLoad { get; }

    }
}
