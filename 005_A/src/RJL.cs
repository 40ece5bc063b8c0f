using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// The contact groups of a backup file (its "Groups.list", GTL): loaded and saved through the
    /// backup's file system as the other lists are.
    /// </summary>
    internal class RJL : AAL<BackupContactGroup, FRP>, XRP
    {
        private const string GroupsFile = "Groups.list";

        private AML owner;
        private int lastId;

        public RJL(AML owner)
        {
            this.owner = owner;
        }

        public AML JU
        {
            get { return owner; }
        }

        protected override bool SA(YMN operation, object state)
        {
            base.ListClear();
            GTL list = owner.JU.JW.FL<GTL>(GroupsFile);
            if (list != null && list.Groups != null)
            {
                foreach (SHL record in list.Groups)
                {
                    BackupContactGroup group = new BackupContactGroup(this, record);
                    base.ListAdd(group);
                    group.DH();
                    lastId = Math.Max(lastId, record.Id);
                }
            }
            return true;
        }

        protected override bool PA(YMN operation, object state)
        {
            base.AcceptChanges(RKQ.Deleted);
            GTL list = new GTL();
            list.Groups = base.GetRecords<SHL>();
            bool saved = owner.JU.JW.FL(GroupsFile, list);
            if (saved) base.AcceptChanges();
            return saved;
        }

        public FRP Z()
        {
            BackupContactGroup group = new BackupContactGroup(this, new SHL());
            group.NL = ++lastId;
            base.Add(group);
            return group;
        }

        public FRP Z(string name)
        {
            FRP group = Z();
            group.IB = name;
            return group;
        }

        public FRP UQ(int id)
        {
            foreach (FRP group in (IEnumerable<FRP>)this)
            {
                if (group.NL == id)
                    return group;
            }
            return null;
        }

        /// <summary>The group of that name (compared ignoring case), or null.</summary>
        public FRP UQ(string name)
        {
            foreach (FRP group in (IEnumerable<FRP>)this)
            {
                if (string.Compare(group.IB, name, StringComparison.OrdinalIgnoreCase) == 0)
                    return group;
            }
            return null;
        }

        void XRP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        FRP XRP.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
