/*
 * Keeps the collection of installed apps and saves it to or loads it from "Apps.list" through the
 * manager's JW object. SA rebuilds MRL objects from the stored VTL records and tracks the highest
 * id seen. Z then numbers new apps from that value. PA accepts deletions, writes the remaining
 * records, and then accepts all changes.
 */
using System.Collections.Generic;
using A;

namespace A
{
    /// <summary>
    /// 手机安装应用列表。
    /// </summary>
    internal class NRL : AAL<MRL, ENP>, YNP
	{
        // 移动应用包的配置文件名。
        private const string ListFileName = "Apps.list";
        // 移动应用包文件根节点名。
        private const string RootName = "Apps";

        private XRL owner;
        /// <summary>
        /// Holds the highest id seen by SA or given by Z; SA does not reset it, so a reload never
        /// lowers it.
        /// </summary>
        private int lastId;

        /// <summary>
        /// 构造手机移动应用列表。
        /// </summary>
        public NRL(XRL owner)
            : base()
		{
            this.owner = owner;
		}

        /// <summary>
        /// 保存应用列表。
        /// </summary>
        protected override bool PA(YMN task, object userState)
        {
            VTL[] records;
            BTL list;

            // Deleted items are accepted (taken out) before the records are taken; the other
            // changes are accepted once the list is written.
            base.AcceptChanges(RKQ.Deleted);
            // Records are taken after deletions are accepted, so deleted apps are not written.
            records = base.GetRecords<VTL>();
            list = new BTL();
            list.Applications = records;
            // The whole list is written as one BTL whose Applications holds the records.
            owner.JU.JW.FL("Apps.list", list);
            base.AcceptChanges();
            this.ep = EIN.I;

            return true;
        }

        /// <summary>
        /// 加载应用列表。
        /// </summary>
        protected override bool SA(YMN task, object userState)
        {
            BTL list;

            // The list is emptied before reading, so a missing or empty file leaves it empty and
            // SA still returns true.
            base.ListClear();
            list = owner.JU.JW.FL<BTL>("Apps.list");
            if (null != list)
            {
                if (null != list.Applications)
                {
                    foreach (VTL record in list.Applications)
                    {
                        MRL app = new MRL(owner, record);
                        base.ListAdd(app);
                        // DH runs for each app as it is loaded.
                        app.DH();
                        // For example, records with ids 3, 7 and 5 leave lastId at 7, and the next
                        // Z gives id 8.
                        if (app.NL > lastId)
                        {
                            lastId = (int)app.NL;
                        }
                    }
                }
            }

            return true;
        }

        public ENP Z(string path)
        {
            // Only the name part of the given path, as NKN.I returns it, is kept before KEN.LL is
            // applied.
            path = KEN.LL(NKN.I(path));
            // The stored path is the device folder from owner.JU.QW.QA.WL joined with "Apps/" and
            // the name.
            MRL app = new MRL(owner, NKN.Z(owner.JU.QW.QA.WL, NKN.Z("Apps/", path)));
            
            this.Add(app);
            // Ids continue after the highest id held by the loaded records, so a new package
            // does not reuse an id from a load.
            app.NL = ++lastId;
            return app;
        }

        public bool ZW(KDN file)
        {
            // Files that are not UUX, or that have an empty XL, give false.
            UUX asset = file as UUX;

            if (null != asset)
            {
                string name = asset.XL;
                if (!string.IsNullOrEmpty(name))
                {
                    // Looks up the file "Apps/<name>" through hf and reports its I, which scans
                    // the archive entries.
                    return owner.JU.a_.hf(NKN.Z("Apps/", name)).I;
                }
            }

            return false;
        }

        public ENP UQ(string packageName)
        {
            ENP result = null;

            // The loop does not stop at a match, so the last app with that package name is
            // returned, or null when none matches.
            foreach (ENP app in this)
            {
                if (packageName == app.BQ)
                {
                    result = app;
                }
            }

            return result;
        }

        #region 实现接口

        /// <summary>
        /// These YNP members forward to the base list, so its change tracking applies here too.
        /// </summary>
        void YNP.Clear()
        {
            base.Clear();
        }

        bool YNP.UI(ENP item)
        {
            return base.Remove(item);
        }

        void YNP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        ENP YNP.this[int index]
        {
            get
            {
                return base[index];
            }
        }

        #endregion
    }
}
