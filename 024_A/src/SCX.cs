/*
 * SCX offers static helpers over NUX directories: checking whether a named child directory or file
 * exists, listing children by kind, and opening a child file. It also copies a whole directory
 * tree recursively. Listings convert entries through OLN.I and PLN.I after checking their kind
 * with OL.
 */
using System;
using System.IO;

namespace A
{
    [YYN]
    public static class SCX
    {
        /// <summary>
        /// True only when UL returns a non-null child whose SL is true.
        /// </summary>
        [YYN]
        public static
        Boolean I(NUX directory, String name)
        {
            NUX child = directory.UL(name);
            return child != null && child.SL;
        }

        /// <summary>
        /// True only when DW returns a non-null file whose SL is true.
        /// </summary>
        [YYN]
        public static
        Boolean Z(NUX directory, String name)
        {
            TUX file = directory.DW(name);
            return file != null && file.SL;
        }

        /// <summary>
        /// Entries from QW(IUX.I) are still filtered by OL == CUX.Z, and each match is converted
        /// with OLN.I.
        /// </summary>
        [YYN]
        public static NUX[] I(NUX directory)
        {
            System.Collections.Generic.List<NUX> directories = new System.Collections.Generic.List<NUX>();
            foreach (UUX entry in directory.QW(IUX.I))
            {
                if (entry.OL == CUX.Z)
                    directories.Add(OLN.I(entry));
            }

            return directories.ToArray();
        }

        /// <summary>
        /// Entries from QW(IUX.Z) are kept only when OL == CUX.DL, and each is converted with
        /// PLN.I.
        /// </summary>
        [YYN]
        public static TUX[] ck(NUX directory)
        {
            System.Collections.Generic.List<TUX> files = new System.Collections.Generic.List<TUX>();
            foreach (UUX entry in directory.QW(IUX.Z))
            {
                if (entry.OL == CUX.DL)
                    files.Add(PLN.I(entry));
            }

            return files.ToArray();
        }

        /// <summary>
        /// The child file's stream is opened through HL with the given options.
        /// </summary>
        [YYN]
        public static Stream I(NUX directory, String name, FileOptions options)
        {
            return directory.DW(name).HL(options);
        }

        /// <summary>
        /// The source path is wrapped as an HCX and the target path as a BCX.
        /// </summary>
        public static void I(String source, String target, Boolean overwrite)
        {
            I(new HCX(source), new BCX(target), overwrite);
        }

        [YYN]
        public static void I(NUX source, String target, Boolean overwrite)
        {
            I(source, new BCX(target), overwrite);
        }

        /// <summary>
        /// Nothing is copied when source SL is false; otherwise a target with SL false is created
        /// through ZL. Each child directory (CUX.Z) is copied recursively into a child of the same
        /// name. Each file (CUX.DL) is copied through YL with overwrite. Entries of other kinds are
        /// skipped.
        /// </summary>
        [YYN]
        public static void I(NUX source, AUX target, Boolean overwrite)
        {
            if (source.SL)
            {
                if (!target.SL)
                    target.ZL();

                foreach (UUX entry in source.QW(IUX.LL))
                {
                    switch (entry.OL)
                    {
                        case CUX.Z:
                            NUX childSource = OLN.I(entry);
                            AUX childTarget = target.UL(entry.XL);

                            I(childSource, childTarget, overwrite);
                            break;

                        case CUX.DL:
                            TUX file = PLN.I(entry);
                            GUX targetFile = target.DW(entry.XL);

                            file.YL(targetFile, overwrite);
                            break;
                    }
                }
            }
        }
    }
}
