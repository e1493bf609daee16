/*
 * Message payload classes passed between the mapping UI models. They cover formula settings,
 * one-shot entity, form, field and formula mapping inputs, form tree setup and selection, paging,
 * period arguments and table refresh. Each class only carries values: every property has a private
 * setter and is set once in the constructor, and lists and data objects are kept by reference, not
 * copied.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
namespace CaltaFen.ROL.UI.Common.Mapping.Msg
{
    /// <summary>
    /// The constructor takes period before isOverWrite, which differs from the property order.
    /// </summary>
    public class MsgEntityFormula
    {
        // 公式
        public string Formula { get; private set; }
        // 覆盖
        public bool IsOverWrite { get; private set; }
        // 分析日期
        public string Period { get; private set; }

        public MsgEntityFormula(string formula, string period, bool isOverWrite)
        {
            Formula = formula;
            IsOverWrite = isOverWrite;
            Period = period;
        }
    }

    // 实体一次性映射项
    public class MsgEntityMappingInit
    {
        public int TaskId
        {
            get;
            private set;
        }

        public List<KeyValue> EntityKeyValues
        {
            get;
            private set;
        }
        
        public MsgEntityMappingInit(int taskId, List<KeyValue> entityKeyValues)
        {
            TaskId = taskId;
            EntityKeyValues = entityKeyValues;
        }
    }

    // 表单映射信息参与解析的数据
    public class MsgFieldMappingInit
    {
        /// <summary>
        /// Carries a whole FieldMappingData object rather than the key/value list used by the
        /// entity and form init messages.
        /// </summary>
        public int TaskId
        {
            get;
            private set;
        }

        public CaltaFen.ROL.UI.Common.Mapping.MappingSource.FieldMappingData FieldMapData
        {
            get;
            private set;
        }

        public MsgFieldMappingInit(int taskId, CaltaFen.ROL.UI.Common.Mapping.MappingSource.FieldMappingData fieldMappingData)
        {
            TaskId = taskId;
            FieldMapData = fieldMappingData;
        }
    }

    // 表单一次性映射项
    public class MsgFormMappingInit
    {
        public int TaskId
        {
            get;
            private set;
        }

        public List<KeyValue> FormKeyValues
        {
            get;
            private set;
        }
        
        public MsgFormMappingInit(int taskId, List<KeyValue> formKeyValues)
        {
            TaskId = taskId;
            FormKeyValues = formKeyValues;
        }
    }

    public class MsgFormTreeSelect
    {
        // 选中的项
        public HtmlTreeItem SelectItem
        {
            get;
            private set;
        }

        // 接收表单树消息的模型名
        public string FormTreeModelName
        {
            get;
            private set;
        }

        public MsgFormTreeSelect(HtmlTreeItem selectItem, string formTreeModelName)
        {
            SelectItem = selectItem;
            FormTreeModelName = formTreeModelName;
        }
    }

    /// <summary>
    /// Formula counterpart of the field mapping init message; it carries a FormulaMappingData
    /// object for one task.
    /// </summary>
    public class MsgFormulaMappingInit
    {
        public int TaskId
        {
            get;
            private set;
        }

        public FormulaMappingData FormulaMappingData
        {
            get;
            private set;
        }

        public MsgFormulaMappingInit(int taskId, FormulaMappingData formulaMappingData)
        {
            TaskId = taskId;
            FormulaMappingData = formulaMappingData;
        }
    }

    public class MsgInitFormTreeForm
    {
        // 接收选中表单树消息的模型名
        public string FormTreeModelName
        {
            get;
            private set;
        }

        public int TaskId
        {
            get;
            private set;
        }

        /// <summary>
        /// taskId comes first in the arguments, the reverse of the property declaration order.
        /// </summary>
        public MsgInitFormTreeForm(int taskId, string formTreeModelName)
        {
            FormTreeModelName = formTreeModelName;
            TaskId = taskId;
        }
    }

    // 分页改变
    public class MsgPageChange
    {
        /// <summary>
        /// Nothing here checks PageNum against a page count.
        /// </summary>
        public int PageNum { get; private set; }

        public string SendSouceId { get; private set; }

        public MsgPageChange(int pageNum, string sendSourceId)
        {
            PageNum = pageNum;
            SendSouceId = sendSourceId;
        }
    }

    /// <summary>
    /// Same shape as MsgFormMappingInit, a task id plus a form key/value list, but a separate type.
    /// </summary>
    public class MsgPeriodArguments
    {
        public int TaskId { get; private set; }

        public List<KeyValue> FormKeyValues { get; private set; }
        
        public MsgPeriodArguments(int taskId, List<KeyValue> formKeyValues)
        {
            TaskId = taskId;
            FormKeyValues = formKeyValues;
        }
    }

    /// <summary>
    /// Carries the current page, the total page count and a source id together. Nothing here checks
    /// CurrentPage against TotalPage.
    /// </summary>
    public class MsgRefreshPage
    {
        public int CurrentPage { get; private set; }

        public int TotalPage { get; private set; }

        public string MsgSourceId { get; private set; }

        public MsgRefreshPage(int currentPage, int totalPage, string msgSourceId)
        {
            CurrentPage = currentPage;
            TotalPage = totalPage;
            MsgSourceId = msgSourceId;
        }
    }

    // 刷新表格
    public class MsgRefreshTable
    {
        // 刷新指定的表格
        public string TableModelName
        {
            get;
            private set;
        }

        public MsgRefreshTable(string tableModelName)
        {
            TableModelName = tableModelName;
        }
    }
}
