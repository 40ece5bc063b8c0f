namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// IQ查询
    /// </summary>
    [Serializable]
    [XmlRoot("query")]
    public class IQQuery
    {
        /// <summary>
        /// 表示查询的命名空间
        /// </summary>
        [XmlAttribute("ns")]
        public string ns;
        /// <summary>
        /// 表示查询的参数
        /// </summary>
        [XmlAttribute("param")]
        public string param;

        /// <summary>
        /// 初始化IQ查询的实例
        /// </summary>
        public IQQuery()
        { }
        /// <summary>
        /// 初始化IQ查询的实例
        /// </summary>
        /// <param name="ns">命名空间</param>
        public IQQuery(string ns)
        {
            // Without a page size param stays null, so no param attribute is written.
            this.ns = ns;
        }
        /// <summary>
        /// 初始化IQ查询的实例
        /// </summary>
        /// <param name="ns">命名空间</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageCount">页总数</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="total">总数</param>
        public IQQuery(string ns, int pageSize, int pageCount, int pageIndex, int total)
        {
            this.ns = ns;
            // Values past these limits do not fit the packed bit fields, so the readable pipe form
            // is used instead.
            if (total > 7905 || pageCount > 31 || pageSize > 255)
            {
                if (total == 0 && pageIndex == 0)
                {
                    // Pipe form, hex and read from the right by IQResponse: "|pageCount|pageSize",
                    // with a count of 0 when there is no count.
                    this.param = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "|{0:x}|{1:x}", pageCount, pageSize);
                }
                else
                {
                    this.param = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "|{0:x}|{1:x}|{2:x}|{3:x}", total, pageIndex, pageCount, pageSize);
                }
            }
            else
            {
                // Bits: total 18 up, pageIndex 13 to 17, pageCount 8 to 12, pageSize 0 to 7.
                // Example: total 100, index 2, count 4, size 25 gives 0x1904419, sent as
                // "1904419".
                int n = ((total & 16383) << 18) + ((pageIndex & 31) << 13) + ((pageCount & 31) << 8) + (pageSize & 255);
                this.param = System.Convert.ToString(n, 16);
            }
        }

        /// <summary>
        /// 初始化IQ查询的实例
        /// </summary>
        /// <param name="ns">命名空间</param>
        /// <param name="pageSize">页大小</param>
        public IQQuery(string ns, int pageSize)
            : this(ns, pageSize, 0, 0, 0)
        { }

        /// <summary>
        /// 保存到Xml数据节点
        /// </summary>
        /// <param name="node">Xml元素</param>
        public virtual void Save(XmlElement node)
        { }
    }
}
