using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using A;

namespace NetHelper
{
	/// <summary>
	/// A HTTP connection helper
	/// </summary>
	public abstract class HttpTask : YMN
	{
		private string _url;

		protected List<HttpParameter> Parameters;

		private static readonly CookieContainer _cookies = new CookieContainer();

		private DateTime _lastModified;

		private HttpWebRequest _request;

		private HttpWebResponse _response;

		/// <summary>
		/// 处理服务器响应
		/// </summary>
		/// <param name="response"></param>
		protected abstract bool ProcessResponse(HttpWebResponse response);

		/// <summary>
		/// 取消正在进行的同步获取
		/// </summary>
	    public override void DL()
	    {
            var webRequest = this._request;
            if (webRequest != null)
	            webRequest.Abort();
            base.DL();
	    }

	    /// <summary>
		/// 初始化一个 Web 请求实例
		/// </summary>
		/// <param name="url"></param>
		public HttpTask(string url)
		{
			this._lastModified = PEN.Z;
			this._url = url;
			this.Parameters = new List<HttpParameter>();
		}

		/// <summary>
		/// 生成请求地址，并统计需提交的参数与文件数量
		/// </summary>
		protected string BuildUrl(out int postCount, out int fileCount)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(this._url);
			int queryCount = 0;

			// If the URL lacks the StringTable.Get(1) text, that text is appended; otherwise a
			// StringTable.Get(4) separator is added unless the URL already ends in '&'.
			if (this._url.IndexOf(StringTable.Get(1)) < 0)
			{
				builder.Append(StringTable.Get(1));
			}
			else if (this._url.Length > 0)
			{
				if (this._url[this._url.Length - 1] != '&')
				{
					builder.Append(StringTable.Get(4));
				}
			}

			postCount = 0;
			fileCount = 0;

			foreach (HttpParameter parameter in this.Parameters)
			{
                if (!parameter.IsPosted)
				{
					// '&' goes only between query parameters, since the separator before the first
					// one was handled above.
					if (queryCount > 0)
					{
						builder.Append('&');
					}

					builder.AppendFormat(StringTable.Get(7), Uri.EscapeDataString(parameter.Name), Uri.EscapeDataString(Convert.ToString(parameter.Value)));
					queryCount++;
				}
				else
				{
					// Posted parameters are only counted here. Each attached file also raises
					// fileCount and calls UV once.
					postCount++;
				    var file = parameter as HttpPostedFile;
                    if(file == null)
                        continue;
				    if (!file.IsEmpty)
				    {
				        fileCount++;
				        base.UV();
				    }
				}
			}
	        return builder.ToString();
		}

		/// <summary>
		/// 以 multipart 格式写入提交的参数与文件
		/// </summary>
		/// <returns></returns>
		private bool WriteMultipart(HttpWebRequest request)
		{
			// The boundary is a fixed prefix plus the current tick count, so each request gets a
			// different value.
			string prefix = StringTable.Get(22);
			long ticks = DateTime.Now.Ticks;
			string boundary = prefix + ticks.ToString(StringTable.Get(53));
			request.ContentType = string.Format(StringTable.Get(56), boundary);
			string newLine = StringTable.Get(123);
			string partBoundary = StringTable.Get(128) + boundary + newLine;
			string endBoundary = StringTable.Get(128) + boundary + StringTable.Get(128) + newLine;

			using (Stream stream = request.GetRequestStream())
			{
				StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
				foreach (HttpParameter parameter in this.Parameters)
				{
				    if (!parameter.IsPosted)
				        continue;

				    var file = parameter as HttpPostedFile;
				    if (file != null)
				    {
				        if (!file.IsEmpty)
				        {
				            writer.Write(partBoundary);
				            writer.Write(string.Format(StringTable.Get(133), file.Name, Path.GetFileName(file.FilePath)));
				            writer.Write(newLine);
				            writer.Write(StringTable.Get(250));
				            writer.Write(newLine);
				            writer.Write(newLine);
				            // The writer buffers its text, so the part headers are flushed before
				            // the file bytes go straight to the underlying stream; otherwise the
				            // file content would come before its headers.
				            writer.Flush();
				            bool written = file.Write(this, stream);
				            if (!written)
				            {
				                return false;
				            }
				            base.CV();
				            writer.Write(newLine);
				        }
				    }
				    else
				    {
				        writer.Write(partBoundary);
				        writer.Write(string.Format(StringTable.Get(327), parameter.Name));
				        writer.Write(newLine);
				        writer.Write(newLine);
				        writer.Write(parameter.Value.ToString());
				        writer.Write(newLine);
				    }
				}

				// The writer is flushed by hand because it is never disposed inside this using
				// block.
				writer.Write(endBoundary);
				writer.Flush();
			}
			return true;
		}

