/*
 * Declares callback types taking a string, an Int32 flag, or nothing.
 */
using System;

namespace SearchTool
{
    public delegate void FuncStringDelegate(String str);
    public delegate void FuncIntDelegate(Int32 flag);
    public delegate void Func0Delegate();
}
