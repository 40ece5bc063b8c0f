/*
 * Callback shape taking an int and a pointer and returning an int; a delegate handed to native
 * code must stay referenced while native code can still call it.
 */
using System;

namespace A
{
    internal delegate Int32 ConnectionStateCallback(Int32 iState, IntPtr pConnInfoStructure);
}
