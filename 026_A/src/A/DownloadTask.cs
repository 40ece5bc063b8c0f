using System; 
using System.Linq;
using System.Text; 
using System.IO; 
using System.Net; 
using ZALRELIN.Device; 

namespace A {
public class DownloadTask : YMN,FJN,NJN ,IAsyncTaskEvents 
{

    #region 常量
    private const string ContentDispositionHeader = "Content-Disposition";
    private const string FileNameToken = "filename=";
    /// <summary>
    /// The LocalFilePathName setter appends this to the final path to form the temporary file that
    /// receives the body until the move.
    /// </summary>
    private const string TemporaryExtension = ".wafdl";
    #endregion 常量

    #region 成员
    private string sourceUrl;
    private string referer;
    private string userAgent;
    private string fileName;
    /// <summary>
    /// Name taken from the caller, the URL's last segment or a Content-Disposition header;
    /// GetTargetLocalFileName turns it into the final path.
    /// </summary>
    private string resourceFileName;
    /// <summary>
    /// Extension without its leading dot, e.g. "zip" for "a.zip"; GetTargetLocalFileName attaches
    /// it again with a dot.
    /// </summary>
    private string currentExt;
    private string localFilePathName;
    /// <summary>
    /// Set only by the LocalFilePathName setter, so it always follows the current target path.
    /// </summary>
    private string temporaryDownloadFileName;
    private string localPath;
    private string cookie = string.Empty;
    /// <summary>
    /// Expected size in bytes; zero or less means unknown. writedBytes counts bytes already written
    /// and is also the Range start when resuming.
    /// </summary>
    private long totalBytes;
    private long writedBytes;
    private BJN createDownloadMode;
    private DateTime creationTime;
    private DateTime startTime;
    /// <summary>
    /// Sum of finished passes only; startTime holds MinValue whenever no transfer is in progress.
    /// </summary>
    private TimeSpan elapsed;
    /// <summary>
    /// Milliseconds between progress events, compared against differences of Environment.TickCount.
    /// </summary>
    private int reportInterval = 200;
    /// <summary>
    /// Rate over the last reporting interval: bytes gained times 1000 divided by milliseconds, i.e.
    /// bytes per second.
    /// </summary>
    private int kpt;
    /// <summary>
    /// Held so XW can abort a pending request or close an open response; each is cleared once its
    /// call finishes.
    /// </summary>
    private WebRequest currentWebRequest;
    private WebResponse currentWebResponse;
    #endregion 成员

    #region 构造函数
    /// <summary>
    /// Splits a full path, e.g. "C:\d\a.zip" becomes directory "C:\d" and name "a.zip".
    /// </summary>
    public DownloadTask(string localFileName, string url, string referer, BJN mode, object data)

        : this(Path.GetDirectoryName(localFileName), Path.GetFileName(localFileName), url, referer, mode, data)
    {

    }


    public DownloadTask(string localPath, string fileName, string url, string referer, BJN mode, object data)
    {

        this.localPath = localPath;
        this.fileName = fileName;

        this.sourceUrl = url;
        this.referer = referer;

        this.createDownloadMode = mode;

        this.y = data;

        this.creationTime = DateTime.Now;

        // Must come after localPath is assigned, because ProcessResource combines it into
        // LocalFilePathName; new Uri throws UriFormatException for a relative or malformed url.
        this.ProcessResource(new Uri(url), fileName);

        this.userAgent = @"Mozilla/5.0 (Windows; U; Windows NT 5.1;Firefox/2.0.0.5";

        this.elapsed = TimeSpan.Zero;
    }
    #endregion 构造函数



    #region 工作过程
    public void Start()
    {

        UQ();

        WaitForStop();

    }


    /// <summary>
    /// One download pass: DoWork, then the time since startTime is added to elapsed. startTime is
    /// set only once DoWork holds a response, so a pass that fails earlier adds no time.
    /// </summary>
    protected override bool I(object state)
    {
        if(this.creationTime == DateTime.MinValue)
            this.creationTime = DateTime.Now;

        this.DoWork(this.sourceUrl);

        if(this.startTime != DateTime.MinValue)
        {
            this.elapsed = this.elapsed.Add(DateTime.Now.Subtract(this.startTime));
            // Reset so ExpectedTime stops adding live time and the next pass does not count this
            // span twice.
            this.startTime = DateTime.MinValue;
        }

        return base.I(state);
    }
    #endregion 工作过程

