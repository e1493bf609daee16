namespace DraviLio
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class IBillPrinterEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink helper still connected and releases the connection point, as the
        /// event provider of an imported type library does when it goes away; afterwards the
        /// provider holds no connection, so a second call does nothing.
        /// </summary>
        private void Cleanup()
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    return;
                foreach (IBillPrinterEvents_SinkHelper sink in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
