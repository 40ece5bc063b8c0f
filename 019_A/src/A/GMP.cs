namespace A
{
    /// <summary>
    /// Not marked [Flags], yet BL = 15 equals Z | DL | LL | QL (1 + 2 + 4 + 8), so it can be tested
    /// as a combination.
    /// </summary>
    public enum GMP {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4,
        QL = 8,
        BL = 15,
        // The names 025's file entries (TON, KON) use, as the readable twin FileItemAttributes
        // (IFileEntry.Attributes) numbers them: read-only 1, hidden 2, system 4.
        RDONLY = Z,
        HIDDEN = DL,
        SYSTEM = WL,
        // 003's Android files name a file's access: readable 1, writable 2 (LL = both).
        Read = Z,
        Write = DL,
		// 005's name for an archive entry's attributes: none.
		item = I
    }
}
