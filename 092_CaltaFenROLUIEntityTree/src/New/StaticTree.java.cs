/*
 * Answers a GetJS request by putting the tree text for Provider["ProviderEntityID"] into
 * Provider["ProviderValue"]. The text is built dynamically when both an operation and a current
 * period are given. Otherwise it is the cached static tree for that entity view, decoded from
 * UTF-8 bytes. Each call also stores the result in _jsStr.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Core;
using System.IO;
using System.Text;
using System;
using CaltaFen.ROL.UI.EntityTree.CS.EntitySelect;
using CaltaFen.ROL.UI.EntityTree.CS.StaticTree;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// 实体树静态化相关Model
    /// </summary>
    public class ModelStaticTree : Model
    {
        /// <summary>
        /// 实体树静态化文件路径
        /// </summary>
        private string _filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Common\\StaticTree\\entitys");
        /// <summary>
        /// 实体树静态化字符串
        /// </summary>
        private string _jsStr;

        /// <summary>
        /// 根据实体ID读取文件内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string GetFileById(int id)
        {
            string curPeriod = Provider["CurPeriod"] != null ? Provider["CurPeriod"].ToString() : string.Empty;
            int operation = -2;
            // The dynamic tree is used only when "Operation" parses as an integer and "CurPeriod"
            // is non-empty. If either is missing, the cached tree is used and the -2 start value
            // is never passed.
            if ((Provider["Operation"] != null) && (!string.IsNullOrEmpty(Provider["Operation"].ToString())) && int.TryParse(Provider["Operation"].ToString(), out operation) && (!string.IsNullOrEmpty(curPeriod)))
            {
                _jsStr = CaltaFen.ROL.BLL.EnumDataHtmlGenerator.GetDynamicTreeByEntityId(id, Context, operation, curPeriod);
            }
            else
            {
                // The cache returns bytes, which are decoded as UTF-8 into the returned string.
                _jsStr = Encoding.UTF8.GetString(CaltaFen.ROL.UI.EntityTree.StaticTree.StaticTreeCacheManager.GetStaticTreeInfoByEntityViewId(Context, id));
            }
            return _jsStr;
        }

        public override void Action(string name)
        {
            switch (name)
            {
                case StaticTreeConst.ActionGetJs:
                    // Convert.ToInt32 gives 0 for a null value, so a missing id asks for entity
                    // view 0.
                    int entityID = Convert.ToInt32(Provider["ProviderEntityID"]);
                    Provider["ProviderValue"] = GetFileById(entityID);
                    break;
            }
        }
    }
}