		/// <summary>
		/// 以表单格式写入提交的参数
		/// </summary>
		/// <returns></returns>
		private void WriteForm(HttpWebRequest request)
		{
			// Writes posted parameters as name=value pairs joined by '&', both parts escaped with
			// Uri.EscapeDataString.
			using (Stream stream = request.GetRequestStream())
			{
				using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
				{
					int index = 0;
					foreach (HttpParameter each in this.Parameters)
					{
						if (!each.IsPosted)
							continue;

						if (index > 0)
						{
							writer.Write('&');
						}
						writer.Write(Uri.EscapeDataString(each.Name));
						writer.Write('=');
						writer.Write(Uri.EscapeDataString(Convert.ToString(each.Value)));
						index++;
					}

					writer.Flush();
				}
			}
		}

		/// <summary>
		/// 同步开始获取
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		protected override bool I(object state)
		{
			// Adds two progress steps, matching the CV calls after the URL is built and after the
			// response arrives.
			base.TotalSteps += 2;
		    int postCount;
		    int fileCount;
			string url = this.BuildUrl(out postCount, out fileCount);

            base.CV();

			Uri uri = new Uri(url);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			try
			{
				this._request = request;
				this.Host = request.RequestUri.Host;
				request.AllowAutoRedirect = true;
				request.ContentType = StringTable.Get(412);
				request.UserAgent = StringTable.Get(479);
				request.CookieContainer = HttpTask._cookies;

				// Method and content type are set before the writers call GetRequestStream, which
				// starts the request; WriteMultipart then replaces the content type with its
				// boundary form.
				if (fileCount > 0)
				{
					request.Method = StringTable.Get(609);

					base.EV(fileCount);

				    bool written = this.WriteMultipart(request);

					if (!written)
					{
						return false;
					}
				}
				else if (postCount > 0)
				{
					request.Method = StringTable.Get(609);
					this.WriteForm(request);
				}
				else
				{
					request.Method = StringTable.Get(618);
				}

                // GetResponse throws WebException for error statuses, so the else branch below
                // only sees codes that raised no exception.
                this._response = (HttpWebResponse)request.GetResponse();
				base.CV();

				HttpWebResponse response = this._response;
				if (response != null)
				{
					this._lastModified = response.LastModified;
					if (response.StatusCode == HttpStatusCode.OK)
					{
						return this.ProcessResponse(response);
					}
					else
					{
						base.WL = response.StatusDescription;
					    base.TW = (int)response.StatusCode;
					}
				}
			}
			catch (WebException ex)
			{
				// Error responses arrive here. Their status code and description are kept and the
				// response is closed, while failures with no response keep only the exception
				// message.
				base.Error = ex;
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response != null)
				{
					base.TW = (int)response.StatusCode;
					base.WL = (response.StatusDescription);
					response.Close();
				}
				else
				{
					base.WL = (ex.Message);
				}
			}
			finally
			{
				this._request = null;

				HttpWebResponse response = this._response;
				if (response != null)
					response.Close();
			}
			// Reached on non-200 statuses and on caught WebExceptions.
			return false;
		}

		/// <summary>
		/// 请求的主机名
		/// </summary>
		public string Host { get; private set; }

		/// <summary>
		/// 响应的最后修改时间
		/// </summary>
		public DateTime LastModified => this._lastModified;

	    /// <summary>
		/// 服务器的响应
		/// </summary>
		public HttpWebResponse Response 	{		get		{			return this._response;		}	}

		/// <summary>
		/// 所有请求共用的 Cookie
		/// </summary>
		public static CookieContainer Cookies
		{
			get{ return HttpTask._cookies;}
		}
	}
}
