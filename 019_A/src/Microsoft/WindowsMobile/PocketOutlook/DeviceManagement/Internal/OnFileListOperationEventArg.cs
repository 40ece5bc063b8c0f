/*
 * Reports one file-list operation to event handlers, with the listing item it acted on and an int
 * error code.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public class OnFileListOperationEventArg : EventArgs
    {
        FileListOperation _operation;
        IFileListingItem _source;
        int _errorCode;

        /// <summary>
        /// The parameter e is stored as ErrorCode without interpretation.
        /// </summary>
        public OnFileListOperationEventArg(
            FileListOperation operation,
            IFileListingItem source,
            int e)
        {
            _operation = operation;
            _source = source;
            _errorCode = e;
        }
        public IFileListingItem Source
        {
            get { return _source; }
        }

        public FileListOperation FileListOperation
        {
            get
            {
                return _operation;
            }
        }

        public int ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
