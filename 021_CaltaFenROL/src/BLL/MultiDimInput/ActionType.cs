namespace CaltaFen.ROL.BLL.MultiDimInput
{
    /// <summary>
    /// 多维填报状态被修改时的操作类型(目前暂定，还未考虑监测表和实时采集表)
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// None also stands for a position that has no data yet; such an entry waits in the buffer
        /// until data arrives.
        /// </summary>
        None = 0, //redo,undo时转变成buffer中的操作,定位时,代表没有记录数据,则入到buffer中,直到有数据了,定位才有意义.
        Insert = 1, //在原有的基础上new一行
        Modified = 2, //修改数据
        DeleteOption = 3, //仅删除填报项的操作
        DeleteAll = 4, //clear整行,若仅含有填报项，则等同于DeleteOption
        /// <summary>
        /// Active remove: the value FormEditorBase.ResetMultiDimTempValue uses.
        /// </summary>
        activeRemove = 5,
        /// <summary>
        /// Del form dim row: the value FormEditorBaseHelper.DeleteFormData uses.
        /// </summary>
        DelFormDimRow = 6,
        /// <summary>
        /// Del whole form dim row: the value FormEditorBaseHelper.DeleteFormData uses.
        /// </summary>
        DelWholeFormDimRow = 7,
        /// <summary>
        /// Modify: the value FormEditorBase.SaveFormData uses.
        /// </summary>
        Modify = 8,
    }
}
