/*
 * Keeps a device's photo library as a list of folder categories, each holding photo items, and
 * sends local edits back over the device connection. ImageDataSource starts a paged listing
 * through MediaRequests.GetPhotoInfo, and OnListResult merges each page into ngImageCategoryList.
 * Two lookups, folder id to category and lowercased path to local photo, are rebuilt on the first
 * page and carry over to later pages; on the last page, empty categories that came from the device
 * are pruned. SyncChanges gathers change work from every photo into one YN operation. Each
 * PhotoFile or ngImageCategory turns the ChangeState read from WY into a set packet, and its
 * response handler adjusts local state. The two collection classes create, find and index items,
 * and each photo collection calls JU on the category list before its data changes.
 */
using UR = ZALRELIN.Device.Android.Connection;
using MI = ZALRELIN.Device.Android.Protocols.AsyncTask.MediaScanTask;
// This file's readable names are the contracts' (019, 026, 010), joined as 002's connection names
// are; their values carry this file's names (see the enums).
using ItemFlags = A.BNP;
using SyncStatus = A.EIN;
using ImageCategoryType = A.HNP;
using ChangeState = A.RKQ;
using SyncResult = A.PRN;
using SyncMode = A.SJP;
using ImageDataType = A.NNP;
using DeviceDataType = A.UIN;
using RemoteProtocol = A.KIN;
using Rotation = ZALRELIN.Device.PhotoOrientation;
using A;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android
{
    #region Image

    /// <summary>
    /// One device's image categories plus the listing and sync status. The listing handler keeps
    /// _folders and _photoFiles between page callbacks, so a listing spread over several pages
    /// merges into a single category list.
    /// </summary>
    class ImageDataSource : XAP, BJP, PJP, DRN, CIN, HIN, FIN, PNP, XNP
    {
        /// <summary>
        /// Filled once by the static constructor with four IJ.I strings and returned as-is by
        /// LocalizedDataTypes, so every instance shares the same array.
        /// </summary>
        static string[] _LocalizedValues;
        FV device;
        ngImageCategoryList _ResultList;
        /// <summary>
        /// Set to Listing or Synchronizing when a request starts and to Successful or Fail by the
        /// result handlers. SyncFromDevice reads it to decide whether Refresh can skip a new
        /// listing.
        /// </summary>
        SyncStatus _syncStatus;
        /// <summary>
        /// Folder id to category. It is rebuilt on each first page and extended as new folders
        /// arrive; categories whose Id is 0 are not put in it.
        /// </summary>
        Dictionary<int, ngImageCategory> _folders = new Dictionary<int, ngImageCategory>();
        /// <summary>
        /// Local photos keyed by their lowercased path. They are detached from their categories on
        /// the first page, and a device node with the same path, ignoring case, clears their Local
        /// flag instead of creating a second item.
        /// </summary>
        Dictionary<string, PhotoFile> _photoFiles = new Dictionary<string, PhotoFile>();

        public ImageDataSource(FV parent)
        {
            this.device = parent;
            _ResultList = new ngImageCategoryList(this);
        }
        static ImageDataSource()
        {
            _LocalizedValues = new string[] { IJ.I(6424), IJ.I(6431), IJ.I(6440), IJ.I(6447) };
        }

        /// <summary>
        /// Returning the status to None makes the next Refresh in SyncFromDevice list the device
        /// again instead of completing at once.
        /// </summary>
        internal void Reset()
        {
            _syncStatus = SyncStatus.None;
            _ResultList.ListClear();
        }

        #region IDataSource命令
        public XJN SyncList(SyncCompletedHandler handle, object userToken)
        {
            // Page size 50 with no options.
            return SyncList(50, null, handle, userToken);
        }

        public XJN SyncList(int pageSize, VJP options, SyncCompletedHandler totalCompletedHandle, object userToken)
        {
            // The status is set before the request goes out and stays Listing until OnListResult
            // sees the last page or a failed response.
            this._syncStatus = SyncStatus.Listing;
            // Every page's response goes to OnListResult. The caller's completion handler and
            // token are passed to the request, not called here.
            return MediaRequests.GetPhotoInfo(device.Client, pageSize, new IQResponseEventHandler(OnListResult), options, totalCompletedHandle, userToken);
        }

        public XJN SyncChanges(SyncCompletedHandler totalCompletedHandle, SyncItemCompletedHandler itemCompletedHandle, object userToken)
        {
            this._syncStatus = SyncStatus.Synchronizing;

            // OnSyncDataResult changes the status only for a Successful result; any other result
            // leaves it at Synchronizing.
            YN operation = new YN(device.Client, new SyncCompletedHandler(OnSyncDataResult), totalCompletedHandle, userToken);
            // Only photo changes are gathered here. Renamed, added or deleted categories send
            // their own work only through their Apply.
            foreach (RAP item in (IEnumerable<RAP>)_ResultList)
            {
                ngImageCategory category = (ngImageCategory)item;
                // A deleted photo with Id 0 is handled inside CreateChangeWork: DH is called,
                // itemCompletedHandle gets a Successful result at once, and null comes back
                // instead of a work item.
                foreach (PhotoFile pf in category.Photos.GetChanges())
                {
                    operation.YV(pf.CreateChangeWork(itemCompletedHandle, userToken));
                }
            }
            // PL is called only after every category has been walked, so all photo work is queued
            // in the operation first.
            operation.PL();
            return operation;
        }

        public XJN SyncChanges(SyncCompletedHandler totalCompletedHandle, object userToken)
        {
            return SyncChanges(totalCompletedHandle, null, userToken);
        }

        void OnSyncDataResult(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Successful)
            {
                _syncStatus = SyncStatus.Successful;
            }
        }

        /// <summary>
        /// Runs once per page of the listing. Any state other than a response marks the whole sync
        /// as Fail.
        /// </summary>
        void OnListResult(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                ImageResponse response = e.GetResponse<ImageResponse>();

                // Both lookups are kept across pages and rebuilt on the first page, so later pages
                // can still match folders by id and reconcile local photos.
                //首次查询
                if (response.IsFirstPage)
                {
                    // Clearing both lookups here means a new listing never reuses matches left
                    // over from a previous one.
                    _folders.Clear();
                    _photoFiles.Clear();
                    foreach (RAP item in (IEnumerable<RAP>)_ResultList)
                    {
                        ngImageCategory folder = (ngImageCategory)item;
                        // Locally created folders with Id 0 stay in the list but cannot be matched
                        // by id. If two categories share an id, the first one in list order is
                        // kept.
                        if (folder.Id != 0)
                        {
                            if (!_folders.ContainsKey(folder.Id))
                            {
                                _folders.Add(folder.Id, folder);
                            }
                        }

                        // Counting down keeps the remaining indexes valid after each ListRemoveAt.
                        // Every photo is detached: device photos are dropped to be rebuilt from
                        // the nodes, and local ones are parked in _photoFiles.
                        for (int i = folder.Photos.Count - 1; i >= 0; i--)
                        {
                            PhotoFile photoFile = (PhotoFile)folder.Photos[i];
                            folder.Photos.ListRemoveAt(i);
                            if (photoFile.IsLocal)
                            {
                                _photoFiles.Add(photoFile.Path.ToLower(), photoFile);
                            }
                        }
                    }
                }

                if (response.items != null)
                {
                    foreach (ImageNode node in response.items)
                    {
                        // A node without a folder, with folder id 0, or with an empty path is
                        // skipped entirely.
                        if (node.folder != null && node.folder.id != 0)
                        {
                            #region 更新类别
                            if (!String.IsNullOrEmpty(node.path))
                            {
                                int nodeFolderId = node.folder.id;

                                ngImageCategory image;
                                // For a known folder, Id and Title are set between GG and YG, the
                                // same bracketing RenamePhoto uses around its path change, and
                                // then DH is called.
                                if (_folders.TryGetValue(nodeFolderId, out image))
                                {
                                    image.GG();
                                    image.Id = nodeFolderId;
                                    image.Title = node.folder.name;
                                    image.YG();
                                    image.DH();
                                }
                                else
                                {
                                    // For an unknown id, the category is looked up by the path
                                    // name from NKN.DL. A category found this way is used but not
                                    // added to _folders, so later nodes of that folder repeat this
                                    // lookup.
                                    string nodeName = NKN.DL(node.path);
                                    if (!String.IsNullOrEmpty(nodeName))
                                    {
                                        image = _ResultList.GetImageCategory(nodeName);
                                        if (image == null)
                                        {
                                            // The new category takes its id and title from the
                                            // node through Wrapper.Common, and indexing it lets
                                            // later nodes of the same folder use the first branch.
                                            image = new ngImageCategory(this, node.folder, nodeName);
                                            _ResultList.ListAdd(image);
                                            image.DH();
                                            _folders.Add(nodeFolderId, image);
                                        }
                                    }
                                }
                                // image stays null when NKN.DL gave an empty name, and the node is
                                // then dropped.
                                if (image != null)
                                {
                                    #region 类别处理
                                    // Once the device reports a photo in it, the category loses
                                    // its Local flag and can be pruned on the last page if it ends
                                    // up with no photos.
                                    image.SetLocal(false);
                                    PhotoFile photoFile;
                                    // A matched local photo stays in _photoFiles and only loses
                                    // its Local flag. It is re-added to its own category on the
                                    // first page, which may differ from this node's folder.
                                    if (_photoFiles.TryGetValue(node.path.ToLower(), out photoFile))
                                    {//缓存中找到相同路径的图片
                                        photoFile.ClearLocal();
                                    }
                                    else
                                    {//缓存中没有相同路径的图片，在可视列表中以新添加的形式存在
                                        // Each device photo without a local twin becomes a new
                                        // item in the node's category.
                                        photoFile = new PhotoFile(image, node);
                                        image.Photos.ListAdd(photoFile);
                                        photoFile.DH();
                                    }
                                    #endregion
                                }
                            }
                            #endregion
                        }
                    }
                }

                    // Runs after the first page's nodes, so every parked photo, matched or not,
                    // returns to the category it came from.
                    if (response.IsFirstPage)
                    {
                        //首次查询时，将缓存区域的照片，添加到可视区域
                        foreach (PhotoFile photo in _photoFiles.Values)
                        {
                            photo.Category.Photos.ListAdd(photo);
                        }
                    }
                    if (response.IsLastPage)
                    {
                        // No category is exempt (null; TY.I, a null holder of another version)
                        // unless the list is empty, in which case the default folder is created
                        // so at least one category always remains.
                        ngImageCategory PicturesImage = null;
                        // When nothing at all was listed, a default category at MediaRootFolder is
                        // found or created and exempted from pruning. Otherwise PicturesImage
                        // stays null and no category is exempt.
                        if (_ResultList.Count == 0)
                        {
                            string defaultPath = device.QW.MediaRootFolder;
                            PicturesImage = _ResultList.GetImageCategory(defaultPath);
                            if (PicturesImage == null)
                            {
                                PicturesImage = new ngImageCategory(this, defaultPath, ImageCategoryType.UnknownCategory);
                                _ResultList.Add(PicturesImage);
                            }
                        }

                        // Counting down keeps indexes valid during removal. Example: [A local with
                        // 0 photos, B from the device with 0 photos, C from the device with 2
                        // photos] leaves [A, C].
                        for (int i = _ResultList.Count - 1; i >= 0; i--)
                        {
                            ngImageCategory category = (ngImageCategory)_ResultList[i];
                            if (category != PicturesImage && !category.IsLocal)
                            {
                                if (category.Photos.Count == 0)
                                {
                                    _ResultList.ListRemoveAt(i);
                                }
                            }
                        }
                    }

                // Status becomes Successful only on the last page; earlier pages leave it at
                // Listing.
                if (e.IsLastPage)
                {
                    _syncStatus = SyncStatus.Successful;
                }
            }
            else
            {
                _syncStatus = SyncStatus.Fail;
            }
        }
        #endregion
        #region IDataSource命令
        public XJN SyncRemove(SyncCompletedHandler completedHandle, object userToken)
        {
            // Sends a single set query with the remove action; OnRemoveResult decides what changes
            // locally.
            return Connection.Query(new IQPacket(IQPacketType.set, new MediaIQQuery(IJ.I(6413), MediaAction.remove)), new IQResponseEventHandler(OnRemoveResult), completedHandle, userToken);
        }
        void OnRemoveResult(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // A successful remove empties the whole category list, local categories included.
                _ResultList.ListClear();
                _syncStatus = SyncStatus.Successful;
            }
            else
            {
                _syncStatus = SyncStatus.Fail;
            }
        }

        public XJN SyncFromDevice(SyncMode mode, SyncCompletedHandler completedHandle, object userToken)
        {
            switch (mode)
            {
                case SyncMode.Keep:
                    // Keep makes no device request and returns an operation built with true, for
                    // the caller's handler and token.
                    return new VJN(true, completedHandle, userToken);
                case SyncMode.Refresh:
                    // Refresh reuses a listing that has already succeeded; any other status starts
                    // a new SyncList with the default page size.
                    if (SyncState == SyncStatus.Successful)
                    {
                        return new VJN(true, completedHandle, userToken);
                    }
                    return SyncList(completedHandle, userToken);
                case SyncMode.Clear:
                    // Clear asks the device to remove its photos, and the local list is emptied
                    // when that succeeds.
                    return SyncRemove(completedHandle, userToken);
                default:
                    throw new ArgumentOutOfRangeException(IJ.I(555));
            }
        }

        public XJN SyncToDevice(SyncMode mode, SyncCompletedHandler completedHandle, object userToken)
        {
            // Returns null for every mode, so callers get no operation object back.
            return null;
        }

        #endregion
        #region 动态值

        /// <summary>
        /// 实例所在的设备
        /// </summary>
        public FV Device
        {
            get { return device; }
        }

        public UR Connection
        {
            get
            {
                // Read through device.Client on each access, so it follows whatever client the
                // device holds at the time.
                return device.Client;
            }
        }

        /// <summary>
        /// 图片类别集
        /// </summary>
        public ngImageCategoryList Categories
        {
            get { return _ResultList; }
        }
        #endregion
        #region IDataSource

        public HJP StreamHelper
        {
            get { return null; }
        }
        MAP XAP.HZ
        {
            get { return _ResultList; }
        }
        /// <summary>
        /// Adds up the photo counts of all categories on every read, so it includes local photos
        /// that are not yet on the device.
        /// </summary>
        public int PhotoCount
        {
            get
            {
                int value = 0;
                foreach (RAP item in (IEnumerable<RAP>)_ResultList)
                {
                    ngImageCategory temp = (ngImageCategory)item;
                    value += temp.Photos.Count;
                }
                return value;
            }
        }
        public ImageDataType MediaDataType
        {
            get { return ImageDataType.Image; }
        }
        public SyncStatus SyncState
        {
            get { return _syncStatus; }
        }
        public DeviceDataType DeviceDataType
        {
            get { return DeviceDataType.Image; }
        }
        public string[] LocalizedDataTypes
        {
            get { return _LocalizedValues; }
        }
        public JXP ImageHelper
        {
            get { return null; }
        }

        #endregion
        #region IProtocolItem 成员

        public int SyncVersion
        {
            // Read from the category list's AU. PhotoFileCollection calls JU on that same list
            // before each data change.
            get { return ((PKQ)_ResultList).AU; }
        }

        public RemoteProtocol Protocol
        {
            get { return RemoteProtocol.multimedia; }
        }

        #endregion
        #region XAP (019's photo service contract, as the hub hands it out), through the readable members

        // The readable DeviceDataType, MediaDataType and Protocol stand for CIN.WL, XNP.TW and
        // HIN.DL by their groups (Protocol beside SyncVersion, which HIN also holds; the media data
        // type beside XNP's file types and image helper): a guess, as no caller reads them.
        XJN HIN.I(SyncCompletedHandler handler, object state) { return SyncList(handler, state); }
        KIN HIN.DL { get { return Protocol; } }
        UIN CIN.WL { get { return DeviceDataType; } }
        XJN FIN.LL(SyncCompletedHandler handler, object state) { return SyncChanges(handler, state); }
        XJN DRN.LL(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state) { return SyncChanges(handler, itemHandler, state); }
        /// <summary>
        /// Both BJP.I overloads forward to SyncList; the short one uses page size 50.
        /// </summary>
        XJN BJP.I(SyncCompletedHandler handler, object state) { return SyncList(handler, state); }
        XJN BJP.I(int pageSize, VJP progress, SyncCompletedHandler handler, object state) { return SyncList(pageSize, progress, handler, state); }
        // SW (clear the phone's photos), XW (from the phone) and NW (to the phone), as the message
        // service SmsManager answers them.
        XJN PJP.SW(SyncCompletedHandler handler, object state) { return SyncRemove(handler, state); }
        /// <summary>
        /// Keep, Refresh and Clear are handled as in SyncFromDevice; the NW counterpart always
        /// returns null.
        /// </summary>
        XJN PJP.XW(SJP mode, SyncCompletedHandler handler, object state) { return SyncFromDevice(mode, handler, state); }
        XJN PJP.NW(SJP mode, SyncCompletedHandler handler, object state) { return SyncToDevice(mode, handler, state); }
        HJP PNP.LR { get { return StreamHelper; } }
        int XAP.QR { get { return PhotoCount; } }
        string[] XNP.JW { get { return LocalizedDataTypes; } }
        JXP XNP.AW { get { return ImageHelper; } }
        NNP XNP.TW { get { return MediaDataType; } }

        #endregion
    }
    /// <summary>
    /// One photo folder. Its id, title and path are held in QT's Wrapper, its flags decide what may
    /// be done with it, and the ChangeState read from WY picks which packet CreateChangeWork
    /// builds.
    /// </summary>
    class ngImageCategory : XKQ<ngImageCategory.Wrapper>, RAP, ANP, JNP, RJP, IKQ, WRN, JJP
    {
        ImageDataSource _parent;
        ImageCategoryType _category;
        /// <summary>
        /// Local marks a category that has not been seen in a device listing. SetLocal(false)
        /// clears it during OnListResult, and IsLocal reads it for pruning.
        /// </summary>
        ItemFlags _flags;
        PhotoFileCollection _photos;

        /// <summary>
        /// The default flags include Local but not Browsable or Insertable. OnListResult uses this
        /// constructor for its fallback MediaRootFolder category.
        /// </summary>
        internal ngImageCategory(ImageDataSource parent, string folderName, ImageCategoryType type)
            : this(parent, folderName, type, ItemFlags.Readable | ItemFlags.Local | ItemFlags.Renamable | ItemFlags.Deletable)
        {
        }

        internal ngImageCategory(ImageDataSource parent, string folderName, ImageCategoryType type, ItemFlags flags)
        {
            string defaultPath;
            // Only a Pictures category falls back to PicturesFolder; every other type falls back
            // to MediaRootFolder.
            if (type == ImageCategoryType.Pictures)
            {
                defaultPath = parent.Device.QW.PicturesFolder;
            }
            else
            {
                defaultPath = parent.Device.QW.MediaRootFolder;
            }
            this._parent = parent;
            _category = type;
            // Id 0 marks a folder the server has not numbered. CreateChangeWork skips the device
            // for Deleted and Modified while the Id is 0.
            this.QT.Id = 0;
            // An empty name takes the fallback path, a name whose NKN.DL is empty is joined under
            // the fallback with NKN.Z, and any other name is used as the path unchanged.
            if (String.IsNullOrEmpty(folderName))
            {
                folderName = defaultPath;
                this.QT.Path = defaultPath;
            }
            else if (String.IsNullOrEmpty(NKN.DL(folderName)))
            {
                this.QT.Path = NKN.Z(defaultPath, folderName);
            }
            else
            {
                this.QT.Path = folderName;
            }
            // The title comes from NKN.I of the name, after an empty name has been replaced by the
            // fallback path.
            this.QT.Title = NKN.I(folderName);
            _photos = new PhotoFileCollection(this);
            _flags = flags;
        }

        /// <summary>
        /// Built from a server folder node, so the Local flag is not set. Id 3, or a name equal to
        /// PicturesFolder ignoring case, makes it Pictures without Renamable or Deletable; anything
        /// else becomes Dcim.
        /// </summary>
        internal ngImageCategory(ImageDataSource parent, MediaFolderNode node, string relativeName)
        {
            this._parent = parent;
            this.QT.Common(node, relativeName);

            if (this.QT.Id == 3 ||
                String.Equals(relativeName, parent.Device.QW.PicturesFolder, StringComparison.OrdinalIgnoreCase))
            {
                _category = ImageCategoryType.Pictures;
                _flags = ItemFlags.Browsable | ItemFlags.Readable | ItemFlags.Insertable;
            }
            else
            {
                _category = ImageCategoryType.Dcim;
                _flags = ItemFlags.Browsable | ItemFlags.Readable | ItemFlags.Insertable | ItemFlags.Renamable | ItemFlags.Deletable;
            }
            _photos = new PhotoFileCollection(this);
        }

        /// <summary>
        /// Sets or clears only the Local bit and leaves the other flags as they are.
        /// </summary>
        internal void SetLocal(bool value)
        {
            if (value)
            {
                _flags |= ItemFlags.Local;
            }
            else
            {
                _flags &= ~ItemFlags.Local;
            }
        }

        public XJN ReadThumbnail(GDN option, Size maxThumbnailSize, SyncCompletedHandler completedHandle, object userToken)
        {
            return null;//类别不支持缩略图
        }
        /// <summary>
        /// Builds the work for the current change and starts it with PL on the data source's
        /// connection. It returns null when there is nothing to send, and then PL is not called.
        /// </summary>
        public XJN Apply(SyncItemCompletedHandler completedHandle, object userToken)
        {
            JN operation = CreateChangeWork(completedHandle, userToken);
            if (operation != null)
            {
                operation.PL(this._parent.Connection);
            }
            return operation;
        }
        public JN CreateChangeWork(SyncItemCompletedHandler completedHandle, object userToken)
        {
            JN operation = null;
            switch (base.WY)
            {
                case ChangeState.Deleted:
                    {
                        // A folder with Id 0 was never created on the device, so no packet is
                        // sent. DH is called and the handler gets a Successful delete result at
                        // once.
                        if (Id != 0)
                        {
                            operation = CreateCategoryWork(FileAction.remove, OnRemoveResult, completedHandle, userToken);
                        }
                        else
                        {
                            DH();
                            if (completedHandle != null)
                            {
                                // CallStatusCode.Success of another version: SRN.Delete, what the
                                // music item (UN) reports for the same local removal.
                                completedHandle(this, new SyncItemCompletedEventArgs(userToken, this, SyncResult.Successful, 0, String.Empty, SRN.Delete));
                            }
                        }
                    }
                    break;
                case ChangeState.Added:
                    {
                        // Added always sends a create packet for Path, whatever the Id is.
                        operation = CreateCategoryWork(FileAction.add, OnAddResult, completedHandle, userToken);
                    }
                    break;
                case ChangeState.Modified:
                    {
                        // A rename is sent only for a folder the server knows; with Id 0 the work
                        // stays null.
                        if (Id != 0)
                        {
                            // The packet pairs the path held by base.QY with the current Title.
                            IQPacket packet = new IQPacket(IQPacketType.set, new RenameFileQuery(base.QY.Path, Title));
                            operation = new HN(this, packet, OnRenameResult, completedHandle, userToken);
                        }
                    }
                    break;
            }
            return operation;
        }
        /// <summary>
        /// Create and remove share CreateFileQuery for the category's Path and differ only in the
        /// action and the response handler.
        /// </summary>
        JN CreateCategoryWork(FileAction fileAction, IQResponseEventHandler responseHandle, SyncItemCompletedHandler completedHandle, object userToken)
        {
            IQPacket packet = new IQPacket(IQPacketType.set, new CreateFileQuery(fileAction, this.Path, true));
            return new TN(this, packet, responseHandle, completedHandle, userToken);
        }
        /// <summary>
        /// Gives the category a random Id from 1 to int.MaxValue - 1, seeded from a new Guid's
        /// hash, so later deletes and renames take their Id != 0 paths. It does not look at e.
        /// </summary>
        void OnAddResult(object sender, IQResponseEventArgs e)
        {
            Random rDomain = new Random(Guid.NewGuid().GetHashCode());
            this.QT.Id = rDomain.Next(1, int.MaxValue);
        }
        void OnRenameResult(object sender, IQResponseEventArgs e)
        {
        }
        void OnRemoveResult(object sender, IQResponseEventArgs e)
        {
        }

        #region 动态值
        internal ImageDataSource Parent
        {
            get { return _parent; }
        }
        object RJP.NL
        {
            get { return this.QT.Id; }
        }
        /// <summary>
        /// 类别标识,由服务器返回及赋值
        /// </summary>
        public int Id
        {
            get { return this.QT.Id; }
            // The setter does nothing when QT is null.
            set { if (this.QT != null) { this.QT.Id = value; } }
        }
        /// <summary>
        /// 类别名称
        /// </summary>
        public string Title
        {
            get
            {
                return this.QT.Title;
            }
            set
            {
                // Path is rebuilt from the parent folder plus the new title, e.g. "DCIM/Old"
                // renamed to "New" gives "DCIM/New", only when the title differs.
                if (value != this.QT.Title)
                {
                    this.QT.Title = value;
                    this.QT.Path = NKN.Z(NKN.DL(this.QT.Path), value);
                }
            }
        }
        public ImageCategoryType Category
        {
            get { return _category; }
        }
        public string Path
        {
            get { return this.QT.Path; }
            set
            {
                this.QT.Path = value;
            }
        }
        public bool IsLocal
        {
            get { return (_flags & ItemFlags.Local) == ItemFlags.Local; }
        }
        public ItemFlags Flags
        {
            get { return _flags; }
        }
        public PhotoFileCollection Photos
        {
            get { return _photos; }
        }
        JAP RAP.IG
        {
            get { return _photos; }
        }
        #endregion
        #region RAP (019's photo folder contract), through the readable members

        string ANP.TL { get { return Path; } }
        BNP JNP.GL { get { return Flags; } }
        XJN JNP.FL(GDN target, Size size, SyncCompletedHandler handler, object state) { return ReadThumbnail(target, size, handler, state); }
        XJN WRN.LL(SyncItemCompletedHandler handler, object state) { return Apply(handler, state); }

        #endregion

        /// <summary>
        /// Holds the category's id, title and relative path; Common fills them from a server folder
        /// node.
        /// </summary>
        public class Wrapper : NKQ
        {
            /// <summary>
            /// 类别标识，由服务器返回及赋值
            /// </summary>
            public int Id;
            public string Title;
            /// <summary>
            /// 类别的相对路径
            /// </summary>
            public string Path;

            public Wrapper()
            {
            }

            public void Common(MediaFolderNode node, string relativePath)
            {
                Id = node.id;
                Title = node.name;
                Path = relativePath;
            }
        }
    }
    /// <summary>
    /// Return a Photo
    /// </summary>
    class PhotoFile : XKQ<PhotoFile.PhotoCache>, NAP, LNP, UXP, CXP, FXP, IKQ, WRN, RJP
    {
        /// <summary>
        /// The owning category. Through its Parent the photo reaches the connection and the
        /// device's JW for data and thumbnail transfers.
        /// </summary>
        ngImageCategory _category;
        /// <summary>
        /// Default flags for photos from the device; the local constructor adds Local, and writes
        /// add and remove Writing.
        /// </summary>
        ItemFlags _flags = ItemFlags.Browsable | ItemFlags.Readable | ItemFlags.Insertable | ItemFlags.Renamable | ItemFlags.Deletable;

        public PhotoFile(ngImageCategory iic, ImageNode node)
        {
            _category = iic;
            this.QT.Common(node);
            // Photos in a Pictures category get UnknownCategory instead of PhoneCamera, the
            // default in PhotoCache. The other constructor and Update do the same.
            if (iic.Category == ImageCategoryType.Pictures)
            {
                this.QT.CategoryType = MediaCategoryType.UnknownCategory;
            }
        }

        /// <summary>
        /// Used by PhotoFileCollection.CreatePhoto with nodeId 0, so the photo is IsNew and Local
        /// until a media scan updates it.
        /// </summary>
        public PhotoFile(ngImageCategory iic, int nodeId, string name, string path, MediaType mime, DateTime addTime, DateTime lastModified)
        {
            _flags |= ItemFlags.Local;
            _category = iic;
            this.QT = new PhotoCache(nodeId, name, path, mime, addTime, lastModified);
            if (iic.Category == ImageCategoryType.Pictures)
            {
                this.QT.CategoryType = MediaCategoryType.UnknownCategory;
            }
        }
        /// <summary>
        /// Name and path are replaced only when the node gives them, and the extension is taken
        /// from the path without its dot, so "x/a.jpg" gives "jpg". Size and both times are always
        /// overwritten, and FileName is left as it was.
        /// </summary>
        public void Update(MediaScanResponse.MediaNode ReSendPhotoFileNode)
        {
            this.QT.Id = ReSendPhotoFileNode.id;
            if (!String.IsNullOrEmpty(ReSendPhotoFileNode.name))
            {
                this.QT.Name = ReSendPhotoFileNode.name;
            }
            if (!String.IsNullOrEmpty(ReSendPhotoFileNode.path))
            {
                this.QT.Path = ReSendPhotoFileNode.path;
                this.QT.Extension = System.IO.Path.GetExtension(ReSendPhotoFileNode.path).TrimStart('.');
            }
            this.QT.FileSize = ReSendPhotoFileNode.size;
            this.QT.AddTime = ConvertHelper.FromUnixTimestamp(ReSendPhotoFileNode.addtime);
            this.QT.LastModified = ConvertHelper.FromUnixTimestamp(ReSendPhotoFileNode.lastmodified);
            if (_category.Category == ImageCategoryType.Pictures)
            {
                this.QT.CategoryType = MediaCategoryType.UnknownCategory;
            }
        }

        public XJN Apply(SyncItemCompletedHandler completedHandle, object userToken)
        {
            JN operation = CreateChangeWork(completedHandle, userToken);
            if (operation != null)
            {
                operation.PL(_category.Parent.Connection);
            }
            return operation;
        }
        /// <summary>
        /// Only Deleted and Modified produce work. An added photo yields null here, because its
        /// upload goes through WriteData.
        /// </summary>
        public JN CreateChangeWork(SyncItemCompletedHandler completedHandle, object userToken)
        {
            JN operation = null;
            switch (base.WY)
            {
                case ChangeState.Deleted:
                    if (Id != 0)
                    {
                        // The packet's node carries only the id, as ToNode does for Deleted.
                        operation = CreatePhotoWork(MediaAction.remove, RemovePhoto, completedHandle, userToken);
                    }
                    else
                    {
                        DH();

                        if (completedHandle != null)
                        {
                            // CallStatusCode.Success of another version: SRN.Delete, what the
                            // music item (UN) reports for the same local removal.
                            completedHandle(this, new SyncItemCompletedEventArgs(userToken, this, SyncResult.Successful, 0, String.Empty, SRN.Delete));
                        }
                    }
                    break;
                case ChangeState.Modified:
                    if (Id != 0)
                    {
                        // The node carries the id and the new Name, as ToNode does for Modified;
                        // RenamePhoto fixes Path after the reply.
                        operation = CreatePhotoWork(MediaAction.update, RenamePhoto, completedHandle, userToken);
                    }
                    break;
            }
            return operation;
        }
        JN CreatePhotoWork(MediaAction otherAction, IQResponseEventHandler responseHandle, SyncItemCompletedHandler completedHandle, object userToken)
        {
            IQPacket packet = new IQPacket(IQPacketType.set, new ImageQuery(otherAction, this.QT.ToNode(base.WY)));
            return new TN(this, packet, responseHandle, completedHandle, userToken);
        }
        /// <summary>
        /// An error whose text starts with java.util.NoSuchElementException, ignoring case, and
        /// ends with "No value present", matched with case, is rewritten to a response and DH is
        /// called. Other errors and normal replies change nothing here.
        /// </summary>
        void RemovePhoto(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.error)
            {
                string eString = e.ErrorText;
                if (!String.IsNullOrEmpty(eString))
                {
                    bool notFound = eString.StartsWith("java.util.NoSuchElementException", StringComparison.InvariantCultureIgnoreCase) && eString.EndsWith("No value present");
                    if (notFound)
                    {
                        e.State = IQResponseType.response;
                        DH();
                    }
                }
            }
        }
        /// <summary>
        /// On success the path is rebuilt from NKN.DL of the old path and NKN.I of the new Name
        /// with the old extension. It changes only if that differs, inside GG and YG, followed by
        /// DH.
        /// </summary>
        void RenamePhoto(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                string extension = NKN.QL(this.QT.Path);
                string newPath = NKN.Z(NKN.DL(this.QT.Path), NKN.I(this.QT.Name, extension));
                if (newPath != this.QT.Path)
                {//只在改变时，更改
                    base.GG();
                    this.QT.Path = newPath;
                    base.YG();
                    DH();
                }
            }
        }
        #region IPhoto
        #region FilePath read/write

        /// <summary>
        /// FileSize is taken from the option's JL, which requires the option to be an EUX.
        /// Delegate.Combine puts OnWriteCompleted before the caller's handler, so the flags and
        /// metadata are updated before the caller hears of completion.
        /// </summary>
        public XJN WriteData(KDN option, SyncCompletedHandler completedHandle, object userToken)
        {
            this.QT.FileSize = ((EUX)option).JL;
            _flags |= ItemFlags.Writing;
            return _category.Parent.Device.JW.DL(this.Path, option, (SyncCompletedHandler)Delegate.Combine(new SyncCompletedHandler(OnWriteCompleted), completedHandle), userToken);
        }

        /// <summary>
        /// The sender must be the MediaScanTask. Local and Writing are cleared even when the write
        /// fails.
        /// </summary>
        void OnWriteCompleted(object sender, SyncCompletedEventArgs e)
        {
            MI work = (MI)sender;
            _flags &= ~ItemFlags.Local;
            _flags &= ~ItemFlags.Writing;
            if (e.Result == SyncResult.Successful)
            {
                // Only a photo with a pending change takes the scanner's node, when the task
                // reports one, and then DH is called.
                if (base.WY != ChangeState.Unchanged)
                {
                    if (work.Device != null)
                    {
                        if (work.Device.mediascanner != null)
                        {
                            Update(work.Device.mediascanner);
                        }
                    }
                    DH();
                }
            }
        }
        #endregion

        /// <summary>
        /// Passes the device's JW the Id, path and media type, so a photo with Id 0 is looked up
        /// with id 0.
        /// </summary>
        public XJN ReadThumbnail(GDN option, Size maxThumbnailSize, SyncCompletedHandler completedHandle, object userToken)
        {
            return _category.Parent.Device.JW.BL(this.Id, maxThumbnailSize, this.Path, option, MediaType, completedHandle, userToken);
        }
        /// <summary>
        /// Sync metadata of the PhotoFile with the device.
        /// </summary>
        public XJN WriteMetadata(KDN option, SyncCompletedHandler completedHandle, object userToken)
        {
            // Every call throws, so metadata cannot be written through this item.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Read the file from the device.
        /// </summary>
        public XJN ReadData(GDN option, SyncCompletedHandler completedHandle, object userToken)
        {
            return _category.Parent.Device.JW.Z(this.Path, option, completedHandle, userToken);
        }
        public Stream OpenStream(AKN header, FileOptions fileOptions)
        {
            return _category.Parent.Device.JW.QL(this.Path, header, fileOptions);
        }

        #endregion

        #region ICommand命令
        public void Restore()
        {
            base.FG();
        }

        /// <summary>
        /// Called by OnListResult when the device lists a photo at the same path as this local one.
        /// </summary>
        internal void ClearLocal()
        {
            _flags &= ~ItemFlags.Local;
        }
        #endregion
        #region 动态值
        public ngImageCategory Category
        {
            get { return _category; }
        }
        object RJP.NL
        {
            get { return this.QT.Id; }
        }
        public int Id
        {
            get { return this.QT.Id; }
        }
        /// <summary>
        /// True for photos made by CreatePhoto until Update gives them the id from the media
        /// scanner.
        /// </summary>
        public bool IsNew
        {
            get { return this.QT.Id == 0; }
        }
        public string Name
        {
            get { return this.QT.Name; }
            set { this.QT.Name = value; }
        }
        public string Extension
        {
            get { return this.QT.Extension; }
        }
        /// <summary>
        /// may null
        /// </summary>
        public string FileName
        {
            get { return this.QT.FileName; }
        }
        public string Path
        {
            get { return this.QT.Path; }
            set { this.QT.Path = value; }
        }
        public long FileSize
        {
            get { return this.QT.FileSize; }
        }
        public DateTime AddTime
        {
            get { return this.QT.AddTime; }
        }
        public DateTime LastModified
        {
            get { return this.QT.LastModified; }
        }
        public PhotoOrientation Orientation
        {
            get { return this.QT.Orientation; }
        }
        public Rotation Rotation
        {
            get { return this.QT.Rotation; }
        }
        public MediaType MediaType
        {
            get { return this.QT.Mime; }
        }
        public string MimeType
        {
            get { return this.QT.MimeType; }
        }
        public bool IsLocal
        {
            get { return (_flags & ItemFlags.Local) == ItemFlags.Local; }
        }
        public ItemFlags Flags
        {
            get { return _flags; }
        }
        public MediaCategoryType MediaCategory
        {
            get { return this.QT.CategoryType; }
        }
        /// <summary>
        /// 缩略图有效宽度
        /// </summary>
        public double ThumbnailWidth
        {
            get { return this.QT.ThumbnailWidth; }
            set { this.QT.ThumbnailWidth = value; }
        }
        /// <summary>
        /// 缩略图有效高度
        /// </summary>
        public double ThumbnailHeight
        {
            get { return this.QT.ThumbnailHeight; }
            set { this.QT.ThumbnailHeight = value; }
        }
        public Size ImageSize
        {
            get { return this.QT.ImageSize; }
        }

        #region NAP (019's photo contract), through the readable members

        // CXP's names as the music item UN answers them: AL the file name, TL the path, HL the
        // extension, ZL the MIME type.
        string CXP.AL { get { return FileName; } }
        string CXP.TL { get { return Path; } }
        string CXP.HL { get { return Extension; } }
        string CXP.ZL { get { return MimeType; } }
        // No readable member holds a photo's storage (the node's storeMedia is not kept): the
        // default storage, as the video item IN keeps it.
        QNP CXP.JL { get { return QNP.Unknown; } }
        BNP CXP.GL { get { return Flags; } }
        Stream CXP.YL(AKN access, FileOptions options) { return OpenStream(access, options); }
        XJN CXP.EL(GDN target, SyncCompletedHandler handler, object state) { return ReadData(target, handler, state); }
        XJN CXP.KL(KDN source, SyncCompletedHandler handler, object state) { return WriteData(source, handler, state); }
        XJN CXP.FL(GDN target, Size size, SyncCompletedHandler handler, object state) { return ReadThumbnail(target, size, handler, state); }
        XJN CXP.UL(KDN source, SyncCompletedHandler handler, object state) { return WriteMetadata(source, handler, state); }
        // FXP's names as UN answers them: DW the name, LW the media type, WW the size, QW the time
        // added, BW the time last changed.
        string FXP.DW { get { return Name; } set { Name = value; } }
        MediaType FXP.LW { get { return MediaType; } }
        long FXP.WW { get { return FileSize; } }
        DateTime FXP.QW { get { return AddTime; } }
        DateTime FXP.BW { get { return LastModified; } }
        Size LNP.UN { get { return ImageSize; } }
        MediaCategoryType UXP.DI { get { return MediaCategory; } }
        PhotoOrientation NAP.VR { get { return Orientation; } }
        // The two doubles in the order both are declared (NAP: PR, OR; here the thumbnail's width,
        // height): a guess, as no caller reads them.
        double NAP.PR { get { return ThumbnailWidth; } }
        double NAP.OR { get { return ThumbnailHeight; } }
        XJN WRN.LL(SyncItemCompletedHandler handler, object state) { return Apply(handler, state); }

        #endregion

        /// <summary>
        /// Holds a photo's fields. Common fills them from a listing node, and ToNode sends back
        /// only what each kind of change needs.
        /// </summary>
        public class PhotoCache : NKQ
        {
            /// <summary>
            /// 照片唯一标识
            /// </summary>
            public int Id;
            /// <summary>
            /// 照片名称
            /// </summary>
            public string Name;
            /// <summary>
            /// 照片扩展名称
            /// </summary>
            public string Extension;
            public string FileName;
            /// <summary>
            /// 照片路径
            /// </summary>
            public string Path;
            /// <summary>
            /// 照片大小
            /// </summary>
            public long FileSize;
            /// <summary>
            /// 照片添加时间
            /// </summary>
            public DateTime AddTime;
            /// <summary>
            /// 照片最近修改的时间
            /// </summary>
            public DateTime LastModified;
            /// <summary>
            /// 照片方向
            /// </summary>
            public PhotoOrientation Orientation;
            /// <summary>
            /// 照片数据类型
            /// </summary>
            public string MimeType;
            public double ThumbnailHeight;
            public double ThumbnailWidth;
            public Size ImageSize;
            public Rotation Rotation = Rotation.RotateNone;
            public MediaType Mime = MediaType.UnknownMediaType;
            /// <summary>
            /// Stays PhoneCamera unless the photo's category is Pictures.
            /// </summary>
            public MediaCategoryType CategoryType = MediaCategoryType.PhoneCamera;

            public PhotoCache()
            {
            }

            /// <summary>
            /// FileName and Extension are derived from the path with NKN.I and NKN.QL, and the
            /// leading dot is trimmed from the extension.
            /// </summary>
            public PhotoCache(int nodeId, string name, string path, MediaType photoType, DateTime addTime, DateTime lastModified)
            {
                Id = nodeId;
                Name = name;
                Path = path;
                Mime = photoType;
                FileName = NKN.I(path);
                Extension = NKN.QL(path).TrimStart('.');
                AddTime = addTime;
                LastModified = lastModified;
            }

            /// <summary>
            /// Overwrites every listed field from the node, with the times converted by
            /// FromUnixTimestamp; the thumbnail sizes, ImageSize and Rotation are left as they
            /// were.
            /// </summary>
            public void Common(ImageNode node)
            {
                Id = node.id;
                Name = node.name;
                Path = node.path;
                FileName = NKN.I(node.path);
                Extension = NKN.QL(node.path).TrimStart('.');
                FileSize = node.size;
                // The node's ImageOrientation and PhotoOrientation hold the same degrees.
                Orientation = (PhotoOrientation)node.orientation;
                AddTime = ConvertHelper.FromUnixTimestamp(node.addtime);
                LastModified = ConvertHelper.FromUnixTimestamp(node.lastmodified);
                MimeType = node.mimetype;
            }

            /// <summary>
            /// Deleted and Unchanged send only the id, Modified adds the name, and Added sends the
            /// id, name, path, size, orientation, both times in Unix milliseconds, and the MIME
            /// type.
            /// </summary>
            public ImageNode ToNode(ChangeState change)
            {
                ImageNode node = new ImageNode();
                node.id = Id;
                if (change == ChangeState.Added || change == ChangeState.Modified)
                {
                    if (change == ChangeState.Added)
                    {
                        node.path = Path;
                        node.size = FileSize;
                        node.orientation = (ImageOrientation)Orientation;
                        node.addtime = ConvertHelper.ToUnixMilliseconds(AddTime);
                        node.lastmodified = ConvertHelper.ToUnixMilliseconds(LastModified);
                        node.mimetype = MimeType;
                    }
                    node.name = Name;
                }
                return node;
            }
        }
        #endregion
    }
    /// <summary>
    /// The photos of one category. Every data change in it also reaches the category list through
    /// JU.
    /// </summary>
    class PhotoFileCollection : DataItemList<PhotoFile, NAP>, JAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        ngImageCategory _parent;

        public PhotoFileCollection(ngImageCategory parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Goes through the category's data source to its Categories, so a photo edit calls JU on
        /// the whole category list before it changes.
        /// </summary>
        protected override void OnBeforeDataChanged(AKQ item)
        {
            base.OnBeforeDataChanged(item);

            ((PKQ)this._parent.Parent.Categories).JU();
        }

        /// <summary>
        /// Both the add time and the modified time are set to the same local DateTime.Now.
        /// </summary>
        public NAP CreatePhoto(string path)
        {
            DateTime now = DateTime.Now;
            return CreatePhoto(path, MediaType.UnknownMediaType, now, now);
        }

        public NAP CreatePhoto(string path, MediaType mime, DateTime addtime, DateTime fileAltTime)
        {
            // If NKN.LL of the path contains a dot, the path is reduced to NKN.I of itself before
            // being joined under the category's Path.
            if (NKN.LL(path).Contains("."))
            {
                path = NKN.I(path);
            }
            string fileName = NKN.Z(_parent.Path, path);
            string name = NKN.Z(path);
            // Id 0 and the local constructor make the new item IsNew and Local; it is put in this
            // collection with Add.
            PhotoFile item = new PhotoFile(_parent, 0, name, fileName, mime, addtime, fileAltTime);
            Add(item);
            return item;
        }

        /// <summary>
        /// A linear search with int.Equals(object), which is true only for a boxed int of the same
        /// value, so a long or string id never matches.
        /// </summary>
        public PhotoFile GetPhoto(object nodeId)
        {
            foreach (NAP item in (IEnumerable<NAP>)this)
            {
                PhotoFile file = (PhotoFile)item;
                if (file.Id.Equals(nodeId))
                {
                    return file;
                }
            }
            return null;
        }

        NAP JAP.UQ(object nodeId)
        {
            return GetPhoto(nodeId);
        }

        NAP JAP.Z(string path)
        {
            return CreatePhoto(path);
        }

        NAP JAP.Z(string path, MediaType mime, DateTime addtime, DateTime fileAltTime)
        {
            return CreatePhoto(path, mime, addtime, fileAltTime);
        }

        void JAP.Clear()
        {
            base.Clear();
        }

        bool JAP.UI(NAP item)
        {
            return base.Remove(item);
        }

        void JAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        NAP JAP.this[int index]
        {
            get { return base[index]; }
        }
    }
    /// <summary>
    /// The data source's categories. Lookups return the first match in list order, and
    /// PicturesCategory creates a Pictures folder when there is none.
    /// </summary>
    class ngImageCategoryList : DataItemList<ngImageCategory, RAP>, MAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        ImageDataSource _parent;

        internal ngImageCategoryList(ImageDataSource parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The path goes through NKN.VL first, and the Local flag keeps the new category from being
        /// pruned until a listing reports a photo in it.
        /// </summary>
        public RAP CreateCategory(string path, ImageCategoryType type)
        {
            path = NKN.VL(path);
            ngImageCategory imageCategory = new ngImageCategory(_parent, path, type, ItemFlags.Browsable | ItemFlags.Readable | ItemFlags.Local | ItemFlags.Insertable | ItemFlags.Renamable | ItemFlags.Deletable);
            Add(imageCategory);
            return imageCategory;
        }

        /// <summary>
        /// Reading this property can add an item: if no Pictures category exists, one is built
        /// under the SD card storage from two IJ.I strings, added with ListAdd, and DH is called.
        /// </summary>
        public ngImageCategory PicturesCategory
        {
            get
            {
                foreach (RAP item in (IEnumerable<RAP>)this)
                {
                    ngImageCategory imageCategory = (ngImageCategory)item;
                    if (imageCategory.Category == ImageCategoryType.Pictures)
                    {
                        return imageCategory;
                    }
                }
                ngImageCategory pictures = new ngImageCategory(_parent, NKN.BL(_parent.Device.QW.SDCardStorage.WL, IJ.I(6280), IJ.I(6289)), ImageCategoryType.Pictures, ItemFlags.Browsable | ItemFlags.Readable | ItemFlags.Insertable | ItemFlags.Renamable | ItemFlags.Deletable);
                base.ListAdd(pictures);
                pictures.DH();
                return pictures;
            }
        }

        RAP MAP.RG
        {
            get { return this.PicturesCategory; }
        }

        public ngImageCategory GetImageCategory(ImageCategoryType type)
        {
            foreach (RAP item in (IEnumerable<RAP>)this)
            {
                ngImageCategory imageCategory = (ngImageCategory)item;
                if (imageCategory.Category == type)
                {
                    return imageCategory;
                }
            }
            return null;
        }

        /// <summary>
        /// Locally created categories all have Id 0, so asking for 0 returns the first of them.
        /// </summary>
        public ngImageCategory GetImageCategory(int id)
        {
            foreach (RAP item in (IEnumerable<RAP>)this)
            {
                ngImageCategory imageCategory = (ngImageCategory)item;
                if (imageCategory.Id == id)
                {
                    return imageCategory;
                }
            }
            return null;
        }

        public ngImageCategory GetImageCategory(string categoryPath)
        {
            foreach (RAP item in (IEnumerable<RAP>)this)
            {
                ngImageCategory imageCategory = (ngImageCategory)item;
                // Compare with ignoreCase true follows the current culture's case rules, unlike
                // the lowercased keys in _photoFiles.
                if (string.Compare(imageCategory.Path, categoryPath, true) == 0)
                {
                    return imageCategory;
                }
            }

            return null;
        }
        RAP MAP.UQ(string path)
        {
            return GetImageCategory(path);
        }

        RAP MAP.Z(string path, HNP type)
        {
            return CreateCategory(path, type);
        }

        void MAP.Clear()
        {
            base.Clear();
        }

        bool MAP.UI(RAP key)
        {
            return base.Remove(key);
        }

        void MAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        RAP MAP.this[int index]
        {
            get { return base[index]; }
        }
    }
    #endregion
}
