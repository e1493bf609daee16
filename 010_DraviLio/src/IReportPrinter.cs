/*
 * Two sealed partial event-provider classes wrap a COM object that implements
 * IConnectionPointContainer. Each constructor only casts and stores the container. Init later asks
 * that container for one connection point, identified by a GUID built from a fixed byte array, and
 * creates an empty list for sink helpers. Dispose calls Cleanup and then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;

namespace DraviLio
{
	#region IReportPrinter Event Provider
	/// <summary>
	/// IReportPrinter Event provider. Looks up the connection point of the COM component
	/// and keeps the list of event sink helpers.
	/// </summary>
	internal sealed partial class IReportPrinterEvents_EventProvider : IReportPrinterEvents_Event, System.IDisposable
	{
		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint tmp = null;
			// Guid(byte[]) needs exactly 16 bytes. The value is passed by ref because
			// FindConnectionPoint takes the interface ID by reference.
			Guid g = new Guid(new byte[]{(byte)0x53, (byte)0x52, (byte)0x83, (byte)0xE2, (byte)0xB4, (byte)0xE1, (byte)0x92, (byte)0x41, (byte)0x91, (byte)0x12, (byte)0x0E, (byte)0x29, (byte)0x40, (byte)0xFF, (byte)0x58, (byte)0x23});
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
			m_ConnectionPoint = (IConnectionPoint) tmp;
			m_aEventSinkHelpers = new ArrayList();
		}

		public IReportPrinterEvents_EventProvider(Object container)
		{
			// The cast throws InvalidCastException at construction if the object lacks
			// IConnectionPointContainer; no connection point is looked up yet.
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}


		public void Dispose()
		{
			this.Cleanup();
			// SuppressFinalize runs only after Cleanup returns, so if Cleanup throws, the object
			// stays registered for finalization.
			System.GC.SuppressFinalize(this);
		}
	}
	#endregion

	#region IBillPrinter Event Provider
	/// <summary>
	/// IBillPrinter Event provider. Looks up the connection point of the COM component
	/// and keeps the list of event sink helpers.
	/// </summary>
	internal sealed partial class IBillPrinterEvents_EventProvider : IBillPrinterEvents_Event, System.IDisposable
	{
		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			IConnectionPoint tmp = null;
			// Same lookup as the report provider, but with a different GUID.
			Guid g = new Guid(new byte[]{(byte)0x8F, (byte)0xD8, (byte)0x85, (byte)0x37, (byte)0x04, (byte)0x02, (byte)0x03, (byte)0x48, (byte)0xAE, (byte)0x05, (byte)0x3A, (byte)0xA4, (byte)0xCE, (byte)0x5A, (byte)0x0C, (byte)0xCD});
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
			m_ConnectionPoint = (IConnectionPoint) tmp;
			m_aEventSinkHelpers = new ArrayList();
		}

		public IBillPrinterEvents_EventProvider(Object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}


		public void Dispose()
		{
			this.Cleanup();
			System.GC.SuppressFinalize(this);
		}
	}
	#endregion
}
