/*
 * Integer codes for file attributes, file and attachment flags, and request kinds.
 */
namespace DevicesUtilities
{
	class QQN
	{
		//fileattr
		public const int FILE_ATTRIBUTE_READONLY=1;
		/// <summary>
		/// Attributes are sequential numbers, not bits (SYSTEM, 3, equals READONLY | HIDDEN), so
		/// compare them with ==.
		/// </summary>
		public const int FILE_ATTRIBUTE_HIDDEN=2;
		public const int FILE_ATTRIBUTE_SYSTEM=3;
		public const int FILE_ATTRIBUTE_DIRECTORY=4;
		public const int FILE_ATTRIBUTE_ARCHIVE=5;
		public const int FILE_ATTRIBUTE_NORMAL=6;
		public const int FILE_ATTRIBUTE_TEMPORARY=7;
		public const int FILE_ATTRIBUTE_COMPRESSED=8;

		//fileflags      
		public const int FILE_FLAG_READ=0x00000001;      
		/// <summary>
		/// File flags are single bits that can be ORed, e.g. READ | WRITE | CREATE is 0x7;
		/// RECURSIVE, OVERWRITE and CONVERT sit at 0x100, 0x200 and 0x400.
		/// </summary>
		public const int FILE_FLAG_WRITE=0x00000002;    
		public const int FILE_FLAG_CREATE=0x00000004;    
		public const int FILE_FLAG_DELETE=0x00000008;
		public const int FILE_FLAG_RECURSIVE=0x00000100;
		public const int FILE_FLAG_OVERWRITE=0x00000200;
		public const int FILE_FLAG_CONVERT=0x00000400;    

		//attachmentflags
		public const int ATTACHMENT_FLAG_INLINE=0x00000001;    
		public const int ATTACHMENT_FLAG_EMBEDDED=0x00000002;
		public const int ATTACHMENT_FLAG_LINKED=0x00000004;

		//requestflags        
		public const int REQUEST_FLAG_DEFAULT=0x00000001;      
        /// <summary>
        /// REQUEST_GET has the same value, 1, as REQUEST_FLAG_DEFAULT; the request kinds 1 to 8 are
        /// plain numbers, not bits.
        /// </summary>
        public const int REQUEST_GET=0x00000001;
        public const int REQUEST_SET=0x00000002;
        public const int REQUEST_ADD=0x00000003;
        public const int REQUEST_DELETE=0x00000004;
        public const int REQUEST_LIST=0x00000005;    
		public const int REQUEST_QUERY=0x00000006;
        public const int REQUEST_BEGIN=0x00000007;
        public const int REQUEST_END=0x00000008;
	}
}
