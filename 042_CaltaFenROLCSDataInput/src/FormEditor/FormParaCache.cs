/*
 * Keeps form metadata packages loaded through FormEditorHelper in a dictionary keyed by form id,
 * so repeated requests reuse the stored package unless a reload is asked for. Clear empties the
 * store, so the next request for any id loads again.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    /// <summary>
    /// 录入元数据缓存
    /// </summary>
    public class FormParaCache
    {
        private Dictionary<int, FormParaPackage> _formParas = new Dictionary<int, FormParaPackage>();

        private FormEditorHelper _editorHelper = new FormEditorHelper();

        public FormParaCache()
        { }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public void Clear()
        {
            _formParas.Clear();
        }

        /// <summary>
        /// 加载录入元数据
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public FormParaPackage GetFormParas(int formId, bool reLoad)
        {
            FormParaPackage formPara;
            // Loads when a reload is forced or the id is absent; for example, a second call for id
            // 5 with reLoad false returns the stored package without loading.
            if (reLoad || !_formParas.TryGetValue(formId, out formPara))
            {
                formPara = _editorHelper.LoadPara(formId);
                // A failed load returns null and leaves any earlier entry for this id in place.
                if (formPara == null)
                {
                    return null;
                }
                else
                {
                    if (_formParas.ContainsKey(formId))
                    {
                        _formParas[formId] = formPara;
                    }
                    else
                    {
                        _formParas.Add(formId, formPara);
                    }
                }
            }

            return formPara;
        }

        public FormParaPackage GetFormParas(int formId)
        {
            return GetFormParas(formId, false);
        }
    }
}
