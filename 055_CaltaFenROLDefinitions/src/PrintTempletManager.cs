/*
 * Hands out one cached print template controller for design time and one for run time, each
 * created with the matching ParamType on its first request. The reset methods drop a cached
 * controller so that the next Get call builds a new one.
 */
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /**
     * 打印模块管理的对外类
     * */
    public class PrintTempletManager :  IPrintTempletManager
    {
        IPrintTempletRunTimeController _runtimePrintCtrl;
        IPrintTempletRunTimeController _designTimePrintCtrl;
       
        #region 操作类获取

        public IPrintTempletRunTimeController GetDesignTimeController()
        {
            if (this._designTimePrintCtrl == null)
            {
                this._designTimePrintCtrl = new PrintTempletRuntimeController(ParamType.DesignTime);
            }
            return this._designTimePrintCtrl;
        }

        public IPrintTempletRunTimeController GetRuntimeController()
        {
            if (this._runtimePrintCtrl == null)
            {
                this._runtimePrintCtrl = new PrintTempletRuntimeController(ParamType.RunTime);
            }
            return this._runtimePrintCtrl;
        }
        #endregion

        /// <summary>
        /// Clearing the field only discards the cache; any caller still holding the old controller
        /// keeps using it.
        /// </summary>
        public void ResetDesignTimeController()
        {
            _designTimePrintCtrl = null;
        }

        public void ResetRunTimeController()
        {
            _runtimePrintCtrl = null;
        }
    }
}
