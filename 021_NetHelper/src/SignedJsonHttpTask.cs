/*
 * Adds request signing and response checking to the JSON task. Before sending, BuildParameters can
 * append a timestamp, sort all parameters by name, compute a digest over their JSON text and
 * append it as a parameter, also keeping it in Signature. After a response is parsed, ProcessData
 * checks that the server echoed the same signature and recomputes a second digest over the
 * response fields to compare with the returned salt. It also records the server time and strips
 * the signing fields from the data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using A;

namespace NetHelper
{
    /// <summary>
    /// 发送Json格式数据模型的请求
    /// </summary>
    public class SignedJsonHttpTask : JsonHttpTask
    {
        /// <summary>
        /// 提交参数的签名摘要
        /// </summary>
        protected string Signature;

        /// <summary>
        /// 是否对参数排序并签名
        /// </summary>
        private readonly bool _sort;

        /// <summary>
        /// 是否附加时间戳参数
        /// </summary>
        private readonly bool _timestamp;

        /// <summary>
        /// 网络时间
        /// </summary>
        private DateTime _networkTime;

        /// <summary>
        /// 严格化网络时间，支持设置为false，客户端不进行严密的网络时间同步
        /// </summary>
        public bool StrictTime
        {
            get { return this._strict; }
            set { this._strict = value; }
        }
        private bool _strict = true;

        /// <summary>
        /// 网络时间
        /// </summary>
        public DateTime NetworkTime => this._networkTime;

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="sort"></param>
        /// <param name="timestamp"></param>
        /// <param name="properties"></param>
        public SignedJsonHttpTask(string url, bool sort, bool timestamp, params HttpParameter[] properties) : base(url, properties)
        {
            this._sort = sort;
            this._timestamp = timestamp;
        }

        /// <summary>
        /// 遍历数据，生成POST参数
        /// </summary>
        protected void BuildParameters()
        {
            if (this._timestamp)
            {
                var ticks = GYN.Z( PEN.Z );
                this.Parameters.Add(new HttpParameter(StringTable.Get(680), ticks.ToString()));
            }
            if (this._sort)
            {
                // Sorting by name with the invariant culture fixes the parameter order in the
                // digest, however callers added them.
                this.Parameters.Sort(( eachLeft,eachRight )=>string.Compare( eachLeft.Name,eachRight.Name,StringComparison.InvariantCulture ));

                StringBuilder data = new StringBuilder();

                data.Append(StringTable.Get(699));

                this.AppendParameters(this.Parameters, data);

                data.Append(StringTable.Get(764));

                // The digest covers only the parameters present at this point, so the two
                // parameters added below are not part of it.
                string dataMd5 = NEN.I(data.ToString(), Encoding.UTF8, false);
                this.Signature = dataMd5;
                if (this._strict)
                    this.Parameters.Add(new HttpParameter(StringTable.Get(829), StringTable.Get(699)));
                this.Parameters.Add(new HttpParameter(StringTable.Get(836), dataMd5));
            }
        }

        /// <summary>
        /// 遍历集合，生成MD5摘要字符串,参数列表采用json结构
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="builder"></param>
        private void AppendParameters(IList<HttpParameter> properties, StringBuilder builder)
        {
            // Builds a JSON-like list. Example: parameters a = "1" and b = "2" append Get(841),
            // then "a":"1","b":"2", then Get(844).
            builder.Append(StringTable.Get(841));
            int index=0;
            foreach (var each in properties)
            {
                if (each.IsEmpty)
                    continue;

                // Posted files are created with a null value, so they are skipped here and never
                // enter the digest.
                if (each.Value.Type == JTokenType.Null)
                    continue;

                if (index > 0)
                    builder.Append(',');

                builder.Append(each.ToString(Formatting.None));
                index++;
            }
            builder.Append(StringTable.Get(844));
        }

        /// <summary>
        /// 开始获取
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected override bool I(object obj)
        {
            base.TotalSteps = 2;

            this.BuildParameters();

            base.CV();
            return base.I(obj);
        }

        /// <summary>
        /// 生成带签名参数的请求地址
        /// </summary>
        /// <returns></returns>
        public string GetUrl()
        {
            // Produces the signed URL without sending; the posted and file counts are discarded.
            // Process can later check a response fetched some other way.
            this.BuildParameters();
            
            int postCount;
            int fileCount;
            return this.BuildUrl(out postCount, out fileCount);
        }

        /// <summary>
        /// 处理返回信息
        /// </summary>
        /// <param name="response"></param>
        public bool Process(string response)
        {
            return this.ProcessJson(response);   
        }

        /// <summary>
        /// 处理返回Json数据
        /// </summary>
        /// <param name="server"></param>
        protected override bool ProcessData(JObject server)
        {
            var result = base.ProcessData(server);
            if (!result)
                return false;

            var signature = Convert.ToString(server[StringTable.Get(836)]);
            // The echoed signature is checked only when this task computed one, which requires
            // sorting to be enabled.
            if (!string.IsNullOrEmpty(this.Signature))
            {
                if (signature != this.Signature)
                {
                    base.WL = StringTable.Get(847);//签名运算不匹配
                    return false;
                }
            }

            var salt = Convert.ToString(server[StringTable.Get(880)]);
            var version = Convert.ToString(server[StringTable.Get(680)]);
            // The same time key is read twice: as text for the check below and as a 64-bit number
            // for the network time.
            long ticks = (long)server[StringTable.Get(680)];
            
            var time = GYN.I(ticks);
            this._networkTime = time;
            //当时间不同步时校正本地时间
            if(!PEN.IsSynchronized)
                PEN.Synchronize(time.ToLocalTime());

            //取出别的数据
            JObject others = new JObject();
            // Every response field except the salt, matched case-insensitively, goes into the
            // checked copy, including the signature and time fields removed later.
            foreach (var each in server.Properties())
            {
                if (!string.Equals(each.Name, StringTable.Get(880)
                    , StringComparison.InvariantCultureIgnoreCase))
                    others.Add(each.Name, each.Value);
            }

            //验证签名
            var builder = new StringBuilder();
            // The check string joins Get(885), the Base64 of the time text, Get(924), the Base64
            // of the compact JSON after one replacement, and Get(951). That whole string is
            // Base64-encoded again, digested and upper-cased, then compared with salt exactly,
            // case included.
            builder.Append(StringTable.Get(885));
            builder.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(version)));
            builder.Append(StringTable.Get(924));
            string json = others.ToString(Formatting.None).Replace(StringTable.Get(943), StringTable.Get(946));
            builder.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
            builder.Append(StringTable.Get(951));
            var md5 = NEN.I(Convert.ToBase64String(Encoding.UTF8.GetBytes(builder.ToString())), Encoding.UTF8, false)
                .ToUpper();
            result = string.Equals(salt, md5);
            if (!result)
            {
                base.WL = StringTable.Get(966);
            }

            // These fields are removed from the same JObject held in Data, so ResponseData lacks
            // them afterwards, even when the check fails.
            server.Remove(StringTable.Get(880));
            server.Remove(StringTable.Get(836));
            server.Remove(StringTable.Get(680));
            return result;
        }
    }
}
