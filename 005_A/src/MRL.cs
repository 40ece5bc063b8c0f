/*
 * Models one installed mobile app as a VTL record, QT, with an IRL list of its data directories.
 * Adding the app's file sends it to the owner's I/O object and calls DH once the transfer
 * succeeds. Most interface members read straight from QT. The directory list writes itself back
 * into QT.Appdatas through its TG event. The record constructor rebuilds the list from the stored
 * Appdatas and accepts the changes, so a freshly loaded app has no pending edits.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using ZALRELIN.Device;
using A;

namespace A
{
    /// <summary>
    /// 手机安装应用。
    /// </summary>
    internal class MRL : BAL<VTL>, ENP, CXP, FXP, IKQ, WRN, XJP
    {
        /// <summary>
        /// Gives access to the manager chain, owner.JU.JW, which EQ and the directory items use for
        /// I/O.
        /// </summary>
        private XRL owner;

        /// <summary>
        /// The handler added in both constructors keeps QT.Appdatas in step with this list.
        /// </summary>
        private IRL appDataList; // 应用程序目录信息列表。
        /// <summary>
        /// 表示此移动应用是否是开机自动时启动的。
        /// </summary>
        private bool isBoot = false;

        /// <summary>
        /// 构造手机安装应用。
        /// </summary>
        public MRL(XRL owner, string path)
            : base(path)
        {
            this.owner = owner;
            // An app made from a path starts with MediaType.Invalid; the record constructor does
            // not set LW.
            LW = MediaType.Invalid;
            appDataList = new IRL(this);
            appDataList.TG += new JKQ(this.OnListChanged);
		}

        /// <summary>
        /// 构造手机安装应用。
        /// </summary>
        public MRL(XRL owner, VTL record)
        {
            this.owner = owner;
            // The record object is used as is, so later changes to QT show in the record the
            // caller passed.
            QT = record;
            appDataList = new IRL(this);
            appDataList.TG += new JKQ(this.OnListChanged);

            // A record with a null Appdatas gives an empty list, and AcceptChanges is then not
            // called.
            if (null != record.Appdatas)
            {
                foreach (PTL data in record.Appdatas)
                {
                    appDataList.Add(new RRL(EQ, data.Directory, data.StoreMedium));
                }

                // Marks the rebuilt entries as accepted, so loading does not show them as changes
                // to save.
                appDataList.AcceptChanges();
            }
        }

        /// <summary>
        /// 增加一个文件。
        /// </summary>
        public XJN KL(KDN file, DIP options, LIP mode, SyncCompletedHandler callback, object userState)
        {
            // The record size is set before the transfer starts, so it holds the new size even if
            // the add fails.
            QT.Size = file.JL;
            // The two handlers are combined into one delegate that calls OnAddCompleted first and
            // then the caller's callback.
            return EQ.I(TL, file, new SyncCompletedHandler(OnAddCompleted) + callback, userState);
        }

        private void OnAddCompleted(object sender, SyncCompletedEventArgs e)
        {
            // DH runs only when the transfer reports success; a failed add changes nothing else
            // here.
            if (e.IsSuccessCompleted)
            {
                DH();
            }
        }

        /// <summary>
        /// 能进行I/O操作的扩展接口。
        /// </summary>
        public override WAL EQ
        {
            // Resolved on each access, so it follows whatever the owner's manager holds at that
            // moment.
            get { return owner.JU.JW; }
        }

        public override void CQ(object source)
        {
            base.CQ(source);

            // Sources that are not ENP get only the base copy; app fields and permissions are
            // copied from ENP sources.
            ENP app = source as ENP;

            if (null != app)
            {
                this.QT.Id = app.NL;
                this.QT.PackageName = app.BQ;
                this.QT.DisplayName = app.VQ;
                this.QT.IconData = app.OQ;
                this.QT.Version = app.XL;
                this.QT.VersionCode = app.SQ;
                this.QT.CacheSize = app.XQ;
                this.QT.DataSize = app.IL;
                this.QT.Memory = app.NQ;

                // The permission map becomes an OTL key/value array because the record stores an
                // array, not a dictionary.
                List<OTL> permissions = new List<OTL>();

                foreach (KeyValuePair<string, string> pair in app.MQ)
                {
                    permissions.Add(new OTL { Key = pair.Key, Value = pair.Value });
                }

                // Replaces any earlier permissions; the copy does not merge them.
                this.QT.Permissions = permissions.ToArray();
            }
        }

        /// <summary>
        /// Takes a fresh array of records from the list on each change event.
        /// </summary>
        private void OnListChanged(object sender, AKQ e)
        {
            // 更新应用程序所有子项目列表。
            QT.Appdatas = appDataList.GetRecords<PTL>();
        }

        #region 实现接口

        /// <summary>
        /// 应用程序包名。移动应用设备插入后，使用该项作为应用程序的唯一标识。
        /// </summary>
        public string BQ
        {
            get { return QT.PackageName; }
            set { QT.PackageName = value; }
        }

        /// <summary>
        /// 应用程序名。
        /// </summary>
        public string VQ
        {
            get { return QT.DisplayName; }
        }

        /// <summary>
        /// 应用程序图标数据。
        /// </summary>
        public byte[] OQ
        {
            get { return QT.IconData; }
        }

        /// <summary>
        /// APP文件路径。
        /// </summary>
        public string PQ
        {
            get { return QT.Path; }
        }

        /// <summary>
        /// 应用程序版本。
        /// </summary>
        public string XL
        {
            get { return QT.Version; }
        }

        /// <summary>
        /// 应用程序版本代号。
        /// </summary>
        public int SQ
        {
            get { return QT.VersionCode; }
        }

        /// <summary>
        /// 应用程序缓存大小。
        /// </summary>
        public long XQ
        {
            get { return QT.CacheSize; }
        }

        /// <summary>
        /// 应用程序的数据文件所占的大小。
        /// </summary>
        public long IL
        {
            get { return QT.DataSize; }
        }

        /// <summary>
        /// 应用程序使用内存大小。
        /// </summary>
        public long NQ
        {
            get { return QT.Memory; }
        }

        /// <summary>
        /// 是否是系统应用程序。
        /// </summary>
        public bool RQ
        {
            get { return QT.IsSystem; }
        }

        /// <summary>
        /// 操作状态。
        /// </summary>
        public UNP IQ
        {
            // Always reports UNP.DL, whatever the record holds.
            get { return UNP.DL; }
        }

        public IDictionary<string, string> MQ
        {
            get
            {
                // Builds a new dictionary on each access, so changes to it never reach
                // QT.Permissions.
                Dictionary<string, string> permissions = new Dictionary<string,string>();

                if (null != QT.Permissions)
                {
                    foreach (OTL permission in QT.Permissions)
                    {
                        // When keys repeat, the first value is kept and later ones are dropped.
                        // For example, (a,1),(a,2) gives a=1.
                        if (!permissions.ContainsKey(permission.Key))
                        {
                            permissions.Add(permission.Key, permission.Value);
                        }
                    }
                }

                // A record with null Permissions gives an empty dictionary, not null.
                return permissions;
            }
        }

        /// <summary>
        /// The accessors ignore the handler, so subscribers to AQ or TQ are never called.
        /// </summary>
        public event EventHandler AQ
        {
            add { }
            remove { }
        }

        public event EventHandler TQ
        {
            add { }
            remove { }
        }

        #endregion

        #region 实现接口RIL

        public int NL
        {
            get { return QT.Id; }
            set { QT.Id = value; }
        }

        /// <summary>
        /// The explicit and public QU both return the same list, typed as KNP here and as IRL
        /// below.
        /// </summary>
        KNP ENP.QU
        {
            get { return appDataList; }
        }

        public IRL QU
        {
            get { return appDataList; }
        }

        public bool IsBoot
        {
            get { return isBoot; }
            set { isBoot = value; }
        }

        #endregion

        #region 实现接口

        /// <summary>
        /// These explicit CXP, FXP and WRN members forward to the same-named members, so the two
        /// views of the class cannot differ.
        /// </summary>
        string CXP.AL
        {
            get { return AL; }
        }

        string CXP.TL
        {
            get { return TL; }
        }

        string CXP.HL
        {
            get { return HL; }
        }

        string CXP.ZL
        {
            get { return ZL; }
        }

        QNP CXP.JL
        {
            get { return this.JL; }
        }

        BNP CXP.GL
        {
            get { return GL; }
        }

        Stream CXP.YL(AKN access, FileOptions options)
        {
            return YL(access, options);
        }

        XJN CXP.EL(GDN request, SyncCompletedHandler callback, object userState)
        {
            return EL(request, callback, userState);
        }

        XJN CXP.KL(KDN file, SyncCompletedHandler callback, object userState)
        {
            return this.KL(file, callback, userState);
        }

        XJN CXP.FL(GDN request, Size size, SyncCompletedHandler callback, object userState)
        {
            return FL(request, size, callback, userState);
        }

        XJN CXP.UL(KDN file, SyncCompletedHandler callback, object userState)
        {
            return UL(file, callback, userState);
        }

        string FXP.DW
        {
            get { return DW; }
            set { DW = value; }
        }

        MediaType FXP.LW
        {
            get { return LW; }
        }

        long FXP.WW
        {
            get { return WW; }
        }

        DateTime FXP.QW
        {
            get { return QW; }
        }

        DateTime FXP.BW
        {
            get { return BW; }
        }

        XJN WRN.LL(SyncItemCompletedHandler callback, object userState)
        {
            return LL(callback, userState);
        }
        #endregion

        /// <summary>
        /// Holds the app's data directories as RRL items and exposes them through KNP.
        /// </summary>
        internal class IRL : DataItemList<RRL, FNP>, KNP
        {
            private MRL owner;

            public IRL(MRL owner)
                : base()
            {
                this.owner = owner;
            }

            public XJN HQ(SyncCompletedHandler callback, object userState)
            {
                // Clears synchronously and returns a VJN made with true, so the callback side sees
                // the operation as already successful.
                this.Clear();
                return new VJN(true, callback, userState);
            }

            public FNP Z(string directory, QNP medium)
            {
                // New entries share the owning app's I/O object.
                RRL data = new RRL(this.owner.EQ, directory, medium);
                Add(data);
                return data;
            }

            #region 实现接口

            /// <summary>
            /// Removing through KNP goes through the base list, so the same change tracking
            /// applies.
            /// </summary>
            bool KNP.UI(FNP item)
            {
                return base.Remove(item);
            }

            void KNP.RemoveAt(int index)
            {
                base.RemoveAt(index);
            }

            FNP KNP.this[int index]
            {
                get
                {
                    return base[index];
                }
            }

            #endregion
        }

        /// <summary>
        /// 已安装移动应用目录。
        /// </summary>
        internal class RRL : XKQ<PTL> , FNP
        {
            /// <summary>
            /// Kept from the constructor and returned as EQ.
            /// </summary>
            private TMP server;

            /// <summary>
            /// 构造已安装包目录。
            /// </summary>
            internal RRL(TMP server, string directory, QNP medium)
            {
                // The directory and medium go into the record, so GetRecords on the list picks
                // them up.
                this.server = server;
                QT.Directory = directory;
                QT.StoreMedium = medium;
            }

            #region FNP 成员

            /// <summary>
            /// 生成该数据项产生的服务器端。
            /// </summary>
            public TMP EQ
            {
                get { return server; }
            }

            /// <summary>
            /// 存储介质。
            /// </summary>
            public QNP JL
            {
                get { return QT.StoreMedium; }
            }

            /// <summary>
            /// 已安装包的目录名。
            /// </summary>
            public string VW
            {
                get { return QT.Directory; }
            }

            #endregion
        }
    }
}
