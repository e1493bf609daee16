/*
 * Caches form editor parameter packages per instance, keyed by form id, filling them on demand
 * through FormParaHelper.LoadPara and emptying them with Clear.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
  public class FormParaCache
  {
    private Dictionary<int, FormParaPackage> _formParas = new Dictionary<int, FormParaPackage>();
    private FormParaHelper _editorHelper = new FormParaHelper();

    public FormParaCache()
    {
    }

    public void Clear()
    {
      _formParas.Clear();
    }

    /// <summary>
    /// 获取表单编辑器参数
    /// </summary>
    public FormParaPackage GetFormParas(int formId, bool reLoad)
    {
      FormParaPackage pa;
      // A miss or a forced reload goes to the helper. A null result returns null without touching
      // the dictionary, so after a failed reload of form 5 the earlier package stays cached and
      // the next plain call still returns it.
      if (reLoad || !_formParas.TryGetValue(formId, out pa))
      {
        //加载
        pa = _editorHelper.LoadPara(formId);
        if (pa == null)
        {
          return null;
        }
        if (_formParas.ContainsKey(formId))
        {
          //替代
          _formParas[formId] = pa;
        }
        else
        {
          _formParas.Add(formId, pa);
        }
      }

      return pa;
    }

    /// <summary>
    /// 获得表单
    /// </summary>
    public FormParaPackage GetFormParas(int formId)
    {
      return GetFormParas(formId, false);
    }
  }
}
