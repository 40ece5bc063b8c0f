/*
 * Builds sync-facing collections from the device media library. MessagesTranslateTask refills the
 * owner's conversation and message lists from the message groups, with each message wrapped
 * against its group. AudioTranslater puts media files with known audio extensions into a group,
 * and DataItemAudioGroupList, DataItemAudioGroup and DataItemAudioList form that group-to-item
 * tree. Their explicit interface members forward to the base list operations.
 */
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device;
using System.Diagnostics;
using ZALRELIN.Device.BlackBerry;
using System;
using System.Drawing;
using System.IO;
using DORLAVIO.Global;

namespace A
{
    internal class MessagesTranslateTask : TranslateTask
    {
        private readonly MessageTranslation _mOwner;

        public MessagesTranslateTask(MessageTranslation owner, SyncCompletedHandler finishHandler, object parameter)
            : base(finishHandler, parameter)
        {
            _mOwner = owner;
        }

        /// <summary>
        /// Marks both lists as loading and empties them before the rebuild, so readers never see
        /// old and new entries mixed; the result is Done on success, or Error with a trace and
        /// false on any exception.
        /// </summary>
        protected override bool OnTranslate(object data)
        {
            _mOwner.Records.SyncState = SyncState.GetList;
            _mOwner.Conversations.SyncState = SyncState.GetList;
            _mOwner.Records.ListClear();
            _mOwner.Conversations.ListClear();
            try
            {
                var nGroups = _mOwner.Device.MediaLibrary.GetMessagesGroups(false);

                foreach (var group in nGroups)
                {
                    // Each conversation wrapper is added before its messages, so every SmsToSync
                    // can hold a reference to its own group's wrapper.
                    var group_translation = new ConversationToSync(_mOwner, group);
                    _mOwner.Conversations.Add(group_translation);

                    foreach (var message in group.Messages)
                    {
                        var translation = new SmsToSync(group_translation, message);
                        _mOwner.Records.Add(translation);
                    }
                }

                _mOwner.Records.SyncState = SyncState.Done;
                _mOwner.Conversations.SyncState = SyncState.Done;
                return true;
            }
            catch (Exception e)
            {
                _mOwner.Records.SyncState = SyncState.Error;
                _mOwner.Conversations.SyncState = SyncState.Error;
                Trace.WriteLine("Convert Messages error:" + e.Message);
                Trace.WriteLine(e.StackTrace);
            }
            // Reached only on the error path, since success returns inside the try.
            Trace.Flush();
            return false;
        }
    }

    public class MessageGroup : TranslationObject
    {
        public int ThreadId;
        public int MessageCount;
        public int UnreadCount;
        public bool HasAttachment;
        public string Subject;
        public DateTime Time;
        public string[] Numbers;
        public string Name;
        public SmsRecord[] Messages;
        public ContactRecord[] Contacts;
        public string Snippet;
        public List<int> MessageIds;

        public override string ToString()
        {
            return string.Format("Name:{0},Id:{1},Count:{2},Unread:{3},Subject:{4}", Name, ThreadId, MessageCount, UnreadCount, Subject);
        }
    }

    /// <summary>
    /// Read-only translator that lists audio files from the device media library into groups of
    /// DataItemAudio items.
    /// </summary>
    internal class AudioTranslater : TranslationMedia, IMediaTranslation, ITranslationTask, ISyncTranslatable, ISyncStateProvider, IUploadable, IMediaParser
    {
        private readonly DeviceBase _mDevice;
        /// <summary>
        /// DataItemAudioGroupList object
        /// </summary>
        private readonly DataItemAudioGroupList _mGroups;
        /// <summary>
        /// Lowercase extensions with the leading dot, matching the lowercased Path.GetExtension
        /// result in TanslateData.
        /// </summary>
        private readonly List<string> _mExtensions;

        public AudioTranslater(DeviceBase device)
        {
            _mDevice = device;
            _mGroups = new DataItemAudioGroupList(this);
            _mExtensions = new List<string>();
            _mExtensions.AddRange(new[]
                                  {
                                      ".mp3",
                                      ".m4a",
                                      ".wma",
                                      ".wav",
                                      ".aac",
                                      ".aif",
                                      ".aiff",
                                      ".ogg",
                                      ".m4p",
                                      ".aa3",
                                      ".cda",
                                      ".m4b"
                                  });
        }

