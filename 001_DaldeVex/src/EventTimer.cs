/*
 * Callback type for timer work and completion, receiving the caller-supplied userData object.
 */
namespace DaldeVex
{
    public delegate void EventTimer(object userData);
}
