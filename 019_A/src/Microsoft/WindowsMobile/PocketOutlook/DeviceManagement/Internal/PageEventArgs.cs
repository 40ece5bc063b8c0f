/*
 * Describes one page of a paged listing, with the page index, page count, start index, item count
 * and items. From these it derives the first and last page flags.
 */
using System;
using System.Collections;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public class PageEventArgs : EventArgs
    {
        private int _pageIndex;
        private int _pageCount;
        private int _startIndex;
        private int _count;
        private ICollection _items;

        public PageEventArgs(int pageIndex, int pageCount, int startIndex, int count, ICollection items)
        {
            _pageIndex = pageIndex;
            _pageCount = pageCount;
            _startIndex = startIndex;
            _count = count;
            _items = items;
        }

        public int PageCount
        {
            get { return _pageCount; }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
        }

        public int StartIndex
        {
            get { return _startIndex; }
        }

        public int Count
        {
            get { return _count; }
        }

        /// <summary>
        /// Only a page index of 0 counts as first, so a negative index gives false.
        /// </summary>
        public bool IsFirstPage
        {
            get { return _pageIndex == 0; }
        }

        /// <summary>
        /// With pageCount 0 every page is last. With pageCount 3, index 2 is last and index 1 is
        /// not, and an index of 3 or more also counts as last.
        /// </summary>
        public bool IsLastPage
        {
            get { return _pageCount == 0 || !(_pageIndex < _pageCount - 1); }
        }

        /// <summary>
        /// Items is returned as the same collection passed in, and Count is stored separately, so
        /// the two can differ.
        /// </summary>
        public ICollection Items
        {
            get { return _items; }
        }
    }
}