    #region Stop
    /// <summary>
    /// Aborting the request makes a GetResponse that is still waiting throw a WebException. Closing
    /// the response ends the stream the save loop reads from.
    /// </summary>
    protected override void XW(EventArgs e)
    {
        if(this.currentWebRequest != null)
        {
            this.currentWebRequest.Abort();
        }

        if (this.currentWebResponse != null)
        {
            this.currentWebResponse.Close();
        }

        base.XW(e);
    }
    #endregion Stop 

    #region WaitForStop
    public void WaitForStop()
    {
        if(this.CB == MJN.QL)
        {
            UQ();
        }

        bool b = base.PL();
    }
    #endregion WaitForStop

    #region Fail - Fail fast if connection fails
    public void Fail()
    {
        this.KV(false);
    }
    #endregion


    #region Error

    public void Error(Exception ex)
    {
        base.YV(false, ex);
    }


    #endregion Error 

    #region Overridables
    /// <summary>
    /// Hook for derived classes. DoWork calls it before any request when the mode is BJN.I and the
    /// target file already exists; the download still continues.
    /// </summary>
    protected virtual void ShowFileName()
    {

    }


    #endregion Overridables 

    #region 工作相关过程

    /// <summary>
    /// Performs one request and saves the result. It returns without writing when the mode is BJN.Z
    /// or BJN.I and an existing target matches the server copy. Non-HTTP requests, such as file:
    /// URLs, skip the headers and Range handling and are always written from offset zero.
    /// </summary>
    private void DoWork(string url)
    {
        // 文件已经存在
        bool fileExists = this.createDownloadMode == BJN.I && File.Exists(this.localFilePathName);
        if(fileExists)
        {
            this.ShowFileName();

        }

        // GetResponse empties sourceUrl after a 403, 404, 410 or 503, so later passes on this
        // instance do nothing here.
        if (!string.IsNullOrEmpty(url))
        {
            // 创建 HttpWebRequest
            WebRequest request = WebRequest.Create(url);

            HttpWebRequest httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                // Null when the file is already complete, the content is HTML, the status is
                // unexpected, or a WebException occurred.
                HttpWebResponse httpResponse = this.GetResponse(httpRequest);
                if (httpResponse != null)
                {
                    currentWebResponse = httpResponse;

                    try
                    {
                        // get start time
                        this.startTime = DateTime.Now;

                        // parse the url 
                        Uri responseUri = currentWebResponse.ResponseUri;
                        if(responseUri != null)
                        {
                            if (!string.IsNullOrEmpty(responseUri.ToString()))
                            {
                                // Case-insensitive. After a redirect the name is derived again
                                // from the final URI. A caller's fileName that stays non-empty
                                // after KEN.I is kept, and a Content-Disposition filename may then
                                // replace it.
                                if (string.Compare(responseUri.ToString(), url, true) != 0)
                                {
                                    string tempFileName = this.fileName;
                                    this.ProcessResource(responseUri, tempFileName);
                                    this.ExtractFileInfo(httpResponse);
                                }
                            }
                        }



                        // Also sets LocalFilePathName, and through it the temporary path that
                        // SaveResponseAsFile writes to.
                        string targetFileName = GetTargetLocalFileName();

                        if (this.createDownloadMode == BJN.Z || this.createDownloadMode == BJN.I)
                        {
                            if (!string.IsNullOrEmpty(targetFileName))
                            {
                                if (File.Exists(targetFileName))
                                {
                                    FileInfo info = new FileInfo(targetFileName);
                                    DateTime date = info.LastWriteTime;
                                    // A previous download stamps its file with the server's
                                    // Last-Modified, so an untouched copy compares equal here. If
                                    // its length also matches, e.g. 5000 local bytes against a
                                    // ContentLength of 5000, nothing is downloaded.
                                    if (date <= httpResponse.LastModified)
                                    {
                                        if (httpResponse.ContentLength == info.Length)
                                        {
                                            // The finally block still closes the response on this
                                            // early return.
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        if (ProcessDirectoryForFile(targetFileName))
                        {
                            // 206 means the server honored the Range, so the file is reopened at
                            // writedBytes instead of recreated.
                            bool resumed = httpResponse.StatusCode == HttpStatusCode.PartialContent;
                            this.SaveResponseAsFile(httpResponse, targetFileName, resumed);
                        }
                    }
                    finally
                    {
                        httpResponse.Close();
                        currentWebResponse = null;
                    }
                }
                else
                {
                    // With no response, the task fails only when the target is missing and the
                    // counters show it incomplete or of unknown size. For example, 400 of 1000
                    // bytes fails, a total of 0 fails, and 1000 of 1000 does not.
                    if (!File.Exists(this.localFilePathName))
                    {
                        if (writedBytes < totalBytes || totalBytes <= 0)
                            this.Fail();
                    }
                }
            }
            else
            {
               // Exceptions from this call are not caught here; only the finally block runs.
               WebResponse response = this.GetWebResponse(request);
                try
                {
                    string tempResourceFileName = GetTargetLocalFileName();
                    if (ProcessDirectoryForFile(tempResourceFileName))
                    {

                        SaveResponseAsFile(response, tempResourceFileName, false);

                    }
                }
                finally
                {
                    currentWebResponse = null;
                    if (response != null)
                        response.Close();
                }

            }

        }
    }

    private string ProcessResource(Uri uri, string fileName)
    {
        fileName = KEN.I(fileName, '_');
        if(string.IsNullOrEmpty(fileName))
        {

            if (!string.IsNullOrEmpty(uri.ToString()))
            {
                if (uri.Segments.Length > 0)
                    fileName = Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);
                else
                {
                    fileName =  uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
                }
            }
        }
        this.resourceFileName = fileName;

        if (!string.IsNullOrEmpty(this.resourceFileName))
        {
            this.currentExt = System.IO.Path.GetExtension(this.resourceFileName).TrimStart(@".".ToCharArray());

            this.LocalFilePathName = Path.Combine(this.localPath, this.resourceFileName);
        }
        return fileName;
    }




    /// <summary>
    /// Sends the Location URL through GetResponse again, so the counter and Range rules apply to
    /// the new URL; each further 302 recurses once more.
    /// </summary>
    protected HttpWebResponse CreateHttpWebResponse(string url)
    {
        WebRequest req = WebRequest.Create(url);
        return this.GetResponse(req as HttpWebRequest);
    }



    /// <summary>
    /// Builds the GET, sends it and checks the status. Every failure path fails the task or reports
    /// an error and returns null.
    /// </summary>
    protected HttpWebResponse GetResponse(HttpWebRequest webRequest)
    {
        HttpWebResponse response = null;

        // Nothing to fetch: for example 1000 of 1000 bytes returns null without any request.
        if (this.writedBytes == this.totalBytes)
        {
            if(this.totalBytes > 0)
                return response;
        }

        // A counter beyond the total, e.g. 1200 of 1000, restarts the download from zero.
        if(this.writedBytes > this.totalBytes)
        {
            this.writedBytes = 0;
        }

        try
        {
            // Ten seconds, in milliseconds. KeepAlive false closes the connection after this
            // response.
            webRequest.Timeout = 10000;

            webRequest.Method = @"GET";
            webRequest.KeepAlive = false;
            if (!string.IsNullOrEmpty(this.userAgent))
                webRequest.UserAgent = this.userAgent;

            if (!string.IsNullOrEmpty(this.referer))
                webRequest.Referer = Uri.EscapeUriString(this.referer);
            else
                webRequest.Referer = webRequest.RequestUri.GetLeftPart(UriPartial.Path);

            if(! string.IsNullOrEmpty(this.cookie))
                webRequest.Headers.Add(HttpRequestHeader.Cookie, this.cookie);


            // Resumes only when both counters are known. For example, 400 of 1000 bytes calls
            // AddRange(400, 1000). This AddRange overload takes ints, so totals above int.MaxValue
            // restart from zero instead.
            if(this.writedBytes > 0 && this.totalBytes > 0)
            {
                // http://msdn.microsoft.com/en-us/library/system.net.httpwebrequest.addrange(v=vs.110)

                if (this.totalBytes > 2147483647)
                    this.writedBytes = 0;
                else
                // Specifies the range of data to be returned by the Internet resource, in bytes.
                webRequest.AddRange((int)this.writedBytes,(int) this.totalBytes);
            }



            // Stored so XW can abort while GetWebResponse is still waiting.
            currentWebRequest = webRequest;




            response = this.GetWebResponse(webRequest) as HttpWebResponse;

            // 格式非正常
            if (Succeeded && response.ContentType != null)
            {
                // Any Content-Type containing "htm", such as "text/html; charset=utf-8", fails the
                // task and returns null, so such a page is never saved as the file.
                if (response.ContentType.Contains("htm"))
                {
                    this.Fail();

                    response.Close();
                    response = null;
                    return null;
                }
            }

            // Get Header  
            this.ExtractFileInfo(response);
            // ExtractFileInfo may already have replaced resourceFileName and currentExt from
            // Content-Disposition, before DoWork builds the target name.
            currentWebRequest = null;



            // http://msdn.microsoft.com/zh-cn/library/system.net.httpwebresponse

            long contentLength = response.ContentLength;
            // Only a fresh start or an unknown total takes the length. When resuming 400 of 1000,
            // a 206 with ContentLength 600 leaves the total at 1000.
            if (contentLength > 0)
            {

                if(this.writedBytes == 0 || this.totalBytes == 0)
                    this.TotalBytes = contentLength;
            }


           HttpStatusCode code =  response.StatusCode;
            switch (code)
            {
                case HttpStatusCode.OK:
                    // A 200 means the server ignored the Range and sends the whole body, so
                    // counting restarts at zero and DoWork opens the file with Create.
                    this.writedBytes = 0;
                    break;
                case HttpStatusCode.PartialContent:
                    // 断点续传
                    break;

                case HttpStatusCode.Found:
                    string locUrl = response.GetResponseHeader("Location");
                    response.Close();
                    // The original response is closed before the recursive call, which returns its
                    // own response or null.
                    return this.CreateHttpWebResponse(locUrl);

                default:
                    ((KMN)this).WL = response.StatusDescription;

                    // Any other status closes the response and returns null after failing the
                    // task.
                    this.Fail();

                    response.Close();
                    response = null;
                    break;
            }

            return response;



        }
        catch (WebException webException)
        {

            currentWebRequest = null;

            // A WebException carries a response only for HTTP error statuses; timeouts and aborts
            // have none and return null without calling Error.
            response = webException.Response as HttpWebResponse;
            if (response != null)
            {
                base.WL = webException.Message;

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Forbidden:
                    case HttpStatusCode.NotFound:
                    case HttpStatusCode.Gone:
                    case HttpStatusCode.ServiceUnavailable:
                        // 读取的过程不允许添加Range,或者源文件已经被更新
                        this.writedBytes = 0;
                        // Emptying sourceUrl makes every later DoWork pass skip the request.
                        this.sourceUrl = string.Empty;

                        this.Error(webException);
                        break;

                    default:
                        this.Error(webException);
                        break;
                }
                response.Close();
            }

            return null;

        }
        catch (Exception ex)
        {
            currentWebRequest = null;

            // Unexpected errors are logged and passed to Error; execution then reaches the final
            // return with whatever response holds.
            JKN.Z(@"file download error!", ex);

            this.Error(ex);


        }
        finally
        {
            // Runs on every path, including the early returns.
            currentWebRequest = null;
        }

        return response;
    }



    /// <summary>
    /// Virtual so derived classes can change how a response is obtained; both the HTTP path and the
    /// other path in DoWork go through it.
    /// </summary>
    protected virtual WebResponse GetWebResponse(WebRequest webRequest)
    {
        WebResponse webResponse = webRequest.GetResponse();
        return webResponse;
    }





    /// <summary>
    /// Copies the response body into an already positioned stream in 4096-byte chunks, updating
    /// writedBytes after each chunk and raising progress events. existedfile marks a resumed
    /// transfer.
    /// </summary>
    private void SaveResponseAsFile(WebResponse webResponse, Stream stream, bool existedfile)
    {
        using(Stream responseStream = webResponse.GetResponseStream())
        {
            // Set up to read the HTTP data into a buffer
            long length = webResponse.ContentLength;
            // On a fresh download with a known total, the response length becomes the total. When
            // resuming, the total stays the full size, so percentages count from byte zero.
            if(!existedfile && this.totalBytes > 0)
            {
                this.TotalBytes = length;

            }
            else
                length = this.totalBytes;

            // An unknown length of 0 becomes 20 MiB (20971520) so the percentage has a divisor.
            if (length == 0)
                length = ( 1024 * 1024 * 20);
            


            // Starting from writedBytes makes a resumed percentage include bytes already on disk:
            // with 400 of 1000 on disk, reading 100 more gives 500, i.e. 50.
            long totalReadBytes = this.writedBytes;

            long prevReadBytes = totalReadBytes;


            // Read data from the HTTP response
            int bytesRead = 0;
            const int kbWindow = 4 * 1024;
            byte[] buffer = new byte[kbWindow];

            int prevCheckPoint = Environment.TickCount;
            do
            {
                try
                {
                    bytesRead = responseStream.Read(buffer, 0, kbWindow);
                }
                catch (IOException ex)
                {
                    // A read error ends the loop through bytesRead 0 and fails the task; it is
                    // logged only while ZL is false.
                    bytesRead = 0;


                    this.Fail();
                    if(! this.ZL)
                        JKN.Z(@"HttpDownloaderBase.ReadResponseToFile IOException", ex);
                }
                if (bytesRead > 0)
                {
                    stream.Write(buffer, 0, bytesRead);

                    totalReadBytes += bytesRead;
                    // Updated after every write, so a later pass resumes exactly here.
                    this.writedBytes = totalReadBytes;

                    int now = Environment.TickCount;
                    int percent = (int)(totalReadBytes * 100 / length);
                    if (length <= 0)
                    {
                        if(percent >= 50)
                        {
                            length = length * 2;
                        }
                    }


                    // An event fires at 100 percent or once 200 ms have passed since the last one.
                    if (percent == 100 || now - prevCheckPoint >= reportInterval)
                    {
                        // kilobyte per unit of time
                        if (now - prevCheckPoint > 0)
                        {

                            // Example: 51200 bytes gained over 250 ms gives 204800.
                            kpt = (int)((totalReadBytes - prevReadBytes) * 1000 / (now - prevCheckPoint));// kb/s

                            prevReadBytes = totalReadBytes;
                        }

                        CancelableProgressChangedEventArgs e1 = new CancelableProgressChangedEventArgs(percent, this);

                        // event
                        do
                        {
                            this.IW(e1);

                            if (e1.Cancel)
                            {
                                this.DL();
                                break;
                            }

                            if(this.ZL)
                                break;
                            if (e1.Pause)
                            {
                                this.TB(3);
                            }
                            else
                                break;
                        } while (e1.Pause); // 强制暂停

                        // Set after the handlers return, so time spent paused does not lower the
                        // next rate.
                        prevCheckPoint = now;
                    }

                }
                // ZL is checked after every chunk, not only at report time.
                if (this.ZL)
                {
                    break;
                }
            }
            while (bytesRead > 0);


            // With an unknown size, the bytes actually read become the total and a final 100
            // percent event is raised.
            if (Succeeded && totalBytes <= 0)
            {
                this.TotalBytes = totalReadBytes;
                this.IW(new CancelableProgressChangedEventArgs(100, this));
            }


        }
    }
    /// <summary>
    /// Opens the temporary file, positions it for a resume, copies the body, stamps the server time
    /// and moves the file to saveFileName. Any exception is caught and handled below.
    /// </summary>
    private void SaveResponseAsFile(WebResponse webResponse, string saveFileName, bool existedfile)
    {
        try
        {
            long length = webResponse.ContentLength;
            // The total is set only on a fresh start with a known length; a resume keeps the full
            // size from the first response.
            if (!existedfile && length > 0)
            {
                this.TotalBytes = length;
            }

            if (this.totalBytes > 0)
            {
                // Free space is compared against the whole total, not the remaining bytes.
                if (!this.CheckDriveLeftSpace())
                {
                    this.Fail();
                    return;
                }
            }


            FileMode fileMode;
            // OpenOrCreate keeps the bytes already written for a resume; Create truncates them.
            if (existedfile)
                fileMode = FileMode.OpenOrCreate;
            else
                fileMode = FileMode.Create;


            // The current time is used for non-HTTP responses; HttpWebResponse.LastModified also
            // reports the current time when the header is absent.
            DateTime serverLastWriteTime = DateTime.Now;
            HttpWebResponse httpResponse = webResponse as HttpWebResponse;
            if (httpResponse != null)
            {
                serverLastWriteTime = httpResponse.LastModified;
            }
            
            using (FileStream fileStream = new FileStream(this.temporaryDownloadFileName, fileMode))
            {
                if (existedfile)
                {
                    // If the file holds fewer bytes than the counter, e.g. 300 on disk against 400
                    // counted, the counter drops to 300 and writing continues at the end of the
                    // file.
                    if (fileStream.Length < writedBytes)
                    {
                        fileStream.Position = fileStream.Length;
                        writedBytes = fileStream.Position;
                    }

                    fileStream.Position = writedBytes;
                }

                SaveResponseAsFile(webResponse, fileStream, existedfile);
            }


            // 文件创建需要在之前
            File.SetCreationTime(this.temporaryDownloadFileName, serverLastWriteTime);
            // This stamp is what lets DoWork's date and length check skip an unchanged download
            // later.
            File.SetLastWriteTime(this.temporaryDownloadFileName, serverLastWriteTime);

            // The move happens only when KB is true. An existing saveFileName is first passed to
            // FYN.I, and the move proceeds only if that returns true.
            if (this.KB)
            {
                // 更新下载文件名
                if (!File.Exists(saveFileName) || FYN.I(saveFileName))
                {
                    File.Move(this.temporaryDownloadFileName, saveFileName);
                }
            }


        }
        catch (Exception ex)
        {
            // While ZL is true the exception is swallowed. Otherwise the task fails unless the
            // counters already match, and the exception is logged.
            if(! this.ZL)
            {
                if (this.writedBytes != this.totalBytes)
                    this.Fail();

                JKN.Z("HttpDownloaderBase.ReadResponseToFile IOException", ex);
            }
        }


    }


    /// <summary>
    /// 删除当前文件
    /// </summary>
    /// <returns></returns>
    private bool DeleteTempfile()
    {
        // The return value reflects only the second call.
        FYN.I(this.temporaryDownloadFileName);
        return FYN.I(this.localFilePathName);
    }


    /// <summary>
    /// Example: a total of 2 GB with 1 GB free returns false, and the caller fails the task. An
    /// unknown total always passes.
    /// </summary>
    private bool CheckDriveLeftSpace()
    {
        try
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(this.LocalFilePathName));
            if (totalBytes > 0)
            {

                if (drive.AvailableFreeSpace < this.totalBytes)
                    return false;

            }
        }
        catch (Exception)
        {
            // A root DriveInfo cannot read (a network share's, or none for a relative path)
            // leaves the free space unknown, not short.
            return true;
        }

        return true;
    }

