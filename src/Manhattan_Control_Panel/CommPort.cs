/*
 * Drives one serial link, sending encoded commands and waiting for their replies. A reader thread
 * polls the open port, passes each byte to Decode, and sorts each non-empty result by its first
 * byte: NAKs and replies to the pending command are stored and signalled to the sender, while
 * unsolicited log and event frames go to UnsolicitedLog. Open starts the reader, Close stops it
 * before closing the port, and StatusChanged reports states such as "wait", "ack" or "error".
 */
namespace Manhattan_Control_Panel
{
    using System;
    using System.Linq;
    using System.IO.Ports;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// One reply: the Ack from a frame's first byte and the bytes after it. The one-argument form
    /// gives an empty array, while the default value leaves data null.
    /// </summary>
    public struct RESPONSE
    {
        public Ack ack;
        public byte[] data;

        public RESPONSE(Ack ack)
        {
            this.ack = ack;
            this.data = new byte[] { };
        }

        public RESPONSE(Ack ack, byte[] data)
        {
            this.ack = ack;
            this.data = data;
        }
    }

    public class CommPort : Protocol
    {
        public delegate void StatusChangedEventHandler(string status);
        public delegate void DataReceivedEventHandler(Ack ack, byte[] data);

        public static CommPort Instance { get; }
        /// <summary>
        /// The only instance; with the constructor private, all callers share one port and one
        /// reader.
        /// </summary>
        static CommPort() => Instance = new CommPort();
        /// <summary>
        /// Guards response, which the reader writes and SendAndReceive reads.
        /// </summary>
        private object objlock = new object();
        private Thread _readThread = null;
        private SerialPort sPort;
        private RESPONSE response = new RESPONSE();
        private ManualResetEvent mreReceive = new ManualResetEvent(false);
        /// <summary>
        /// Set while no reader runs; Open resets it before starting one and StopReading sets it
        /// again.
        /// </summary>
        private ManualResetEvent mreTerminate = new ManualResetEvent(true);
        /// <summary>
        /// Keeps the verbose flag of the latest send, deciding what reaches UnsolicitedLog until
        /// the next send.
        /// </summary>
        private ManualResetEventSlim mreVerbose = new ManualResetEventSlim(true);
        /// <summary>
        /// The reader takes a frame as the reply only if its Ack equals this value with the low bit
        /// set.
        /// </summary>
        private Cmd lastCmd = Cmd.CMD_UNKNOWN;

        public StatusChangedEventHandler StatusChanged;
        public DataReceivedEventHandler UnsolicitedLog;

        private CommPort()
        {
            sPort = new SerialPort();
            _readThread = null;
        }

        private void StopReading()
        {
            // Signalling the event makes the reader loop exit on its next check; the thread is
            // joined so that no old reader runs on beside a new one.
            if (!mreTerminate.WaitOne(0))
            {
                if (_readThread != null)
                {
                    mreTerminate.Set();
                    _readThread.Join();
                    _readThread = null;
                }
            }
        }

        /// <summary>
        /// Each subscriber runs on the thread pool via BeginInvoke, so handlers do not stall the
        /// reader; EndAsyncEvent discards their exceptions.
        /// </summary>
        private void InvokeUnsolicitedLog(Ack ack, byte[] data)
        {
            if (UnsolicitedLog != null)
            {
                Delegate[] clients = UnsolicitedLog.GetInvocationList();
                for (int i = 0; i < clients.Length; i++)
                {
                    CommPort.DataReceivedEventHandler handler = (CommPort.DataReceivedEventHandler)clients[i];
                    handler.BeginInvoke(ack, data, new AsyncCallback(EndAsyncEvent), null);
                }
            }
        }

        private void EndAsyncEvent(IAsyncResult iar)
        {
            var ar = (System.Runtime.Remoting.Messaging.AsyncResult)iar;
            var invokedMethod = (CommPort.DataReceivedEventHandler)ar.AsyncDelegate;
            try { invokedMethod.EndInvoke(iar); }
            catch { }
        }

