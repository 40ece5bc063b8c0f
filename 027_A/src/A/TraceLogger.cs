/*
 * Appends timestamped lines to a log file, letting a message through only when its level shares a
 * bit with the logger's level. The constructor derives the actual file name through
 * CreateFileName. Each Log call then opens the file in append mode, writes one line and closes it
 * again under a per-instance lock, so lines written through one logger do not interleave.
 */
#define TRACE
using System;
using System.IO;

namespace A {
    /// <summary>
    /// Trace output is saved to the file
    /// </summary>
    public class TraceLogger {

        private MKN level;
        private string fileName;
        private Object syncRoot;

        /// <summary>
        /// 構築時に出力動作を開始．
        /// </summary>
        /// <param name="level"></param>
        /// <param name="fileName">if empty, do not save.</param>
        public TraceLogger(MKN level, string fileName) {
            this.level = MKN.OL;
            this.fileName = string.Empty;
            syncRoot = new Object();

            // A null or empty name leaves fileName empty and sets the level to MKN.I. Otherwise
            // the FileName setter creates the parent directory and adds a timestamp to the name.
            if (string.IsNullOrEmpty(fileName))
                this.level = MKN.I;
            else {
                this.level = level; // output general message
                this.FileName = fileName;
            }
        }

        // Message only(not including Exception) is output to the specified res.
        public void Log(MKN level, string[] messages) {
            foreach (string message in messages)
                Log(level, message);
        }

        // An exception is output to the specified LOG type.
        public void Log(Exception exception, string message) {
            Log(MKN.QL, string.Format("{0} {1}", message, exception.ToString()));
        }

        // Message with exception is output to the error stream.
        public void Log(Exception exception) {
            Log(MKN.QL, exception.ToString());
        }

        // Format message and output it to the specified LOG type.
        public void Log(MKN level, string format, params Object[] args) {
            Log(level, string.Format(format, args));
        }

        // Output message to the specified LOG type.
        public void Log(MKN level, string message) {
            // Filtering happens before the lock, so disabled levels never touch the file.
            if (((this.level & level) == 0))
                return;

            lock (syncRoot) {
                try {
                    // FileShare.Read lets others read the log while it is open. Failures, such as
                    // an empty fileName, are caught below and reported to Trace instead of being
                    // thrown.
                    FileStream stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Read);
                    if (stream == null)
                        return;
                    StreamWriter writer = new StreamWriter(stream);
                    if (writer == null)
                        return;
                    // date, level, messages.
                    writer.WriteLine(string.Format("{0} {1} {2}", DateTime.Now.ToString(), level.ToString(), message));
                    if (writer != null) {
                        writer.Flush();
                        writer.Dispose();
                        writer.Close();
                        writer = null;
                    }
                    if (stream != null) {
                        stream.Dispose();
                        stream.Close();
                        stream = null;
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.WriteLine(string.Format("Writing to a log file was failed. :{0}", ex.Message));
                }
            }
        }

        private string CreateFileName(string path) {
            string name = System.IO.Path.GetFileNameWithoutExtension(path);
            string directory = System.IO.Path.GetDirectoryName(path);
            // "logs/app.log" becomes logs/app.<yyyy-MM-dd-HH-mm-ss> in the same directory, without
            // the original extension.
            string result = System.IO.Path.Combine(directory, string.Format("{0}.{1}", name, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")));
            try {
                string parent = System.IO.Path.GetDirectoryName(path);
                if (!System.IO.Directory.Exists(parent)) {
                    System.IO.DirectoryInfo info = System.IO.Directory.CreateDirectory(parent);
                }
                lock (syncRoot) {
                    // 10回までは強制的にファイル名を変更
                    int i = 0;
                    // When the passed path itself exists, the loop runs ten times rebuilding
                    // result as name_Ovfl_<timestamp>_<i>.log, and the one with i = 9 is kept;
                    // otherwise the timestamped name above is returned.
                    while (System.IO.File.Exists(path) && i < 10) {
                        result = System.IO.Path.Combine(directory, string.Format("{0}_Ovfl_{1}_{2}.log", name, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"), i++));
                    }
                    return result;
                }
            }
            catch (System.Exception ex) {
                System.Diagnostics.Trace.WriteLine(string.Format("Create a file name was failed.(if set) :{0}", ex.Message));
            }
            return result;
        }

        public MKN Level {
            get {
                return level;
            }
            // The new level applies from the next Log call, since every call tests the current
            // value.
            set {
                level = value;
            }
        }

        public string FileName {
            get {
                return fileName;
            }
            private set {
                fileName = CreateFileName(value);
            }
        }
    }
}
