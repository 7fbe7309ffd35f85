/*
 * Event signature used by ComMutual's recvEvent and timeoutEvent, carrying the sender and the
 * Packet.
 */
namespace DaldeVex
{
    public delegate void RecvPacketEventHandler(object sender,Packet packet);
}
