/*
 * Declares the gather-related system options through attributes and exposes each one as a static
 * read-only property. Each property fetches its current value from SystemOptionManager on every
 * access, using the same key and group as its attribute.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Gather
{
    public class GatherOption
    {
        /// <summary>
        /// Group name shared by every attribute and lookup here. A getter only finds its option
        /// when its key and group match the attribute's.
        /// </summary>
        const string gatherOptionGroup = "审核运算汇总";

        [SystemOption("SelectGatherShowNotHEnity", "选择汇总显示非汇总节点", gatherOptionGroup
            , false)]
        public static bool SelectGatherShowNotHEnity
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("SelectGatherShowNotHEnity", gatherOptionGroup); }
        }

        [SystemOption("DefaultGatherDirection", "节点汇总默认汇总方向", gatherOptionGroup, "ToBalance", 1
            , ListItems = new string[] { "ToGroup|汇总至集团", "ToBalance|调整到差额表" })]
        public static string DefaultGatherDirection
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("DefaultGatherDirection", gatherOptionGroup);
            }
        }

        [SystemOption("CalculateAfterNodeGather", "汇总完执行运算", gatherOptionGroup, false)]
        public static bool CalculateAfterNodeGather
        {
            get { return SystemOptionManager.GetSystemOptionValue<bool>("CalculateAfterNodeGather", gatherOptionGroup); }
        }
    }
}
