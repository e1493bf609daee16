/*
 * Message classes that the enum data management module passes between its parts. Each carries one
 * value: a selected enum table ID, an entity key, a page index or a change note. MSGReloadGrid
 * carries nothing and acts as a bare signal. None does more than store its constructor argument in
 * an internal property.
 */
namespace CaltaFen.ROL.Portal.Modules.Common.EnumDataManage
{
    internal class MSGUpdateEnumDataGrid
    {
        /// <summary>
        /// Typed int here, while MSGSaveEnumDataGrid carries its table ID as a string.
        /// </summary>
        internal int SelectedEnumEntityKeyTableId { get; set; }

        public MSGUpdateEnumDataGrid(int selectItemKey)
        {
            SelectedEnumEntityKeyTableId = selectItemKey;
        }
    }

    /// <summary>
    /// 保存数据MSG
    /// </summary>
    internal class MSGSaveEnumDataGrid
    {
        /// <summary>
        /// 枚举数据管理ID
        /// </summary>
        internal string SelectedEnumEntityKeyTableId { get; set; }
        /// <summary>
        /// 构造
        /// </summary>
        public MSGSaveEnumDataGrid(string selectItemKey)
        {
            SelectedEnumEntityKeyTableId = selectItemKey;
        }
    }

    /// <summary>
    /// 更新数据Grid 
    /// </summary>
    internal class MSGUpdateEnumDataGridByEntity
    {
        internal string SelectedEntityKey { get; set; }
        public MSGUpdateEnumDataGridByEntity(string selectedEntityKey)
        {
            SelectedEntityKey = selectedEntityKey;
        }
    }

    /// <summary>
    /// 表格翻页
    /// </summary>
    internal class MSGGridPageMsg
    {
        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        internal int PageIndex { get; set; }

        public MSGGridPageMsg(int pageIndex)
        {
            PageIndex = pageIndex;
        }
    }

    /// <summary>
    /// 发生数据改变的提示
    /// </summary>
    internal class MSGChangedEnumDataInfo
    {
        internal string EnumDataInfo { get; set; }
        public MSGChangedEnumDataInfo(string enumDataInfo)
        {
            EnumDataInfo = enumDataInfo;
        }
    }

    /// <summary>
    /// 重新获取数据绑定到Grid上
    /// </summary>
    internal class MSGReloadGrid
    {
    }
}
