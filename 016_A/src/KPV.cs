namespace A
{
    /// <summary>
    /// What a library record holds under DF (BDO.DF, shown by the track as iPodTrack.DF); no
    /// caller reads a member.
    /// </summary>
    internal class KPV
    {
    }
}
