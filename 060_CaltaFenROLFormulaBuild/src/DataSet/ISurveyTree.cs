using System.Collections.Generic;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;

namespace CaltaFen.ROL.FormulaBuild.DataSet {
    /// <summary>
    /// 调查表树型接口
    /// </summary>
    public interface ISurveyTree {
        /// <summary>
        /// 取得根节点
        /// </summary>
        /// <returns></returns>
        List<IChooseItem> GetRootTreeItems();
        
        /// <summary>
        /// 根据ID取得子节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<IChooseItem> GetChildren(string id);
    }
}
