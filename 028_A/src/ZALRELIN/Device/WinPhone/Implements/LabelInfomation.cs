/*
 * Holds one read-only label: an id, a match key, a display name, a label type and a source.
 * ToString shows the display name.
 */
namespace ZALRELIN.Device.WinPhone.Implements
{
    class LabelInfomation : ILabel
    {
        /// <summary>
        /// The EUC argument becomes Euc, the key that LabelsDataGroup.Get(string, ...) matches
        /// without regard to case.
        /// </summary>
        public LabelInfomation(int Id, string EUC, string Name, LabelType LabelType, LabelSourceType SourceType)
        {
            this.Id = Id;
            this.Name = Name;
            this.Euc = EUC;
            this.LabelType = LabelType;
            this.SourceType = SourceType;
        }

        public override string ToString()
        {
            return Name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Euc { get; private set; }
        public LabelType LabelType { get; private set; }
        public LabelSourceType SourceType { get; private set; }
    }
}