        #region AudioTranslater Properties

        public virtual IAudioGroupList DataItemAudioGroups
        {
            get { return _mGroups; }
        }

        /// <summary>
        /// Sums the audio items of every group, so it counts songs, not groups.
        /// </summary>
        public virtual int DataItemAudioGroupCount
        {
            get
            {
                var count = 0;
                foreach (IAudioGroup item in (IEnumerable<IAudioGroup>)_mGroups)
                {
                    var group = (DataItemAudioGroup)item;
                    count += group.AudioSubLib.Count;
                }
                return count;
            }
        }

        #endregion

        #region ITranslationTask Members

        public DeviceBase Device
        {
            get { return _mDevice; }
        }

        #endregion

        #region ISyncTranslatable Members

        public TranslationMode Mode
        {
            get { return TranslationMode.ReadOnly; }
        }

        #endregion

        #region Parse Function

        public string[] SupportedExtension { get { return _mExtensions.ToArray(); } }

        public MediaSize ThumbnailSize
        {
            get { return MediaSizeHelper.GetMediaThumbnailSize(_mDevice.Info.ScreenSize, MediaType.Video, HoldOnBackupMode.Both); }
        }

        public DataOwner Owner
        {
            get { return DataOwner.Unknown; }
        }


        /// <summary>
        /// Step [4]: If step[1] translate files completed, run this step automatic
        /// </summary>
        protected override bool TanslateData(TranslateTask item, object para)
        {
            // Returns false only when the media library is missing; an empty file list still
            // returns true with the groups cleared.
            var result = false;
            if (_mDevice.MediaLibrary != null)
            {
                _mGroups.Clear();
                var files = _mDevice.MediaLibrary.GetFiles().ToArray();
                if (files.Length > 0)
                {
                    DataItemAudioGroup group = null;
                    int i = 0;
                    foreach (var path in files)
                    {
                        // The group is created once, from the folder of the first file, and every
                        // later audio file joins it whatever its folder.
                        if (group == null)
                        {
                            group = (DataItemAudioGroup)_mGroups.Add(Path.GetDirectoryName(path), GroupType.None);
                        }
                        // Only files whose lowercased extension is in the list become items; e.g.
                        // "song.MP3" matches ".mp3".
                        if (_mExtensions.Contains(Path.GetExtension(path).ToLower()))
                        {
                            // Item numbers start at 1 and count only accepted audio files, so
                            // skipped files leave no gaps.
                            i = i + 1;
                            var aub = new DataItemAudio(group, i, path);
                            group.AudioSubLib.Add(aub);
                        }
                    }
                    // Runs only when the list had at least one file, so the group variable is set
                    // by then.
                    group.AudioSubLib.AcceptChanges();
                }


                result = true;
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Group container whose ids come from a running counter that Clear does not reset, so ids stay
    /// unique across rebuilds.
    /// </summary>
    internal class DataItemAudioGroupList : DataItemList<DataItemAudioGroup, IAudioGroup>, IAudioGroupList
    {
        private readonly AudioTranslater _mTranslater;
        private long _mLastId;

        public DataItemAudioGroupList(AudioTranslater translater)
        {
            _mTranslater = translater;
        }

        #region IDataItemContainer Members

        /// <summary>
        /// Pre-increments the counter, so the first group gets id 1.
        /// </summary>
        public IAudioGroup Add(string tl, GroupType type)
        {
            var item = new DataItemAudioGroup(_mTranslater, ++_mLastId, tl, type);
            Add(item);
            return item;
        }

        /// <summary>
        /// Returns the first group whose TL matches under the current culture ignoring case, or
        /// null.
        /// </summary>
        public IAudioGroup FindByTl(string tl)
        {
            foreach (IAudioGroup item in (IEnumerable<IAudioGroup>)this)
            {
                if (String.Equals(((ILastingGroup)item).TL, tl, StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        public DataItemAudioGroup FindByGroupType(GroupType type)
        {
            foreach (IAudioGroup item in (IEnumerable<IAudioGroup>)this)
            {
                var group = (DataItemAudioGroup)item;
                if (group.Category == type)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Always null; there is no unsorted group.
        /// </summary>
        public IAudioGroup UnsortGroup
        {
            get { return null; }
        }

        #endregion

        #region IAudioGroupList Members

        void IAudioGroupList.Clear()
        {
            base.Clear();
        }

        bool IAudioGroupList.Remove(IAudioGroup item)
        {
            return base.Remove(item);
        }


        void IAudioGroupList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IAudioGroup IAudioGroupList.this[int index]
        {
            get { return base[index]; }
        }
        #endregion
    }

    /// <summary>
    /// One audio group, backed by the data-table row in QT for id, TL, title and type, and owning
    /// its list of audio items.
    /// </summary>
    internal class DataItemAudioGroup : DataItemMediaGroup<DataItemAudioGroup.AudioGroupDataTable>, IAudioGroup, ILastingGroup, IThumbnailSource, IKeyedItem, IAcceptChanges, ICollectable
    {
        private readonly AudioTranslater _mTranslater;
        private readonly DataItemAudioList _mAudios;

        public DataItemAudioGroup(AudioTranslater translater, long id, string tl, GroupType type)
        {
            _mTranslater = translater;
            _mAudios = new DataItemAudioList(this);

            QT.Id = id;
            // Example: a TL of "C:\Music\Rock" gives the title "Rock"; an empty TL leaves the
            // title unset.
            if (!String.IsNullOrEmpty(tl))
            {
                // ios copies filename to title
                Title = Path.GetFileName(tl);
            }
            TL = tl;
            Category = type;
        }

        /// <summary>
        /// Convert accessdatatable audiogroup to DataItemAudioGroup
        /// </summary>
        public DataItemAudioGroup(AudioTranslater translater, AudioGroupDataTable row)
        {
            _mTranslater = translater;
            _mAudios = new DataItemAudioList(this);
            // Wraps an existing row as is; no title is derived from it.
            QT = row;
        }

        /// <summary>
        /// Accepts the group's own changes first, then cascades to all of its items.
        /// </summary>
        public override void AcceptChanges()
        {
            base.AcceptChanges();
            _mAudios.AcceptChanges();
        }

        public AudioTranslater Translater
        {
            get { return _mTranslater; }
        }

        IAudioList IAudioGroup.AudioSubLib
        {
            get { return _mAudios; }
        }

        /// <summary>
        /// Audio Library Property
        /// </summary>
        public DataItemAudioList AudioSubLib
        {
            get { return _mAudios; }
        }

        /// <summary>
        /// The row id serves as the key, so keys follow the list's id counter.
        /// </summary>
        public object Key
        {
            get { return QT.Id; }
        }

        /// <summary>
        /// No thumbnails are produced for audio groups; callers get null instead of a task.
        /// </summary>
        public SyncTaskResult LoadThumbnail(ThumbnailParameter param, Size size, SyncCompletedHandler completeHandler, object parameter)
        {
            return null;
        }

        public GroupType Category
        {
            get { return QT.Type; }
            set { QT.Type = value; }
        }

        public string TL
        {
            get { return QT.LastingGroupName; }
            set { QT.LastingGroupName = value; }
        }

        public string Title
        {
            get { return QT.Title; }
            set { QT.Title = value; }
        }

        public CollectState State
        {
            get { return CollectState.None; }
        }

        /// <summary>
        /// Row data of a group: Id is the key, LastingGroupName backs TL and Type backs Category.
        /// </summary>
        internal class AudioGroupDataTable : TranslationObject
        {
            public long Id;
            public string LastingGroupName;
            public string Title;
            public GroupType Type;
        }
    }

    /// <summary>
    /// Item list of one audio group; the explicit interface members pass straight to the base list.
    /// </summary>
    internal class DataItemAudioList : DataItemList<DataItemAudio, IAudioItem>, IAudioList
    {
        private readonly DataItemAudioGroup _mGroup;

        public DataItemAudioList(DataItemAudioGroup group)
        {
            _mGroup = group;
        }

        #region IAudioList Members

        void IAudioList.Clear()
        {
            base.Clear();
        }

        bool IAudioList.Remove(IAudioItem item)
        {
            return base.Remove(item);
        }


        void IAudioList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IAudioItem IAudioList.this[int index]
        {
            get { return base[index]; }
        }
        #endregion

    }
}
