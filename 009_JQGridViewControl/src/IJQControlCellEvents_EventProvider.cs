using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Collections;

namespace JQGridViewControl 
{
	internal sealed partial class IJQControlCellEvents_EventProvider: IJQControlCellEvents_Event, IDisposable 
	{

		IConnectionPoint 
			m_ConnectionPoint;

		// The dynamically obtained IConnectionPointContainer interface
			
		private IConnectionPointContainer
			m_ConnectionPointContainer;	

		// The ArrayList of event sink helpers
			
		private ArrayList
			m_aEventSinkHelpers;
		
		//
		// Initiailize the event provider
		//

		private void Init()
		{
			// Ask the connection point container for our interface

			IConnectionPoint
				ConnectionPoint = null;

			// IID of the event interface; FindConnectionPoint looks the connection point up by it.
			System.Guid
				guid = new System.Guid(0x5590d0a5, 0x2649, 0x41b0, 0xa7, 0xee, 0x62, 0x8a,
                0x56, 0xa3, 0xb1, 0xf2);

        // A failing HRESULT throws here, before the assignments below, so both fields stay null.
        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out ConnectionPoint);

			// Init member variables

			m_ConnectionPoint = (IConnectionPoint)ConnectionPoint;
			m_aEventSinkHelpers  = new ArrayList();
		}

		public IJQControlCellEvents_EventProvider( Object RCWConnectionPointContainer )
		{
        m_ConnectionPointContainer = (IConnectionPointContainer)RCWConnectionPointContainer;
		}

      public void Dispose()
      {
         // C# cannot call Finalize directly, so reflection runs it now; SuppressFinalize then
         // keeps the GC from running it again.
         GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
         GC.SuppressFinalize(this);
      }
	} // class IJQControlCellEvents_EventProvider
}
