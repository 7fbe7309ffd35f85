/*
 * Callback signature taking a single received Packet, with no sender argument.
 */
namespace DaldeVex
{
    public delegate void RecvPacketDelegate(Packet packet);
}
