/*
 * Callback signature that reports progress through a ProgressTip object.
 */
namespace DaldeVex
{
    public delegate void ProgressEvent(ProgressTip tip);
}
