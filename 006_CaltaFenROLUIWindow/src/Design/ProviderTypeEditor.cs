using System;
using System.Drawing.Design;
using System.ComponentModel;

namespace CaltaFen.ROL.UI.Window.Design
{
    /// <summary>
    /// 数据提供器类型选择编辑器
    /// </summary>
    public class ProviderTypeEditor : UITypeEditor
    {
        /// <summary>Gets the editor style used by the EditValue method.</summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>Edits the specified object's value using the editor style indicated by the GetEditStyle method.</summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Each edit builds a new proxy from the current application domain's "DesignService"
            // slot.
            var serivce = new DesignServiceProxy();
            if (serivce.Config(true))
            {
                // A null selection keeps the old value, so cancelling does not clear the property.
                return serivce.ProviderTypeSelector((string)value) ?? value;
            }
            // The base UITypeEditor returns the value unchanged.
            return base.EditValue(context, provider, value);
        }
    }
}