    /// <summary>
    /// Example: for "D:\a\b\f.zip" with D: present, "D:\a\b" is created together with any missing
    /// parents. A missing root, or a directory that is itself the root, sets a
    /// DriveNotFoundException and fails the task.
    /// </summary>
    private bool ProcessDirectoryForFile(string path)
    {
        FileInfo info = new FileInfo(path);
        bool b = info.Directory.Exists;
        if (!b)
        {
            if (info.Directory.Root.Exists)
            {
                if (!info.Directory.Equals(info.Directory.Root))
                {
                    info.Directory.Create();
                    b = true;
                    return b;
                }
            }

            base.Error = new DriveNotFoundException();
            this.Fail();


        }

        return b;
    }


    /// <summary>
    /// Example: resourceFileName "re:port.PDF" with currentExt "PDF". The ':' is invalid and
    /// becomes a space, giving "re port.PDF". The ".PDF" ending is stripped and added back, giving
    /// localPath combined with "re port.PDF". Only the first 250 characters are kept.
    /// </summary>
    private string GetTargetLocalFileName()
    {
        // check filename
        string s = this.resourceFileName;

        char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
        int len = Math.Min(250, s.Length);
        StringBuilder asb = new StringBuilder(len);
        for (int i = 0; i < len; i++)
        {
            char c = s[i];
            if (invalidFileNameChars.Contains(c))
                asb.Append(' ');
            else
                asb.Append(c);
        }

        s = asb.ToString();



        string ext = this.currentExt;
        if (!string.IsNullOrEmpty(ext))
            ext = @"." + ext;
        else
            ext = System.IO.Path.GetExtension(s);

        if(s.EndsWith(ext,System.StringComparison.CurrentCultureIgnoreCase))
        {
            s = Path.GetFileNameWithoutExtension(s);
        }


        string path = this.localPath;
        string saveFileName = Path.Combine(path, s + ext);
        // The full path is limited to 255 characters. With path "C:\d" (4) and ext ".zip" (4),
        // len0 is 246, and 4 + 1 separator + 246 + 4 makes exactly 255.
        if(saveFileName.Length > 255)
        {
            // 文件名不能大于255字符
            int len0 = 255 - ext.Length - 1 - path.Length;
            s = s.Substring(0,len0);
            saveFileName = Path.Combine(path, Path.ChangeExtension(s, ext));
        }

        // In BJN.LL mode a fresh download never overwrites: if "a.zip" exists it tries "a(1).zip",
        // then "a(2).zip". A resumed download keeps its name.
        if (this.createDownloadMode == BJN.LL)
        {
            int id = 1;
            if (writedBytes == 0)
            {
                while (File.Exists(saveFileName))
                {
                    saveFileName = Path.Combine(path, string.Format("{0}({1}){2}", s, id, ext));
                    id++;
                }

            }
        }

        // Going through the setter also moves the temporary path along with the target.
        this.LocalFilePathName = saveFileName;

        return this.localFilePathName;

    }

