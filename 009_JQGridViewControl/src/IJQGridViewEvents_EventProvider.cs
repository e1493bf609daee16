namespace JQGridViewControl
{
	using System;
	using System.Collections;
	using System.Threading;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	internal sealed partial class IJQGridViewEvents_EventProvider : IJQGridViewEvents_Event, System.IDisposable
	{
		/// <summary>
		/// The control's connection-point container, set once in the constructor and never cleared.
		/// Only this field is used to find the connection point again after the last handler is
		/// removed.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// One sink helper per add call, for every event kind in one list, each holding its own
		/// Advise cookie. It is null before the first add and after the last remove. It is non-null
		/// exactly when m_ConnectionPoint is non-null, outside of Init.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// The connection point for the grid's event interface. It is found lazily on the first add
		/// and released when the helper list becomes empty.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		#region Implementation of IDisposable
		/// <summary>
		/// Runs Finalize through reflection (C# cannot call it directly), then tells the runtime not
		/// to finalize this object again later.
		/// </summary>
		public void Dispose()
		{
			GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			// Without this, the garbage collector would still queue the object for finalization
			// after Dispose has already run Finalize.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Implementation of IJQGridViewEvents_Event

		/// <summary>
		/// Initialise the object- connect the event handling interface
		/// to the COM control
		/// </summary>
		private void Init()
		{
			// Filled by FindConnectionPoint. It stays null if that call throws.
			IConnectionPoint oPoint = null;
			// The IID of the source event interface whose connection point is requested.
			// Guid(byte[]) needs exactly 16 bytes, in the byte order that constructor defines.
			Guid oSrcIID = new Guid(new byte[]{ 0xf4, 0x88, 0xd, 0xf5,  //表示GUID
			   0x40, 0xae,
			   0x80, 0x46, 0x83, 0xf6, 0x97,
			   0x24, 0x10, 0xf7, 0xaa, 0xb });
			// The interop signature turns a failing HRESULT into a COMException. In that case
			// m_ConnectionPoint stays null, the list is not created, and the next add simply calls
			// Init again.
			m_ConnectionPointContainer.FindConnectionPoint(ref oSrcIID, out oPoint);
			m_ConnectionPoint = (IConnectionPoint)oPoint;
			// Created only after the connection point was found, so both fields become non-null
			// together. A fresh list replaces the one cleared by the last remove.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnConvertShowText4js(IJQGridViewEvents_OnConvertShowText4jsEventHandler EventSink)
		{
			// All add and remove methods, for every event, lock this same object. They share the
			// helper list and the connection point, so a subscription and the release of the
			// connection point can never interleave.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					// Runs on the very first add, and again on the first add after the last remove
					// cleared the connection point.
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Every add call advises a new helper of its own, so the control holds one
				// connection per subscription, not one per event. If Advise throws, nothing is
				// stored and the finally block still releases the lock.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				// The cookie is kept on the helper, because remove needs exactly this value to
				// Unadvise this one connection.
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnConvertShowText4jsDelegate = EventSink;
				// Only helpers in this list can be found and unadvised later. The list also keeps
				// each helper reachable while the control holds it.
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				// In a finally block so that an exception from Init or Advise never leaves the
				// shared lock held.
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnConvertShowText4js(IJQGridViewEvents_OnConvertShowText4jsEventHandler DelegateToRemove)
		{
			// The same lock as every add method, so the list and connection point cannot change
			// during the search.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Counted before removal, across helpers for every event. A count of 1
					// therefore means the list is empty after RemoveAt. The loop may use this
					// pre-removal bound because it breaks right after removing.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Helpers made for other events have this field null and are skipped.
						// Delegate equality compares target and method, so a new delegate built
						// from the same method and target also matches. Removing null, or a
						// handler never added, matches nothing and changes nothing.
						if (
							(oSinkHelper.m_OnConvertShowText4jsDelegate != null) &&
							(oSinkHelper.m_OnConvertShowText4jsDelegate.Equals(DelegateToRemove)))
						{
							// Only the first match goes. A handler added twice has two helpers and
							// two cookies, and needs two remove calls.
							m_aEventSinkHelpers.RemoveAt(i);
							// This ends only the connection made by the matching add call. Other
							// subscriptions keep their own cookies.
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								// Reached only when no subscription of any event remains. For
								// example, with one BeforeCopy and one AfterCopy handler, removing
								// either leaves the count at 1 and keeps the connection. Clearing
								// both fields lets the next add start over through Init.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnGetCellEditor4js(IJQGridViewEvents_OnGetCellEditor4jsEventHandler EventSink)
		{
			// Same add pattern as above: lock, connect on first use, then one Advise per call.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice gives
				// two connections.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnGetCellEditor4jsDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnGetCellEditor4js(IJQGridViewEvents_OnGetCellEditor4jsEventHandler DelegateToRemove)
		{
			// Same lock as every other add and remove.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// A count of 1 before removal means this was the last subscription of any
					// event, not just of this one.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnGetCellEditor4jsDelegate != null) &&
							(oSinkHelper.m_OnGetCellEditor4jsDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnExpandingNode4js(IJQGridViewEvents_OnExpandingNode4jsEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnExpandingNode4jsDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnExpandingNode4js(IJQGridViewEvents_OnExpandingNode4jsEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnExpandingNode4jsDelegate != null) &&
							(oSinkHelper.m_OnExpandingNode4jsDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeDrawCell(IJQGridViewEvents_BeforeDrawCellEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeDrawCellDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeDrawCell(IJQGridViewEvents_BeforeDrawCellEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeDrawCellDelegate != null) &&
							(oSinkHelper.m_BeforeDrawCellDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeDataChange4js(IJQGridViewEvents_BeforeDataChange4jsEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeDataChange4jsDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeDataChange4js(IJQGridViewEvents_BeforeDataChange4jsEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeDataChange4jsDelegate != null) &&
							(oSinkHelper.m_BeforeDataChange4jsDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnGetCellData(IJQGridViewEvents_OnGetCellDataEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnGetCellDataDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnGetCellData(IJQGridViewEvents_OnGetCellDataEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnGetCellDataDelegate != null) &&
							(oSinkHelper.m_OnGetCellDataDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnSetCellData(IJQGridViewEvents_OnSetCellDataEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnSetCellDataDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnSetCellData(IJQGridViewEvents_OnSetCellDataEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnSetCellDataDelegate != null) &&
							(oSinkHelper.m_OnSetCellDataDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeCopy(IJQGridViewEvents_BeforeCopyEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeCopyDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeCopy(IJQGridViewEvents_BeforeCopyEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds. With an AfterCopy handler still added, removing this
					// one keeps the connection.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeCopyDelegate != null) &&
							(oSinkHelper.m_BeforeCopyDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterCopy(IJQGridViewEvents_AfterCopyEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterCopyDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterCopy(IJQGridViewEvents_AfterCopyEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterCopyDelegate != null) &&
							(oSinkHelper.m_AfterCopyDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforePaste(IJQGridViewEvents_BeforePasteEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforePasteDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforePaste(IJQGridViewEvents_BeforePasteEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforePasteDelegate != null) &&
							(oSinkHelper.m_BeforePasteDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterPaste(IJQGridViewEvents_AfterPasteEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterPasteDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterPaste(IJQGridViewEvents_AfterPasteEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterPasteDelegate != null) &&
							(oSinkHelper.m_AfterPasteDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeClear(IJQGridViewEvents_BeforeClearEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeClearDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeClear(IJQGridViewEvents_BeforeClearEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeClearDelegate != null) &&
							(oSinkHelper.m_BeforeClearDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterClear(IJQGridViewEvents_AfterClearEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterClearDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterClear(IJQGridViewEvents_AfterClearEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterClearDelegate != null) &&
							(oSinkHelper.m_AfterClearDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnDblClick(IJQGridViewEvents_OnDblClickEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnDblClickDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnDblClick(IJQGridViewEvents_OnDblClickEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnDblClickDelegate != null) &&
							(oSinkHelper.m_OnDblClickDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnKeyPress(IJQGridViewEvents_OnKeyPressEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnKeyPressDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnKeyPress(IJQGridViewEvents_OnKeyPressEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnKeyPressDelegate != null) &&
							(oSinkHelper.m_OnKeyPressDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnResize(IJQGridViewEvents_OnResizeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnResizeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnResize(IJQGridViewEvents_OnResizeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnResizeDelegate != null) &&
							(oSinkHelper.m_OnResizeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnColHeadChange(IJQGridViewEvents_OnColHeadChangeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnColHeadChangeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnColHeadChange(IJQGridViewEvents_OnColHeadChangeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnColHeadChangeDelegate != null) &&
							(oSinkHelper.m_OnColHeadChangeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnColTailChange(IJQGridViewEvents_OnColTailChangeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnColTailChangeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnColTailChange(IJQGridViewEvents_OnColTailChangeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnColTailChangeDelegate != null) &&
							(oSinkHelper.m_OnColTailChangeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnRowHeadChange(IJQGridViewEvents_OnRowHeadChangeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnRowHeadChangeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnRowHeadChange(IJQGridViewEvents_OnRowHeadChangeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnRowHeadChangeDelegate != null) &&
							(oSinkHelper.m_OnRowHeadChangeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnRowTailChange(IJQGridViewEvents_OnRowTailChangeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnRowTailChangeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnRowTailChange(IJQGridViewEvents_OnRowTailChangeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnRowTailChangeDelegate != null) &&
							(oSinkHelper.m_OnRowTailChangeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnEditorButtonClick(IJQGridViewEvents_OnEditorButtonClickEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnEditorButtonClickDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnEditorButtonClick(IJQGridViewEvents_OnEditorButtonClickEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnEditorButtonClickDelegate != null) &&
							(oSinkHelper.m_OnEditorButtonClickDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnGetEditData(IJQGridViewEvents_OnGetEditDataEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnGetEditDataDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnGetEditData(IJQGridViewEvents_OnGetEditDataEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnGetEditDataDelegate != null) &&
							(oSinkHelper.m_OnGetEditDataDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnSetEditData(IJQGridViewEvents_OnSetEditDataEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnSetEditDataDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnSetEditData(IJQGridViewEvents_OnSetEditDataEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnSetEditDataDelegate != null) &&
							(oSinkHelper.m_OnSetEditDataDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterColScroll(IJQGridViewEvents_AfterColScrollEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterColScrollDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterColScroll(IJQGridViewEvents_AfterColScrollEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterColScrollDelegate != null) &&
							(oSinkHelper.m_AfterColScrollDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeColScroll(IJQGridViewEvents_BeforeColScrollEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeColScrollDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeColScroll(IJQGridViewEvents_BeforeColScrollEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeColScrollDelegate != null) &&
							(oSinkHelper.m_BeforeColScrollDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterRowScroll(IJQGridViewEvents_AfterRowScrollEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterRowScrollDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterRowScroll(IJQGridViewEvents_AfterRowScrollEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterRowScrollDelegate != null) &&
							(oSinkHelper.m_AfterRowScrollDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeRowScroll(IJQGridViewEvents_BeforeRowScrollEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeRowScrollDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeRowScroll(IJQGridViewEvents_BeforeRowScrollEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeRowScrollDelegate != null) &&
							(oSinkHelper.m_BeforeRowScrollDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterSelectCell(IJQGridViewEvents_AfterSelectCellEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterSelectCellDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterSelectCell(IJQGridViewEvents_AfterSelectCellEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterSelectCellDelegate != null) &&
							(oSinkHelper.m_AfterSelectCellDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeSelectCell(IJQGridViewEvents_BeforeSelectCellEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeSelectCellDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeSelectCell(IJQGridViewEvents_BeforeSelectCellEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeSelectCellDelegate != null) &&
							(oSinkHelper.m_BeforeSelectCellDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterSelectField(IJQGridViewEvents_AfterSelectFieldEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterSelectFieldDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterSelectField(IJQGridViewEvents_AfterSelectFieldEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterSelectFieldDelegate != null) &&
							(oSinkHelper.m_AfterSelectFieldDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeSelectField(IJQGridViewEvents_BeforeSelectFieldEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeSelectFieldDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeSelectField(IJQGridViewEvents_BeforeSelectFieldEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeSelectFieldDelegate != null) &&
							(oSinkHelper.m_BeforeSelectFieldDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnMouseUp(IJQGridViewEvents_OnMouseUpEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnMouseUpDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnMouseUp(IJQGridViewEvents_OnMouseUpEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnMouseUpDelegate != null) &&
							(oSinkHelper.m_OnMouseUpDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnMouseDown(IJQGridViewEvents_OnMouseDownEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnMouseDownDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnMouseDown(IJQGridViewEvents_OnMouseDownEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnMouseDownDelegate != null) &&
							(oSinkHelper.m_OnMouseDownDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnMouseMove(IJQGridViewEvents_OnMouseMoveEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnMouseMoveDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnMouseMove(IJQGridViewEvents_OnMouseMoveEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnMouseMoveDelegate != null) &&
							(oSinkHelper.m_OnMouseMoveDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnKeyUp(IJQGridViewEvents_OnKeyUpEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnKeyUpDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnKeyUp(IJQGridViewEvents_OnKeyUpEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnKeyUpDelegate != null) &&
							(oSinkHelper.m_OnKeyUpDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnKeyDown(IJQGridViewEvents_OnKeyDownEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnKeyDownDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnKeyDown(IJQGridViewEvents_OnKeyDownEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnKeyDownDelegate != null) &&
							(oSinkHelper.m_OnKeyDownDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnCellClick(IJQGridViewEvents_OnCellClickEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnCellClickDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnCellClick(IJQGridViewEvents_OnCellClickEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnCellClickDelegate != null) &&
							(oSinkHelper.m_OnCellClickDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_BeforeDataChange(IJQGridViewEvents_BeforeDataChangeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_BeforeDataChangeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_BeforeDataChange(IJQGridViewEvents_BeforeDataChangeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_BeforeDataChangeDelegate != null) &&
							(oSinkHelper.m_BeforeDataChangeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterDataChange(IJQGridViewEvents_AfterDataChangeEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterDataChangeDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterDataChange(IJQGridViewEvents_AfterDataChangeEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterDataChangeDelegate != null) &&
							(oSinkHelper.m_AfterDataChangeDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterColDelete(IJQGridViewEvents_AfterColDeleteEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterColDeleteDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterColDelete(IJQGridViewEvents_AfterColDeleteEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterColDeleteDelegate != null) &&
							(oSinkHelper.m_AfterColDeleteDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterRowDelete(IJQGridViewEvents_AfterRowDeleteEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterRowDeleteDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterRowDelete(IJQGridViewEvents_AfterRowDeleteEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterRowDeleteDelegate != null) &&
							(oSinkHelper.m_AfterRowDeleteDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterColInsert(IJQGridViewEvents_AfterColInsertEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, so adding this handler twice needs
				// two removes.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterColInsertDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterColInsert(IJQGridViewEvents_AfterColInsertEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterColInsertDelegate != null) &&
							(oSinkHelper.m_AfterColInsertDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_AfterRowInsert(IJQGridViewEvents_AfterRowInsertEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_AfterRowInsertDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_AfterRowInsert(IJQGridViewEvents_AfterRowInsertEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_AfterRowInsertDelegate != null) &&
							(oSinkHelper.m_AfterRowInsertDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnGetCellEditor(IJQGridViewEvents_OnGetCellEditorEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// A separate helper and cookie for each call, even for an identical handler.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnGetCellEditorDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnGetCellEditor(IJQGridViewEvents_OnGetCellEditorEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Spans all event kinds, so the connection point is released only when nothing
					// at all remains subscribed.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnGetCellEditorDelegate != null) &&
							(oSinkHelper.m_OnGetCellEditorDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}


		/// <summary>
		/// Add the event using the connection point
		/// </summary>
		public void add_OnConvertShowText(IJQGridViewEvents_OnConvertShowTextEventHandler EventSink)
		{
			// Same add pattern: lazy Init, then one Advise per handler.
			Monitor.Enter(this);
			try
			{
				// Initialise myself if this is the
				// first event interface added
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Add the event
				IJQGridViewEvents_SinkHelper oSinkHelper = new IJQGridViewEvents_SinkHelper();
				int iCookie;
				// Each call gets its own cookie, and remove must Unadvise it.
				m_ConnectionPoint.Advise(oSinkHelper, out iCookie);
				oSinkHelper.m_dwCookie = iCookie;
				oSinkHelper.m_OnConvertShowTextDelegate = EventSink;
				m_aEventSinkHelpers.Add(oSinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		/// <summary>
		/// Remove the event, and break the connection if this
		/// is the last client for the event
		/// </summary>
		public void remove_OnConvertShowText(IJQGridViewEvents_OnConvertShowTextEventHandler DelegateToRemove)
		{
			// Shares the lock, list and connection point with every other event.
			Monitor.Enter(this);
			try
			{
				// Remove the event
				if (m_aEventSinkHelpers != null)
				{
					// Taken before RemoveAt, so 1 means the list is about to become empty.
					int iCount = m_aEventSinkHelpers.Count;
					for (int i = 0; i < iCount; i++)
					{
						IJQGridViewEvents_SinkHelper oSinkHelper = (IJQGridViewEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (
							(oSinkHelper.m_OnConvertShowTextDelegate != null) &&
							(oSinkHelper.m_OnConvertShowTextDelegate.Equals(DelegateToRemove)))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(oSinkHelper.m_dwCookie);

							// If this is the last event disconnect myself as a sink
							if (iCount == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}

							// We've found and removed the event, no point continuing
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		#endregion

		#region Constructors & destructors
		/// <summary>
		/// Constructor for the IJQGridViewEvents_EventProvider object - simply pass the
		/// object to connect to.
		/// </summary>
		public IJQGridViewEvents_EventProvider(object ConnectionPointContainer)
		{
			// The cast throws InvalidCastException if the object does not expose
			// IConnectionPointContainer. No connection is made here; that waits for the first add.
			m_ConnectionPointContainer = (IConnectionPointContainer)ConnectionPointContainer;
		}
		#endregion
	}
}
