/*
 * Sink for IJQGridCellsEvents that holds just a connection cookie; it defines no delegates and
 * forwards no calls.
 */
using System.Runtime.InteropServices;

namespace JQGridViewControl
{
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IJQGridCellsEvents_SinkHelper : IJQGridCellsEvents
    {
        /// <summary>
        /// The internal constructor sets it to 0.
        /// </summary>
        public int m_dwCookie;

        internal IJQGridCellsEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }
}
