/*
 * Stream packets sent under IJ.I(7247), the value BindPortQuery uses in new stream mode. The
 * FileStreamMode constructors map the mode to the matching FileAction (read, create or write),
 * while the last constructor takes the action directly. MMSFileStreamQuery builds on that last
 * constructor, and MediaThumbnailQuery uses the read-mode constructor and then replaces the
 * action. port and length have DefaultValue(0), so XmlSerializer would leave either out when it is
 * 0.
 */
using System.ComponentModel;
using System.Xml.Serialization;

using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class FileStreamQuery : IQQuery
    {
        internal const string filestreamns = "filestream";

        public FileStreamMode fileMode;

        public FileAction  action;

  
        [DefaultValue(0)]
        public int port;
        public string path;

        [DefaultValue(0)]
        public long length;


        #region Query

        public FileStreamQuery(string path, FileStreamMode fileMode, int port, long length)
            : base(IJ.I(7247))
        {
            // A fileMode other than read, create or write matches no case, leaving action at the
            // default FileAction value.
            switch (fileMode)
            {
                case FileStreamMode.read:
                    {
                        action = FileAction.read;

                        break;
                    }
                case FileStreamMode.create:
                    {
                        
                       action= FileAction.create;

                        break;
                    }
                case FileStreamMode.write:
                    {
                        
                        action = FileAction.write;

                        break;
                    }

            }
            
            this.fileMode = fileMode;

            this.path = path;
            this.port = port;

            this.length = length;
        }

        /// <summary>
        /// Same mode-to-action mapping without a port argument, so port stays 0 and is left out
        /// under its DefaultValue.
        /// </summary>
        public FileStreamQuery(string path, FileStreamMode fileMode, long length)
              : base(IJ.I(7247))
        {
            switch (fileMode)
            {
                case FileStreamMode.read:
                    {
                        action = FileAction.read;

                        break;
                    }
                case FileStreamMode.create:
                    {

                        action = FileAction.create;

                        break;
                    }
                case FileStreamMode.write:
                    {

                        action = FileAction.write;

                        break;
                    }

            }

           
            this.path = path;
        
            this.length = length;
            this.fileMode = fileMode;
        }

        /// <summary>
        /// Sets only the mode and the action; path stays null, and port and length stay 0.
        /// </summary>
        public FileStreamQuery(FileStreamMode fileMode)
            : base(IJ.I(7247))
        {

            switch (fileMode)
            {
                case FileStreamMode.read:
                    {
                        action = FileAction.read;

                        break;
                    }
                case FileStreamMode.create:
                    {

                        action = FileAction.create;

                        break;
                    }
                case FileStreamMode.write:
                    {

                        action = FileAction.write;

                        break;
                    }

            }

            this.fileMode = fileMode;
        }


        #endregion

        /// <summary>
        /// Takes the action as given, and since no mode is passed, fileMode keeps its default
        /// value.
        /// </summary>
        public FileStreamQuery(string path, FileAction  fileAction, int port, long length)
            : base(IJ.I(7247))
        {
            this.action = fileAction;
            this.path = path;
            this.port = port;

            this.length = length;
        }
    }

    public class MMSFileStreamQuery : FileStreamQuery
    {

         public int mediaid;

        /// <summary>
        /// Addresses a media item by id instead of by path: path is null and port and length are 0.
        /// The second constructor adds a length but still sends port 0.
        /// </summary>
        public MMSFileStreamQuery(int mediaId, FileAction  fileAction)
            : base(null, fileAction,0, 0)
        {

            mediaid = mediaId;
        }

        public MMSFileStreamQuery(FileAction fileAction,long length, int mediaId)
            : base(null, fileAction, 0, length)
        {

            mediaid = mediaId;
        }
    }
}
