/*
 * Hands out one shared FormParaCache, creating it on the first call to NewFormParaCache and
 * returning that same instance on every later call.
 */
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.CS.DataInput.FormEditor;

namespace CaltaFen.ROL.CS.DataInput.DataCache.DataController
{
    /// <summary>
    /// 录入端控制器
    /// </summary>
    public class CsDataInputCacheManager
    {
        #region 录入页面元数据配置信息

        /// <summary>
        /// Stays null until the first NewFormParaCache call and is not replaced afterwards.
        /// </summary>
        private static FormParaCache _formParaCache;

        public static FormParaCache NewFormParaCache()
        {
            if (_formParaCache == null)
            {
                _formParaCache = new FormParaCache();
            }

            return _formParaCache;
        }

        #endregion
    }
}
