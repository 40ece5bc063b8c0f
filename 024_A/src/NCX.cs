/*
 * NCX gives a file entry's shell type name and icons, looked up by the entry's extension. Each
 * extension gets one XCX in a static dictionary, created on first use. XCX passes a made-up file
 * name with that extension to ACX.I, with SHGFI_USEFILEATTRIBUTES among the flags. Icons are
 * cloned from the returned handle before the handle is released. Up to four variants per extension
 * can be cached: large or small, each with or without the link overlay. Both public methods return
 * empty or null when JEN.LL is false or the entry has no extension.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    [YYN]
    public static class NCX
    {
        /// <summary>
        /// Keys are the extensions from EKN.Z, compared with the default case-sensitive comparer,
        /// so ".TXT" and ".txt" get separate entries; entries are never removed.
        /// </summary>
        private
        static readonly Dictionary<String, XCX> cache;

        [YYN]
        public static //获取文件类型名称
        String I(UUX entry)
        {
            // The type name is looked up only when JEN.LL is true; otherwise, and for entries
            // without an extension, the empty string is returned.
            if (JEN.LL)
            {
                XCX item = GetEntry(entry);
                if (item != null)
                    return item.TypeName;
            }
            return string.Empty;
        }

        [YYN] //获取图标：
        //size-大小图标类型参数
        //overlay-是否带快捷方式叠加图标
        //cached-是否缓存此次加载的图标
        public static Icon I(UUX entry, Size size, Boolean overlay, Boolean cached)
        {
            // Returns null when JEN.LL is false or the entry has no extension.
            if (JEN.LL)
            {
                XCX item = GetEntry(entry);
                if (item != null)
                    return item.GetIcon(size, overlay, cached);
            }
            return null;
        }

        #region 文件图标

        [YYN]
        private static
        XCX GetEntry(UUX entry)
        {
            XCX item = null;
            String extension = EKN.Z(entry.DL);

            // A null or empty extension gets no XCX, so the callers fall back to empty or null.
            if (!String.IsNullOrEmpty(extension))
            {
                if (!cache.TryGetValue(extension, out item))
                {
                    item = new XCX(extension);
                    cache.Add(extension, item);
                }
            }

            return item;
        }

        private class XCX
        {
            /// <summary>
            /// SHGFI_LARGEICON is 0, so a large icon is selected simply by not setting
            /// SHGFI_SMALLICON.
            /// </summary>
            private const UInt32 SHGFI_ICON = 0x100;
            private const UInt32 SHGFI_TYPENAME = 0x400;
            private const UInt32 SHGFI_USEFILEATTRIBUTES = 0x10;
            private const UInt32 SHGFI_LINKOVERLAY = 0x8000;
            private const UInt32 SHGFI_LARGEICON = 0x0;
            private const UInt32 SHGFI_SMALLICON = 0x1;

            /// <summary>
            /// typeName stays null until first requested, and each icon field caches one size and
            /// overlay combination.
            /// </summary>
            private String extension, typeName;
            private Icon
                largeIcon, smallIcon,
                largeOverlayIcon, smallOverlayIcon;

            public XCX(String extension)
            {
                this.extension = extension;
            }

            private void LoadTypeName()
            {
                if (typeName == null)
                {
                    //根据扩展名获取文件类型名称
                    ACX.JCX info = new ACX.JCX();
                    // The query name is CDN.I(456) with its extension replaced by this XCX's
                    // extension.
                    IntPtr result = ACX.I(Path.ChangeExtension(CDN.I(456), extension), 128,
                        ref info, (UInt32)Marshal.SizeOf(info),
                        SHGFI_TYPENAME | SHGFI_USEFILEATTRIBUTES);

                    // A null reply is stored as empty, so the lookup runs once per extension.
                    typeName = info.Z ?? string.Empty;
                }
            }

            public String TypeName
            {
                get
                {
                    LoadTypeName();
                    return typeName;
                }
            }

            public Icon
                GetIcon(Size size, Boolean overlay, Boolean cached)
            {
                Icon icon;

                #region 是否已经加载

                // Either side of 32 or more selects large; for example 16x16 is small and 32x16 is
                // large.
                Boolean large = (size.Width >= 32 || size.Height >= 32);
                if (overlay)
                {
                    if (large)
                        icon = largeOverlayIcon;
                    else
                        icon = smallOverlayIcon;
                }
                else
                {
                    if (large)
                        icon = largeIcon;
                    else
                        icon = smallIcon;
                }

                // A cached icon is returned as is, so all callers share that Icon object.
                if (icon != null)
                    return icon;

                #endregion 是否已经加载

                #region 标志集

                // For example a small icon with overlay gives 0x100 | 0x400 | 0x10 | 0x8000 | 0x1
                // = 0x8511.
                UInt32 flags
                    = SHGFI_ICON
                    | SHGFI_TYPENAME
                    | SHGFI_USEFILEATTRIBUTES;

                //叠加图标
                if (overlay)
                    flags |= SHGFI_LINKOVERLAY;

                //大小图标
                if (large)
                    flags |= SHGFI_LARGEICON;
                else
                    flags |= SHGFI_SMALLICON;

                #endregion 标志集

                //获取即将加载的图标句柄
                ACX.JCX info = new ACX.JCX();
                IntPtr result = ACX.I(Path.ChangeExtension(CDN.I(456), extension), 128,
                    ref info, (UInt32)Marshal.SizeOf(info), flags);

                //复制图标后释放句柄
                icon = SLN.I(Icon.FromHandle(info.I).Clone());
                ACX.I(info.I);

                //缓存图标
                if (cached)
                {
                    // Only when cached is true is the new icon stored, in the same field the
                    // lookup above checks; otherwise every call loads a fresh icon.
                    if (overlay)
                    {
                        if (large)
                            largeOverlayIcon = icon;
                        else
                            smallOverlayIcon = icon;
                    }
                    else
                    {
                        if (large)
                            largeIcon = icon;
                        else
                            smallIcon = icon;
                    }
                }

                return icon;
            }
        }

        #endregion 文件图标

        /// <summary>
        /// The cache is created before any NCX member can use it.
        /// </summary>
        static NCX()
        {
            cache = new Dictionary<string, XCX>();
        }
    }
}
