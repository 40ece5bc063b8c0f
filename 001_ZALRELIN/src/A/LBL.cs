namespace A
{
    /// <summary>
    /// Message type in a usbmuxd header (WBL.ml): a result, a connect request, a listen request,
    /// a device attached, a device detached, and a property-list message.
    /// </summary>
    public enum LBL
    {
        I = 1,
        Z = 2,
        DL = 3,
        LL = 4,
        WL = 5,
        VL = 8
    }
}
