/*
 * Lets .NET code subscribe to the OnClick event of a COM object through its connection point. Init
 * finds the connection point on the first add. Each add advises a new IListEditorEvents_SinkHelper
 * that carries one delegate and keeps it in a list. Each remove unadvises the first matching
 * helper. Removing the last helper releases the point, so a later add runs Init again.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Collections;

namespace JQGridViewControl 
{
	internal sealed partial class IListEditorEvents_EventProvider: IListEditorEvents_Event, IDisposable 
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

			System.Guid
				guid = new System.Guid(0x1ddb74af, 0xd7cb, 0x407c, 0x81, 0x46, 0xa8, 0xf2,
                0xd8, 0x88, 0x22, 0x25);

        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out ConnectionPoint);

			// Init member variables

			m_ConnectionPoint = (IConnectionPoint)ConnectionPoint;
			m_aEventSinkHelpers  = new ArrayList();
		}

		public void add_OnClick(IListEditorEvents_OnClickEventHandler handler)
		{
			lock(this)
			{
            if (m_ConnectionPoint == null)
                Init();

			// Create the sink

			IListEditorEvents_SinkHelper
				helper = new IListEditorEvents_SinkHelper();
			Int32
				nCookie = 0;

			// Register for the event

			m_ConnectionPoint.Advise(helper, out nCookie);
			// The cookie returned by Advise is stored on the helper because remove needs it for
			// Unadvise.
			helper.m_dwCookie = nCookie;
			helper.m_OnClickDelegate = handler;

			// Save our event sink helper

			m_aEventSinkHelpers.Add(helper);
			}
		}

		public void remove_OnClick(IListEditorEvents_OnClickEventHandler handler)
		{
			lock(this)
			{
        if (m_aEventSinkHelpers != null)
        {
         int
            nCount = m_aEventSinkHelpers.Count;

            for(int i=0; i<nCount; i++)
            {
               IListEditorEvents_SinkHelper
                  helper = (IListEditorEvents_SinkHelper)m_aEventSinkHelpers[i];

               // Delegate Equals finds the first helper with an equal handler; adding the same
               // handler twice makes two helpers, and each remove detaches only one of them.
               if (helper.m_OnClickDelegate != null && helper.m_OnClickDelegate.Equals(handler))
               {
                  m_aEventSinkHelpers.RemoveAt(i);
                  m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                  // nCount was read before RemoveAt, so 1 means the list is now empty: the
                  // connection point is released and Init will run on the next add.
                  if (nCount == 1)
                  {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint  = null;
							m_aEventSinkHelpers = null;
                  }
                  break;
               }
            }
         }
			}
		}

		public IListEditorEvents_EventProvider( Object RCWConnectionPointContainer )
		{
        m_ConnectionPointContainer = (IConnectionPointContainer)RCWConnectionPointContainer;
		}

      public void Dispose()
      {
         GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
         GC.SuppressFinalize(this);
      }
	} // class IListEditorEvents_EventProvider
}
