/*
 * Plugin services that open an IWindow as a popup with a caption and border style and return its
 * DialogResult, and that expose the working task ID and an extended toolbar.
 */
using System;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Plugin;
using System.Windows.Forms;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
  
     public interface ICsPFSServices : IPFSServices,IPluginModel {
     
     
         /// <summary>
         /// 打开弹出窗口
         /// </summary>
         /// <param name="window"></param>
         /// <param name="caption"></param>
         /// <param name="borderStyle"></param>
         /// <returns></returns>
        DialogResult OpenWindow(IWindow window, String caption, FormBorderStyle borderStyle);

        /// <summary>
        /// 当前任务的唯一标识
        /// </summary>
        int WorkingTaskId { get; }
        IPFSToolBarEx ToolBarEx { get; }
     }
}
