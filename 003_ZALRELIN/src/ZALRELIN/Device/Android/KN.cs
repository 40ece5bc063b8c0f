/*
 * Mirrors the audio library of an Android device: the item list DI, the album, artist and genre
 * lists, and the icon categories. A read (I) requests the list in pages, and
 * GetListIQResponseEventHandler rebuilds the local lists from each page while keeping unavailable
 * local items by path. LL sends every changed item's request in one YN batch, SW wipes audio and
 * categories on the device, and XW chooses among these by mode. syncState becomes Running when a
 * read or push starts, the handlers set Completed or Error, and Clear resets it to Unknown.
 */
using UR = ZALRELIN.Device.Android.Connection;
using A;
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android
{
    // 音乐读写模块，通过媒体Iq与媒体扫描来读写音频文件
    internal class KN : BAP, BJP, PJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
    {
        /// <summary>
        /// NewFormats is the older list plus .ogg; JW chooses between the two by device version.
        /// </summary>
        private static string[] NewFormats
            = new [] {
                ".mp3",
                ".m4a",
                ".acc",
                ".wma",
                ".ogg",
                ".wav",
            };

        // 数据格式。
        private static string[] OldFormats
            = new [] {
                    ".mp3",
                    ".m4a",
                    ".acc",
                    ".wma",
                    ".wav",
                 };

        /// <summary>
        /// Set by JW once a version decides the answer, and null until then.
        /// </summary>
        private string[] supportFormats;
        private FV device;
        private DI items;
        private LI albums;
        private LI genres;
        private LI artists;
        private WN iconCategories;
        private EIN syncState;
        /// <summary>
        /// Keyed by lower-cased path. It is filled on the first page of a read and drained as later
        /// nodes match.
        /// </summary>
        private Dictionary<string, UN> am = new Dictionary<string, UN>();

        public KN(FV device)
        {
            this.device = device;
            items = new DI(this);
            albums = new LI();
            artists = new LI();
            genres = new LI();
            iconCategories = new WN(device);
        }

        #region 公开方法

        /// <summary>
        /// Clear only drops local state, so afterwards SyncState is no longer Completed and the
        /// next XW in mode Z reads the list again.
        /// </summary>
        internal void Clear()
        {
            // 重置同步状态
            syncState = EIN.Unknown;

            items.ListClear();
            albums.Clear();
            genres.Clear();
            artists.Clear();
            iconCategories.JU();
        }

        // 分段获取文件列表。
        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // The default read uses pages of 20 and no progress callback.
            return I(20, null, completed, state);
        }

        // 分段获取文件列表。
        public XJN I(int count, VJP progress, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // 变更索引状态。
            syncState = EIN.Running;

            // GetListIQResponseEventHandler receives each page and sets syncState to Completed on
            // the last page or to Error on a failed one.
            return MediaRequests.GetAudioInfo(
                device.Client, count,
                new IQResponseEventHandler(GetListIQResponseEventHandler),
                progress,
                completed, state
                );
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            return LL(completed, null, state);
        }

        // 更新文件列表。
        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            // 变更索引状态。
            syncState = EIN.Running;

            // AsyncItemsChanged is the batch's own handler, and the caller's completed handler is
            // handed over beside it.
            YN il = new YN(device.Client,
                new ZALRELIN.Device.SyncCompletedHandler(AsyncItemsChanged),
                completed,
                state);

            // 处理数据项。
            UN[] im = items.GetChanges();
            for (int i = 0; i < im.Length; i++)
            {
                UN it = im[i];
                // UN.JU returns null for an item with nothing to send; a deleted item whose id is
                // 0 is reported done at once instead.
                il.YV(it.JU(itemCompleted, state));
            }
            // PL is called once, after every change has been queued.
            il.PL();

            return il;
        }

        #endregion



        #region IQ处理事件

        private void AsyncItemsChanged(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // Any other result leaves syncState at Running.
            if (e.Result == PRN.Success)
            {
                // 更新索引状态。
                syncState = EIN.Completed;
            }
        }

        /// <summary>
        /// Returns the shared WI for a category id, creating and registering it on first sight so
        /// that songs with the same album, artist or genre id share one object. A null node yields
        /// null.
        /// </summary>
        private WI GetCategory(MediaCategoryNode node, Dictionary<int, WI> known, LI list)
        {
            WI category = null;
            if (node != null)
            {
                if (!known.TryGetValue(node.id, out category))
                {
                    // The WI constructor drops the name <unknown>, so such a category has a null
                    // DW.
                    category = new WI(node.id, node.name);
                    known.Add(node.id, category);
                    list.Z(category);
                }
            }
            return category;
        }

        private void GetListIQResponseEventHandler(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // Holds the items flagged UnAvail that existed before the first page, keyed by
                // lower-cased path and kept across the pages of one reread, so a reread can reuse
                // them instead of creating duplicates.
                if (e.IsFirstPage)
                {
                    am.Clear();
                    // Walking backwards means ListRemoveAt never shifts an index still to be
                    // visited.
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        UN rd = (UN)items[i];
                        items.ListRemoveAt(i);
                        if ((rd.GL & BNP.UnAvail) == BNP.UnAvail)
                        {
                            // Two unavailable items whose paths differ only in case would make Add
                            // throw ArgumentException.
                            am.Add(rd.TL.ToLower(), rd);
                        }
                    }

                    items.Clear();
                    // The category lists are refilled from this page and later ones through
                    // GetCategory.
                    albums.Clear();
                    artists.Clear();
                    genres.Clear();
                }

                AudioResponse an = e.GetResponse<AudioResponse>();
                if (an.items != null)
                {
                    // There is one map for each category kind: albums, artists and genres.
                    Dictionary<int, WI> bo = new Dictionary<int, WI>();
                    Dictionary<int, WI> bp = new Dictionary<int, WI>();
                    Dictionary<int, WI> bq = new Dictionary<int, WI>();

                    foreach (AudioNode item in an.items)
                    {
                        WI br = GetCategory(item.album, bo, albums);
                        WI bs = GetCategory(item.artist, bp, artists);
                        WI bt = GetCategory(item.genre, bq, genres);

                        UN rd;
                        if (am.TryGetValue(item.path.ToLower(), out rd))
                        {
                            // InnerRefresh clears UnAvail before the node's data overwrites the
                            // record.
                            rd.InnerRefresh();
                            rd.InnerUpdate(item, br, bs, bt);
                            // Removing the entry keeps a later page from matching the same item
                            // again.
                            am.Remove(item.path.ToLower());
                            // On a later page the item is already back in the list.
                            if (e.IsFirstPage)
                            {
                                items.ListAdd(rd);
                            }
                        }
                        else
                        {
                            // A node with no kept local item becomes a new UN built from the node.
                            rd = new UN(this, item, br, bs, bt);
                            items.ListAdd(rd);
                        }
                        rd.DH();
                    }
                }

                if (e.IsFirstPage)
                {
                    // Kept items not matched on the first page go back into the list with Add and
                    // stay in am. A later page can then still match them and update them in place.
                    foreach (UN item in am.Values)
                    {
                        items.Add(item);
                    }
                }

                // 是否接收到最后的包。
                if (e.IsLastPage)
                {
                    syncState = EIN.Completed;
                }
            }
            else
            {
                // Any state other than response marks the whole read as failed, even on a later
                // page.
                syncState = EIN.Error;
            }
        }

        /// <summary>
        /// Queues two removes in one YN batch. The first removes all audio and has the IQ overload
        /// of SetListItemsChanged as its handler; the second removes all categories and has no
        /// handler. The batch's own handler is the sync overload.
        /// </summary>
        public XJN SW(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // 先清除所有，再重新设置。
            YN il = new YN(device.Client,
                new ZALRELIN.Device.SyncCompletedHandler(SetListItemsChanged),
                completed,
                state);

            // 清除所有音频文件。
            il.YV(
                new IQPacket(IQPacketType.set, new MediaIQQuery("<audio>", MediaAction.remove)),
                new IQResponseEventHandler(SetListItemsChanged),
                AJ.I
                );

            // 清除所有分类。
            il.YV(
                new IQPacket(IQPacketType.set, new MediaIQQuery("<category>", MediaAction.remove)),
                null,
                AJ.I
                );

            il.PL();
            return il;
        }

        private void SetListItemsChanged(object sender, IQResponseEventArgs e)
        {
            // When the bulk remove is refused, the icon categories are read if not yet Completed,
            // cleared through DX.Clear and pushed with LL. If that push's VB returns true, the
            // error becomes a response, so the batch counts the wipe as done.
            if (e.State == IQResponseType.error)
            {
                XJN req;
                // 初始化新的同步。
                if (((HIN)DX).SyncState != EIN.Completed)
                {
                    // 读取文件信息。
                    req = ((HIN)DX).I(null, AJ.I);
                    req.VB();
                }
                DX.Clear();

                // 更新文件列表。
                req = ((FIN)DX).LL(null, AJ.I);
                if (req.VB())
                {
                    // 设置默认成功
                    e.State = IQResponseType.response;
                }
                iconCategories.ListClear();
                iconCategories.SyncState = EIN.Completed;
            }
            else
            {
                // Both branches end with the icon categories emptied locally and marked Completed.
                iconCategories.ListClear();
                iconCategories.SyncState = EIN.Completed;
            }
        }

        private void SetListItemsChanged(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // After a successful wipe the device library is empty, so the local lists are emptied
            // to match and no read is needed.
            if (e.Result == PRN.Success)
            {
                // 更新后已经重新获取，直接返回。
                items.ListClear();
                iconCategories.ListClear();
                artists.Clear();
                albums.Clear();
                genres.Clear();
                syncState = EIN.Completed;
            }
            else
            {
                syncState = EIN.Error;
            }
        }

        #endregion



        /// <summary>
        /// I keeps the current data, Z reads only if the list is not loaded yet, and
        /// DL wipes the phone library.
        /// </summary>
        public XJN XW(SJP mode, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            switch (mode)
            {
                case SJP.I:
                    return new VJN(true, completed, state);
                case SJP.Z:
                    if (SyncState == EIN.Completed) // 已读取数据列表。
                    {
                        // 直接返回，使用已读取数据。
                        return new VJN(true, completed, state);
                    }
                    else
                    {
                        return I(completed, state);
                    }
                case SJP.DL:
                    return SW(completed, state);
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        public XJN NW(SJP mode, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // Always returns null, and no request is made for any mode.
            return null;
        }

        public UR JU
        {
            get { return device.Client; }
        }

        public FV Device
        {
            get { return device; }
        }

        public UIN WL
        {
            get { return UIN.Music; }
        }

        public EIN SyncState
        {
            get { return syncState; }
        }

        public int SyncVersion
        {
            get
            {
                // The sum moves whenever either collection's AU moves: 5 and 2 give 7, and 6 and 2
                // give 8.
                return ((PKQ)items).AU + ((PKQ)iconCategories).AU;
            }
        }

        public KIN DL
        {
            get { return KIN.Audio; }
        }

        public string[] JW
        {
            get
            {
                if (supportFormats != null)
                {
                    return supportFormats;
                }

                try
                {
                    Version ver = device.AW.VH;
                    // A major version of 0 gets NewFormats without caching, so the version is read
                    // again on the next call.
                    if (ver.Major == 0)
                    {
                        return NewFormats;
                    }

                    // Version 3.1 or later gets NewFormats; 3.0 or 2.x gets OldFormats, which has
                    // no .ogg.
                    if (ver.CompareTo(new Version(3, 1)) >= 0)
                    {
                        supportFormats = NewFormats;
                    }
                    else
                    {
                        supportFormats = OldFormats;
                    }
                    return supportFormats;
                }
                catch
                {
                    // 任何异常都默认返回新版本格式。
                    return NewFormats;
                }
            }
        }

        public JXP AW
        {
            get
            {
                // The audio defaults for this device's platform (MNS.DL does not read it).
                return MNS.DL(HOB.Android);
            }
        }

        public NNP TW
        {
            get
            {
                return NNP.CategoryIQ;
            }
        }

        public VAP HI
        {
            get
            {
                // Exposes the DI through VAP, whose explicit members reach the same list.
                return items;
            }
        }

        public PAP LX
        {
            get
            {
                return artists;
            }
        }

        public PAP WX
        {
            get
            {
                return albums;
            }
        }

        public PAP QX
        {
            get
            {
                return genres;
            }
        }

        public YJP DX
        {
            get
            {
                return iconCategories;
            }
        }
    }
}
