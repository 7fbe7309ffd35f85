/*
 * Wraps a SerialPort with a send queue that repeats requests and reports the ones whose repeats
 * run out. sendReq writes at once when the driver's write buffer has room, and queues a pooled
 * copy for the remaining repeats. A 100 ms Forms timer started in open works through waitList head
 * first: it rewrites the head packet every resendInterval, and once its repeats are used up it
 * removes the packet and raises timeoutEvent. Incoming data goes from DataReceived to the virtual
 * receiveData, which AjbSerial overrides to pick out frames for recvEvent. Errors go to trace,
 * which prefers the Log when one is set.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Collections.Generic;


namespace DaldeVex
{
 

    public class ComSerial
    {
        /// <summary>
        /// Receive buffer of 256 bytes, reused by every read; 256 is also the most AjbSerial asks
        /// for in one Read.
        /// </summary>
        protected byte[] recvBuffer;
        public int comId;
        public Log log;

        public ComSerial()
        {
            comId = -1;
            resendCount = 0;
            serial = new SerialPort();
            recvBuffer = new byte[256];
            packetManage = new SPacketManage(); 
            recvEvent = null;
            timeoutEvent = null;
            waitList = new List<SPacket>();
            timer = null;
            log = null;

        }

        /// <summary>
        /// Reopening the same comId while the port is open does nothing and returns true; a
        /// different comId closes the old port first. The port name is "com" plus the number, e.g.
        /// 3 gives com3.
        /// </summary>
        public bool open(int comId, int baudrate)
        {
            try
            {
                if (serial.IsOpen)
                {
                    if (this.comId == comId)
                    {
                        return true;
                    }
                    else
                    {
                        close();
                    }
                }


                this.comId = comId;
                serial.PortName = "com" + this.comId;
                serial.BaudRate = baudrate;
                serial.Open();
                if (!serial.IsOpen) { return false; }

                // Each successful open adds a DataReceived handler and a new timer; close() takes
                // both away again.
                serial.DataReceived += new SerialDataReceivedEventHandler(recvData);

                timer = new Timer();
                timer.Tick += new EventHandler(timerProc);
                timer.Interval = PERIOD_TIME;
                timer.Start();

                return true;

  
            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless the port is open; otherwise it undoes open: removes the handler,
        /// closes and disposes the port, and stops and drops the timer. Packets already in waitList
        /// stay there.
        /// </summary>
        public void close()
        {
            try
            {
                if( !serial.IsOpen) {	return;}
                serial.DataReceived -= new SerialDataReceivedEventHandler(recvData);
                serial.Close();
                serial.Dispose();

                timer.Stop();
                timer.Dispose();
                timer = null;

            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        public bool isOpen()
        {
            try
            {
                return serial.IsOpen;
            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so receiveData and any recvEvent
        /// it raises run off the UI thread.
        /// </summary>
        private void recvData(object sender, SerialDataReceivedEventArgs e)
        {
            receiveData();
        }

        protected virtual void receiveData() { }

        public void sendReq(byte[] buffer, int datasize, int resendTimes, int resendInterval)
        {
            sendReal(buffer, datasize, resendTimes, resendInterval);
        }

        /// <summary>
        /// A response has no repeats: it is written once, or queued when the write buffer lacks
        /// room.
        /// </summary>
        public void sendRsp(byte[] buffer, int datasize)
        {
            sendReal(buffer, datasize, 0, 0);
        }

        /// <summary>
        /// The total number of writes is resendTimes + 1 on both paths. With room, one write
        /// happens now and the queued copy keeps resendTimes - 1 repeats. Without room, nothing is
        /// written now and the copy keeps all resendTimes, so its first write comes from timerProc.
        /// </summary>
        private void sendReal(byte[] buffer, int datasize, int resendTimes, int resendInterval)
        {
            try
            {
                int idleSize = getIdleSize();
                if (datasize > idleSize)
                {
                    addToWait(buffer, datasize, resendTimes, resendInterval);
                }
                else
                {
                    if (resendTimes > 0)
                    {
                        addToWait(buffer, datasize, resendTimes - 1, resendInterval);
                        sendReal(buffer, datasize);
                    }
                    else
                    {
                        sendReal(buffer, datasize);
                    }
                }
            }
            catch(Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// The packet stays at the head of waitList; only timerProc removes it, once resendTimes
        /// drops below zero.
        /// </summary>
        private void sendFirstPacket()
        {
            try
            {
                if (waitList.Count <= 0)
                { return; }

                SPacket packet = waitList[0];
                sendReal(packet.buffer, packet.dataSize);
                --packet.resendTimes;
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        private void sendReal(byte[] buffer, int datasize)
        {
            try
            {

                serial.Write(buffer, 0, datasize);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// The caller's bytes are copied into a pooled packet, so the caller may reuse its buffer.
        /// resendInterval is stored in timer ticks, e.g. 350 ms / 100 = 3 ticks.
        /// </summary>
        private void addToWait(byte[] buffer, int datasize, int resendTimes, int resendInterval)
        {
            try
            {
                SPacket packet = packetManage.getIdlePacket(datasize);
                Buffer.BlockCopy(buffer, 0, packet.buffer, 0, datasize);
                packet.dataSize = datasize;
                packet.resendTimes = resendTimes;
                packet.resendInterval = resendInterval / PERIOD_TIME;
                waitList.Add(packet);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// Gives the free bytes in the driver's output buffer; on error it gives 0, which sends
        /// every packet to the queue.
        /// </summary>
        private int getIdleSize()
        {
            try
            {
                return serial.WriteBufferSize - serial.BytesToWrite;
            }
            catch (Exception ex)
            {
                trace(ex);
                return 0;
            }
        }

        /// <summary>
        /// resendCount counts ticks for the head packet only and resets after each action, so
        /// packets behind it wait their turn. Example: sendReq with 2 repeats and 300 ms writes
        /// once, then queues resendTimes 1 and 3 ticks. Tick 3 writes (now 0), tick 6 writes (now
        /// -1), and tick 9 removes the packet and raises timeoutEvent. An interval under 100 ms
        /// becomes 0 ticks and acts on every tick.
        /// </summary>
        private void timerProc(object sender, EventArgs e)
        {
            try
            {
                if (waitList.Count <= 0)
                { return; }

                SPacket packet = waitList[0];
                ++resendCount;
                if (resendCount < packet.resendInterval)
                {
                    return;
                }
                resendCount = 0;

                if (packet.resendTimes >= 0)
                {
                    sendFirstPacket();
                }
                else
                {
                    waitList.RemoveAt(0);
                    if (timeoutEvent != null)
                    {
                        // The packet goes back to the pool only after the handler has run, so the
                        // handler can still read packet.buffer.
                        timeoutEvent(this, packet.buffer, packet.dataSize);
                        packetManage.recovePacket(packet);
                    }
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }


        }

        protected void trace(Exception ex)
        {
            if (log != null)
            {
                log.outputException(ex);
            }
            else
            {
                System.Console.WriteLine(ex.Message);
                System.Console.WriteLine(ex.StackTrace);
            }
        }


        public int resendCount;
        private readonly int PERIOD_TIME = 100;
        private Timer timer;

        public SerialPort serial;
        private List<SPacket> waitList;
        protected SPacketManage packetManage;

        public RecvSDataEventHandler recvEvent;
        public RecvSDataEventHandler timeoutEvent;
    }


    /// <summary>
    /// ajb设备专用的sio
    /// </summary>
    public class AjbSerial : ComSerial
    {
        /// <summary>
        /// Takes a read as one frame when it has at least 8 bytes and its first byte equals the
        /// byte count read; e.g. a 10-byte read starting with 0x0A goes to recvEvent. A read that
        /// fails this test is dropped and another read is made. The loop ends after the first
        /// frame.
        /// </summary>
        protected override void receiveData()
        {
            try
            {
                int n = serial.Read(recvBuffer, 0, 256);
                while (n > 0)
                {
                    if (n >= 8 && n == recvBuffer[0])
                    {
                        if (recvEvent != null)
                        {
                            recvEvent(this, recvBuffer, n);
                        }

                        break;
                    }

                    n = serial.Read(recvBuffer, 0, 256);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }
    }
}
