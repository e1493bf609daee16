using System.Collections.Generic;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.QueryPanel.Block;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Block.SurveyGrid;
using CaltaFen.ROL.UI.Controls;
using com.miletra.grid;
using CaltaFen.ROL.UI.Model.CM;

namespace CaltaFen.ROL.UI.QueryPanel.Plugin
{
    /// <summary>
    /// 多维查询插件和设计文件通讯
    /// </summary>
    public interface IQueryServices : IPluginModel
    {
        /// <summary>
        /// 功能类型
        /// </summary>
        int FunType { get; }
        /// <summary>
        /// 模版ID(传进来的查询模版ID)
        /// </summary>
        int ModalId { get; set; }
        /// <summary>
        /// 是否可挖掘
        /// </summary>
        bool CanDig { get; }

        /// <summary>
        /// 查询条件(透明语法)
        /// </summary>
        string Condition { get; set; }
        /// <summary>
        /// 条件设置
        /// 
        /// </summary>
        QueryDragDefine[] ConditionDrags { get; set; }
        /// <summary>
        /// 任务
        /// </summary>
        int[] TaskIds { get; set; }
        /// <summary>
        /// 是否可编辑
        /// 定制是否可编辑
        /// </summary>
        bool IsQueryMode { get; set; }
        /// <summary>
        /// 查询模式
        /// 是否可编辑，包括标题设置、指标设置、报表定义
        /// </summary>
        bool CanEdit { get; set; }
        /// <summary>
        /// 数据填报时 查询的数据区域
        /// </summary>
        string DataArea { get; set; }
        /// <summary>
        /// 是否在查询视图中显示标题栏
        /// </summary>
        bool IsShowTitle { get; }
        /// <summary>
        /// 模版是否已经修改
        /// </summary>
        bool IsModifyed { get; set; }
        /// <summary>
        /// 显示条件设置对话框
        /// </summary>
        bool IsShowConditionDialog { get; set; }
        /// <summary>
        /// 是否已经填报过数据
        /// </summary>
        bool IsDataModifyed { get; set; }
        /// <summary>
        /// 是否自动填补空维信息
        /// </summary>
        bool IsAutoFillEmptyEntityDrag { get; }
        /// <summary>
        /// 注册客户端脚本
        /// </summary>
        /// <param name="key"></param>
        /// <param name="scriptFile"></param>
        void RegisterClientScript(string key, string scriptFile);

        /// <summary>
        /// 脚本执行
        /// </summary>
        /// <param name="script"></param>
        void EvalScript(string script);

        /// <summary>
        /// 异步脚本执行
        /// </summary>
        /// <param name="script"></param>
        void WaitToEvalScript(string script);

        /// <summary>
        /// 获取url地址
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        string ResolveUrl(string url);

        /// <summary>
        /// 是否已经初始化
        /// </summary>
        bool Inited { get; }
        /// <summary>
        /// 弹出模式窗口
        /// </summary>
        /// <param name="window"></param>
        void OpenWindow(WebWindowDefine window);

        /// <summary>
        /// 接受外部消息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listener"></param>
        IMessageHandler<T> Register<T>(MessageListener<T> listener);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        void SendMessage(object msg);

        /// <summary>
        /// The inherit flag is the only difference from the single-argument overload.
        /// </summary>
        void SendMessage(object msg, bool inherit);

        void ClientMessageBox(string message);

        void ClientMessageBox(string title, string message);

        /// <summary>
        /// Context, Domain and UserState are get-only handles; UserState is a mutable dictionary
        /// shared by whoever holds the service.
        /// </summary>
        IContext Context { get; }
        /// <summary>
        /// 模版域
        /// </summary>
        ModelDomain Domain { get; }

        Dictionary<string, object> UserState { get; }

        /// <summary>
        /// 获取绝对url
        /// </summary>
        /// <param name="controlUrl"></param>
        /// <returns></returns>
        string ResolveControlUrl(string controlUrl);


        #region 工具栏点击事件

        /// <summary>
        /// 查询模式设定
        /// </summary>
        void ModalPropertySet();

        /// <summary>
        /// 查询向导
        /// </summary>
        void QueryModalGuide();
        /// <summary>
        /// 高级设置
        /// </summary>
        void AdvancedSetting();
        /// <summary>
        /// 为当前查询添加一个视图
        /// </summary>
        /// <param name="blockType"></param>
        void AddNewBlock(string blockType);
        /// <summary>
        /// 保存模式 
        /// </summary>
        void SaveModal();
        /// <summary>
        /// 口径相关属性设置
        /// </summary>
        void SetRelatedFields();
        /// <summary>
        /// 条件设置项
        /// </summary>
        void SetConditionItems();


