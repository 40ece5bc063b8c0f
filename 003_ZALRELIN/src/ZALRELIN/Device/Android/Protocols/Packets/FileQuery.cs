/*
 * File command packets. FileQuery carries a FileAction and a path. It is the base for the send,
 * receive, cancel, rename, md5 and create packets, which add only their own fields.
 * UpdateUIdQurey, FileSearchQuery and CopyFileQuery stand alone with the same action field.
 * FTPStopQuery goes under IJ.I(7268) and the rest under IJ.I(7238), while FileRequests in
 * PacketRequests builds each of them and picks get or set.
 */
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class UpdateUIdQurey : IQQuery
    {
        public const string NameSpaceFile = "file";
        public FileAction action;

        public int uid;

        public string path;

        public UpdateUIdQurey(int uid, string path)
            : base(A.IJ.I(7238))
        {
            // ns is assigned the same value already handed to the base constructor.
            this.ns = A.IJ.I(7238);
            this.action = FileAction.updateid;
            this.path = path;
            this.uid = uid;
        }
    }

    /// <summary>
    /// 文件查询包类(ReceiveFile,SendFile,CancelSend,CancelReceive,Rename除外)。
    /// </summary>
    public class FileQuery :IQQuery
	{
       
		public const  string NameSpaceFile = "file";
		public FileAction action;

		public string path;

        [DefaultValue(0)]
        public int haschild;

        [DefaultValue(FileSearchOption.none)]
        public FileSearchOption option;

      

        public FileQuery(FileAction action, string path)
            : base(A.IJ.I(7238))
        {
            this.ns = A.IJ.I(7238);
            this.action = action;
            this.path = path;
          
        }

        /// <summary>
        /// Paged form used by FileRequests.ListDirectory. For example, hasChild true with option
        /// none gives haschild 1, and option then equals its DefaultValue, so XmlSerializer would
        /// write haschild but omit option.
        /// </summary>
        public FileQuery( FileAction action,  int pageSize,  string path, bool hasChild, FileSearchOption option)
            : base(A.IJ.I(7238), pageSize)
        {
         
            this.action = action;
            this.path = path;

            // haschild is an int, so the bool becomes 1 or 0; 0 matches DefaultValue(0).
            this.haschild = hasChild ? 1 : 0;
            this.option = option;
        }
	}

    public class FileSearchQuery : IQQuery
    {
        public const string NameSpaceFile = "file";
        public FileAction action;
        public string path;

        public string searchvalue;

        public FileSearchQuery(FileAction action, string path, string key)
            : base(A.IJ.I(7238))
        {
            this.ns = A.IJ.I(7238);
            this.action = action;
            this.path = path;
            this.searchvalue = key;

        }

        /// <summary>
        /// Paged search used by FileRequests.SearchFiles with FileAction.search; the key is stored
        /// in searchvalue.
        /// </summary>
        public FileSearchQuery(FileAction action, int pageSize, string path, string key)
            : base(A.IJ.I(7238), pageSize)
        {

            this.action = action;
            this.path = path;
            this.searchvalue = key;

        }
    }
    /// <summary>
    /// 发送文件的流socket 文件包。
    /// </summary>
    public class SendFileQuery : FileQuery
	{
	
		public long length;
		public int port;

		/// <summary>
		/// Uses FileAction.write; FileRequests.SendFile passes length and port through unchanged,
		/// and they travel alongside the path.
		/// </summary>
		public SendFileQuery(string path, long length,int port)
            : base(FileAction.write, path)
		{
			this.length =  length;
			this.port = port;

		}
	}

    public class CancelSendQuery : FileQuery
    {

  
        public TransferWay operation;

        public long length;

       /// <summary>
       /// FileAction.terminate with operation write marks a cancelled send, while
       /// CancelReceiveQuery uses the same action with operation read; FileRequests.CancelSend
       /// always passes length 0.
       /// </summary>
       public CancelSendQuery(string path, long length)
            :base( FileAction.terminate,path)
        {
            this.operation = TransferWay.write;
            this.length = length;
        }





    }

    public class CancelReceiveQuery : FileQuery
    {

        public TransferWay operation;

        public CancelReceiveQuery(string path)
            : base(FileAction.terminate, path)
        {
            this.operation = TransferWay.read;
        }

    }

    public class RenameFileQuery : FileQuery
    {
        public string newname;

        public RenameFileQuery(string path, string newname)
            : base(FileAction.rename, path)
        {
            this.newname = newname;
        }

        
    }

    public class CopyFileQuery:IQQuery
    {
        public const string NameSpaceFile = "file";
        public FileAction action;

        [XmlElement("file")]
        public FileNode file;

        /// <summary>
        /// file is a struct, so its fields can be assigned directly without creating a FileNode
        /// first. No value goes to the base constructor, so ns is set here instead.
        /// </summary>
        public CopyFileQuery(FileAction action, string srcPath, string destPath)
        {
            this.ns = A.IJ.I(7238);
            this.action = action;
            this.file.srcpath = srcPath;
            this.file.destpath = destPath;
        }

        public struct FileNode
        {
            public string srcpath;
            public string destpath;
        }
    }

    public class QueryFileMd5Query:FileQuery
    {
        public QueryFileMd5Query(string path)
            : base(FileAction.md5, path)
        { }

    }

    public class CreateFileQuery : FileQuery
    {
        public bool isdir;

        /// <summary>
        /// Defaults the action to FileAction.create; the other constructor lets a caller choose a
        /// different action with the same isdir flag.
        /// </summary>
        public CreateFileQuery(string path, bool isdir)
            : this(FileAction.create, path, isdir) { }

        public CreateFileQuery(FileAction action,string path, bool isdir)
            : base(action, path)
        {
            this.isdir = isdir;
        }
        
    }
    /// <summary>
    /// 接受文件的流socket 文件包。
    /// </summary>
    public class ReceiveFileQuery : FileQuery
	{
		public int port;

		/// <summary>
		/// Uses FileAction.read; FileRequests.ReceiveFile sends it as a get, unlike the set used
		/// for SendFile.
		/// </summary>
		public ReceiveFileQuery(string path,int port)
            : base(FileAction.read, path)
		{
			this.port = port;

		}
	}

    public class FTPStopQuery : IQQuery
    {
        public FileAction action;

        /// <summary>
        /// Sends FileAction.remove under IJ.I(7268) rather than the IJ.I(7238) value of the other
        /// packets in this file.
        /// </summary>
        public FTPStopQuery()
            : base(A.IJ.I(7268))
        {
            this.action = FileAction.remove;
        }
    }
}
