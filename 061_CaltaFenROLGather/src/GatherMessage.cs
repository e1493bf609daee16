/*
 * Data-only message classes. Three carry nothing. Each of the others holds one value: a template
 * name, an int-keyed map of selected fields, or a sort setting string. That value is set by a
 * one-argument constructor or left null by the parameterless one.
 */
namespace CaltaFen.ROL.Gather
{
    using CaltaFen.ROL.Collection;
    using System.Collections.Generic;

    /// <summary>
    /// 创建实体
    /// </summary>
    public class MSGCreatedEntity
    {
    }

    /// <summary>
    /// 创建实体时的节点改变通知
    /// </summary>
    public class MSGSelectedChanged
    {
    }

    /// <summary>
    /// 输入模板名称
    /// </summary>
    public class MSGInputName
    {
        public MSGInputName()
        {
        }

        public MSGInputName(string templetName)
        {
            this.TempletName = templetName;
        }

        public string TempletName { get; set; }
    }

    /// <summary>
    /// 里面已经选中的项
    /// </summary>
    public class MSGFieldSelected
    {
        public MSGFieldSelected()
        {
        }

        public MSGFieldSelected(Dictionary<int, string> info)
        {
            // Stores the caller's dictionary itself, so later changes to it are visible through
            // the message.
            this.SelectedFieldInfo = info;
        }

        public Dictionary<int, string> SelectedFieldInfo { get; set; }
    }

    /// <summary>
    /// 排序设置
    /// </summary>
    public class MSGSortSetted
    {
        public MSGSortSetted()
        {
        }

        public MSGSortSetted(string str)
        {
            this.SortSettingString = str;
        }

        public string SortSettingString { get; set; }
    }

    /// <summary>
    /// 数据录入汇总页面关闭消息
    /// </summary>
    public class MsgDataInpugGatherClose
    {
    }
}
