/*
 * Studio contract that hides the base Services and FormSelector members with the plugin-specific
 * CS service and form selector types.
 */
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New.Plugin.CS
{
	public interface ICsPluggableFormStudio : IPluggableFormStudio, IStudio
	{
	    /// <summary>
	    /// 服务
        /// </summary>
	    new ICsPFSServices Services { get; }

	    /// <summary>
	    /// 表单选择器
        /// </summary>
	    new ICsFormSelector FormSelector { get; }
		
	}

}
