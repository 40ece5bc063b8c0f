/*
 * Turns the response body into a JObject and lets subclasses inspect it. ProcessResponse reads the
 * whole body as text and ProcessJson parses it. ProcessJson copies a status code and message into
 * TW and WL, then hands the object to the ProcessData hook, whose result becomes the task's
 * result.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NetHelper
{
    /// <summary>
    /// 发送Json格式数据模型的请求
    /// </summary>
    public class JsonHttpTask : HttpTask
    {
        /// <summary>
        /// QL returns the same parsed object as ResponseData; both stay null until a JSON object
        /// has been parsed.
        /// </summary>
        public override object QL => this.Data;

        /// <summary>
        /// 服务器返回的数据
        /// </summary>
        public JObject ResponseData => this.Data;

        /// <summary>
        /// 服务器返回的数据
        /// </summary>
        protected JObject Data;

        /// <summary>
        /// 服务器返回的原始文本
        /// </summary>
        private string _responseText;

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="properties"></param>
        public JsonHttpTask(string url, 
            params HttpParameter[] properties)
            : base(url)
        {
            // Constructor parameters go straight into the inherited list and are sent in the given
            // order.
            this.Parameters.AddRange(properties);
        }

        /// <summary>
        /// 处理返回的Json格式响应数据
        /// </summary>
        /// <param name="jsonReturn">Json格式响应数据</param>
        /// <returns></returns>
        protected virtual bool ProcessJson(string jsonReturn)
        {
            bool result = false;

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            // DateParseHandling.None keeps date-like strings as plain strings, so values come back
            // exactly as received.
            settings.DateParseHandling = DateParseHandling.None;

            // JSON that is not an object, such as an array, leaves Data null, and the method
            // returns false.
            this.Data = JsonConvert.DeserializeObject(jsonReturn, settings) as JObject;
            if (this.Data != null)
            {
                // The status key may hold an object with code and message fields, or a bare code
                // with the message under a separate key; both shapes fill TW and WL.
                var status = this.Data[StringTable.Get(625)] as JObject;
                if (status != null)
                {
                    base.TW = Convert.ToInt32(status[StringTable.Get(636)]);
                    base.WL = status[StringTable.Get(645)].ToString();
                }
                var code = this.Data[StringTable.Get(625)] as JValue;
                if (code != null)
                {
                    base.TW = Convert.ToInt32(code.ToString());
                    var message = this.Data[StringTable.Get(652)] as JValue;
                    if (message != null)
                        base.WL = message.ToString();
                }
                result = this.ProcessData(this.Data);
            }
            return result;
        }

        /// <summary>
        /// 处理返回的Json格式响应数据对象体
        /// </summary>
        /// <param name="response">服务器响应数据</param>
        /// <returns></returns>
        protected override bool ProcessResponse(HttpWebResponse response)
        {
            bool result = false;
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                this._responseText = reader.ReadToEnd();
                response.Close();
                result = this.ProcessJson(this._responseText);
            }
            return result;
        }

        /// <summary>
        /// 处理返回Json数据
        /// </summary>
        /// <param name="data">服务器返回的数据</param>
        protected virtual bool ProcessData(JObject data)
        {
            return true;
        }
    }
}
