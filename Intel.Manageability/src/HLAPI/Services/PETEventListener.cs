/*
 * Listens for SNMP traps on UDP port 162, over IPv4 and also IPv6 where the OS supports it, and
 * raises OnNewEventArrived for each PET event it decodes. StartListening binds the sockets and
 * starts an asynchronous receive loop. ReceiveSink passes each datagram to the thread pool and
 * starts the next receive while the listening flag is set. ProcessClient walks the BER-decoded
 * trap by fixed positions, drops any datagram with a different shape, and uses the sender GUID and
 * 16-bit sequence number in the payload to suppress repeats. StopListening or Dispose closes the
 * clients, which ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Intel.Manageability.Exceptions;


namespace HLAPI.Services
{
    public class PETEventListener : IUDPListener, IDisposable
    {
        private const int SNMPPort = 162;
        /// <summary>
        /// Read by ReceiveSink to decide whether to start another receive; StartListening sets it
        /// and StopListening clears it before closing the clients.
        /// </summary>
        private bool listening = false;
        private UdpClient udpClient;
        private UdpClient udpIpv6Client;
        /// <summary>
        /// Holds whichever client's callback ran most recently, from either socket, so
        /// StopListening closes whichever one it last held.
        /// </summary>
        private UdpClient assocUdpClient;
        private EventHandler<PETEventArgs> _event;
        private bool _disposed = false;

        /// <summary>
        /// Looks at every active UDP listener on the machine, in any address family, for port 162;
        /// a null or empty list counts as free.
        /// </summary>
        private static bool IsBusy()
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipUdpListeners = ipGlobalProperties.GetActiveUdpListeners();
            if (ipUdpListeners == null || ipUdpListeners.Length == 0)
                return false;

            for (int i = 0; i < ipUdpListeners.Length; i++)
            {
                if (ipUdpListeners[i].Port == SNMPPort)
                    return true;
            }
            return false;
        }

        private void ReceiveSink(IAsyncResult result)
        {
            // AsyncState carries the client that began the receive, so this one callback serves
            // both the IPv4 and IPv6 clients.
            assocUdpClient = result.AsyncState as UdpClient;
            if (null == assocUdpClient) return;

            IPEndPoint remoteEP = null;
            try
            {
                Byte[] receiveBytes = assocUdpClient.EndReceive(result, ref remoteEP);

                // Decoding runs on a pool thread so the socket can be armed again at once instead
                // of waiting for handlers.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ProcessClient), receiveBytes);
            }
            catch (ObjectDisposedException)
            {
                // The client was closed by StopListening or Dispose; returning without a new
                // BeginReceive ends the loop for that socket.
                return;
            }
            catch (SocketException)
            {
            }

            // A SocketException on one datagram is ignored, and the loop goes on as long as
            // listening is still set.
            if (listening)
            {
                try
                {
                    assocUdpClient.BeginReceive(new AsyncCallback(ReceiveSink), assocUdpClient);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>
        /// Keys are the sender GUID string and sequence number; several pool threads can reach it
        /// at once, so every access is under its lock.
        /// </summary>
        private readonly HashSet<Tuple<string, int>> sequences = new HashSet<Tuple<string, int>>();

        private void ProcessClient(Object dataBytes)
        {
            byte[] data = (byte[])dataBytes;
            // Any shape check below that fails returns silently, so malformed traps raise no
            // event.
            BerSEQUENCE message = BerSEQUENCE.DecodeBER(data, 0, data.Length);

            PETEventArgs eventArgs = new PETEventArgs();
            BerSEQUENCE trap = null;

            if (message.sequence.Count != 1 || message.sequence[0].GetType() != typeof(BerSEQUENCE))
                return;
            trap = (BerSEQUENCE)message.sequence[0];

            if (trap.sequence.Count != 3)
                return;
            if (trap.sequence[0].GetType() != typeof(int) || (int)trap.sequence[0] != 0)
                return;
            if (trap.sequence[1].GetType() != typeof(BerOCTETS))
                return;

            eventArgs.Sender = Encoding.UTF8.GetString(((BerOCTETS)trap.sequence[1]).octets, 0, ((BerOCTETS)trap.sequence[1]).octets.Length);
            if (trap.sequence[2].GetType() != typeof(BerSEQUENCE))
                return;
            trap = (BerSEQUENCE)trap.sequence[2];

            if (trap.sequence.Count != 6)
                return;
            if (trap.sequence[1].GetType() != typeof(IPAddress))
                return;
            eventArgs.SenderIP = ((IPAddress)trap.sequence[1]);
            if (trap.sequence[3].GetType() != typeof(int))
                return;
            // Casting int to uint keeps the bits of negative values. Example: e = 0x00076F01 gives
            // sensor type 0x07, event type 0x6F and offset 0x01; the top byte is ignored.
            uint e = (uint)(int)trap.sequence[3];
            uint eventSensorType = (e & 0x00FF0000) >> 16;
            eventArgs.EventSensorType = new EventArg(eventSensorType, EventParser.GetSensorTypeString(eventSensorType));
            uint eventType = (byte)((e & 0x0000FF00) >> 8);
            eventArgs.EventType = new EventArg(eventType, EventParser.GetEventTypeString(eventType));
            uint eventOffset = ((byte)(e & 0x000000FF));
            eventArgs.EventOffset = new EventArg(eventOffset, EventParser.GetOffsetString(eventOffset, eventType));

            if (trap.sequence[4].GetType() != typeof(uint))
                return;
            if (trap.sequence[5].GetType() != typeof(BerSEQUENCE))
                return;
            trap = (BerSEQUENCE)trap.sequence[5];
            if (trap.sequence.Count != 1)
                return;
            if (trap.sequence[0].GetType() != typeof(BerSEQUENCE))
                return;
            trap = (BerSEQUENCE)trap.sequence[0];

            if (trap.sequence.Count != 2)
                return;
            if (trap.sequence[1].GetType() != typeof(BerOCTETS))
                return;
            byte[] payload = ((BerOCTETS)trap.sequence[1]).octets;

            // Fields are read only up to payload byte 38, so any length in this range covers every
            // index used below.
            if (payload.Length < 47 ||
                payload.Length > 110
                )
                return;

            byte[] senderGuid = new byte[16];
            Array.Copy(payload, 0, senderGuid, 0, 16);
            eventArgs.SenderGuid = new Guid(senderGuid);
            // BitConverter reads the two bytes in the machine's byte order.
            eventArgs.SequenceNumber = BitConverter.ToUInt16(payload, 16);

            bool isNewSequence;
            lock (this.sequences)
            {
                // The number half the 16-bit range ahead is forgotten, so numbers count as new
                // again once the sender's sequence wraps, and the set stays bounded.
                this.sequences.Remove(Tuple.Create(eventArgs.SenderGuid.ToString(), (int)(ushort)(eventArgs.SequenceNumber + 0x8000)));
                // Add returns false when the pair is already present, so a repeated datagram
                // raises no event. Example: receiving number 5 first removes 32773 (5 + 0x8000)
                // for that GUID, then adds 5.
                isNewSequence = this.sequences.Add(Tuple.Create(eventArgs.SenderGuid.ToString(), (int)eventArgs.SequenceNumber));
            }

            if (isNewSequence)
            {
                // Stored as the decimal text of byte 25, not as an EventArg like the neighbouring
                // fields.
                eventArgs.EventSourceType = payload[25].ToString();
                eventArgs.EventSeverity = new EventArg(payload[26], EventParser.GetSeverityString(payload[26]));
                eventArgs.DeviceAddress = payload[27];
                eventArgs.SensorNumber = payload[28];
                eventArgs.Entity = new EventArg(payload[29], EventParser.GetEntityString(payload[29]));
                eventArgs.EntityInstance = payload[30];
                eventArgs.EventData = new byte[8];

                Array.Copy(payload, 31, eventArgs.EventData, 0, 8);

                eventArgs.MessageDescription = EventParser.GetDescription(eventArgs.EventSensorType.Id, eventArgs.EventType.Id, eventArgs.EventOffset.Id, eventArgs.EventData);

                // Copying the delegate before the null check keeps a concurrent remove from
                // emptying it between the check and the call; handlers run on a pool thread.
                EventHandler<PETEventArgs> handler = _event;
                if (handler != null)
                {
                    handler(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Throws ManageabilityException when any process already listens on port 162 or when a
        /// bind fails. Both sockets turn on address reuse and turn off exclusive use before
        /// binding.
        /// </summary>
        public void StartListening()
        {
            if (IsBusy())
            {
                throw new ManageabilityException("Port 162 (SNMP) is busy");
            }

            Socket listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ExclusiveAddressUse, false);
            try
            {
                listenSocket.Bind(new IPEndPoint(IPAddress.Any, PETEventListener.SNMPPort));
            }
            catch (SocketException e)
            {
                listenSocket.Close();
                throw new ManageabilityException("Failed to establish connection with the machine", e);
            }

            udpClient = new UdpClient();
            // The UdpClient's own socket is closed and replaced so the client wraps the socket
            // configured above.
            udpClient.Client.Close();
            udpClient.Client = listenSocket;
            this.listening = true;

            // The IPv4 receive starts before IPv6 setup; if the IPv6 bind then fails, the IPv4
            // client is closed and listening cleared, so the whole call fails.
            udpClient.BeginReceive(new AsyncCallback(ReceiveSink), udpClient);

            if(Socket.OSSupportsIPv6)
            {
                Socket listenIpv6Socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.Udp);
                listenIpv6Socket.SetSocketOption(SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReuseAddress, true);
                listenIpv6Socket.SetSocketOption(SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ExclusiveAddressUse, false);
                try
                {
                    listenIpv6Socket.Bind(new IPEndPoint(IPAddress.IPv6Any, PETEventListener.SNMPPort));
                }
                catch (SocketException e)
                {
                    listenIpv6Socket.Close();
                    this.listening = false;
                    udpClient.Close();
                    throw new ManageabilityException("Failed to establish connection with the machine", e);
                }

                udpIpv6Client = new UdpClient(AddressFamily.InterNetworkV6);
                udpIpv6Client.Client.Close();
                udpIpv6Client.Client = listenIpv6Socket;

                udpIpv6Client.BeginReceive(new AsyncCallback(ReceiveSink), udpIpv6Client);
                
            }

        }


        /// <summary>
        /// Clearing the flag first stops ReceiveSink from re-arming, and closing the clients ends
        /// their pending receives with ObjectDisposedException.
        /// </summary>
        public void StopListening()
        {
            listening = false;

            if (udpClient != null)
            {
                udpClient.Close();
            }

            if (udpIpv6Client != null)
            {
                udpIpv6Client.Close();
            }

            if (assocUdpClient != null)
            {
                assocUdpClient.Close();
            }
        }

        /// <summary>
        /// The synchronized accessors lock on the instance while they combine or remove delegates
        /// in _event.
        /// </summary>
        public event EventHandler<PETEventArgs> OnNewEventArrived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _event += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _event -= value; }
        }
        /// <summary>
        /// Closes the IPv4 and IPv6 clients when called from Dispose(); a second call returns early
        /// because _disposed is already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (udpClient != null)
                    udpClient.Close();
                if (udpIpv6Client != null)
                    udpIpv6Client.Close();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization does no harm here because the class defines no finalizer of
            // its own.
            GC.SuppressFinalize(this);
        }
    }
}
