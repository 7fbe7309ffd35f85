/*
 * Keeps the list of Remote objects for one ComMutual and finds them by endpoint. getRemote returns
 * the existing remote for an address if there is one. Otherwise it re-initializes the first remote
 * idle for at least RECOVE_COUNT ticks, or else creates a new one wired to mutual and log and
 * appends it. Lookups are linear scans and return null when anything throws.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace DaldeVex
{
    public class RemoteManage
    {
        public Log log;
        public ComMutual mutual;
        /// <summary>
        /// At ComMutual's 100 ms tick, 36000 ticks is one hour without queued packets.
        /// </summary>
        readonly public int RECOVE_COUNT = 36000;
        public List<Remote> remoteList;
        public RemoteManage()
        {
            log = null;
            mutual = null;
            remoteList = new List<Remote>();
        }

        public Remote findRemote(string strIp, int port)
        {
            try
            {
                // An unparsable address string makes this return null rather than throw.
                IPEndPoint address = new IPEndPoint(IPAddress.Parse(strIp), port);
                return findRemote(address);
            }
            catch (Exception ex)
            {
                outputException(ex);
                return null;
            }
        }

        public Remote getRemote( string strIp, int port)
        {
            try
            {
                Remote remote = findRemote(strIp, port);
                if (remote != null)
                {
                    return remote;
                }

                foreach (Remote item in remoteList)
                {
                    // Reuse keeps the list from growing with every address seen; init gives the
                    // reused remote the new address, an empty queue and zeroed counters.
                    if (item.idleCount >= RECOVE_COUNT)
                    {
                        item.init(strIp, port);
                        return item;
                    }
                }
                remote = new Remote(strIp, port);
                remote.mutual = mutual;
                remote.log = this.log;
                remoteList.Add(remote);
                return remote;
            }
            catch (Exception ex)
            {
                outputException(ex);
                return null;
            }
        }

        public Remote findRemote(IPEndPoint address)
        {
            try
            {
                foreach (Remote item in remoteList)
                {
                    // IPEndPoint equality compares both address and port, so the same host on
                    // another port is a different remote.
                    if (item.address.Equals(address))
                    {
                        return item;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                outputException(ex);
                return null;
            }
        }
        public Remote getRemote(IPEndPoint address)
        {
            try
            {
                Remote remote = findRemote(address);
                if (remote != null)
                {
                    return remote;
                }

                foreach (Remote item in remoteList)
                {
                    if (item.idleCount >= RECOVE_COUNT)
                    {
                        item.init(address.Address, address.Port);
                        return item;
                    }
                }
                remote = new Remote(address.Address, address.Port);
                remote.mutual = mutual;
                remote.log = this.log;
                remoteList.Add(remote);
                return remote;
            }
            catch (Exception ex)
            {
                outputException(ex);
                return null;
            }
        }

        private void outputException(Exception ex)
        {
            if (log != null)
            {
                log.outputException(ex);
                return;
            }
            Often.trace(ex);
        }
    }
}
