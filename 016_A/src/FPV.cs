namespace A
{
    /// <summary>A track of the device's library (PELVEVIK's iPodTrack); no caller names a member.</summary>
    internal interface FPV
    {
    }
}
