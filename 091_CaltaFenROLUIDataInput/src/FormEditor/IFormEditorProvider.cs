using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.FormEditor {
	/// <summary>
	/// Base provider for all form editors; the grid, survey and attachment providers extend it, so
	/// members added here reach all three.
	/// </summary>
	[ModelProvider(typeof(FormEditorProvider))]
    public interface IFormEditorProvider : IGridProvider {
        /// <summary>
        /// 当前选中的数据链接Id
        /// </summary>
        int FocusDataLink {
            // Reading returns the data link in focus; writing moves focus to that link.
            get;
            set;
        }

        /// <summary>
        /// Write-only: puts focus on several data links at once; the matching read is
        /// FocusDataLink.
        /// </summary>
        int[] FocusDataLinks {
            set;
        }

        /// <summary>
        /// Write-only map of font colours per data link, pushed to the view.
        /// </summary>
        Dictionary<string, object> DataLinkFontColor {
            set;
        }

        /// <summary>
        /// Write-only map of background colours per data link, as strings.
        /// </summary>
        Dictionary<string, object> DataLinkBackgroundColor {
            set;
        }

        /// <summary>
        /// Background colours per data link given as integers rather than strings.
        /// </summary>
        Dictionary<string, object> DataLinkBackgroundColorInt {
            set;
        }

        /// <summary>
        /// 设置某数据链接是否可编辑
        /// </summary>
        Dictionary<string, object> DataLinkEditable {
            // Write-only; the view cannot report editability back through this member.
            set;
        }

        /// <summary>
        /// 单元格属性
        /// </summary>
        Dictionary<string, object> CellAttrs {
            // Write-only; the editor run info exposes the same write-only CellAttrs.
            set;
        }

        /// <summary>
        /// 当前报表数据能否可写
        /// </summary>
        bool DataWritable { get; }

        /// <summary>
        /// 数据是否修改
        /// </summary>
        bool DataModified { get; set; }

        /// <summary>
        /// 是否删除表
        /// </summary>
        bool IsDeleteForm {
            // Marks whether the current form is to be deleted.
            get;
            set;
        }
        /// <summary>
        /// 是否打开上报查询表
        /// </summary>
        bool OpenOcxFlag {
            // Reading and writing both allowed, so the flag can be checked after it is set.
            get;
            set;
        }

        /// <summary>
        /// 能否进行表样过滤
        /// </summary>
        bool CanFilterFlag {
            // When false, FilterContent is meant to be left unused.
            get;
            set;
        }

        /// <summary>
        /// 表样过滤参数
        /// </summary>
        String[] FilterContent {
            get;
            // Filter parameters for the form layout, read only when CanFilterFlag is set.
            set;
        }

        /// <summary>
        /// 表类型
        /// </summary>
        int FormType
        {
            // Form type held as a plain int; the plugin side uses the FormType type instead.
            get;
            set;
        }


        /// <summary>
        /// 校验信息是可以弹出提示
        /// </summary>
        bool IsAlert
        {
            // When false, check messages are not meant to pop up.
            get;
            set;
        }
        /// <summary>
        /// 计量转换信息
        /// </summary>
        Object MesureShiftInfo { get; set; }

        /// <summary>
        /// 打印模板设置
        /// </summary>
        string PrintTask
        {
            // Write-only print template setting sent to the view.
            set;
        }

        /// <summary>
        /// 各个浮动区内新建记录的标识
        /// </summary>
        Dictionary<int, bool> RegNewRecordMark { get; set; }


        /// <summary>
        /// 数据行的的主键
        /// </summary>
        Dictionary<int, string> DataRegRowKeys{ get; set; }

        /// <summary>
        /// The xslt form style URL (with its cache tick) of the form shown before
        /// </summary>
        string TempFormStyle { get; set; }

        /// <summary>
        /// The incremental changes the page sent back
        /// </summary>
        CaltaFen.ROL.UI.Controls.Grid.ChangeInfo[] incrementFromData { get; set; }
    }
}
