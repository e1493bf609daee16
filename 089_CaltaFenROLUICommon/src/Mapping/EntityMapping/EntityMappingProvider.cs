/*
 * Web form provider that carries the entity-mapping page's state between the front end and the
 * server: the current entry selection code, the entities picked for deletion, and a message for
 * the page to show.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    public   class EntityMappingProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IEntityMappingProvider
    {
        /// <summary>
        /// 当前选择的分录控件编码
        /// </summary>
        public string PageInfo { get; set; }

        /// <summary>
        /// 删除界面中选择的实体
        /// </summary>
        public string DelEntitySelectInfo { get; set; }

        /// <summary>
        /// 提示前端界面显示的字符串
        /// </summary>
        public string AlertMessage { get; set; }
    }
}
