/*
 * Immutable message object holding the id of the entry form being chosen; the constructor stores
 * the value once, and the property only reads it afterwards.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    /// <summary>
    /// 当录入表选择界面的录入表下拉列表正在用户选择时，向右侧树退出此信息，右侧树非报表绑定树时，刷新右侧树信息
    /// </summary>
    public class MSGFormChooseChange
    {
        private readonly string selectFormItemID;

        public string SelectFormItemID
        {
            get { return selectFormItemID; }
        }
        public MSGFormChooseChange(string selectFormId)
        {
            selectFormItemID = selectFormId;
        }
    }
}
