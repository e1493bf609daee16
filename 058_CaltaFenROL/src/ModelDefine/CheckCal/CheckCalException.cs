/*
 * Defines an ApplicationException subtype that exposes its message through a read-only Msg
 * property, plus a class of Chinese error-message constants.
 */
using System;

namespace CaltaFen.ROL.ModelDefine.CheckCal {
    public class CheckCalException : ApplicationException{


        private string _Msg;
        public string Msg
        {
            get { return _Msg; }
        }

        /// <summary>
        /// The message goes both to the base class and to _Msg, so Msg and Message return the same
        /// text.
        /// </summary>
        public CheckCalException(string message) : base(message) {
            this._Msg = message;
        }
     }


    /// <summary>
    /// 校核异常信息
    /// </summary>
    public class CheckCalExceptionMsg {

        public const string CreateWizardFinishError = "创建向导结束处理类出错";

        public const string OutOfTheStepRange = "超出步骤范围";
            


    }
}
