using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;
using System.Text;
using System.Xml;
using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;


namespace A
{
    internal partial class GNW : TMP
    {
        /// <summary>
        /// The collections and the lock object are created before LoadArchive runs, because
        /// LoadArchive fills tableNames, tableInfos and archiveEntries during construction. A
        /// failed load leaves them partly filled instead of throwing out of the constructor.
        /// </summary>
        public GNW(CPW owner, string path)
        {
            this.currentTableName = string.Empty;
            this.tableNames = new List<string>();
            this.tableInfos = new List<YNW>();
            this.archiveEntries = new List<ZipEntry>();
            this.contactGroups = new List<ContactGroupRecord>();
            this.syncRoot = new object();
            this.owner = owner;
            this.backupPath = path;
            this.LoadArchive();
        }

        /// <summary>
        /// True once the schema has marked reading as blocked; DW then returns an empty array for
        /// every type.
        /// </summary>
        public bool FL
        {
            get
            {
                return this.readingBlocked;
            }
        }

        private void LoadArchive()
        {
            try
            {
                // If opening fails, the catch below only traces the message, archive stays null
                // and DW returns empty arrays.
                this.archive = new EWM(this.backupPath);
                foreach (object obj in this.archive)
                {
                    ZipEntry entry = (ZipEntry)obj;
                    // Each entry is kept whatever its name, because FindTable later looks table
                    // entries up by name in this list.
                    this.archiveEntries.Add(entry);
                    // With JEN.LL true, the schema entry and a text entry are read. Otherwise a
                    // different schema entry is read, along with the single binary database entry
                    // whose header and records UL<T> later scans.
                    if (JEN.LL)
                    {
                        if (entry.Name == CNW.I(750))
                        {
                            this.LoadSchema(this.archive.DL(entry));
                        }
                        else if (entry.Name == CNW.I(775))
                        {
                            this.ReadText(this.archive.DL(entry));
                        }
                    }
                    else
                    {
                        if (entry.Name == CNW.I(790))
                        {
                            this.LoadSchema(this.archive.DL(entry));
                        }
                        else if (entry.Name == CNW.I(833))
                        {
                            this.LoadDatabase(this.archive.DL(entry));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Replaces data with the whole stream and parses its header: a big-endian 16-bit table
        /// count at byte 39, then, from byte 42, one name per table, each a 16-bit length followed
        /// by that many bytes. On return, offset points at the first record after the names and
        /// currentTableName holds the last name read.
        /// </summary>
        private void LoadDatabase(Stream stream)
        {
            this.data = new byte[(int)stream.Length];
            int total = 0;
            // Read may return fewer bytes than asked for, so the loop keeps reading until the
            // buffer is full or the stream ends; a short stream leaves the tail of the buffer
            // zeroed.
            while (total < this.data.Length)
            {
                int read = stream.Read(this.data, total, this.data.Length - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            Encoding.UTF8.GetString(this.data, 0, 37);
            Encoding.UTF8.GetString(this.data, 37, 1);
            this.data[38].ToString();
            // NetworkToHostOrder swaps the big-endian count into host order, whereas the name
            // lengths below are read in machine byte order as stored.
            short tableCount = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(this.data, 39));
            Encoding.UTF8.GetString(this.data, 41, 1);
            this.offset = 42;
            for (int i = 0; i < (int)tableCount; i++)
            {
                // Example: a nameLength of 6 yields a 5-byte name, since the last byte of the
                // field is left out of the string, and offset then moves on by 2 + 6 = 8.
                short nameLength = BitConverter.ToInt16(this.data, this.offset);
                this.offset += 2;
                this.currentTableName = Encoding.UTF8.GetString(this.data, this.offset, (int)(nameLength - 1));
                // tableNames is appended to here and not cleared, and UL<T> compares each record's
                // table index with the positions in this list.
                this.tableNames.Add(this.currentTableName);
                this.offset += (int)nameLength;
            }
            // The method closes the stream it was given, so each caller passes a fresh stream from
            // the archive.
            stream.Flush();
            stream.Close();
        }

        private void ReadText(Stream stream)
        {
            byte[] buffer = new byte[(int)stream.Length];
            int read = stream.Read(buffer, 0, buffer.Length);
            Encoding.UTF8.GetString(buffer);
            stream.Flush();
            stream.Close();
        }

        /// <summary>
        /// Walks the top-level children of the schema document and, for the elements matched by
        /// CNW.I names, fills tableInfos and may set readingBlocked. Which element names are
        /// recognised depends on JEN.LL.
        /// </summary>
        private void LoadSchema(Stream stream)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities referenced by the
            // document.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(stream);
            XmlElement documentElement = xmlDocument.DocumentElement;
            string versionText = string.Empty;
            string tablesValue1 = string.Empty;
            string tablesValue2 = string.Empty;
            string tablesValue3 = string.Empty;
            string indexesValue1 = string.Empty;
            string indexesValue2 = string.Empty;
            string indexValue1 = string.Empty;
            string indexValue2 = string.Empty;
            string optionsValue1 = string.Empty;
            string optionsValue2 = string.Empty;
            string optionsValue3 = string.Empty;
            foreach (object node in documentElement.ChildNodes)
            {
                // The cast expects every child node to be an element; any other node type throws
                // InvalidCastException out of LoadSchema, and LoadArchive catches it.
                XmlElement xmlElement = (XmlElement)node;
                string name = xmlElement.Name;
                if (JEN.LL)
                {
                    if (name == CNW.I(880))
                    {
                        versionText = xmlElement.InnerText;
                    }
                    else if (name == CNW.I(895))
                    {
                        tablesValue1 = xmlElement.Attributes[CNW.I(983)].Value;
                        tablesValue2 = xmlElement.Attributes[CNW.I(1000)].Value;
                        tablesValue3 = xmlElement.Attributes[CNW.I(1019)].Value;
                    }
                    else if (name == CNW.I(908))
                    {
                        indexesValue1 = xmlElement.Attributes[CNW.I(1040)].Value;
                        indexesValue2 = xmlElement.Attributes[CNW.I(1047)].Value;
                        indexValue1 = xmlElement.FirstChild.Attributes[CNW.I(1056)].Value;
                        indexValue2 = xmlElement.FirstChild.Attributes[CNW.I(1065)].Value;
                    }
                    else if (name == CNW.I(933))
                    {
                        // The table descriptions that FindTable later searches are loaded from
                        // this element.
                        this.LoadTableInfos(xmlElement);
                    }
                    else if (name == CNW.I(962))
                    {
                        // Under JEN.LL the mere presence of this element blocks reading, and the
                        // flag is set before the attributes are read, so a failing attribute
                        // lookup still leaves reading blocked.
                        this.readingBlocked = true;
                        optionsValue1 = xmlElement.Attributes[CNW.I(1056)].Value;
                        optionsValue2 = xmlElement.Attributes[CNW.I(1065)].Value;
                        optionsValue3 = xmlElement.Attributes[CNW.I(1080)].Value;
                    }
                }
                else
                {
                    if (name == CNW.I(880))
                    {
                        versionText = xmlElement.InnerText;
                    }
                    else if (name == CNW.I(1089))
                    {
                        tablesValue1 = xmlElement.InnerText;
                    }
                    else if (name == CNW.I(1106))
                    {
                        this.LoadTableInfos(xmlElement);
                    }
                    else if (name == CNW.I(962))
                    {
                        // In the other layout the same element blocks reading only when its first
                        // child has non-empty text; an element that is empty or has no children
                        // leaves reading allowed.
                        XmlNode firstChild = xmlElement.FirstChild;
                        if (firstChild != null)
                        {
                            optionsValue3 = firstChild.InnerText;
                            if (!string.IsNullOrEmpty(optionsValue3))
                            {
                                this.readingBlocked = true;
                            }
                        }
                    }
                }
            }
            stream.Flush();
            stream.Close();
        }

        /// <summary>
        /// Rebuilds tableInfos from scratch on each call, so a later schema element replaces the
        /// descriptions from an earlier one.
        /// </summary>
        private void LoadTableInfos(XmlElement element)
        {
            this.tableInfos.Clear();
            if (JEN.LL)
            {
                // Under JEN.LL the entries sit one level down, inside the element's first child,
                // and each carries a UID that FindTable parses as an integer.
                XmlNode firstChild = element.FirstChild;
                foreach (object node in firstChild.ChildNodes)
                {
                    XmlElement child = (XmlElement)node;
                    YNW info = new YNW();
                    info.UID = child.Attributes[CNW.I(1125)].Value;
                    info.DataCount = child.Attributes[CNW.I(1132)].Value;
                    info.Description = child.InnerText;
                    this.tableInfos.Add(info);
                }
            }
            else
            {
                foreach (object node in element.ChildNodes)
                {
                    XmlElement child = (XmlElement)node;
                    YNW info = new YNW();
                    // UID stays empty in this layout; FindTable, which parses UID as an integer,
                    // is reached through DW only when JEN.LL is true.
                    info.UID = string.Empty;
                    info.DataCount = child.Attributes[CNW.I(1155)].Value;
                    info.Description = child.InnerText;
                    this.tableInfos.Add(info);
                }
            }
        }

        /// <summary>
        /// Maps a table description to its zip entry. The first tableInfos item with that
        /// description supplies a UID, which is formatted into an entry name through two CNW.I
        /// format strings, and dataCount is set from the same item. With no matching description,
        /// dataCount stays 0 and the name is formatted from an empty string; null is returned if no
        /// archive entry has the resulting name.
        /// </summary>
        private ZipEntry FindTable(string description, out int dataCount)
        {
            string entryName = string.Empty;
            dataCount = 0;
            foreach (YNW info in this.tableInfos)
            {
                if (info.Description == description)
                {
                    // UID and DataCount must both be decimal integers; int.Parse throws
                    // FormatException otherwise, and the exception propagates to the caller.
                    entryName = string.Format(CNW.I(1166), int.Parse(info.UID));
                    dataCount = int.Parse(info.DataCount);
                    break;
                }
            }
            ZipEntry result = null;
            entryName = string.Format(CNW.I(1175), entryName);
            foreach (ZipEntry entry in this.archiveEntries)
            {
                if (entry.Name == entryName)
                {
                    result = entry;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Used under JEN.LL, where each table is its own zip entry. The type name of T picks the
        /// branch; each branch loads its table's entry into data with LoadDatabase and then parses
        /// records from offset onward. Items are cast to T with as, so a T that does not match the
        /// produced type gives null entries.
        /// </summary>
        public T[] ReadTableRecords<T>() where T : class
        {
            List<T> list = new List<T>();
            string typeName = typeof(T).Name;
            Trace.WriteLine(CNW.I(1196));
            if (typeName == CNW.I(1233))
            {
                int count;
                ZipEntry entry = this.FindTable(CNW.I(220), out count);
                if (entry != null)
                {
                    this.LoadDatabase(this.archive.DL(entry));
                    // Parsing stops once fewer than 15 bytes remain. Example: with data.Length
                    // 100, offset 85 gives 100 - 85 - 1 = 14 > 13 and parsing goes on, while
                    // offset 86 gives 13 and the loop ends. Each QL call returns the next offset.
                    while (this.offset < this.data.Length - 1 && this.data.Length - this.offset - 1 > 13)
                    {
                        // A new parser is built for each record, using the table name left by
                        // LoadDatabase, which is the last name in this entry's header.
                        VNW<CalllogRecord> parser = new ONW<CalllogRecord>(this.currentTableName);
                        this.offset = parser.QL(this.data, this.offset);
                        // Records without a number are dropped.
                        if (!string.IsNullOrEmpty(parser.BL.Number))
                        {
                            list.Add((object)parser.BL as T);
                        }
                    }
                }
                // The second table's records go into the same list; its entry is loaded into the
                // same data buffer after the first table has been consumed.
                entry = this.FindTable(CNW.I(1376), out count);
                if (entry != null)
                {
                    this.LoadDatabase(this.archive.DL(entry));
                    while (this.offset < this.data.Length - 1 && this.data.Length - this.offset - 1 > 13)
                    {
                        VNW<CalllogRecord> parser = new PNW<CalllogRecord>(this.currentTableName);
                        // Here a parse failure ends this table's loop instead of propagating, and
                        // the records already collected are kept.
                        try
                        {
                            this.offset = parser.QL(this.data, this.offset);
                        }
                        catch
                        {
                            break;
                        }
                        if (!string.IsNullOrEmpty(parser.BL.Number))
                        {
                            list.Add((object)parser.BL as T);
                        }
                    }
                }
            }
            else if (typeName == CNW.I(1260))
            {
                // expectedCount comes from the table info and is compared below with the number of
                // contacts parsed.
                int expectedCount;
                ZipEntry entry = this.FindTable(CNW.I(1403), out expectedCount);
                if (entry != null)
                {
                    this.LoadDatabase(this.archive.DL(entry));
                    while (this.offset < this.data.Length - 1 && this.data.Length - this.offset - 1 > 13)
                    {
                        VNW<NNW> parser = new XNW<NNW>(this.currentTableName);
                        this.offset = parser.QL(this.data, this.offset);
                        if (parser.BL != null)
                        {
                            List<ContactRecord.GroupPropertyRecord> groupProperties = new List<ContactRecord.GroupPropertyRecord>();
                            int groupId = 0;
                            // Groups are matched by name against contactGroups, which persists
                            // across calls. A new name gets the next id from lastGroupId, so the
                            // first group ever seen is 1 and the next is 2, while a repeated name
                            // reuses its id.
                            foreach (ContactGroupRecord contactGroup in parser.BL.I)
                            {
                                ContactGroupRecord current = contactGroup;
                                bool found = false;
                                foreach (ContactGroupRecord known in this.contactGroups)
                                {
                                    if (known.Name == current.Name)
                                    {
                                        found = true;
                                        groupId = known.Id;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    // The parsed group object itself is stored with its new Id, so
                                    // later group reads return these same instances.
                                    current.Id = this.lastGroupId += 1;
                                    this.contactGroups.Add(current);
                                    groupId = current.Id;
                                }
                                ContactRecord.GroupPropertyRecord property = new ContactRecord.GroupPropertyRecord();
                                property.GroupId = groupId;
                                groupProperties.Add(property);
                            }
                            // The contact's groups are replaced by references that hold only the
                            // group id.
                            parser.BL.I.Groups = groupProperties.ToArray();
                            list.Add((object)parser.BL.I as T);
                        }
                    }
                }
                // The owner's BW.BO collection is rebuilt from every group known so far, not just
                // those from this read, and DH is called on each new UXW after it is added.
                this.owner.BW.BO.Clear();
                foreach (ContactGroupRecord contactGroup in this.contactGroups)
                {
                    UXW groupItem = new UXW(this.owner.BW, contactGroup);
                    this.owner.BW.BO.Add(groupItem);
                    groupItem.DH();
                }
                // If fewer contacts were parsed than the table info promised and JEN.LL is false,
                // the list is discarded and refilled from DW, which then scans with UL<T>.
                if (list.Count < expectedCount && !JEN.LL)
                {
                    list.Clear();
                    ContactRecord[] records = this.DW<ContactRecord>();
                    for (int i = 0; i < records.Length; i++)
                    {
                        ContactRecord record = records[i];
                        list.Add((object)record as T);
                    }
                }
            }
            else if (typeName == CNW.I(1287))
            {
                // Groups are not read from any entry here; this returns the groups collected so
                // far by contact reads, so it is empty before any contacts have been read.
                foreach (ContactGroupRecord contactGroup in this.contactGroups)
                {
                    list.Add((object)contactGroup as T);
                }
            }
            else if (typeName == CNW.I(1324))
            {
                int count;
                IList<RNW> messages = new List<RNW>();
                ZipEntry entry = this.FindTable(CNW.I(1440), out count);
                if (entry != null)
                {
                    this.LoadDatabase(this.archive.DL(entry));
                    while (this.offset < this.data.Length - 1 && this.data.Length - this.offset - 1 > 13)
                    {
                        VNW<RNW> parser = new INW<RNW>(this.currentTableName);
                        this.offset = parser.QL(this.data, this.offset);
                        if (parser.BL != null)
                        {
                            // Messages with empty content are skipped before threading.
                            if (!string.IsNullOrEmpty(parser.BL.I.Content))
                            {
                                messages.Add(parser.BL);
                            }
                        }
                    }
                    if (messages.Count > 0)
                    {
                        // Messages are grouped by SessionId: the first message of a session
                        // creates its MsgThreadRecord, and later messages of that session are
                        // appended to that thread's list.
                        Dictionary<long, MsgThreadRecord> threadsBySession = new Dictionary<long, MsgThreadRecord>();
                        Dictionary<MsgThreadRecord, List<MsgItemRecord>> itemsByThread = new Dictionary<MsgThreadRecord, List<MsgItemRecord>>();
                        foreach (RNW message in messages)
                        {
                            if (threadsBySession.ContainsKey(message.SessionId))
                            {
                                itemsByThread[threadsBySession[message.SessionId]].Add(message.I);
                            }
                            else
                            {
                                MsgThreadRecord thread = new MsgThreadRecord();
                                threadsBySession.Add(message.SessionId, thread);
                                itemsByThread.Add(thread, new List<MsgItemRecord>
                                {
                                    message.I
                                });
                            }
                        }
                        // Thread ids are numbered from 1 in the order the dictionary enumerates
                        // its threads.
                        int threadId = 1;
                        try
                        {
                            foreach (KeyValuePair<MsgThreadRecord, List<MsgItemRecord>> pair in itemsByThread)
                            {
                                List<string> numbers = new List<string>();
                                List<MsgItemRecord> items = new List<MsgItemRecord>();
                                foreach (MsgItemRecord item in pair.Value)
                                {
                                    if (!string.IsNullOrEmpty(item.Number))
                                    {
                                        // A comma-separated number is split so that each recipient
                                        // gets its own copy of the message. Example: one item with
                                        // Number "a,b" adds a and b to Numbers and two copies to
                                        // Items, while MessageCount still counts one original
                                        // message.
                                        string[] parts = item.Number.Split(new char[]
                                        {
                                            ','
                                        });
                                        foreach (string number in parts)
                                        {
                                            if (!numbers.Contains(number))
                                            {
                                                numbers.Add(number);
                                            }
                                            items.Add(this.CopyMessage(item, number));
                                        }
                                    }
                                    else
                                    {
                                        // A message with no number is recorded under the
                                        // CNW.I(188) value, which is added for each such message
                                        // without the duplicate check used for split numbers.
                                        string unknownNumber = CNW.I(188);
                                        numbers.Add(unknownNumber);
                                        items.Add(this.CopyMessage(item, unknownNumber));
                                    }
                                }
                                pair.Key.MessageCount = pair.Value.Count;
                                pair.Key.Numbers = numbers.ToArray();
                                pair.Key.Id = threadId++;
                                pair.Key.Items = items.ToArray();
                                // Threads are always marked fully read, with no unread messages.
                                pair.Key.AllRead = true;
                                pair.Key.UnReadCount = 0;
                                list.Add((object)pair.Key as T);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Threads added before a failure stay in the list; the exception is
                            // only traced.
                            Trace.WriteLine(ex);
                        }
                    }
                }
            }
            else if (typeName == CNW.I(1355))
            {
                int count;
                ZipEntry entry = this.FindTable(CNW.I(1465), out count);
                if (entry != null)
                {
                    this.LoadDatabase(this.archive.DL(entry));
                    while (this.offset < this.data.Length - 1 && this.data.Length - this.offset - 1 > 13)
                    {
                        VNW<JNW> parser = new MNW<JNW>(this.currentTableName);
                        this.offset = parser.QL(this.data, this.offset);
                        // These records are added without any null or content check.
                        list.Add((object)parser.BL as T);
                    }
                }
            }
            Trace.WriteLine(CNW.I(1492));
            return list.ToArray();
        }

        /// <summary>
        /// Used when JEN.LL is false: scans the single buffer loaded at construction, record by
        /// record, starting at the offset just after its header. Each record starts with a 16-bit
        /// table index giving the position of its table in tableNames. A non-negative index is
        /// followed by a 32-bit payload length and the payload, while a negative index marks a
        /// fixed 6-byte record. Records of the table wanted for T are copied out and parsed; all
        /// others are skipped by their length.
        /// </summary>
        public T[] UL<T>() where T : class
        {
            List<T> list = new List<T>();
            string typeName = typeof(T).Name;
            Trace.WriteLine(CNW.I(1196));
            // A local cursor is used, so offset is left unchanged and every call scans from the
            // same starting point.
            int position = this.offset;
            IList<RNW> messages = new List<RNW>();
            while (position < this.data.Length - 1 && this.data.Length - position - 1 > 13)
            {
                int length = 0;
                bool handled = false;
                // The table index and the lengths are read in machine byte order, unlike the
                // big-endian count in the header.
                int tableIndex = (int)BitConverter.ToInt16(this.data, position);
                length += 2;
                if (typeName == CNW.I(1233))
                {
                    string callLogName = CNW.I(220);
                    string voiceMailName = CNW.I(1376);
                    if (tableIndex >= 0)
                    {
                        // Call-log and voicemail records share this branch: once either table
                        // exists, any non-negative index is consumed here, and the index then
                        // selects one parser or neither.
                        if (this.tableNames.IndexOf(callLogName) >= 0 || this.tableNames.IndexOf(voiceMailName) >= 0)
                        {
                            handled = true;
                            // A negative result means the length field or the payload runs past
                            // the end of the buffer, and the scan stops with the records gathered
                            // so far.
                            int recordLength = this.ReadRecordLength(position + length);
                            if (recordLength < 0)
                            {
                                break;
                            }
                            length += 4;
                            // The copy holds the 2-byte index, the 4-byte length and the payload,
                            // so the parser sees the same layout starting at position 0. Example:
                            // a recordLength of 20 copies 26 bytes and moves position on by 26.
                            byte[] record = new byte[length + recordLength];
                            Buffer.BlockCopy(this.data, position, record, 0, length + recordLength);
                            length += recordLength;
                            if (this.tableNames.IndexOf(callLogName) == tableIndex)
                            {
                                // currentTableName is updated as records are parsed, so it ends up
                                // holding the table of the last record handled.
                                this.currentTableName = callLogName;
                                VNW<CalllogRecord> parser = new ONW<CalllogRecord>(this.currentTableName);
                                parser.QL(record, 0);
                                if (!string.IsNullOrEmpty(parser.BL.Number))
                                {
                                    list.Add((object)parser.BL as T);
                                }
                            }
                            else if (this.tableNames.IndexOf(voiceMailName) == tableIndex)
                            {
                                this.currentTableName = voiceMailName;
                                VNW<CalllogRecord> parser = new PNW<CalllogRecord>(this.currentTableName);
                                // Voicemail parse errors are ignored, and the number check still
                                // runs on whatever the parser holds.
                                try
                                {
                                    parser.QL(record, 0);
                                }
                                catch
                                {
                                }
                                if (!string.IsNullOrEmpty(parser.BL.Number))
                                {
                                    list.Add((object)parser.BL as T);
                                }
                            }
                        }
                    }
                }
                else if (typeName == CNW.I(1260))
                {
                    string contactsName = CNW.I(1403);
                    int contactsIndex = this.tableNames.IndexOf(contactsName);
                    if (contactsIndex >= 0 && contactsIndex == tableIndex)
                    {
                        handled = true;
                        int recordLength = this.ReadRecordLength(position + length);
                        if (recordLength < 0)
                        {
                            break;
                        }
                        length += 4;
                        byte[] record = new byte[length + recordLength];
                        Buffer.BlockCopy(this.data, position, record, 0, length + recordLength);
                        length += recordLength;
                        this.currentTableName = contactsName;
                        VNW<NNW> parser = new XNW<NNW>(this.currentTableName);
                        parser.QL(record, 0);
                        if (parser.BL != null)
                        {
                            List<ContactRecord.GroupPropertyRecord> groupProperties = new List<ContactRecord.GroupPropertyRecord>();
                            int groupId = 0;
                            // Uses the same name-based group matching and id assignment as
                            // ReadTableRecords, sharing contactGroups and lastGroupId with it.
                            foreach (ContactGroupRecord contactGroup in parser.BL.I)
                            {
                                ContactGroupRecord current = contactGroup;
                                bool found = false;
                                foreach (ContactGroupRecord known in this.contactGroups)
                                {
                                    if (known.Name == current.Name)
                                    {
                                        found = true;
                                        groupId = known.Id;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    current.Id = this.lastGroupId += 1;
                                    this.contactGroups.Add(current);
                                    groupId = current.Id;
                                }
                                ContactRecord.GroupPropertyRecord property = new ContactRecord.GroupPropertyRecord();
                                property.GroupId = groupId;
                                groupProperties.Add(property);
                            }
                            parser.BL.I.Groups = groupProperties.ToArray();
                            list.Add((object)parser.BL.I as T);
                        }
                    }
                }
                else if (typeName == CNW.I(1324))
                {
                    string messagesName = CNW.I(1440);
                    int messagesIndex = this.tableNames.IndexOf(messagesName);
                    if (messagesIndex >= 0 && messagesIndex == tableIndex)
                    {
                        handled = true;
                        int recordLength = this.ReadRecordLength(position + length);
                        if (recordLength < 0)
                        {
                            break;
                        }
                        length += 4;
                        byte[] record = new byte[length + recordLength];
                        Buffer.BlockCopy(this.data, position, record, 0, length + recordLength);
                        length += recordLength;
                        this.currentTableName = messagesName;
                        VNW<RNW> parser = new INW<RNW>(this.currentTableName);
                        parser.QL(record, 0);
                        if (parser.BL != null)
                        {
                            if (!string.IsNullOrEmpty(parser.BL.I.Content))
                            {
                                // Messages are only collected here; threading happens after the
                                // scan, so all records of a session end up in one thread.
                                messages.Add(parser.BL);
                            }
                        }
                    }
                }
                else if (typeName == CNW.I(1355))
                {
                    string recordsName = CNW.I(1465);
                    int recordsIndex = this.tableNames.IndexOf(recordsName);
                    if (recordsIndex >= 0 && recordsIndex == tableIndex)
                    {
                        handled = true;
                        int recordLength = this.ReadRecordLength(position + length);
                        if (recordLength < 0)
                        {
                            break;
                        }
                        length += 4;
                        byte[] record = new byte[length + recordLength];
                        Buffer.BlockCopy(this.data, position, record, 0, length + recordLength);
                        length += recordLength;
                        this.currentTableName = recordsName;
                        VNW<JNW> parser = new MNW<JNW>(this.currentTableName);
                        parser.QL(record, 0);
                        list.Add((object)parser.BL as T);
                    }
                }
                // Records not claimed by the wanted table are stepped over: a negative index
                // advances 6 bytes, and any other index advances 2 + 4 + the payload length.
                if (!handled)
                {
                    if (tableIndex < 0)
                    {
                        length = 6;
                    }
                    else
                    {
                        int recordLength = this.ReadRecordLength(position + length);
                        if (recordLength < 0)
                        {
                            break;
                        }
                        length += 4 + recordLength;
                    }
                }
                position += length;
            }
            // Threads are built after the scan, in the same way as in ReadTableRecords.
            if (typeName == CNW.I(1324) && messages.Count > 0)
            {
                Dictionary<long, MsgThreadRecord> threadsBySession = new Dictionary<long, MsgThreadRecord>();
                Dictionary<MsgThreadRecord, List<MsgItemRecord>> itemsByThread = new Dictionary<MsgThreadRecord, List<MsgItemRecord>>();
                foreach (RNW message in messages)
                {
                    if (threadsBySession.ContainsKey(message.SessionId))
                    {
                        itemsByThread[threadsBySession[message.SessionId]].Add(message.I);
                    }
                    else
                    {
                        MsgThreadRecord thread = new MsgThreadRecord();
                        threadsBySession.Add(message.SessionId, thread);
                        itemsByThread.Add(thread, new List<MsgItemRecord>
                        {
                            message.I
                        });
                    }
                }
                int threadId = 1;
                try
                {
                    foreach (KeyValuePair<MsgThreadRecord, List<MsgItemRecord>> pair in itemsByThread)
                    {
                        List<string> numbers = new List<string>();
                        List<MsgItemRecord> items = new List<MsgItemRecord>();
                        foreach (MsgItemRecord item in pair.Value)
                        {
                            if (!string.IsNullOrEmpty(item.Number))
                            {
                                string[] parts = item.Number.Split(new char[]
                                {
                                    ','
                                });
                                for (int j = 0; j < parts.Length; j++)
                                {
                                    string number = parts[j];
                                    if (!numbers.Contains(number))
                                    {
                                        numbers.Add(number);
                                    }
                                    items.Add(this.CopyMessage(item, number));
                                }
                            }
                            else
                            {
                                string unknownNumber = CNW.I(188);
                                numbers.Add(unknownNumber);
                                items.Add(this.CopyMessage(item, unknownNumber));
                            }
                        }
                        pair.Key.MessageCount = pair.Value.Count;
                        pair.Key.Numbers = numbers.ToArray();
                        pair.Key.Id = threadId++;
                        pair.Key.Items = items.ToArray();
                        pair.Key.AllRead = true;
                        pair.Key.UnReadCount = 0;
                        list.Add((object)pair.Key as T);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            // The owner's group collection is rebuilt only for contact reads, after the scan, from
            // every group known so far.
            if (typeName.CompareTo(CNW.I(1260)) == 0)
            {
                this.owner.BW.BO.Clear();
                foreach (ContactGroupRecord contactGroup in this.contactGroups)
                {
                    UXW groupItem = new UXW(this.owner.BW, contactGroup);
                    this.owner.BW.BO.Add(groupItem);
                    groupItem.DH();
                }
            }
            Trace.WriteLine(CNW.I(1492));
            return list.ToArray();
        }

        /// <summary>
        /// Returns an empty array when reading is blocked or the archive was closed or never
        /// opened. Otherwise it reads under syncRoot, so concurrent calls do not interleave their
        /// use of the shared buffer, offset and group list.
        /// </summary>
        public T[] DW<T>() where T : class
        {
            if (this.readingBlocked || this.archive == null)
            {
                return new T[0];
            }
            object obj = this.syncRoot;
            lock (obj)
            {
                if (JEN.LL)
                {
                    return this.ReadTableRecords<T>();
                }
                return this.UL<T>();
            }
        }

        /// <summary>
        /// Copies every field of the item except Number, which is replaced, so each recipient of a
        /// multi-number message gets its own item.
        /// </summary>
        private MsgItemRecord CopyMessage(MsgItemRecord source, string number)
        {
            MsgItemRecord copy = new MsgItemRecord();
            copy.Time = source.Time;
            copy.Number = number;
            copy.SendState = source.SendState;
            copy.Content = source.Content;
            copy.ContactId = source.ContactId;
            copy.ThreadId = source.ThreadId;
            copy.SmsType = source.SmsType;
            return copy;
        }

        /// <summary>
        /// Returns the 32-bit length stored at position, or -1 when fewer than 4 bytes remain there
        /// or when the length is negative or larger than the bytes after the field. Example: with a
        /// 100-byte buffer and position 50, lengths from 0 to 46 are accepted.
        /// </summary>
        private int ReadRecordLength(int position)
        {
            if (position < 0 || position > this.data.Length - 4)
            {
                return -1;
            }
            int recordLength = BitConverter.ToInt32(this.data, position);
            if (recordLength < 0 || recordLength > this.data.Length - position - 4)
            {
                return -1;
            }
            return recordLength;
        }

        /// <summary>
        /// Closes the archive once; later calls do nothing, and DW returns empty arrays from then
        /// on.
        /// </summary>
        public void UL()
        {
            if (this.archive != null)
            {
                this.archive.Close();
                this.archive = null;
            }
        }

        /// <summary>
        /// Opens a file according to mode: AKN.L opens it for reading, AKN.P creates or truncates
        /// it, and AKN.LL creates or truncates it for reading and writing while letting others
        /// read. Any other value returns null.
        /// </summary>
        public Stream QL(string path, AKN mode, FileOptions options)
        {
            Stream result;
            switch (mode)
            {
                case AKN.L:
                    result = File.OpenRead(path);
                    break;
                case AKN.P:
                    result = File.Create(path);
                    break;
                case AKN.LL:
                    result = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    break;
                default:
                    result = null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Each access returns a new PathProvider.
        /// </summary>
        public HMP KL
        {
            get
            {
                return new PathProvider();
            }
        }

        /// <summary>
        /// Builds a job through IDN.I with a new XDN over path as the first argument and the given
        /// target, calls PL on it and returns the job.
        /// </summary>
        public XJN Z(string path, GDN target, SyncCompletedHandler handler, object state)
        {
            YMN job = IDN.I(new XDN(path), target, handler, state);
            bool started = job.PL();
            return job;
        }

        /// <summary>
        /// Works like Z with the roles swapped: the given source is paired with a new HDN over
        /// path.
        /// </summary>
        public XJN I(string path, KDN source, SyncCompletedHandler handler, object state)
        {
            YMN job = IDN.I(source, new HDN(path), handler, state);
            bool started = job.PL();
            return job;
        }

        /// <summary>
        /// Path of the zip file given to the constructor.
        /// </summary>
        private string backupPath;

        /// <summary>
        /// Last table name read by LoadDatabase or set by UL&lt;T&gt;; each parser is built with
        /// it.
        /// </summary>
        private string currentTableName;

        /// <summary>
        /// Position in data just past the header; set by LoadDatabase and advanced by
        /// ReadTableRecords.
        /// </summary>
        private int offset;

        /// <summary>
        /// Table names in header order; a record's table index refers to a position in this list.
        /// </summary>
        private List<string> tableNames;

        /// <summary>
        /// Table descriptions from the schema, searched by FindTable.
        /// </summary>
        private List<YNW> tableInfos;

        /// <summary>
        /// Whole contents of the most recently loaded database entry.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Each entry of the archive, in enumeration order.
        /// </summary>
        private List<ZipEntry> archiveEntries;

        private EWM archive;

        private CPW owner;

        /// <summary>
        /// Groups found in contacts so far, unique by name and kept across calls.
        /// </summary>
        private List<ContactGroupRecord> contactGroups;

        /// <summary>
        /// Last group id handed out; it starts at 0, so the first id is 1.
        /// </summary>
        private int lastGroupId;

        /// <summary>
        /// Set from the schema; makes DW return empty arrays.
        /// </summary>
        private bool readingBlocked;

        /// <summary>
        /// Lock object that serializes DW calls.
        /// </summary>
        private object syncRoot;

        private class PathProvider : HMP
        {
            public PathProvider()
            {
            }

            public string I(string directory, string name)
            {
                return Path.Combine(directory, name);
            }

            public char Z
            {
                get
                {
                    return Path.DirectorySeparatorChar;
                }
            }
        }
    }
}
