namespace Syromex.COM
{
    /// <summary>
    /// The readable name of the alive/dispose contract (AJW): NAW and JJW implement both, and XJW
    /// releases an object through it before falling back to IDisposable.
    /// </summary>
    public interface IComObjectAlive : A.AJW
    {
    }
}
