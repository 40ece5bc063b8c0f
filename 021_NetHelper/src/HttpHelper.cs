/*
 * Wraps the signed JSON task for callers holding plain string pairs: both methods copy the pairs
 * into HttpParameter objects, which default to query-string parameters, and build a
 * SignedJsonHttpTask with sorting and timestamping turned on.
 */
using System.Collections.Generic;

namespace NetHelper
{
    /// <summary>
    /// 发送Json格式数据模型的请求
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 生成带签名参数的请求地址
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string BuildUrl(
            string url,
            Dictionary<string, string> parameters)
        {
            List<HttpParameter> properties = new List<HttpParameter>();
            foreach (var parameter in parameters)
            {
                properties.Add(
                    new HttpParameter(
                        parameter.Key,
                        parameter.Value));
            }

            // GetUrl adds the timestamp and signature parameters and returns the full URL without
            // sending anything.
            SignedJsonHttpTask post = new SignedJsonHttpTask(url, true, true,properties.ToArray());
            return post.GetUrl(); 
        }
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        public static void Send(
            string url,
            params KeyValuePair<string, string>[] parameters)
        {

            List<HttpParameter> properties = new List<HttpParameter>();
            foreach (var parameter in parameters)
            {
                properties.Add(
                    new HttpParameter(
                        parameter.Key,
                        parameter.Value));
            }

            SignedJsonHttpTask post = new SignedJsonHttpTask(url, true, true,properties.ToArray());
            // After building the same task as BuildUrl, Send calls PL on it and returns nothing to
            // the caller.
            post.PL();
        }
    }
}
