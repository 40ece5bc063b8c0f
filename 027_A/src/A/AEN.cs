namespace A
{
    /// <summary>
    /// Operating system versions that SystemInfo tells apart. The non-Windows systems come
    /// first; the Windows versions follow in ascending release order, because SystemInfo
    /// compares them with &gt;= (XP or later, Vista or later, 7 or later).
    /// </summary>
    public enum AEN
    {
        Z,      // unknown
        DL,     // Mac OS X (Darwin)
        LL,     // Linux
        WL,     // another Unix named by uname
        QL,     // Windows 95
        BL,     // Windows 98
        VL,     // Windows Me
        OL,     // Windows NT 3
        PL,     // Windows NT 4
        SL,     // Windows 2000
        XL,     // Windows XP
        NL,     // Windows Server 2003
        IL,     // Windows Vista
        JL,     // Windows Server 2008
        AL,     // Windows 7
        TL,     // Windows Server 2008 R2
        HL,     // Windows 8
        ZL,     // Windows 8.1
        GL,     // Windows 10
        YL,     // a later Windows
    }
}
