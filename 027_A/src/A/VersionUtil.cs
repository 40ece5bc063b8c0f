/*
 * Replaces negative Version components, which System.Version uses for an undefined build and
 * revision, with zero so that ToString accepts any field count up to four.
 */
using System;

namespace A {
    [YYN]
    public static class VersionUtil {
        [YYN]
        public static Version Normalize(Version version) {
            if (version.Major >= 0 && version.Minor >= 0 && version.Revision >= 0 && version.Build >= 0)
                return version;
            return new Version(Math.Max(0, version.Major), Math.Max(0, version.Minor), Math.Max(0, version.Build), Math.Max(0, version.Revision));
        }
        [YYN]
        public static string Format(Version version, int fieldCount) {
            return VersionUtil.Normalize(version).ToString(fieldCount);
        }
    }
}
