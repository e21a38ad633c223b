/*
 * Exposes a native IPC client as .NET events that carry NMEA sentence objects, raw data and lines,
 * port status, missing-data notices, baud rates and device-command replies. Each event keeps its
 * handlers in its own private multicast delegate field, and add and remove are synchronized on the
 * instance. Code elsewhere in the assembly calls the internal Fire methods, or a subclass calls
 * the protected raise_ methods, to hand data to whatever handlers are attached at that moment.
 * StartClient, StopClient and the two notification methods pass straight through to NativeModule,
 * using the native pointer that IpcClientBase holds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using NativeBindings;

namespace CoreNET
{
	/// <summary>
	/// The twenty delegate fields below are the only state declared here; the native client is
	/// reached through IpcClientBase's pointer accessors.
	/// </summary>
	public class IpcNMEAClient : IpcClientBase
	{
		/// <summary>
		/// Null while nothing is subscribed. Delegate.Combine and Delegate.Remove build a new
		/// delegate instead of changing the old one, so a copy taken by a raise or Fire method
		/// stays unchanged while handlers are invoked.
		/// </summary>
		private NMEAReceivedEvent m_NMEAReceived;

		private GGAReceivedEvent m_GGAReceived;

		private GSAReceivedEvent m_GSAReceived;

		private GSTReceivedEvent m_GSTReceived;

		private GSVReceivedEvent m_GSVReceived;

		private HDTReceivedEvent m_HDTReceived;

		private RMCReceivedEvent m_RMCReceived;

		private NOVReceivedEvent m_NOVReceived;

		/// <summary>
		/// Distinct from m_GSVReceived although both carry a GSVString; only FireGSVComplete and
		/// raise_OnGSVCompleteEvent invoke this list.
		/// </summary>
		private GSVCompleteEvent m_GSVComplete;

		private RawDataReceived m_RawDataReceived;

		private RawLineReceived m_RawLineReceived;

		private NMEAStatusOpened m_NMEAStatusOpened;

		private NMEAStatusClosed m_NMEAStatusClosed;

		private NMEADataMissing m_NMEADataMissing;

		private NMEAStringMissing m_NMEAStringMissing;

		/// <summary>
		/// Handlers receive two uint values, which FireNMEAStatusBaudrates passes in the order
		/// read, then send.
		/// </summary>
		private NMEAStatusBaudrates m_NMEAStatusBaudrates;

		private DevCommandSent m_DevCommandSent;

		private DevCommandGotAck m_DevCommandGotAck;

		/// <summary>
		/// Uses the DevCommandGotAck delegate type, so one handler method can be subscribed to both
		/// the ACK and the NAK event.
		/// </summary>
		private DevCommandGotAck m_DevCommandGotNak;

		private DevBoardDetected m_DevBoardDetected;

		protected void raise_OnNMEAReceivedEvent(NMEAString value0)
		{
			// The field is read once into a local. A remove on another thread between the null
			// check and the call therefore cannot leave a null delegate to invoke, though a
			// handler removed after the copy may still be called this once.
			NMEAReceivedEvent nmeaReceivedEvent = this.m_NMEAReceived;
			if (nmeaReceivedEvent != null)
			{
				// Handlers run synchronously on the caller's thread in subscription order; an
				// exception from one skips the rest and propagates to the caller.
				nmeaReceivedEvent(value0);
			}
		}

		public event NMEAReceivedEvent OnNMEAReceivedEvent
		{
			// Synchronized locks on this instance around the read-combine-write, so two concurrent
			// subscriptions cannot overwrite each other. It also serializes with every other
			// event's add and remove on the same object.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Combining with a null value leaves the list unchanged; the same handler added
				// twice is called twice.
				this.m_NMEAReceived = (NMEAReceivedEvent)Delegate.Combine(this.m_NMEAReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Remove drops only the last matching entry. Removing a handler that was never
				// added leaves the list as it is, and removing the final handler sets the field
				// back to null.
				this.m_NMEAReceived = (NMEAReceivedEvent)Delegate.Remove(this.m_NMEAReceived, value);
			}
		}

		/// <summary>
		/// Same body as raise_OnNMEAReceivedEvent but internal, so other classes in the assembly
		/// can publish without subclassing. The overloads below are chosen by the argument's
		/// compile-time type, so each sentence type reaches only its own event.
		/// </summary>
		internal void FireNMEAReceived(NMEAString nmea)
		{
			NMEAReceivedEvent nmeaReceivedEvent = this.m_NMEAReceived;
			if (nmeaReceivedEvent != null)
			{
				nmeaReceivedEvent(nmea);
			}
		}

		protected void raise_OnGGAReceivedEvent(GGAString value0)
		{
			GGAReceivedEvent ggaReceivedEvent = this.m_GGAReceived;
			if (ggaReceivedEvent != null)
			{
				ggaReceivedEvent(value0);
			}
		}

		public event GGAReceivedEvent OnGGAReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_GGAReceived = (GGAReceivedEvent)Delegate.Combine(this.m_GGAReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_GGAReceived = (GGAReceivedEvent)Delegate.Remove(this.m_GGAReceived, value);
			}
		}

		/// <summary>
		/// Picked over the NMEAString overload when the argument is typed GGAString; it invokes
		/// only GGA subscribers, so OnNMEAReceivedEvent is not raised by this call.
		/// </summary>
		internal void FireNMEAReceived(GGAString gga)
		{
			GGAReceivedEvent ggaReceivedEvent = this.m_GGAReceived;
			if (ggaReceivedEvent != null)
			{
				ggaReceivedEvent(gga);
			}
		}

		protected void raise_OnGSAReceivedEvent(GSAString value0)
		{
			GSAReceivedEvent gsaReceivedEvent = this.m_GSAReceived;
			if (gsaReceivedEvent != null)
			{
				gsaReceivedEvent(value0);
			}
		}

		public event GSAReceivedEvent OnGSAReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_GSAReceived = (GSAReceivedEvent)Delegate.Combine(this.m_GSAReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_GSAReceived = (GSAReceivedEvent)Delegate.Remove(this.m_GSAReceived, value);
			}
		}

		/// <summary>
		/// Reaches only OnGSAReceivedEvent subscribers; the general NMEA list is not touched.
		/// </summary>
		internal void FireNMEAReceived(GSAString gsa)
		{
			GSAReceivedEvent gsaReceivedEvent = this.m_GSAReceived;
			if (gsaReceivedEvent != null)
			{
				gsaReceivedEvent(gsa);
			}
		}

		protected void raise_OnGSTReceivedEvent(GSTString value0)
		{
			GSTReceivedEvent gstReceivedEvent = this.m_GSTReceived;
			if (gstReceivedEvent != null)
			{
				gstReceivedEvent(value0);
			}
		}

		public event GSTReceivedEvent OnGSTReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_GSTReceived = (GSTReceivedEvent)Delegate.Combine(this.m_GSTReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_GSTReceived = (GSTReceivedEvent)Delegate.Remove(this.m_GSTReceived, value);
			}
		}

		/// <summary>
		/// Reaches only OnGSTReceivedEvent subscribers.
		/// </summary>
		internal void FireNMEAReceived(GSTString gst)
		{
			GSTReceivedEvent gstReceivedEvent = this.m_GSTReceived;
			if (gstReceivedEvent != null)
			{
				gstReceivedEvent(gst);
			}
		}

		protected void raise_OnGSVReceivedEvent(GSVString value0)
		{
			GSVReceivedEvent gsvReceivedEvent = this.m_GSVReceived;
			if (gsvReceivedEvent != null)
			{
				gsvReceivedEvent(value0);
			}
		}

		public event GSVReceivedEvent OnGSVReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_GSVReceived = (GSVReceivedEvent)Delegate.Combine(this.m_GSVReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_GSVReceived = (GSVReceivedEvent)Delegate.Remove(this.m_GSVReceived, value);
			}
		}

		/// <summary>
		/// Per-sentence GSV event; the separate completion list is fired by FireGSVComplete
		/// instead.
		/// </summary>
		internal void FireNMEAReceived(GSVString gsv)
		{
			GSVReceivedEvent gsvReceivedEvent = this.m_GSVReceived;
			if (gsvReceivedEvent != null)
			{
				gsvReceivedEvent(gsv);
			}
		}

		protected void raise_OnHDTReceivedEvent(HDTString value0)
		{
			HDTReceivedEvent hdtReceivedEvent = this.m_HDTReceived;
			if (hdtReceivedEvent != null)
			{
				hdtReceivedEvent(value0);
			}
		}

		public event HDTReceivedEvent OnHDTReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_HDTReceived = (HDTReceivedEvent)Delegate.Combine(this.m_HDTReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_HDTReceived = (HDTReceivedEvent)Delegate.Remove(this.m_HDTReceived, value);
			}
		}

		/// <summary>
		/// Reaches only OnHDTReceivedEvent subscribers.
		/// </summary>
		internal void FireNMEAReceived(HDTString hdt)
		{
			HDTReceivedEvent hdtReceivedEvent = this.m_HDTReceived;
			if (hdtReceivedEvent != null)
			{
				hdtReceivedEvent(hdt);
			}
		}

		protected void raise_OnRMCReceivedEvent(RMCString value0)
		{
			RMCReceivedEvent rR = this.m_RMCReceived;
			if (rR != null)
			{
				rR(value0);
			}
		}

		public event RMCReceivedEvent OnRMCReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_RMCReceived = (RMCReceivedEvent)Delegate.Combine(this.m_RMCReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_RMCReceived = (RMCReceivedEvent)Delegate.Remove(this.m_RMCReceived, value);
			}
		}

		/// <summary>
		/// Reaches only OnRMCReceivedEvent subscribers.
		/// </summary>
		internal void FireNMEAReceived(RMCString rmc)
		{
			RMCReceivedEvent rR = this.m_RMCReceived;
			if (rR != null)
			{
				rR(rmc);
			}
		}

		protected void raise_OnNOVReceivedEvent(NOVString value0)
		{
			NOVReceivedEvent nOVReceivedEvent = this.m_NOVReceived;
			if (nOVReceivedEvent != null)
			{
				nOVReceivedEvent(value0);
			}
		}

		public event NOVReceivedEvent OnNOVReceivedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_NOVReceived = (NOVReceivedEvent)Delegate.Combine(this.m_NOVReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_NOVReceived = (NOVReceivedEvent)Delegate.Remove(this.m_NOVReceived, value);
			}
		}

		/// <summary>
		/// Reaches only OnNOVReceivedEvent subscribers.
		/// </summary>
		internal void FireNMEAReceived(NOVString nov)
		{
			NOVReceivedEvent nOVReceivedEvent = this.m_NOVReceived;
			if (nOVReceivedEvent != null)
			{
				nOVReceivedEvent(nov);
			}
		}

		/// <summary>
		/// Same GSVString payload type as the GSV event, but a separate handler list.
		/// </summary>
		protected void raise_OnGSVCompleteEvent(GSVString value0)
		{
			GSVCompleteEvent gSVCompleteEvent = this.m_GSVComplete;
			if (gSVCompleteEvent != null)
			{
				gSVCompleteEvent(value0);
			}
		}

		public event GSVCompleteEvent OnGSVCompleteEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_GSVComplete = (GSVCompleteEvent)Delegate.Combine(this.m_GSVComplete, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_GSVComplete = (GSVCompleteEvent)Delegate.Remove(this.m_GSVComplete, value);
			}
		}

		/// <summary>
		/// Named separately because FireNMEAReceived(GSVString) already exists for the per-sentence
		/// event; the distinct name selects this list.
		/// </summary>
		internal void FireGSVComplete(GSVString gsv)
		{
			GSVCompleteEvent gSVCompleteEvent = this.m_GSVComplete;
			if (gSVCompleteEvent != null)
			{
				gSVCompleteEvent(gsv);
			}
		}

		protected void raise_OnRawDataReceived(EDeviceSources value0, string value1)
		{
			RawDataReceived rawDataReceived = this.m_RawDataReceived;
			if (rawDataReceived != null)
			{
				rawDataReceived(value0, value1);
			}
		}

		public event RawDataReceived OnRawDataReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_RawDataReceived = (RawDataReceived)Delegate.Combine(this.m_RawDataReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_RawDataReceived = (RawDataReceived)Delegate.Remove(this.m_RawDataReceived, value);
			}
		}

		/// <summary>
		/// Passes the device source and text through unchanged; a null string reaches handlers as
		/// null.
		/// </summary>
		internal void FireRawDataReceived(EDeviceSources dev, string data)
		{
			RawDataReceived rawDataReceived = this.m_RawDataReceived;
			if (rawDataReceived != null)
			{
				rawDataReceived(dev, data);
			}
		}

		protected void raise_OnRawLineReceived(EDeviceSources value0, string value1, bool value2)
		{
			RawLineReceived rawLineReceived = this.m_RawLineReceived;
			if (rawLineReceived != null)
			{
				rawLineReceived(value0, value1, value2);
			}
		}

		public event RawLineReceived OnRawLineReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_RawLineReceived = (RawLineReceived)Delegate.Combine(this.m_RawLineReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_RawLineReceived = (RawLineReceived)Delegate.Remove(this.m_RawLineReceived, value);
			}
		}

		/// <summary>
		/// The flag is forwarded unchanged; this class inspects neither the data nor the flag.
		/// </summary>
		internal void FireRawLineReceived(EDeviceSources dev, string data, bool wasBinary)
		{
			RawLineReceived rawLineReceived = this.m_RawLineReceived;
			if (rawLineReceived != null)
			{
				rawLineReceived(dev, data, wasBinary);
			}
		}

		protected void raise_OnNMEAStatusOpened(EDeviceSources value0)
		{
			NMEAStatusOpened nMEAStatusOpened = this.m_NMEAStatusOpened;
			if (nMEAStatusOpened != null)
			{
				nMEAStatusOpened(value0);
			}
		}

		public event NMEAStatusOpened OnNMEAStatusOpened
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_NMEAStatusOpened = (NMEAStatusOpened)Delegate.Combine(this.m_NMEAStatusOpened, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_NMEAStatusOpened = (NMEAStatusOpened)Delegate.Remove(this.m_NMEAStatusOpened, value);
			}
		}

		/// <summary>
		/// Opened and closed are separate events with the same EDeviceSources payload, so a
		/// subscriber to one never sees the other.
		/// </summary>
		internal void FireNMEAStatusOpened(EDeviceSources dev)
		{
			NMEAStatusOpened nMEAStatusOpened = this.m_NMEAStatusOpened;
			if (nMEAStatusOpened != null)
			{
				nMEAStatusOpened(dev);
			}
		}

		protected void raise_OnNMEAStatusClosed(EDeviceSources value0)
		{
			NMEAStatusClosed nMEAStatusClosed = this.m_NMEAStatusClosed;
			if (nMEAStatusClosed != null)
			{
				nMEAStatusClosed(value0);
			}
		}

		public event NMEAStatusClosed OnNMEAStatusClosed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_NMEAStatusClosed = (NMEAStatusClosed)Delegate.Combine(this.m_NMEAStatusClosed, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_NMEAStatusClosed = (NMEAStatusClosed)Delegate.Remove(this.m_NMEAStatusClosed, value);
			}
		}

		internal void FireNMEAStatusClosed(EDeviceSources dev)
		{
			NMEAStatusClosed nMEAStatusClosed = this.m_NMEAStatusClosed;
			if (nMEAStatusClosed != null)
			{
				nMEAStatusClosed(dev);
			}
		}

		protected void raise_OnNMEADataMissing(uint value0)
		{
			NMEADataMissing nMEADataMissing = this.m_NMEADataMissing;
			if (nMEADataMissing != null)
			{
				nMEADataMissing(value0);
			}
		}

		public event NMEADataMissing OnNMEADataMissing
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_NMEADataMissing = (NMEADataMissing)Delegate.Combine(this.m_NMEADataMissing, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_NMEADataMissing = (NMEADataMissing)Delegate.Remove(this.m_NMEADataMissing, value);
			}
		}

		/// <summary>
		/// The value is forwarded without range checks; zero is passed like any other value.
		/// </summary>
		internal void FireNMEADataMissing(uint since)
		{
			NMEADataMissing nMEADataMissing = this.m_NMEADataMissing;
			if (nMEADataMissing != null)
			{
				nMEADataMissing(since);
			}
		}

		protected void raise_OnNMEAStringMissing(NMEATypes value0, uint value1)
		{
			NMEAStringMissing nMEAStringMissing = this.m_NMEAStringMissing;
			if (nMEAStringMissing != null)
			{
				nMEAStringMissing(value0, value1);
			}
		}

		public event NMEAStringMissing OnNMEAStringMissing
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_NMEAStringMissing = (NMEAStringMissing)Delegate.Combine(this.m_NMEAStringMissing, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_NMEAStringMissing = (NMEAStringMissing)Delegate.Remove(this.m_NMEAStringMissing, value);
			}
		}

		/// <summary>
		/// Both the sentence type and the count are forwarded as given, with no filtering by type.
		/// </summary>
		internal void FireNMEAStringMissing(NMEATypes nmeaType, uint secSince)
		{
			NMEAStringMissing nMEAStringMissing = this.m_NMEAStringMissing;
			if (nMEAStringMissing != null)
			{
				nMEAStringMissing(nmeaType, secSince);
			}
		}

		protected void raise_OnNMEAStatusBaudrates(uint value0, uint value1)
		{
			NMEAStatusBaudrates nMEAStatusBaudrates = this.m_NMEAStatusBaudrates;
			if (nMEAStatusBaudrates != null)
			{
				nMEAStatusBaudrates(value0, value1);
			}
		}

		public event NMEAStatusBaudrates OnNMEAStatusBaudrates
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_NMEAStatusBaudrates = (NMEAStatusBaudrates)Delegate.Combine(this.m_NMEAStatusBaudrates, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_NMEAStatusBaudrates = (NMEAStatusBaudrates)Delegate.Remove(this.m_NMEAStatusBaudrates, value);
			}
		}

		/// <summary>
		/// The order matters: handlers get read first and send second.
		/// </summary>
		internal void FireNMEAStatusBaudrates(uint read, uint send)
		{
			NMEAStatusBaudrates nMEAStatusBaudrates = this.m_NMEAStatusBaudrates;
			if (nMEAStatusBaudrates != null)
			{
				nMEAStatusBaudrates(read, send);
			}
		}

		protected void raise_OnDevCommandSent(DeviceCommand value0, uint value1)
		{
			DevCommandSent devCommandSent = this.m_DevCommandSent;
			if (devCommandSent != null)
			{
				devCommandSent(value0, value1);
			}
		}

		public event DevCommandSent OnDevCommandSent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_DevCommandSent = (DevCommandSent)Delegate.Combine(this.m_DevCommandSent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_DevCommandSent = (DevCommandSent)Delegate.Remove(this.m_DevCommandSent, value);
			}
		}

		/// <summary>
		/// sendError is passed as given; this class attaches no meaning to zero or non-zero.
		/// </summary>
		internal void FireDevCommandSent(DeviceCommand cmd, uint sendError)
		{
			DevCommandSent devCommandSent = this.m_DevCommandSent;
			if (devCommandSent != null)
			{
				devCommandSent(cmd, sendError);
			}
		}

		protected void raise_OnDevCommandGotAck(DeviceCommand value0)
		{
			DevCommandGotAck devCommandGotAck = this.m_DevCommandGotAck;
			if (devCommandGotAck != null)
			{
				devCommandGotAck(value0);
			}
		}

		public event DevCommandGotAck OnDevCommandGotAck
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_DevCommandGotAck = (DevCommandGotAck)Delegate.Combine(this.m_DevCommandGotAck, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_DevCommandGotAck = (DevCommandGotAck)Delegate.Remove(this.m_DevCommandGotAck, value);
			}
		}

		internal void FireDevCommandGotAck(DeviceCommand cmd)
		{
			DevCommandGotAck devCommandGotAck = this.m_DevCommandGotAck;
			if (devCommandGotAck != null)
			{
				devCommandGotAck(cmd);
			}
		}

		protected void raise_OnDevCommandGotNak(DeviceCommand value0)
		{
			DevCommandGotAck devCommandGotAck = this.m_DevCommandGotNak;
			if (devCommandGotAck != null)
			{
				devCommandGotAck(value0);
			}
		}

		public event DevCommandGotAck OnDevCommandGotNak
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_DevCommandGotNak = (DevCommandGotAck)Delegate.Combine(this.m_DevCommandGotNak, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_DevCommandGotNak = (DevCommandGotAck)Delegate.Remove(this.m_DevCommandGotNak, value);
			}
		}

		/// <summary>
		/// Invokes m_DevCommandGotNak, not the ACK list, even though both fields have the
		/// DevCommandGotAck type.
		/// </summary>
		internal void FireDevCommandGotNak(DeviceCommand cmd)
		{
			DevCommandGotAck devCommandGotAck = this.m_DevCommandGotNak;
			if (devCommandGotAck != null)
			{
				devCommandGotAck(cmd);
			}
		}

		protected void raise_OnDevBoardDetected(DeviceCommand value0)
		{
			DevBoardDetected devBoardDetected = this.m_DevBoardDetected;
			if (devBoardDetected != null)
			{
				devBoardDetected(value0);
			}
		}

		public event DevBoardDetected OnDevBoardDetected
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_DevBoardDetected = (DevBoardDetected)Delegate.Combine(this.m_DevBoardDetected, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_DevBoardDetected = (DevBoardDetected)Delegate.Remove(this.m_DevBoardDetected, value);
			}
		}

		/// <summary>
		/// Carries a DeviceCommand like the ACK and NAK events, but on its own handler list.
		/// </summary>
		internal void FireDevBoardDetected(DeviceCommand cmd)
		{
			DevBoardDetected devBoardDetected = this.m_DevBoardDetected;
			if (devBoardDetected != null)
			{
				devBoardDetected(cmd);
			}
		}

		/// <summary>
		/// Connects to an IpcNMEAServer; the notifications set so far are sent on connecting.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool StartClient(string host, ushort portNr)
		{
			// An invalid native pointer or a null host returns false before any native call is
			// made.
			if (!base.HasValidPtr() || null == host)
				return false;
			// fixed pins the string and yields a pointer to its UTF-16 characters that is valid
			// only for the duration of this call.
			fixed (char* pHost = host)
				return NativeModule.IpcClientStart(base.GetNativePtr(), pHost, portNr);
		}

		public unsafe void StopClient()
		{
			// Skips the native call when the pointer is not valid, so calling it without a native
			// object does nothing.
			if (base.HasValidPtr())
				NativeModule.IpcClientStop(base.GetNativePtr());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetNotificiations(EIpcGroups group, uint sub)
		{
			// The managed EIpcGroups value is cast to the native GROUPS enum by number, so both
			// enums need the same numeric values; sub is passed through as given.
			return NativeModule.IpcClientSetNotifications((CIpcClient*)base.GetNativePtr(), (NativeBindings.IpcGroups.GROUPS)group, sub);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool ClearNotificiations(EIpcGroups group, uint sub)
		{
			// Mirror of SetNotificiations with the same numeric cast; the result is whatever the
			// native call returns.
			return NativeModule.IpcClientClearNotifications((CIpcClient*)base.GetNativePtr(), (NativeBindings.IpcGroups.GROUPS)group, sub);
		}
	}
}
