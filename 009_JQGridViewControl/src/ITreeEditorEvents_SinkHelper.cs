/*
 * COM sink for ITreeEditorEvents that relays OnClick and OnExpanding to their delegate fields,
 * doing nothing for an event whose field is null.
 */
using System.Runtime.InteropServices;

namespace JQGridViewControl
{
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class ITreeEditorEvents_SinkHelper : ITreeEditorEvents
    {
        public ITreeEditorEvents_OnClickEventHandler m_OnClickDelegate;
        public ITreeEditorEvents_OnExpandingEventHandler m_OnExpandingDelegate;

        public int m_dwCookie;

        public void
        OnClick()
        {
            if (m_OnClickDelegate != null)
                m_OnClickDelegate();
        }
        /// <summary>
        /// ValueListIndex and CellValue are forwarded by value, and nothing is returned to the
        /// source.
        /// </summary>
        public void
        OnExpanding(int ValueListIndex, string CellValue)
        {
            if (m_OnExpandingDelegate != null)
                m_OnExpandingDelegate(ValueListIndex, CellValue);
        }

        /// <summary>
        /// Both delegates start null and the cookie starts at 0 until a provider assigns them.
        /// </summary>
        internal ITreeEditorEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnClickDelegate = null;
            this.m_OnExpandingDelegate = null;
        }
    }
}
