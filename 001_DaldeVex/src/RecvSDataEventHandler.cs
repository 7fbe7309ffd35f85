/*
 * The same raw-buffer callback shape, with the sending object passed first.
 */
namespace DaldeVex
{
    public delegate void RecvSDataEventHandler(object sender,byte[] buffer,int count);
}
