/*
 * Holds the months chosen in the apply-to-period dialog, which ApplyToPeriodModel reads on
 * OperateConfirm.
 */
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class ApplyToPeriodProvider : WebFromProvider, IApplyToPeriodProvider
    {
        #region key

        /// <summary>
        /// Null until set; the model treats null like an empty selection.
        /// </summary>
        string[] _CodeItems = null;
        /// <summary>
        /// 获取选择的时期（月份）数组
        /// </summary>
        public string[] GetPeriodItems {
            get {
                return _CodeItems;
            }
            set {
                _CodeItems = value;
            }
        }

        #endregion
    }
}
