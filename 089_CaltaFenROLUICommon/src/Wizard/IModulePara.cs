/*
 * Exposes two read-only string references, ModuleRef and TabRef, and declares no other members.
 */
using CaltaFen.JavaLib.HttpUtility;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.ParameterTransform;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public interface IModulePara
    {
        /// <summary>
        /// 模块参数编号
        /// </summary>
        string ModuleRef { get; }

        /// <summary>
        /// 模块参数编号
        /// </summary>
        string TabRef { get; }
    }
}
