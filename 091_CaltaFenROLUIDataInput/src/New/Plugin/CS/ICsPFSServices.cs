/*
 * Plugin services that add opening a UI control as a window and registering a message listener for
 * a message type.
 */
using System;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.DataInput.New.Plugin.CS
{
	public interface ICsPFSServices : IPFSServices, IPluginModel
	{
	    void OpenWindow(UIControl window);

	    void RegMessageListener(String type, MessageListener listener);


	}

}
