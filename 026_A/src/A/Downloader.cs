/*
 * Subclasses DownloadTask and adds static helpers that map a URL to a local file name. They send
 * downloads through the shared TaskService.SVR manager. Download builds the name with
 * FileName(url) and passes an empty link URL to DL. Repeated calls with the same directory and URL
 * therefore return the existing task instead of creating a new one.
 */
using System;
using System.IO;

namespace A {
    public partial class Downloader : DownloadTask
    {
        public Downloader(string localFileName, string url, string referer, BJN mode, object data)
            : base(localFileName, url, referer, mode, data)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dir">当前目录</param>
        /// <param name="url">网络资源</param>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static FJN Download(string dir, string url, BJN type, object data)
        {

            return TaskService.SVR.Task.DL(dir, Downloader.FileName(url), url, string.Empty, type, data);
        }

        public static string FileName(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    Uri uri = new Uri(url);
                    string temporaryFileName;
                    if (uri.Segments.Length > 0)
                        temporaryFileName = Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);
                    else
                    {
                        temporaryFileName = uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
                    }

                    // The leading dot is removed so the extension can be placed inside the format
                    // string.
                    string ext = System.IO.Path.GetExtension(temporaryFileName).TrimStart(@".".ToCharArray());
                    string baseFile = System.IO.Path.GetFileNameWithoutExtension(temporaryFileName);

                    // For the example above, the result is "my app@<hash>.zip.wafdl". The number
                    // comes from string.GetHashCode, so the name repeats only while that hash is
                    // stable.
                    return string.Format("{0}@{1}.{2}.wafdl", baseFile, ((uint)url.GetHashCode()).ToString(), ext);
                }
                catch (Exception)
                {
                }
            }
            // A null or empty URL, or one that new Uri rejects (for example a relative path),
            // yields an empty string.
            return string.Empty;
        }


        public static string FileName(string url, string localPath)
        {
            string fileName = FileName(url);
            // When FileName returns an empty string, Path.Combine returns localPath unchanged.
            return Path.Combine(localPath, fileName);
        }


    }

}