    /// <summary>
    /// Reads a file name from Content-Disposition. Characters below 256 are treated as raw header
    /// bytes and decoded twice: with the response charset (or UTF-8) and with the system default
    /// (or UTF-8 if the two are equal). The first decoding wins unless it contains U+FFFD or '?'
    /// and the second does not.
    /// </summary>
    private void ExtractFileInfo(HttpWebResponse webResponse)
    {
        string content = webResponse.GetResponseHeader("Content-Disposition");

        if (!string.IsNullOrEmpty(content))
        {
            string isoContent = content;

            // Traces the header's UTF-16 bytes in hex.
            System.Diagnostics.Trace.WriteLine("Old-Header-Unicode:" + BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes(isoContent),0));

            // 是否存在高字节 - utf-8编码
            bool isUtf8Content = false;

            // utf-8字节数组
            byte[] bytes = new byte[isoContent.Length];
            for (int i = 0; i < isoContent.Length; i++)
            {
                char c = isoContent[i];
                // Any character at or above 256 means the header already holds decoded text, and
                // it is used unchanged.
                if (c< 256)
                    bytes[i] = (byte) isoContent[i];
                else
                {
                    isUtf8Content = true;
                }
            }


            string utf8Content;
            if (isUtf8Content)
            {
                utf8Content = content;
            }
            else
            {
                Encoding utf8Coding = System.Text.Encoding.UTF8;


                string responseCharacterSet = string.Empty;
                if (string.IsNullOrEmpty(responseCharacterSet))
                {
                    // CharacterSet comes from the Content-Type charset; an unknown name throws in
                    // GetEncoding and leaves UTF-8 in place.
                    if (!string.IsNullOrEmpty(webResponse.CharacterSet))
                        responseCharacterSet = webResponse.CharacterSet;
                }
                if (!string.IsNullOrEmpty(responseCharacterSet))
                {
                    try
                    {
                        utf8Coding = System.Text.Encoding.GetEncoding(responseCharacterSet);
                    }
                    catch (Exception)
                    {
                    }

                }
                string sUnicode = utf8Coding.GetString(bytes);

                Encoding defaultCoding = System.Text.Encoding.Default;
                // Guarantees the second decoding uses a different encoding from the first.
                if (utf8Coding.Equals(System.Text.Encoding.Default))
                    defaultCoding = System.Text.Encoding.UTF8;

                string sGB = defaultCoding.GetString(bytes);
                // When the default decoding reproduces the header unchanged, Shift_JIS is tried
                // and kept if it yields no '?'. GetEncoding throws where that encoding is
                // unavailable, and the catch keeps sGB.
                if (sGB.Equals(isoContent))
                {
                    // Japanese: Shift-JIS is also available. Korea: EUC-KR. Taiwan: Big5. Simplified Chinese: GB2312.
                    try
                    {
                        Encoding shiftJisCoding = System.Text.Encoding.GetEncoding("Shift_JIS");
                        if (!defaultCoding.Equals(shiftJisCoding))
                        {
                            string sShiftJis = shiftJisCoding.GetString(bytes);
                            if (sShiftJis.IndexOf('?') < 0)
                                sGB = sShiftJis;
                        }
                    }
                    catch
                    { }

                }

                System.Diagnostics.Trace.WriteLine(string.Format("{0}:{1}", utf8Coding.WebName, sUnicode));
                System.Diagnostics.Trace.WriteLine(string.Format("{0}:{1}", defaultCoding.WebName, sGB));

                utf8Content = sUnicode;
                if (sUnicode.IndexOf('\ufffd') >= 0 || sUnicode.IndexOf('?') >= 0)
                {
                    if (sGB.IndexOf('?') < 0)
                    {
                        utf8Content = sGB;
                    }
                }


            }

            // Example: `attachment; filename="a b.zip"` splits into "attachment" and ` filename="a
            // b.zip"`. The part after "filename" plus one character, with quotes trimmed, is "a
            // b.zip" with extension "zip".
            string[] strs = utf8Content.Split(';');
            foreach (string si in strs)
            {
                if (si.Trim().StartsWith("filename", StringComparison.InvariantCultureIgnoreCase))
                {
                    string fileNamePart = si.Trim().Substring("filename".Length + 1); // first trim
                    string fileName =fileNamePart.Trim('"').Trim();
                    if(! string.IsNullOrEmpty(fileName))
                    {
                        string ext1 = Path.GetExtension(fileName).TrimStart(@".".ToCharArray());
                    
                        if (!string.IsNullOrEmpty(ext1))
                        {
                            this.currentExt = ext1;
                        }
                        // Only the first non-empty filename is used; currentExt keeps its old
                        // value when the new name has no extension.
                        this.resourceFileName = fileName;
                        break;
                    }
                    
                }
            }
        }
    }

