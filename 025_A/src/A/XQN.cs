/*
 * Callback shape taking two pointers and four ints and returning an int; a delegate handed to
 * native code must stay referenced while native code can still call it.
 */
using System;

namespace A
{
    internal delegate Int32 OperationProgressCallback(IntPtr hOperHandle, Int32 iOperation, Int32 iCurrent, Int32 iTotalAmount, Int32 iStatus, IntPtr pItemID);
}
