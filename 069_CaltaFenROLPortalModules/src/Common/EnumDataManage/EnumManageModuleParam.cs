/*
 * Declares the parameter set of the enum data management module, made of one enum-typed parameter.
 * The parameter's definition, EnumParaDefine, supplies the choices a user can pick.
 * GetScriptObjects yields a fixed "default" item, then one tree item per isolated enum table from
 * Common.GetIsolatedEnumTableList, and finishes with the DataItem.ON_SUCCESS marker.
 */
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.Portal.Modules.Common.EnumDataManage
{
    /// <summary>
    /// 枚举数据管理模块参数
    /// </summary>
    public class EnumManageModuleParam : ModelParamType
    {
        private const string ParaName_Enum = "EnumManage";

        /// <summary>
        /// Hands the module key and a one-element definition array to the base class; the single
        /// parameter is named by ParaName_Enum and typed ParaDataType.EnumType.
        /// </summary>
        public EnumManageModuleParam()
            : base("EnumDataManage", new[] {
				
                new EnumParaDefine(ParaName_Enum, ParaDataType.EnumType)
               
			})
        { }
    }

    /// <summary>
    /// 枚举参数设置
    /// </summary>
    public class EnumParaDefine : ParaDefine
    {
        /// <summary>
        /// Sets none of the base name, type, title or define type.
        /// </summary>
        public EnumParaDefine()
        { }

        public EnumParaDefine(string paramName
            , ParaDataType paramType)
        {
            base.ParamName = paramName;
            base.ParamType = paramType;
            base.ParamTitle = "枚举";
            base.ParaDefineType = "Enum";
        }
        /// <summary>
        /// 获取实体列表
        /// </summary>
        public override System.Collections.Generic.IEnumerable<UI.Model.ResultData> GetScriptObjects(string taskGrp, int task, string period, Nep.IContext rolContext)
        {
            // The "default" entry comes first, so a no-enum choice is offered even when no
            // isolated enum table exists.
            yield return new UI.Controls.TreeItem
            {
                Key = "default",
                HasChildren = false,
                Title = "不设置"
            };

            //将当前系统已经定义的独立枚举表加入到下拉列表中
            var iso = Common.GetIsolatedEnumTableList();

            foreach (var i in iso)
            {
                var item = new UI.Controls.TreeItem
                {
                    Key = i.ID.ToString(),
                    HasChildren = false,
                    Title = i.Title,
                    ImgClassName = "",
                    ToolTip = string.Format("任务{{{0},{1}}}", i.ID, i.Title)
                };
                yield return item;
            }
            // Yielded after all table items; as an iterator, the method reads the table list only
            // when a caller enumerates it.
            yield return UI.Controls.Data.DataItem.ON_SUCCESS;
        }
    }
}