    #endregion


    #region 属性 - 代码

    public string LocalPath { get { return this.localPath; } }


    #endregion 属性 - 代码

    #region 属性 - 下载
    /// <summary>
    /// The name given to the constructor; header or redirect names do not change it.
    /// </summary>
    public string FileName { get { return this.fileName; } }

    /// <summary>
    /// Becomes empty after a 403, 404, 410 or 503 response.
    /// </summary>
    public string SourceUrl { get { return this.sourceUrl; } }

    /// <summary>
    /// 下载后文件名
    /// </summary>
    public string LocalFilePathName
    {
        get { return this.localFilePathName; }
        set
        {
            // Example: "C:\d\a.zip" gives the temporary file "C:\d\a.zip.wafdl".
            this.localFilePathName = value;
            this.temporaryDownloadFileName = this.localFilePathName + TemporaryExtension;
        }
    }

    /// <summary>
    /// 文件字节数
    /// </summary>
    public long TotalBytes
    {
        get { return this.totalBytes; }
        private set
        {
            if (value != totalBytes)
            {
                totalBytes = value;
            }
        }
    }

    /// <summary>
    /// 开始下载后文件大小
    /// </summary>
    public long FilledBytes { get { return this.writedBytes; } }

    /// <summary>
    /// Bytes per second over the last reporting interval; stays 0 until the first interval ends.
    /// </summary>
    public int TransferRate
    {
        get { return this.kpt; }
    }
    public DateTime Created
    {
        get { return this.creationTime; }
    }

