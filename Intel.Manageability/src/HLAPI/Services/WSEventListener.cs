/*
 * Runs a TCP listener on its own thread that accepts connections and hands each one to a
 * thread-pool thread. That thread reads the whole byte stream as UTF-8, splits the text into
 * separate POST requests and raises OnNewEventArrived for each request that EventParser turns into
 * a non-null WSEventArgs. StartListening must come first, and it refuses a port that any local
 * listener already holds; StopListening and Dispose stop the listener. The worker and a stopping
 * caller share Listener, Listening and the stop event under SyncRoot, so a stop that arrives
 * before the listener exists makes the worker exit without opening the port. Handlers run on pool
 * threads and may run concurrently.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace HLAPI.Services
{
    public class WSEventListener : IListener, IDisposable
    {
        #region Members

        private TcpListener Listener;
        private IPAddress Address;
        private int Port;
        /// <summary>
        /// True only between a successful Listener.Start and the first CloseListener. It is written
        /// under SyncRoot and is also the accept loop's condition.
        /// </summary>
        private bool Listening;

        private Thread workerThread;
        private object SyncRoot = new object();
        
        /// <summary>
        /// StopListening sets it and StartListening resets it. The worker checks it before creating
        /// the listener, so a stop issued before that point is not lost.
        /// </summary>
        private ManualResetEvent eventStopThread = new ManualResetEvent(false);
        private bool _disposed;
       
        // Data beginning of new event in the stream 
        private const string EVENT_HEADER = "POST /";

        #endregion

        #region Constructors
        public WSEventListener(IPAddress address, int port)
        {
            Port = port;
            Address = address;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Event processing thread function
        /// </summary>
        private void ProcessClient(object Client)
        {
            // Runs on a thread-pool thread for each accepted connection. The finally block closes
            // the client even when parsing or an event handler throws.
            TcpClient tcpClient = (TcpClient)Client;
            try
            {
                Byte[] smallBuffer = new Byte[1024];
                // One Decoder serves the whole stream, so a multi-byte UTF-8 character split
                // across two 1024-byte reads is still decoded as one character. The char buffer is
                // sized by GetMaxCharCount so that a full read always fits.
                Decoder decoder = Encoding.UTF8.GetDecoder();
                char[] charBuffer = new char[Encoding.UTF8.GetMaxCharCount(smallBuffer.Length)];

                StringBuilder requestData = new StringBuilder();
                // Get a stream object for reading and writing
                using (NetworkStream stream = tcpClient.GetStream())
                {
                    int i = 0;
                    // Reads until the peer closes the connection (Read returns 0) or an
                    // IOException occurs; all request text is gathered before any parsing.
                    do
                    {
                        try
                        {
                            i = stream.Read(smallBuffer, 0, smallBuffer.Length);
                            if (i > 0)
                            {
                                int charCount = decoder.GetChars(smallBuffer, 0, i, charBuffer, 0);
                                requestData.Append(charBuffer, 0, charCount);
                            }
                        }
                        catch (System.IO.IOException)
                        {
                            // An I/O failure ends reading but keeps what was already received,
                            // which is still parsed below.
                            i = 0;
                        }
                    }
                    while (i > 0);
                }

                ProcessStreamData(requestData.ToString());
            }
            
            finally
            {
                if (tcpClient != null)
                    tcpClient.Close();
            }
        }
        /// <summary>
        /// Per client events parsing
        /// </summary>
        private void ProcessStreamData(string data)
        {
            // Splitting on EVENT_HEADER separates several requests sent over one connection. The
            // header text itself is removed and empty pieces are dropped, so "POST /a...POST
            // /b..." yields "a..." and "b..." as two pieces.
            string[] eventsData = data.Split(new string[] { EVENT_HEADER }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string eventXML in eventsData)
            {
                WSEventArgs eventCookedData = EventParser.Parse(eventXML);
                if (eventCookedData != null)
                    RaiseEvent(eventCookedData);
            }
        }        
        /// <summary>
        /// Raise external supscriber that an event occured
        /// </summary>
        private void RaiseEvent(WSEventArgs eventArgs)
        {
            // Copying the delegate to a local first means a subscriber removed on another thread
            // between the null check and the call cannot cause a null invocation.
            EventHandler<WSEventArgs> handler = OnNewEventArrived;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
        
        /// <summary>
        /// Verify port is not busy with another application
        /// </summary>
        private static bool IsBusy(int port)
        {
            // Checks every active TCP listener on the machine, on any local address, so a port
            // taken on an address other than Address still counts as busy.
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] tcpListeners = properties.GetActiveTcpListeners();

            if (tcpListeners == null || tcpListeners.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < tcpListeners.Length; i++)
            {
                if (tcpListeners[i].Port == port)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Listening thread entry function.  
        /// </summary>
        private void WorkerThreadFunction()
        {
            try
            {
                lock (SyncRoot)
                {
                    // Checked under the same lock that CloseListener takes: if StopListening
                    // already ran, the worker returns without opening the port.
                    if (eventStopThread.WaitOne(0))
                        return;
                    Listener = new TcpListener(Address, Port);
                    Listener.Start();
                    Listening = true;
                }
                
                do
                {
                    // Blocks until a client connects. Listener.Stop from CloseListener makes this
                    // call throw a SocketException, which is how the loop ends.
                    TcpClient tcpClient = Listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessClient), tcpClient);
                }
                while (Listening);
            }
            catch (SocketException e)
            {
                // Socket errors, including the one caused by stopping, are only traced; the
                // finally block still closes the listener.
                Trace.WriteLine("SocketException: " + e.ToString());
            }
            finally
            {
                CloseListener();
            }
        }

        private void CloseListener()
        {
            lock (SyncRoot)
            {
                // Guarded by Listening, so the second call (from the worker's finally after a
                // stop) does nothing. Listener is non-null whenever Listening is true.
                if (Listening)
                {
                    Listening = false;
                    Listener.Stop();
                }
            }
        }

        #endregion

        #region Public Methods
        public void StartListening()
        {
            if (IsBusy(Port))
            {
                throw new Intel.Manageability.Exceptions.ManageabilityException(string.Format("Port {0} Is busy, please select another port and try again.", Port));
            }
            
            // Clears a stop signal left by an earlier StopListening so that a new worker does not
            // exit at once.
            eventStopThread.Reset();
            workerThread = new Thread(new ThreadStart(WorkerThreadFunction));
            workerThread.Start();
        }
        public void StopListening()
        {
            // Does nothing when no worker was started or the worker has already ended.
            if (workerThread != null && workerThread.IsAlive)
            {
                eventStopThread.Set();
                CloseListener();
            }
        }
        #endregion

        #region IListener Members

        public event EventHandler<WSEventArgs> OnNewEventArrived;

        #endregion


        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Stops the listener, then waits for the worker to finish before closing the wait
                // handle that the worker reads.
                StopListening();
                if (workerThread != null)
                    workerThread.Join();
                eventStopThread.Close();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
