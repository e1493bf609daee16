using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Plugin {

    /// <summary>
    /// Passes the blob files of an attachment.
    /// </summary>
    public delegate void AttachedFileNotify(CaltaFen.ROL.DataAccess.Blob.BlobFiles blobFiles);

    /// <summary>
    /// Form editor plugin: loading, saving, printing, export, focus and writability.
    /// </summary>
    public interface IPFSFormEditor : IPluginModel {
        /// <summary>
        /// 表单数据交互接口
        /// </summary>

        /// <summary>
        /// 加载表单:包括Layout/RegData/Row/Column/Footer
        /// </summary>
        void LoadForm();

        /// <summary>
        /// Loads data with the current settings; the overload takes them as a dictionary.
        /// </summary>
        void LoadData();

        /// <summary>
        /// True when the form is locked for the user.
        /// </summary>
        bool IsFormReadOnly(int formId);
        /// <summary>
        /// 带参数的加载数据,参数包括
        /// 0、taskId 
        /// 1、workPeriod；
        /// 2、entityKeyString；
        /// 3、dataAreaCode
        /// 4、vertId
        /// </summary>
        /// <param name="loadDataSetting"></param>
        void LoadData(Dictionary<string, object> loadDataSetting);

        /// <summary>
        /// Saves the form data; BeforeDataSave and AfterDataSave surround the save.
        /// </summary>
        void SaveData();
        /// <summary>
        /// 删除当前表单
        /// </summary>
        void DeleteForm();
        /// <summary>
        /// 清空报表数据
        /// </summary>
        void ClearData();

        /// <summary>
        /// 打印任务开始
        /// 关闭自适应浮动区高度
        /// </summary>
        void PrintTaskBegin(bool isCustomTemplet);

        /// <summary>
        /// 打印任务结束
        /// 恢复原有的自适应浮动区高度
        /// </summary>
        void PrintTaskEnd();
        /// <summary>
        /// 预览
        /// </summary>
        void PrintView();
        /// <summary>
        /// OUC:不带参数的直接打印:默认使用自定义模板
        /// </summary>
        void Print();
        /// <summary>
        /// OUC:带参数的打印预览:可选过滤/不可打印的表单
        /// 多个浮动区的记录：打印选择
        /// (1、新备份区域填写/新备份区域不填/当前行)在模板参数中由任务批量指定
        /// 第二个参数表示是否为打印预览
        /// 第三个参数表示预览是否平铺
        /// </summary>
        void PrintDesign();
        /// <summary>
        /// 打印:"当前表"载入所有标签和模板
        /// 加载数据后：关闭自适应行高设置
        /// </summary>
        void PrintLoad();
        /// <summary>
        /// 打印："当前表"载入重设标签和模板
        /// 加载数据后：关闭自适应行高设置
        /// </summary>
        void PrintLoad(string printTemplate, String labels, bool isCustomTemplet);
        /// <summary>
        /// 打印："当前任务指定表"载入重设标签和模板
        /// 加载数据后：关闭自适应行高设置
        /// </summary>
        void PrintLoad(int formId, string printTemplate, String labels, bool isCustomTemplet);
        /// <summary>
        /// 打印:"指定任务指定实体指定表"载入重设标签和模板
        /// 加载数据后：关闭自适应行高设置
        /// </summary>
        void PrintLoad(int taskId, String workPeriod, String dataAreaCode,
            String entityKeys, int formId, string printTemplate, String labels, bool isCustomTemplet);

        /// <summary>
        /// 数据格式数据导出
        /// </summary>
        void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel);

        /// <summary>
        /// 当前数据链接唯一标识
        /// -3什么都不传为分析数据；-2是工作流的数据
        /// </summary>
        int CurrentDataLink { get; }

        /// <summary>
        /// 焦点定位到指定单元格
        /// </summary>
        void FocusDataLink(int dataLinkId);

        /// <summary>
        /// 焦点定位到批量指定单元格
        /// </summary>
        void FocusDataLinks(int[] dataLinkIds);

        /// <summary>
        /// 设置指定数据链接单元格的样式:前景和背景
        /// </summary>
        void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor);

        /// <summary>
        /// 主要记录格式模板中颜色改变的信息
        /// </summary>
        /// <param name="cellAttr"></param>
        void ChangeDataLinkColor(CellColorAttr cellAttr);

        /// <summary>
        /// 设置指定数据链接单元格的是否可编辑
        /// </summary>
        void SetDataLinkReadOnly(int dataLinkId, bool isReadonly);

        /// <summary>
        /// 数据是否可写
        /// </summary>
        bool DataWritable { get; }

        /// <summary>
        /// 改变报表数据的可写状态
        /// plugin作用：定义可写状态变化的来源
        /// </summary>
        /// <param name="dataWritable"></param>
        bool ChangeDataWritable(IPlugin plugin, bool dataWritable);

        /// <summary>
        /// 单区域表
        /// </summary>
        bool IsSingleFloadRegion { get; set; }

        /// <summary>
        /// 数据被修改
        /// </summary>
        bool DataModified { get; set; }

        /// <summary>
        /// 获取对应数据链接的采集脚本
        /// </summary>
        string this[int dataLinkId] { get; set; }

        /// <summary>
        /// 计量转换数据
        /// </summary>
        Object MesureShiftInfo { get; set; }

        /// <summary>
        /// 数据版本ID
        /// </summary>
        int DataVer { get; set; }

        /// 每个维度的过滤范围
        NameValueSet DimensionSelect { set; get; }

        /// <summary>
        /// 当前报表是否可进行计量转换
        /// </summary>
        bool AllowMeasureConvert { get; }

        /// <summary>
        /// 表单加载完成
        /// </summary>
        PriorityEvent<FormLoadedNotify> FormLoaded { get; }
        /// <summary>
        /// 数据请求之前
        /// </summary>
        PriorityEvent<FormDataNotify> BeforeDataLoad { get; }
        /// <summary>
        /// 导出excel数据之前
        /// </summary>
        PriorityEvent<FormDataNotify> BeforeExportExcel { get; }
        /// <summary>
        /// 数据加载之后
        /// </summary>
        PriorityEvent<FormDataNotify> AfterDataLoad { get; }
        /// <summary>
        /// 数据保存之前
        /// </summary>
        PriorityEvent<FormDataNotify> BeforeDataSave { get; }
        /// <summary>
        /// 数据保存之后
        /// </summary>
        PriorityEvent<FormDataNotify> AfterDataSave { get; }
        /// <summary>
        /// 删除表单之后
        /// </summary>
        PriorityEvent<FormDataNotify> AfterDataDelete { get; }

        /// <summary>
        /// Raised before the writable state changes; gets the plugin and the new state.
        /// </summary>
        PriorityEvent<DataWritableNotify> BeforeDataWritable { get; }

        /// <summary>
        /// 下载附件文件
        /// </summary>
        PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile { get; }
        /// <summary>
        /// 预览附件文件
        /// </summary>
        PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile { get; }
    }
}
