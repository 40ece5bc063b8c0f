/*
 * Holds the fixed table of labels for phone numbers, emails, addresses, dates, other fields, URLs
 * and IMs. The constructor fills the table, and LoadData and WriteData add nothing. A label is
 * identified by its id together with its LabelType, because ids restart for each type. Lookups go
 * by id, by match key, or by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALRELIN.Device.WinPhone;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class LabelsDataGroup : ReadOnlyDataGroup<ILabel>, ILabelDataGroup
    {
        const string CONTACT_LIST_FILE = "Labels.list";

        WinPhoneDevice Device;

        /// <summary>
        /// The order of entries matters: Get returns the first match, and GetByType's duplicate
        /// check compares each label with the one kept just before it. Display names come from
        /// LocalizationHelper, with the English text as a fallback.
        /// </summary>
        public LabelsDataGroup(WinPhoneDevice Device)
        {
            this.Device = Device;
            Add(1, "Home", LocalizationHelper.GetString("#CMNN01#", "Home"), LabelType.MobilePhone);
            Add(2, "Mobile", LocalizationHelper.GetString("#CMNN03#", "Mobile"), LabelType.MobilePhone);
            // This repeats id 2 for MobilePhone, so Get(2, LabelType.MobilePhone) returns
            // "Mobile", which comes first.
            Add(2, "Fax to Other", LocalizationHelper.GetString("#CMNN03#", "Fax to Other"), LabelType.MobilePhone);
            Add(3, "Work", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.MobilePhone);
            Add(4, "Home 2", LocalizationHelper.GetString("#CMNN07#", "Home 2"), LabelType.MobilePhone);
            Add(5, "Home Fax", LocalizationHelper.GetString("#CMNN09#", "Home Fax"), LabelType.MobilePhone);
            Add(6, "Pager", LocalizationHelper.GetString("#CMNN11#", "Pager"), LabelType.MobilePhone);
            Add(7, "Other", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.MobilePhone);
            Add(8, "Callback", LocalizationHelper.GetString("#CMNN15#", "Callback"), LabelType.MobilePhone);
            Add(9, "Car", LocalizationHelper.GetString("#CMNN17#", "Car"), LabelType.MobilePhone);
            Add(10, "Organization", LocalizationHelper.GetString("#CMNN19#", "Organization"), LabelType.MobilePhone);
            Add(11, "ISDN", LocalizationHelper.GetString("#CMNN21#", "ISDN"), LabelType.MobilePhone);
            Add(12, "Radio", LocalizationHelper.GetString("#CMNN23#", "Radio"), LabelType.MobilePhone);
            Add(13, "Work Fax", LocalizationHelper.GetString("#CMNN25#", "Work Fax"), LabelType.MobilePhone);
            Add(14, "Other Fax", LocalizationHelper.GetString("#CMNN27#", "Other Fax"), LabelType.MobilePhone);
            Add(15, "Company Main", LocalizationHelper.GetString("#CMNN29#", "Company Main"), LabelType.MobilePhone);
            Add(16, "Primary", LocalizationHelper.GetString("#CMNN31#", "Primary"), LabelType.MobilePhone);
            Add(17, "Assistant", LocalizationHelper.GetString("#CMNN33#", "Assistant"), LabelType.MobilePhone);
            Add(18, "Telex", LocalizationHelper.GetString("#CMNN35#", "Telex"), LabelType.MobilePhone);
            Add(19, "TTY/TDD", LocalizationHelper.GetString("#CMNN37#", "TTY/TDD"), LabelType.MobilePhone);
            Add(20, "Work Mobile", LocalizationHelper.GetString("#CMNN39#", "Work Mobile"), LabelType.MobilePhone);
            Add(21, "Work 2", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.MobilePhone);
            Add(22, "Mobile 2", LocalizationHelper.GetString("#CMNN03#", "Mobile"), LabelType.MobilePhone);
            // Ids restart here because lookups pair the id with the LabelType.
            Add(1, "Home", LocalizationHelper.GetString("#CMNN01#", "Home"), LabelType.Email);
            Add(2, "Work", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.Email);
            Add(3, "Other", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Email);
            Add(4, "Mobile", LocalizationHelper.GetString("#CMNN03#", "Mobile"), LabelType.Email);
            Add(5, "Other 2", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Email);
            Add(6, "Other 3", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Email);
            Add(7, "Work 2", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.Email);
            Add(0, "Custom", LocalizationHelper.GetString("#CMNP01#", "Custom"), LabelType.Address);
            Add(1, "Home", LocalizationHelper.GetString("#CMNP03#", "Home"), LabelType.Address);
            Add(2, "Work", LocalizationHelper.GetString("#CMNP05#", "Work"), LabelType.Address);
            Add(3, "Other", LocalizationHelper.GetString("#CMNP07#", "Other"), LabelType.Address);
            Add(4, "School", LocalizationHelper.GetString("#CMNP9#", "School"), LabelType.Address);
            Add(5, "Neighbour", LocalizationHelper.GetString("#CMNP11#", "Neighbour"), LabelType.Address);
            Add(6, "Station", LocalizationHelper.GetString("#CMNP13#", "Station"), LabelType.Address);
            Add(7, "Resort", LocalizationHelper.GetString("#CMNP15#", "Resort"), LabelType.Address);
            Add(8, "Relatives", LocalizationHelper.GetString("#CMNP17#", "Relatives"), LabelType.Address);
            Add(1, "Birthday", LocalizationHelper.GetString("#CMNJP01#", "Birthday"), LabelType.Date);
            Add(3, "Anniversary", LocalizationHelper.GetString("#CMNJP03#", "Anniversary"), LabelType.Date);
            Add(2, "Other", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Date);
            Add(1, "Home", LocalizationHelper.GetString("#CMNN01#", "Home"), LabelType.Other);
            Add(2, "Work", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.Other);
            Add(3, "Other", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Other);
            Add(1, "Work", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.Url);
            Add(2, "Other", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Url);
            Add(1, "Home", LocalizationHelper.GetString("#CMNN01#", "Home"), LabelType.Im);
            Add(2, "Work", LocalizationHelper.GetString("#CMNN05#", "Work"), LabelType.Im);
            Add(3, "Other", LocalizationHelper.GetString("#CMNN13#", "Other"), LabelType.Im);
        }

        /// <summary>
        /// The public overload lets callers choose the source type. Labels added later go after the
        /// built-in ones and are found only if no earlier label matches.
        /// </summary>
        public ILabel Add(int Id, string EUC, string Name, LabelType LabelType, LabelSourceType SourceType)
        {
            LabelInfomation li = new LabelInfomation(Id, EUC, Name, LabelType, SourceType);
            Add(li);
            return li;
        }
        /// <summary>
        /// The constructor uses this overload, so every built-in label has the Device source.
        /// </summary>
        internal ILabel Add(int Id, string EUC, string Name, LabelType LabelType)
        {
            return Add(Id, EUC, Name, LabelType, LabelSourceType.Device);
        }

        /// <summary>
        /// Both the id and the LabelType must be equal exactly. The first label in table order
        /// wins, or null is returned.
        /// </summary>
        public ILabel Get(int Id, LabelType LabelType)
        {
            foreach (ILabel li in this)
            {
                if ((li.Id == Id) && (li.LabelType == LabelType))
                {
                    return li;
                }
            }
            return null;
        }

        /// <summary>
        /// A numeric name such as "3" is treated as an id, so Get("3", LabelType.Email) returns the
        /// Email "Other" label. Any other text is matched against Euc across Device and Custom
        /// labels.
        /// </summary>
        public ILabel Get(string Name, LabelType LabelType)
        {
            int Id;
            if (int.TryParse(Name, out Id))
            {
                return Get(Id, LabelType);
            }
            return Get(Name, LabelType, LabelSourceType.Device | LabelSourceType.Custom);
        }

        /// <summary>
        /// A label qualifies if its type shares any bit with LabelType and its source shares any
        /// bit with SourceType. Its Euc is then compared with Name, ignoring case, and the first
        /// match in table order is returned, or null.
        /// </summary>
        public ILabel Get(string Name, LabelType LabelType, LabelSourceType SourceType)
        {
            foreach (ILabel li in this)
            {
                if (((li.LabelType & LabelType) != 0) && ((li.SourceType & SourceType) != 0))
                {
                    if (String.Compare(Name, li.Euc, true) == 0)
                    {
                        return li;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A label is taken only when its type contains every bit of Type. A label is skipped when
        /// its display name equals that of the label kept just before it, so only repeats that come
        /// next to each other are dropped.
        /// </summary>
        public ILabel[] GetByType(LabelType Type)
        {
            List<ILabel> gets = new List<ILabel>();

            string lastResult = string.Empty;
            foreach (ILabel li in this)
            {
                if ((li.LabelType & Type) == Type)
                {
                    // Suppose "Other 2" and "Other 3" localize to the same name. "Other 3" is
                    // skipped because it follows "Other 2", while "Other 2" is kept because
                    // "Mobile" comes before it.
                    if (String.Compare(li.Name, lastResult) != 0)
                    {
                        lastResult = li.Name;
                        gets.Add(li);
                    }
                }
            }

            return gets.ToArray();
        }

        ILabel ILabelDataGroup.this[int Index]
        {
            get { return this[Index]; }
        }

        #region Implement Methods

        /// <summary>
        /// Loading is a no-op because the whole table is built in the constructor.
        /// </summary>
        protected override bool LoadData(ZALRELIN.Device.SyncItemCompletedHandler SICompleted, object UserData)
        {
            return true;
        }

        protected override bool WriteData(ZALRELIN.Device.SyncItemCompletedHandler SICompleted, object UserData)
        {
            return true;
        }

        #endregion


    }
}
