/*
 * Message carrying two flags, IsNext and IsKeepTree, both set by the constructor and publicly
 * settable afterwards.
 */
namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    public class ProcessContinueMsg
    {
        /// <summary>
        /// 是否下一步
        /// </summary>
        public bool IsNext { get; set; }

        public bool IsKeepTree { get; set; }

        /// <param name="isNext"></param>
        /// <param name="isKeep"></param>
        public ProcessContinueMsg(bool isNext, bool isKeep)
        {
            IsNext = isNext;
            IsKeepTree = isKeep;
        }
    }
}
