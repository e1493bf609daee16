/*
 * Lets .NET code subscribe to the OnClick and OnExpanding events of a COM object through a single
 * connection point. Init runs on the first add: it finds the connection point and creates the
 * helper list, and both event kinds share that point and that list. Each add advises a new
 * ITreeEditorEvents_SinkHelper with only one of its two delegates set. Each remove unadvises the
 * first helper whose matching delegate equals the handler. All four accessors lock on this object,
 * so adds and removes cannot interleave.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Collections;

namespace JQGridViewControl 
{
	internal sealed partial class ITreeEditorEvents_EventProvider: ITreeEditorEvents_Event, IDisposable 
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

			// Interface ID of the event interface whose connection point Init requests from the
			// container.
			System.Guid
				guid = new System.Guid(0xa3e7242e, 0xd08e, 0x4e53, 0xa5, 0xf9, 0xfa, 0x39,
                0x91, 0x52, 0x67, 0xd2);

        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out ConnectionPoint);

			// Init member variables

			m_ConnectionPoint = (IConnectionPoint)ConnectionPoint;
			m_aEventSinkHelpers  = new ArrayList();
		}

		public void add_OnClick(ITreeEditorEvents_OnClickEventHandler handler)
		{
			lock(this)
			{
            // A null connection point means nothing is registered yet or everything was removed;
            // Init then rebuilds both fields.
            if (m_ConnectionPoint == null)
                Init();

			// Create the sink

			ITreeEditorEvents_SinkHelper
				helper = new ITreeEditorEvents_SinkHelper();
			Int32
				nCookie = 0;

			// Register for the event

			m_ConnectionPoint.Advise(helper, out nCookie);
			helper.m_dwCookie = nCookie;
			helper.m_OnClickDelegate = handler;

			// Save our event sink helper

			m_aEventSinkHelpers.Add(helper);
			}
		}

		public void remove_OnClick(ITreeEditorEvents_OnClickEventHandler handler)
		{
			lock(this)
			{
        if (m_aEventSinkHelpers != null)
        {
         int
            nCount = m_aEventSinkHelpers.Count;

            for(int i=0; i<nCount; i++)
            {
               ITreeEditorEvents_SinkHelper
                  helper = (ITreeEditorEvents_SinkHelper)m_aEventSinkHelpers[i];

               // Only helpers with a set OnClick delegate can match here, so OnExpanding helpers
               // in the shared list are skipped.
               if (helper.m_OnClickDelegate != null && helper.m_OnClickDelegate.Equals(handler))
               {
                  m_aEventSinkHelpers.RemoveAt(i);
                  m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                  // nCount covers helpers of both kinds. For example, one OnClick and one
                  // OnExpanding handler give nCount 2, so removing the click handler keeps the
                  // connection; removing the other then sees 1 and releases it.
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

		public void add_OnExpanding(ITreeEditorEvents_OnExpandingEventHandler handler)
		{
			lock(this)
			{
            if (m_ConnectionPoint == null)
                Init();

			// Create the sink

			ITreeEditorEvents_SinkHelper
				helper = new ITreeEditorEvents_SinkHelper();
			Int32
				nCookie = 0;

			// Register for the event

			m_ConnectionPoint.Advise(helper, out nCookie);
			helper.m_dwCookie = nCookie;
			// Only the expanding delegate is set, so this helper's OnClick stays a no-op.
			helper.m_OnExpandingDelegate = handler;

			// Save our event sink helper

			m_aEventSinkHelpers.Add(helper);
			}
		}

		public void remove_OnExpanding(ITreeEditorEvents_OnExpandingEventHandler handler)
		{
			lock(this)
			{
        if (m_aEventSinkHelpers != null)
        {
         int
            nCount = m_aEventSinkHelpers.Count;

            for(int i=0; i<nCount; i++)
            {
               ITreeEditorEvents_SinkHelper
                  helper = (ITreeEditorEvents_SinkHelper)m_aEventSinkHelpers[i];

               if (helper.m_OnExpandingDelegate != null && helper.m_OnExpandingDelegate.Equals(handler))
               {
                  m_aEventSinkHelpers.RemoveAt(i);
                  m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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

		public ITreeEditorEvents_EventProvider( Object RCWConnectionPointContainer )
		{
        m_ConnectionPointContainer = (IConnectionPointContainer)RCWConnectionPointContainer;
		}

      /// <summary>
      /// Dispose invokes the type's Finalize through reflection, then suppresses finalization so
      /// the runtime does not run it again.
      /// </summary>
      public void Dispose()
      {
         GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
         GC.SuppressFinalize(this);
      }
	} // class ITreeEditorEvents_EventProvider
}
