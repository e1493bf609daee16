/*
 * Message carrying an integer enum view id, stored by the constructor; the backing field is not
 * readonly, but nothing in the class changes it after construction.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    /// <summary>
    /// 枚举值改变，则发送把EnumView设为枚举视图的值的消息出去,枚举视图Id
    /// </summary>
    public class MsgEnumViewIdChange
    {
        private int _EnumViewId;
        /// <summary>
        /// 视图Id
        /// </summary>
        public int EnumViewId
        {
            get { return _EnumViewId; }
        }
        public MsgEnumViewIdChange(int enumId)
        {
            _EnumViewId = enumId;
        }


    }
}