        /// <summary>
        /// 新建模式
        /// </summary>
        void NewModal();
        /// <summary>
        /// 模式另存为
        /// </summary>
        void SaveModalTo();
        /// <summary>
        /// 保存模式
        /// </summary>
        /// <param name="modal"></param>
        void SaveModal(QueryModalDefine modal);
        /// <summary>
        /// 保存模式中所有数据
        /// </summary>
        void SaveAllData();
        /// <summary>
        /// 当前块复制新建
        /// </summary>
        void BlockCopyToNewBlock();

        /// <summary>
        /// 计算所有表格
        /// </summary>
        void CaculateAll();
        /// <summary>
        /// 审核所有表格
        /// </summary>
        void CheckAll();
        /// <summary>
        /// 口径设置
        /// </summary>
        void CaliberManage();

        /// <summary>
        /// 导出excel
        /// </summary>
        void ExportsExcel();
        /// <summary>
        /// 导出word
        /// </summary>
        void ExportsWord();
        /// <summary>
        /// 打印
        /// </summary>
        void Prints();

        /// <summary>
        /// 机构选择口径
        /// </summary>
        void SelectUnit(QueryBlockItem blockItem, QueryDragDefine dragDefine);
        /// <summary>
        /// 时期选择口径
        /// </summary>
        void SelectPeriod(QueryBlockItem blockItem, QueryDragDefine dragDefine);
        /// <summary>
        /// 度量选择口径
        /// </summary>
        void SelectField(QueryBlockItem blockItem, QueryDragDefine dragDefine);

        /// <summary>
        /// Same parameters as SelectField, used for grid-block fields.
        /// </summary>
        void SelectGridField(QueryBlockItem blockItem, QueryDragDefine dragDefine);
        /// <summary>
        /// 排序设置
        /// </summary>
        void SetSort();

        /// <summary>
        /// 当前块中指标设置
        /// </summary>
        void OnFieldSet();
        /// <summary>
        /// 当前块中热点指标设置
        /// </summary>
        void HotFieldSetForm();

        /// <summary>
        /// 改变数据区域
        /// </summary>
        /// <param name="dataArea"></param>
        void ChangeDataArea(string dataArea);
        /// <summary>
        /// 当前块属性设置
        /// </summary>
        /// <param name="blockItem"></param>
        void BlockBasicPropty(QueryBlockItem blockItem);
        /// <summary>
        /// 新建图表
        /// </summary>
        void CreateChart();
        #endregion

        /// <summary>
        /// Settable delegate, so assigning replaces any handler already set rather than adding to
        /// it.
        /// </summary>
        OnModalChanged OnModalChanged { get; set; }

        /// <summary>
        /// 获取查询块对象
        /// </summary>
        /// <returns></returns>
        QueryBlockItem GetCurrentBlockItem();

        /// <summary>
        /// 创建查询块
        /// </summary>
        /// <param name="blockType"></param>
        /// <param name="relationType"></param>
        /// <returns></returns>
        QueryBlockItem CreateBlockItem(string blockType, BlockRelationType relationType,int ownerId);

        /// <summary>
        /// 获取查询定义
        /// </summary>
        /// <returns></returns>
        IQueryInfo GetQueryInfo();

        /// <summary>
        /// 根据模式中的查询定义更新模版相关控件
        /// </summary>
        /// <param name="info"></param>
        void UpdateByInfo(IQueryInfo info);

        /// <summary>
        /// 当前块模型
        /// </summary>
        IQueryBlockModel CurrentBlockModal { get; }

        /// <summary>
        /// 更新模板维度信息
        /// </summary>
        /// <param name="dragDefines"></param>
        void UpdateConditionDrags(QueryDragDefine[] dragDefines);

        /// <summary>
        /// 获取模板维度信息
        /// </summary>
        /// <returns></returns>
        QueryDragDefine[] GetConditionDrags();

        /// <summary>
        /// 发现指定模板维度信息
        /// </summary>
        /// <param name="dragId"></param>
        /// <returns></returns>
        QueryDragDefine FindConditionDrag(int dragId);

        /// <summary>
        /// 当选按条件变化时
        /// </summary>
        void OnConditionDragsChanged();

        #region 系统选项
        /// <summary>
        /// Names that GetAttrValue can be asked for.
        /// </summary>
        string[] AttributeNames { get; }
        /// <summary>
        /// 获取指定单元格属性
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="attrName"></param>
        /// <param name="attrValue"></param>
        /// <returns></returns>
        bool GetAttrValue(IQueryBlockModel blockModel, GridData gridData, int rowNum, int colNum, string attrName, out string attrValue);
        #endregion
    }

    /// <summary>
    /// Receives the new template id after the template changes.
    /// </summary>
    public delegate void OnModalChanged(int modalId);
}
