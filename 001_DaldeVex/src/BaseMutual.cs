/*
 * Owns one UDP socket, with a receive loop that hands each datagram to the virtual receive and a
 * FIFO send queue that has at most one asynchronous send in flight. addToWait queues a packet and
 * starts sending if idle, and sendFirst begins sending the head. sendCallback then removes the
 * head, returns it to the packet pool unless a remote's retry list still holds it, and starts the
 * next. Synchronized methods lock on this instance, so queue changes from timer ticks, receive
 * callbacks and callers don't interleave.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Net.Sockets;

namespace DaldeVex
{
    public class BaseMutual
    {
        public Log log;
        public bool startOk=false;
        public PacketManage packetManage;
        /// <summary>
        /// True from the moment a send begins until its callback runs; addToWait only starts a send
        /// when this is false.
        /// </summary>
        private bool sending;
        private UdpClient udp;
        /// <summary>
        /// Packets waiting to be sent, head first; the head stays in the list while its send is in
        /// progress.
        /// </summary>
        private List<Packet> waitList;
        /// <summary>
        /// Filled by EndReceive with the sender of each datagram.
        /// </summary>
        private IPEndPoint tempAddress;
        private IPEndPoint localAddress;

        public BaseMutual()
        {
            log = null;
            sending = false;
            startOk = false;
            waitList = new List<Packet>();
            packetManage = new PacketManage();
        }

        public bool start(int port)
        {
            try
            {
                // Restarting closes the old socket and waits a second before binding the port
                // again.
                if(startOk)
                {
                    close();
                    Thread.Sleep(1000);
                    startOk = false;
                }
                IPEndPoint localAddress = new IPEndPoint(IPAddress.Any, port);
                udp = new UdpClient(localAddress);
                // Arms the first receive; each recvCallback re-arms the next, so the loop
                // continues until close clears startOk.
                udp.BeginReceive(new AsyncCallback(recvCallback), udp);

                startOk = true;
                string strIp=Often.IP.getLocalIp();
                // Datagrams whose source equals this address are ignored in recvCallback, so the
                // host's own broadcasts aren't handled as incoming.
                this.localAddress = Often.IP.createAddress(strIp, port);
                return true;
            }
            catch (Exception ex)
            {
                trace(ex);
                startOk = false;
                return false;
            }
        }

        public void close()
        {
            try
            {
                if(!startOk)
                {
                    return;
                }
                // Clearing startOk first makes a pending recvCallback return without re-arming.
                startOk = false;
                udp.Close();
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void addToWait(Packet packet)
        {
            try
            {
                packet.inWait = true;
                waitList.Add(packet);
                if (!sending)
                {
                    sendFirst();
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        private void sendFirst()
        {
            try
            {
                if(!startOk)
                {
                    return;
                }
                if(waitList.Count<=0)
                {
                    return;
                }
                sending = true;
                Packet packet = waitList[0];
                udp.BeginSend(packet.buffer, packet.dataSize, packet.remote.address,
                    new AsyncCallback(sendCallback), udp);

                if (log != null)
                {
                    log.output(Log.eType.Trace, "发送:", packet.buffer, 0, packet.dataSize);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
                // A packet that can't be sent leaves the queue as a sent one does, so the rest go.
                sendCallback(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void sendCallback(IAsyncResult ar)
        {
            try
            {
                sending = false;
                if (waitList.Count <= 0)
                {
                    return;
                }
                Packet packet = waitList[0];
                waitList.RemoveAt(0);
                packet.inWait = false;

                // A packet still in a remote's retry list stays out of the pool here;
                // removePacket0 recycles it later, or leaves that to this method when the packet
                // is still waiting in this queue.
                if (!packet.inRemote)
                {
                    packetManage.recovePacket(packet);
                }

                sendFirst();
                if (ar != null)
                {
                    ((UdpClient)ar.AsyncState).EndSend(ar);
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void recvCallback(IAsyncResult ar)
        {
            try
            {
                if (!startOk)
                {
                    return;
                }

                // EndReceive writes the sender's endpoint into tempAddress.
                byte[] rBuff = udp.EndReceive(ar, ref tempAddress);
                if(!tempAddress.Equals(localAddress))
                {
                    if (log != null)
                    {
                        log.output(Log.eType.Trace, "接收:", rBuff, 0, rBuff.Length);
                    }

                    receive(tempAddress,rBuff);
                }                
                udp.BeginReceive(new AsyncCallback(recvCallback), udp);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                socket10054Proc(ex);
            }            
        }

        private void socket10054Proc(System.Net.Sockets.SocketException ex)
        {
            //程序会出现socket10054错误
            //参考SocketException类中对10054错误的解释
            //通过此回调函数中的BeginRecieve再次触发回调函数可解决
            try
            {
                if (10054 == ex.ErrorCode)
                {
                    try
                    {
                        udp.BeginReceive(new AsyncCallback(recvCallback), this);
                    }
                    catch (System.Net.Sockets.SocketException ex2)
                    {
                        socket10054Proc(ex2);
                    }
                    return;
                }
                // Any other socket error is only logged and no new receive is started, so the
                // receive loop stops.
                trace(ex);
            }
            catch (Exception ex3)
            {
                trace(ex3);
            }
        }

        /// <summary>
        /// Called once per datagram from a foreign address, under this instance's lock; subclasses
        /// parse the frame here.
        /// </summary>
        protected virtual void receive(IPEndPoint recvAddress,byte[] buffer)
        {
        }

        /// <summary>
        /// Logs through log when one is set, otherwise through Often.trace.
        /// </summary>
        protected void trace(Exception ex)
        {
            if (log != null)
            {
                log.outputException(ex);
            }
            else
            {
                Often.trace(ex);
            }
        }
    }
}
