/*
 * Base type for deserialized IQ responses; it turns the param attribute into paging numbers. When
 * param is set, usually by the XML serializer, the raw string is kept and decoded into PageSize,
 * PageCount, PageIndex and Total. The decoding uses either a pipe-separated list of hexadecimal
 * fields or one packed hexadecimal integer. The read-only paging helpers are all derived from
 * those four values.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// 表示IQ响应
    /// </summary>
    [Serializable]
    [XmlRoot("response")]
    public class IQResponse
    {
        /// <summary>
        /// Raw param text as received; the getter returns it unchanged even when decoding fails.
        /// </summary>
        string paramstr;

        /// <summary>
        /// 获取或设置命名空间
        /// </summary>
        [XmlAttribute("ns")]
        public string ns;
        
        /// <summary>
        /// 初始化响应的实例
        /// </summary>
        public IQResponse()
        { }

        /// <summary>
        /// 初始化响应的实例
        /// </summary>
        /// <param name="ns">命名空间</param>
        public IQResponse(string ns)
        {
            this.ns = ns;
        }

        /// <summary>
        /// 获取或设置响应的参数
        /// </summary>
        [XmlAttribute("param")]
        public string param
        {
            get { return paramstr; }
            set
            {
                paramstr = value;
                try
                {
                    // A null or empty value leaves all four paging numbers as they were.
                    if (!string.IsNullOrEmpty(value))
                    {
                        // A '|' anywhere in the value selects the pipe form; otherwise the whole
                        // value is read as one packed number.
                        int pos = value.LastIndexOf('|');
                        if (pos >= 0)
                        {
                            string[] items = value.Split(new char[] { '|' });
                            int c = items.Length;
                            // Fields are read from the right: the last is PageSize, then
                            // PageCount, PageIndex and Total. For example, "|a|64" gives PageSize
                            // 100 and PageCount 10. Fields beyond the fourth from the right are
                            // ignored, and a field that fails to parse leaves its property
                            // unchanged.
                            for (pos = 0; pos < c; pos++)
                            {
                                string str = items[c - 1 - pos];
                                try
                                {
                                    int n = Convert.ToInt32(str, 16);
                                    switch (pos)
                                    {
                                        case 0:
                                            PageSize = n;
                                            break;
                                        case 1:
                                            PageCount = n;
                                            break;
                                        case 2:
                                            PageIndex = n;
                                            break;
                                        case 3:
                                            Total = n;
                                            break;
                                    }
                                }
                                catch
                                { }
                            }
                        }
                        else
                        {
                            // The packed layout, low bits first, is PageSize in bits 0-7,
                            // PageCount in bits 8-12, PageIndex in bits 13-17, and Total from bit
                            // 18, masked to 14 bits. For "2364" (9060) this gives PageSize 100,
                            // PageCount 3, PageIndex 1 and Total 0.
                            int n = Convert.ToInt32(value, 16);
                            Total = (n >> 18) & 16383;
                            PageCount = Math.Max(1, (n >> 8) & 31);
                            // PageCount has just been raised to at least 1, and PageIndex is
                            // clamped to PageCount - 1, so a packed value never yields an index
                            // past the last page.
                            PageIndex = Math.Min((n >> 13) & 31, PageCount - 1);
                            PageSize = (n) & 255;
                        }
                    }
                }
                catch
                {
                    // A value that is not hexadecimal resets only PageCount and PageIndex;
                    // PageSize and Total keep whatever they held before.
                    PageCount = PageIndex = 0;
                }
            }
        }

        /// <summary>
        /// 页大小
        /// </summary>
        [XmlIgnore]
        public int PageSize
        {
            get;
            protected set;
        }
        /// <summary>
        /// 页索引
        /// </summary>
        [XmlIgnore]
        public int PageIndex
        {
            get;
            protected set;
        }
        /// <summary>
        /// 获取或设置页总数
        /// </summary>
        [XmlIgnore]
        public int PageCount
        {
            get;
            protected set;
        }
        /// <summary>
        /// 总数
        /// </summary>
        [XmlIgnore]
        public int Total
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取是否为第一页
        /// </summary>
        [XmlIgnore]
        public bool IsFirstPage
        {
            get { return PageIndex == 0; }
        }
        /// <summary>
        /// 获取是否为最后一页
        /// </summary>
        [XmlIgnore]
        public bool IsLastPage
        {
            // With no page count the response counts as its own last page, so page-by-page loops
            // stop.
            get { return PageCount == 0 || PageIndex >= PageCount - 1; }
        }
        /// <summary>
        /// 获取是否有分页
        /// </summary>
        [XmlIgnore]
        public bool IsPaging
        {
            get { return PageCount > 0; }
        }

        /// <summary>
        /// 进度百分比
        /// </summary>
        public int ProgressPercentage
        {
            get
            {
                // With PageIndex 1 of PageCount 3 this gives 2 * 100 / 3 = 66 by integer division;
                // without paging it reports 100.
                return PageCount > 0 ? (PageIndex + 1) * 100 / PageCount : 100;
            }
        }
    }
}
