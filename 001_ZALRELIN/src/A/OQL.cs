namespace A
{
    /// <summary>
    /// What a manifest record is, valued as Manifest.db's flags column holds it (BackupManifest
    /// reads that number as it is): a file, a directory, a symbolic link.
    /// </summary>
    public enum OQL
    {
        I = 1,
        Z = 2,
        DL = 4
    }
}
