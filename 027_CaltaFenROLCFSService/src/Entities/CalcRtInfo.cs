/*
 * Carries one status report from a calculation: a message kind, its text and a progress number.
 * The parameterless constructor gives a Normal message with empty text and progress 0, while the
 * other constructor takes all three at once.
 */
using System;
using CaltaFen.ROL.CFS.ProBar;

namespace CaltaFen.ROL.CFS.Service.Entities
{
	[Serializable]
    public class CalcRtInfo
    {
        private MessageType _msgType;
        /// <summary>
        ///消息类型
        /// </summary>
        public MessageType MsgType
        {
            get { return _msgType; }
            set { _msgType = value; }
        }

        private string _msg;
        /// <summary>
        /// 消息正文
        /// </summary>
        public string Msg
        {
            get { return _msg; }
            set { _msg = value; }
        }

        private int _prog;
        /// <summary>
        /// 进度，若消息类型为正常，则本值为完成百分比
        /// </summary>
        public int Prog
        {
            get { return _prog; }
            set { _prog = value; }
        }

        /// <summary>
        /// Stores the arguments as given; a null message or a value outside 0 to 100 is not checked
        /// here.
        /// </summary>
        public CalcRtInfo(MessageType typ, string message, int value)
        {
            this._msgType = typ;
            this._msg = message;
            this._prog = value;
        }

        public CalcRtInfo()
        {
            this._msgType = MessageType.Normal;
            this._msg = "";
            this._prog = 0;
        }
    }
    
}
