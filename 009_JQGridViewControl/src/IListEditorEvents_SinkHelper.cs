/*
 * COM sink for IListEditorEvents; its OnClick calls m_OnClickDelegate when it is set and does
 * nothing otherwise.
 */
using System.Runtime.InteropServices;

namespace JQGridViewControl
{
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IListEditorEvents_SinkHelper : IListEditorEvents
    {
        public IListEditorEvents_OnClickEventHandler m_OnClickDelegate;

        /// <summary>
        /// Cookie from Advise, kept so the provider can Unadvise this exact sink.
        /// </summary>
        public int m_dwCookie;

        public void
        OnClick()
        {
            if (m_OnClickDelegate != null)
                m_OnClickDelegate();
        }

        /// <summary>
        /// Starts unconnected, with cookie 0 and no delegate.
        /// </summary>
        internal IListEditorEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnClickDelegate = null;
        }
    }
}
