namespace A
{
    /// <summary>
    /// The contract the message service SmsManager declares beside ZAP; no file calls a member
    /// through it.
    /// </summary>
    internal interface HM
    {
    }
}
