using A;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
    public class DataItemListTests
    {
        private class Record : NKQ
        {
            public string Name;
        }

        private class Item : XKQ<Record>
        {
            public Item(string name) : base(new Record { Name = name }) { }
        }

        [Fact]
        public void TracksAddsEditsAndDeletesUntilAcceptedOrRejected()
        {
            DataItemList<Item, IKQ> list = new DataItemList<Item, IKQ>();
            int accepted = 0;
            list.TG += (s, e) => accepted++;
            Item a = new Item("a"), b = new Item("b"), c = new Item("c");
            list.Add(a);
            list.Add(b);
            Assert.Equal(RKQ.Added, a.WY);
            list.AcceptChanges();
            Assert.Equal(2, accepted);
            Assert.False(list.Modified);

            a.CG();
            list.Remove((IKQ)b);
            list.Add(c);
            Assert.Equal(RKQ.Modified, a.WY);
            Assert.Equal(RKQ.Deleted, b.WY);
            Assert.Equal(new[] { a, b, c }, list.GetChanges());
            Assert.Equal(1, list.ExitsCount);

            // Deleting an added item takes it out at once; the others wait for the accept.
            list.Remove((IKQ)c);
            Assert.Equal(2, list.Count);
            list.AcceptChanges();
            Assert.Equal(new[] { a }, list.ToArray());
            Assert.Equal(RKQ.Unchanged, a.WY);

            a.CG();
            list.RejectChanges();
            Assert.Equal(RKQ.Unchanged, a.WY);
            Assert.Equal("a", a.QT.Name);
        }

        [Fact]
        public void SyncItemTaskTakesItsSyncTypeFromTheItemState()
        {
            DataItemList<Item, IKQ> list = new DataItemList<Item, IKQ>();
            Item added = new Item("a"), edited = new Item("e"), deleted = new Item("d");
            list.Add(edited);
            list.Add(deleted);
            list.AcceptChanges();
            list.Add(added);
            edited.CG();
            list.Remove((IKQ)deleted);
            Assert.Equal(SRN.Add, new SyncItemTask(null, null, null, null, null, added).SyncType);
            Assert.Equal(SRN.Update, new SyncItemTask(null, null, null, null, null, edited).SyncType);
            Assert.Equal(SRN.Delete, new SyncItemTask(null, null, null, null, null, deleted).SyncType);
        }
    }
}
