/*
 * Two group-change messages: one carries an integer group id and the other a group id string. Each
 * value is set by the constructor and read back through a getter only, so neither can change after
 * it is sent.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    /// <summary>
    /// 录入表分组改变时发送此消息
    /// </summary>
    public class MsgFormGroupChange
    {
        private int _GroupId;
        /// <summary>
        /// 选择的组
        /// </summary>
        public int GroupId
        {
            get { return _GroupId; }
        }

        public MsgFormGroupChange(int groupId)
        {
            _GroupId = groupId;
        }
    }

    public class MsgFormGroupTabChange
    {
        private readonly string formGroupID;
        public string FormGroupID
        {
            get { return formGroupID; }
        }

        public MsgFormGroupTabChange(string id)
        {
            formGroupID = id;
        }
    }

    
} 
