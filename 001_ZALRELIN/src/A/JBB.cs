/*
 * Holds the paths, file name, content handler and success flag of one file to transfer; only the
 * destination path and the success flag can change after construction.
 */
using System.IO;

namespace A
{
    /// <summary>
    /// 表示需要传输的文件
    /// 注意：在该程序中，主要采用“相对路径”，是为区分不同的设备
    /// </summary>
    public class JBB : YLK
    {
        /// <summary>
        /// Derived from sourcePath in the constructor and never set on its own.
        /// </summary>
        private string fileName;
        private string sourcePath;  // 主机文件的绝对路径名
        private string destinationPath; // 目标设备文件的路径名
        private string relativeDestinationPath; // 目标设备文件的“相对路径名”
        /// <summary>
        /// Defaults to TIB.I when the three-argument constructor is used.
        /// </summary>
        private TXJ content;
        /// <summary>
        /// Starts false and changes only through IsSuccess.
        /// </summary>
        private bool isSuccess;

        /// <summary>
        /// 初始化文件的路径信息，以及“回填”函数
        /// </summary>
        /// <param name="relativePath">文件相对于分层相对根目录的相对路径名</param>
        /// <param name="sourcePath">文件在主机系统上的绝对路径名</param>
        /// <param name="destinationPath">文件在目标设备上的相对路径名</param>
        public JBB(string relativePath, string sourcePath, string destinationPath)
            : this(relativePath, sourcePath, destinationPath, TIB.I)
        {
        }

        /// <summary>
        /// 初始化文件的路径信息，以及“回填”函数
        /// </summary>
        /// <param name="relativePath">文件相对于分层相对根目录的相对路径名</param>
        /// <param name="sourcePath">文件在主机系统上的绝对路径名</param>
        /// <param name="destinationPath">文件在目标设备上的相对路径名</param>
        /// <param name="content">替换函数</param>
        public JBB(string relativePath, string sourcePath, string destinationPath, TXJ content)
        {
            // Path.GetFileName keeps the part after the last directory separator, so
            // "C:\Photos\a.jpg" gives "a.jpg", while a path ending in a separator gives an empty
            // name.
            this.fileName = Path.GetFileName(sourcePath);
            // The relativePath argument is what RelativeDestinationPath later returns.
            this.relativeDestinationPath = relativePath;
            this.sourcePath = sourcePath;
            this.destinationPath = destinationPath;
            this.content = content;
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
        }

        /// <summary>
        /// 获取文件需要达到的目标设备的“相对路径名”
        /// </summary>
        public string RelativeDestinationPath
        {
            get { return this.relativeDestinationPath; }
        }

        /// <summary>
        /// 获取或设置文件的目标设备路径名
        /// </summary>
        public string DestinationPath
        {
            get { return this.destinationPath; }
            // Writable, so a caller can replace the destination after construction while
            // RelativeDestinationPath keeps the value it was given.
            set { this.destinationPath = value; }
        }

        /// <summary>
        /// 获取文件的“绝对路径名”
        /// </summary>
        public string SourcePath
        {
            get { return this.sourcePath; }
        }

        /// <summary>
        /// 文件处理的方式
        /// </summary>
        public TXJ Content
        {
            get { return this.content; }
        }

        /// <summary>
        /// 获取或设定当前文件是否传输成功。
        /// </summary>
        public bool IsSuccess
        {
            get { return this.isSuccess; }
            set { this.isSuccess = value; }
        }
    }
}