    /// <summary>
    /// 运行时间
    /// </summary>
    public TimeSpan Elapsed
    {
        // Finished passes only. ExpectedTime adds the running pass itself.
        get
        {
            return this.elapsed;
        }
    }

    /// <summary>
    /// 预计下载时间
    /// </summary>
    public TimeSpan ExpectedTime
    {
        // Remaining bytes divided by the average rate. Example: 250 of 1000 bytes in 5 s gives 50
        // bytes per second and 750 / 50 = 15 s. A result beyond TimeSpan's range is reported as
        // zero, as is any unknown total or a download with nothing written yet.
        get
        {
            if (this.writedBytes > 0)
            {

                if (this.totalBytes > 0)
                {
                    TimeSpan timeSpan = this.elapsed;
                    if (this.startTime != DateTime.MinValue)
                    {
                        timeSpan = timeSpan.Add(DateTime.Now.Subtract(this.startTime));
                    }

                    double x = timeSpan.TotalSeconds;
                    try
                    {
                        return TimeSpan.FromSeconds((this.totalBytes - this.writedBytes) / (this.writedBytes / x));
                    }
                    catch(System.OverflowException)
                    {
                        return TimeSpan.Zero;
                    }

                }


            }

            return TimeSpan.Zero;
        }
    }

    public bool EndOnwrong
    {
        get
        {
            // These are the same two modes in which DoWork may skip an already complete file.
            if (this.createDownloadMode == BJN.I || this.createDownloadMode == BJN.Z)
            {
                return false;
            }
            return true;
        }
    }
    #endregion 属性 - 下载

}
}