        /// <summary>
        /// Sleeps 50 ms per pass while the port is closed; while open, each pass reads only the
        /// byte count seen at its start.
        /// </summary>
        private void ReadPortThread()
        {
            while (!mreTerminate.WaitOne(0))
            {
                if (sPort.IsOpen)
                {
                    try
                    {
                        int bytesToRead = sPort.BytesToRead;
                        while (bytesToRead-- > 0)
                        {
                            byte[] data = Decode(sPort.ReadByte());
                            if (data != null && data.Length > 0)
                            {
                                Ack ack = (Ack)data[0];
                                if (ack == Ack.NAK)
                                {
                                    if (mreVerbose.IsSet) InvokeUnsolicitedLog(ack, data.Skip(1).ToArray());
                                    // A NAK is stored whatever command is pending, so the sender's
                                    // wait ends at once.
                                    lock (objlock) { response = new RESPONSE(Ack.NAK); }
                                    mreReceive.Set();
                                }
                                else if (ack == Ack.ACK_UNSOLICITED_LOG || ack == Ack.ACK_UNSOLICITED_EVT)
                                {
                                    if (mreVerbose.IsSet) InvokeUnsolicitedLog(ack, data.Skip(1).ToArray());
                                }
                                else if ((int)ack == ((int)lastCmd | 1) || ack == Ack.ACK_IN_PROGRESS)
                                {
                                    // For a command valued 0x10 only an Ack of 0x11 matches, and
                                    // an odd command must match exactly; frames that match nothing
                                    // are dropped.
                                    lock (objlock) { response = new RESPONSE(ack, data.Skip(1).ToArray()); }
                                    mreReceive.Set();
                                }
                            }
                        }
                    }
                    catch
                    {
                        // A read failure reaches the sender as ACK_EMPTY, which it counts as no
                        // answer.
                        StatusChanged?.Invoke("error");
                        lock (objlock) { response = new RESPONSE(Ack.ACK_EMPTY); }
                        mreReceive.Set();
                    }
                }
                else Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Close runs first and raises "close"; an unknown name then returns with no further
        /// status. The link uses 115200 baud, 8 data bits, no parity, one stop bit, no handshake
        /// and 50 ms timeouts.
        /// </summary>
        public void Open(string portName)
        {
            Close();

            /* Only continue if the target exists */
            if (Array.IndexOf(SerialPort.GetPortNames(), portName) < 0) return;
            try
            {
                sPort.PortName = portName;
                sPort.BaudRate = 115200;
                sPort.Parity = System.IO.Ports.Parity.None;
                sPort.DataBits = 8;
                sPort.StopBits = System.IO.Ports.StopBits.One;
                sPort.Handshake = System.IO.Ports.Handshake.None;
                sPort.ReadTimeout = 50;
                sPort.WriteTimeout = 50;
                sPort.Open();

                if (mreTerminate.WaitOne(0))
                {
                    mreTerminate.Reset();
                    _readThread = new Thread(new ThreadStart(ReadPortThread));
                    _readThread.Start();
                }

                if (sPort.IsOpen) StatusChanged?.Invoke("open");
                else StatusChanged?.Invoke("close");
            }
            catch { StatusChanged?.Invoke("error"); }
        }

        /// <summary>
        /// The reader is stopped and joined before the port closes; "close" is raised even if
        /// nothing was open.
        /// </summary>
        public void Close()
        {
            StopReading();
            sPort.Close();
            StatusChanged?.Invoke("close");
        }

        /*****************************************************************************/
        public bool IsOpen
        {
            get
            {
                return sPort.IsOpen;
            }
        }

        public string[] GetAvailablePorts()
        {
            return SerialPort.GetPortNames();
        }

        /*
         * SendAndReceive
         * Response will be sent when using the unsolicited event, with a timeout
         */
        public RESPONSE SendAndReceive(Cmd cmd, bool verbose = true)
        {
            return SendAndReceive(cmd, new byte[] { }, verbose);
        }

        /// <summary>
        /// A closed port is reopened under its last name; if that fails, or a write throws,
        /// ACK_EMPTY is returned at once.
        /// </summary>
        public RESPONSE SendAndReceive(Cmd cmd, byte[] data, bool verbose = true)
        {
            /* Unsolicited event (acknowledge from MCU) is processed only if verbose is true */
            if (verbose) mreVerbose.Set(); else mreVerbose.Reset();
            if (verbose)
                if (StatusChanged != null)
                    StatusChanged("wait");

            if (!IsOpen) Open(sPort.PortName);
            if (!IsOpen)
            {
                if (verbose)
                    if (StatusChanged != null)
                        StatusChanged("error");
                return new RESPONSE(Ack.ACK_EMPTY);
            }

            byte[] txbuffer = Encode(cmd, data);
            // Drops stale input so an old reply is not taken as this one. ReadExisting would do
            // it too, but under Mono it throws TimeoutException when nothing is waiting.
            sPort.DiscardInBuffer();
            mreReceive.Reset();
            lastCmd = cmd;
            lock (objlock) { response = new RESPONSE(Ack.ACK_EMPTY); }
            // Each pass resends the command and waits up to 500 ms; three passes without a usable
            // reply give ACK_TIMEOUT after about 1.5 s. With no reader running, mreTerminate is
            // already set and each wait ends at once.
            int retry = 0;
            while (retry < 3)
            {
                try { sPort.Write(txbuffer, 0, txbuffer.Length); }
                catch
                {
                    if (verbose)
                        if (StatusChanged != null)
                            StatusChanged("error");
                    return new RESPONSE(Ack.ACK_EMPTY);
                }
                if (WaitHandle.WaitAny(new WaitHandle[] { mreReceive, mreTerminate }, 500) == 0)
                {
                    RESPONSE rx;
                    // The reply is taken and the event reset together, so a reply that ends no
                    // wait (ACK_IN_PROGRESS, or ACK_EMPTY from a read error) leaves the next one
                    // its full time.
                    lock (objlock) { rx = response; mreReceive.Reset(); }
                    // Any other Ack, such as ACK_EMPTY from a read error, counts as a failed pass.
                    if (rx.ack == Ack.NAK)
                    {
                        if (verbose)
                            if (StatusChanged != null)
                                StatusChanged("nak");
                        return rx;
                    }
                    else if ((int)rx.ack == ((int)lastCmd | 1))
                    {
                        if (verbose)
                            if (StatusChanged != null)
                                StatusChanged("ack");
                        return rx;
                    }
                    else if (rx.ack == Ack.ACK_IN_PROGRESS)
                        retry = 0;
                }
                // An in-progress reply set retry to 0, so this makes it 1 and leaves two more
                // passes; this repeats as long as the device keeps reporting progress.
                retry++;
            }
            // Subscribers are called directly on this thread here, unlike the reader's
            // asynchronous calls.
            if (verbose)
                if (UnsolicitedLog != null)
                    UnsolicitedLog(Ack.ACK_TIMEOUT, new byte[] { });
            return new RESPONSE(Ack.ACK_TIMEOUT);
        }
    }
}
