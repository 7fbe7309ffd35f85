/*
 * Callback signature for a raw byte buffer and the count of valid bytes.
 */
namespace DaldeVex
{
    public delegate void RecvSDataDelegate(byte[] buffer,int count);
}
