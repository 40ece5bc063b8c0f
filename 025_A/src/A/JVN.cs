/*
 * Converts one contact between a native record of typed fields and an editable object that tracks
 * changes, and runs the contact's sync with the device. The first constructor walks the record's
 * four field arrays and sends each field, by its type and id, either into scalar properties stored
 * in JBN or into the per-kind lists that CreateLists builds. It then joins the separate
 * organization fields into one UBN and accepts all list changes. JU goes the other way and builds
 * a record, placing each array and value in CoTaskMem blocks. Syncing uses a task whose callback,
 * SyncItem, applies an add, delete or update on the device connection and then accepts or rejects
 * the changes in every list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
internal partial class JVN : XKQ<JVN.JBN>, RRP, VON, IKQ, XJP, QRP, WRN
{
/// <summary>
/// Device given at construction; SyncItem takes its connection from it, and ApplyAction reloads it
/// after some adds.
/// </summary>
KVN device;
/// <summary>
/// Backing lists for the list properties further down; CreateLists creates them all and AU attaches
/// OnListChanged to each one.
/// </summary>
XVN groups;
QVN mailAddresses;
QVN phoneNumbers;
OVN customValues;
QVN messagingAddresses;
FBN postalAddresses;
DVN organizations;
YBN dates;
QVN webAddresses;
RVN notes;
RVN extraValues;

/// <summary>
/// Organization parts arrive as separate basic fields (ids 5, 7, 8, 15 and 20). They wait here
/// until the constructor has read every field, and then become one UBN.
/// </summary>
string organizationTitle;
string organizationNote;
string organizationName;
string organizationDepartment;
string organizationOffice;
/// <summary>
/// Item id read with the picture field (id 10) and written back with it, so a saved picture keeps
/// its native item id; it stays 0 on a contact built by the device-only constructor.
/// </summary>
int pictureItemId;

public JVN(KVN device, EWN record, OQN info)
{
this.device = device;
IU = info.DL;
RU = new byte[info.LL];
Marshal.Copy(info.bo, RU, 0, info.LL);
// The lists must exist before ReadField adds items to them.
CreateLists();
int index = 0;
unsafe
{
// Each of the four pointers starts a contiguous array of YWN whose length is in the paired count
// member; a zero count reads nothing from that array.
YWN* field = (YWN*)(void*)record.y;
for (index = 0; index < record.x; index++)
{
ReadField(*field);
field++;
}
field = (YWN*)(void*)record.z;
for (index = 0; index < record.Z; index++)
{
ReadField(*field);
field++;
}
field = (YWN*)(void*)record.aa;
for (index = 0; index < record.DL; index++)
{
ReadField(*field);
field++;
}
field = (YWN*)(void*)record.ab;
for (index = 0; index < record.LL; index++)
{
ReadField(*field);
field++;
}
}
// An organization is built when at least one part is non-empty; for example, a record with only a
// title still yields one organization holding that title, with null for the other parts.
if (!string.IsNullOrEmpty(organizationTitle) ||
  !string.IsNullOrEmpty(organizationName) ||
   !string.IsNullOrEmpty(organizationOffice) ||
    !string.IsNullOrEmpty(organizationDepartment) ||
     !string.IsNullOrEmpty(organizationNote))
{
UBN organization = new UBN(RSN.GetString(1351) + RSN.GetString(1368), organizationTitle, organizationName);
organization.JP = organizationOffice;
organization.RP = organizationDepartment;
organization.NP = organizationNote;
((ICollection<NMP>)XO).Add(organization);
}
// Accepting after loading makes the loaded items the baseline, so only later edits count as
// changes.
groups.AcceptChanges();
mailAddresses.AcceptChanges();
phoneNumbers.AcceptChanges();
customValues.AcceptChanges();
messagingAddresses.AcceptChanges();
postalAddresses.AcceptChanges();
organizations.AcceptChanges();
dates.AcceptChanges();
webAddresses.AcceptChanges();
notes.AcceptChanges();
extraValues.AcceptChanges();
}

/// <summary>
/// Builds an empty contact that has no native record yet, so RU stays null; ApplyAction checks this
/// after an add.
/// </summary>
internal JVN(KVN device)
{
this.device = device;
FV = DateTime.Now;
CreateLists();
}

private void ReadField(YWN field)
{
// The field type picks the reader: 1 basic, 2 phone, 3 list, 4 extra. Type 0x10, and any other
// type, is skipped.
switch ((int)field.DL)
{
case 1:
{
ReadBasicField(field);
break;
}
case 2:
{
ReadPhoneField(field);
break;
}
case 3:
{
ReadListField(field);
break;
}
case 4:
{
ReadExtraField(field);
break;
}
case 0x10:
{
break;
}
}
}

/// <summary>
/// Ids not listed here are dropped. Ids 9 and 19 both become dates, and the id is kept as the
/// date's key, so GBN.JU writes the same id back.
/// </summary>
private void ReadBasicField(YWN field)
{
int fieldId = field.LL;
switch (fieldId)
{
case 2:
{
AV = NativeDataHelper.GetString(field);
break;
}
case 3:
{
TV = NativeDataHelper.GetString(field);
break;
}
case 4:
{
HV = NativeDataHelper.GetString(field);
break;
}
case 5:
{
organizationName = NativeDataHelper.GetString(field);
break;
}
case 6:
{
UV = NativeDataHelper.GetString(field);
break;
}
case 7:
{
organizationTitle = NativeDataHelper.GetString(field);
break;
}
case 8:
{
organizationDepartment = NativeDataHelper.GetString(field);
break;
}
case 10:
{
// The picture value holds a length (Z) and a pointer (v); the bytes are copied into a managed
// array.
GWN picture = NativeDataHelper.GetGwnValue(field);
EV = new byte[picture.Z];
Marshal.Copy(picture.v, EV, 0, picture.Z);
pictureItemId = field.Z;
break;
}
case 11:
{
// Each note field adds another note, but WriteBasicFields writes only the first note's text.
IVN note = new IVN(field);
((ICollection<PMP>)IO).Add(note);
break;
}
case 12:
{
GV = NativeDataHelper.GetString(field);
break;
}
case 15:
{
organizationOffice = NativeDataHelper.GetString(field);
break;
}
case 13:
{
DO = NativeDataHelper.GetString(field);
break;
}
case 14:
{
LO = NativeDataHelper.GetString(field);
break;
}
case 20:
{
organizationNote = NativeDataHelper.GetString(field);
break;
}
case 9:
case 19:
{
GBN date = new GBN(field);
((ICollection<WMP>)MO).Add(date);
break;
}
}
}

/// <summary>
/// Every type-2 field becomes a phone number whatever its id; the id is kept as the item's key.
/// </summary>
private void ReadPhoneField(YWN field)
{
WVN number = new WVN(field);
((ICollection<VMP>)OO).Add(number);
}

/// <summary>
/// Ids 256-258 are postal addresses, 259-261 mail, 272-274 web, and 288, 289 and 304 messaging; any
/// other id is dropped.
/// </summary>
private void ReadListField(YWN field)
{
int fieldId = field.LL;
switch (fieldId)
{
case 256:
case 257:
case 258:
{
KBN address = new KBN(field);
((ICollection<SMP>)SO).Add(address);
break;
}
case 259:
case 260:
case 261:
{
WVN mail = new WVN(field);
((ICollection<VMP>)VO).Add(mail);
break;
}
case 272:
case 273:
case 274:
{
WVN web = new WVN(field);
((ICollection<VMP>)NO).Add(web);
break;
}
case 288:
case 289:
case 304:
{
WVN messaging = new WVN(field);
((ICollection<VMP>)JO).Add(messaging);
break;
}
}
}

/// <summary>
/// Only id 512 is read; any other extra field is dropped.
/// </summary>
private void ReadExtraField(YWN field)
{
int fieldId = field.LL;
switch (fieldId)
{
case 512:
{
IVN extra = new IVN(field);
((ICollection<PMP>)RO).Add(extra);
break;
}
}
}

public EWN JU()
{
return BuildRecord(this);
}

/// <summary>
/// Writes the four arrays in the same pairing the constructor reads them: basic into x/y, phone
/// into Z/z, list into DL/aa, extra into LL/ab.
/// </summary>
private EWN BuildRecord(JVN contact)
{
EWN record = default(EWN); record = default;
// The size member is set to the marshalled size of the struct.
record.I = Marshal.SizeOf(record);
WriteBasicFields(ref record.x, ref record.y);
WritePhoneFields(ref record.Z, ref record.z);
WriteListFields(ref record.DL, ref record.aa);
WriteExtraFields(ref record.LL, ref record.ab);
return record;
}


/// <summary>
/// Only the first organization whose Exists is true is written. Without one, an empty UBN leaves
/// all five organization texts empty, so AddTextField skips them.
/// </summary>
private void WriteBasicFields(ref byte count, ref IntPtr buffer)
{
UBN organization = new UBN(string.Empty, string.Empty, string.Empty);
foreach (UBN item in XO)
{
if (item.Exists)
{
organization = item; break;
}
}
List<YWN> fields = new List<YWN>();
AddTextField(fields, 1, 2, AV);
AddTextField(fields, 1, 3, TV);
AddTextField(fields, 1, 4, HV);
AddTextField(fields, 1, 5, organization.DW);
AddTextField(fields, 1, 6, UV);
AddTextField(fields, 1, 7, organization.IP);
AddTextField(fields, 1, 8, organization.RP);
// Only the first note is written as field 11, and only when its text is non-empty.
if (IO.Count > 0)
{
if (!string.IsNullOrEmpty(IO[0].KO))
{
AddTextField(fields, 1, 11, IO[0].KO);
}
}
AddTextField(fields, 1, 12, GV);
AddTextField(fields, 1, 13, DO);
AddTextField(fields, 1, 14, LO);
AddTextField(fields, 1, 15, organization.JP);
AddTextField(fields, 1, 20, organization.NP);
// GBN.JU declines dates whose Exists is false or whose value is MinValue.
foreach (GBN date in dates)
{
YWN dateField;
if (date.JU(out dateField))
{
fields.Add(dateField);
}
}
byte[] picture = EV;
if (picture != null)
{
if (picture.Length > 0)
{
// The picture struct is itself marshalled into a CoTaskMem block that points to a second block
// holding the bytes; the field carries the first block. Nothing in this class frees either block.
GWN pictureData = default(GWN); pictureData = default;
pictureData.I = Marshal.SizeOf(pictureData);
pictureData.u = null;
pictureData.Z = (int)picture.Length;
pictureData.v = Marshal.AllocCoTaskMem((int)picture.Length);
Marshal.Copy(picture, 0, pictureData.v, (int)picture.Length);
IntPtr pictureBuffer = Marshal.AllocCoTaskMem(pictureData.I);
Marshal.StructureToPtr(pictureData, pictureBuffer, false);
YWN pictureField = default(YWN); pictureField = default;
JU(ref pictureField, pictureItemId, 1, 10, pictureBuffer);
fields.Add(pictureField);
}
}
// The count is stored as a byte, so 256 fields would read as 0, while CopyToNative still copies
// all of them.
count = (byte)fields.Count;
CopyToNative(fields.ToArray(), ref buffer);
}

private void WritePhoneFields(ref byte count, ref IntPtr buffer)
{
List<YWN> fields = new List<YWN>();
foreach (WVN number in phoneNumbers)
{
if (number.Exists)
{
// Phone numbers take id 32 unless their key parses as an integer.
AddValueField(fields, 2, 32, number);
}
}
count = (byte)fields.Count;
CopyToNative(fields.ToArray(), ref buffer);
}

/// <summary>
/// List fields go out in a fixed order: addresses, then mail, web and messaging. An item is skipped
/// when Exists is false or when its key (addresses) or text (the others) is empty.
/// </summary>
private void WriteListFields(ref byte count, ref IntPtr buffer)
{
List<YWN> fields = new List<YWN>();
foreach (KBN address in postalAddresses)
{
if (address.Exists)
{
AddAddressField(fields, address);
}
}
foreach (WVN item in mailAddresses)
{
if (item.Exists)
{
AddValueField(fields, 3, 259, item);
}
}
foreach (WVN item in webAddresses)
{
if (item.Exists)
{
AddValueField(fields, 3, 272, item);
}
}
foreach (WVN item in messagingAddresses)
{
if (item.Exists)
{
AddValueField(fields, 3, 288, item);
}
}
count = (byte)fields.Count;
CopyToNative(fields.ToArray(), ref buffer);
}

private void WriteExtraFields(ref byte count, ref IntPtr buffer)
{
List<YWN> fields = new List<YWN>();
foreach (IVN item in extraValues)
{
if (item.Exists)
{
// Extra values are always written with id 512; AddTextField drops empty ones.
AddTextField(fields, 4, 512, item.KO);
}
}
count = (byte)fields.Count;
CopyToNative(fields.ToArray(), ref buffer);
}

/// <summary>
/// Null or empty text adds nothing. Text longer than 512 characters is cut, so 600 characters write
/// the first 512. The text goes into a CoTaskMem block as UTF-16, and the item id is 0.
/// </summary>
private bool AddTextField(List<YWN> fields, int fieldType, int fieldId, string text)
{
if (!string.IsNullOrEmpty(text))
{
YWN field = default(YWN); field = default;
if (text.Length > 512)
{
text = text.Substring(0, 512);
}
JU(ref field, 0, fieldType, fieldId, Marshal.StringToCoTaskMemUni(text));
fields.Add(field); return true;
}
return true;
}

/// <summary>
/// The field id comes from the item's key when it parses as an integer, else from defaultFieldId.
/// For a mail item, key "260" gives 260 and key "work" gives 259. The item's NL goes out as the
/// field's item id. Returns false and adds nothing when the text is empty.
/// </summary>
private bool AddValueField(List<YWN> fields, int fieldType, int defaultFieldId, VMP value)
{
string text = value.KO;
if (!string.IsNullOrEmpty(text))
{
YWN field = default(YWN); field = default;
int fieldId = defaultFieldId;
// A failed TryParse leaves fieldId at 0, so the default is set again here.
if (!int.TryParse(value.IB, out fieldId))
{
fieldId = defaultFieldId;
}
JU(ref field, value.NL, fieldType, fieldId, Marshal.StringToCoTaskMemUni(text));
fields.Add(field);
return true;
}
return false;
}

/// <summary>
/// Fills one field header: its marshalled size, item id, type, id and data pointer; the data block
/// is not copied.
/// </summary>
public static void JU(ref YWN field, int itemId, int fieldType, int fieldId, IntPtr data)
{
field.I = Marshal.SizeOf(typeof(YWN));
field.Z = itemId;
field.DL = fieldType;
field.LL = fieldId;
field.w = data;
}



/// <summary>
/// Marshals any struct into a fresh CoTaskMem block and fills the field, using the same
/// key-or-default id rule as AddValueField. It returns true in every case.
/// </summary>
public static bool JU(ref YWN field, int itemId, int fieldType, string fieldKey, int defaultFieldId, object data)
{
IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(data));
Marshal.StructureToPtr(data, buffer, false);
int fieldId = defaultFieldId;
if (!int.TryParse(fieldKey, out fieldId))
{
fieldId = defaultFieldId;
}
JU(ref field, itemId, fieldType, fieldId, buffer);
return true;
}

/// <summary>
/// An empty array gives IntPtr.Zero instead of a block. Otherwise one block of count times the YWN
/// size is allocated, and the fields are copied into it in order.
/// </summary>
unsafe private void CopyToNative(YWN[] fields, ref IntPtr buffer)
{
if (fields.Length == 0)
{
buffer = IntPtr.Zero;
}
else
{
int size = fields.Length * Marshal.SizeOf(typeof(YWN));
buffer = Marshal.AllocCoTaskMem(size);
YWN* target = (YWN*)(void*)buffer;
for (int index = 0; index < fields.Length; index++)
{
*target = fields[index];
target++;
}
}
}

/// <summary>
/// Addresses without a key are skipped. The key also gives the field id, or 256 when it does not
/// parse. The seven address parts go back into the same ZWN members that KBN(YWN) reads them from.
/// </summary>
private bool AddAddressField(List<YWN> fields, KBN address)
{
if (!string.IsNullOrEmpty(address.IB))
{
int fieldType = 3;
ZWN addressData = default(ZWN); addressData = default;
addressData.I = Marshal.SizeOf(addressData);
addressData.t = address.PP;
addressData.DL = address.OP;
addressData.Z = address.VP;
addressData.LL = address.BP;
addressData.WL = address.WP;
addressData.QL = address.LP;
addressData.BL = address.SP;
YWN field = default(YWN); field = default;
if (JU(ref field, address.NL, fieldType, address.IB, 256, addressData))
{
fields.Add(field);
}
return true;
}
return false;
}

/// <summary>
/// Called by both constructors; AU then attaches the change handler to each new list.
/// </summary>
void CreateLists()
{
groups = new XVN(this);
mailAddresses = new QVN();
phoneNumbers = new QVN();
customValues = new OVN();
messagingAddresses = new QVN();
postalAddresses = new FBN();
organizations = new DVN();
webAddresses = new QVN();
notes = new RVN();
extraValues = new RVN();
dates = new YBN();
AU();
}

internal class JBN:NKQ
{
public int I;
public int Z;
public string fv;
public IMP fw = new IMP();
public string fx;
public string DL;
public byte[] fy;
public string LL;
public DateTime fz;
public DateTime ga;
public string WL;
public string QL;
public string BL;
public string VL;
public string OL;
public bool gb;
public string PL;
public int gc;
public byte[] gd;
public JBN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
public override object Clone()
{
JBN copy = (JBN)base.Clone();
// fw is 028's class IMP, not a value: the copy gets its own name parts, and the full name when one
// was set apart from them, so that rejecting changes (KG) restores the names.
copy.fw = new IMP();
copy.fw.I = fw.I;
copy.fw.Z = fw.Z;
copy.fw.DL = fw.DL;
if (copy.fw.BL != fw.BL)
{
copy.fw.BL = fw.BL;
}
return copy;
}

}


/// <summary>
/// Hooks OnListChanged to every list of the contact.
/// </summary>
void AU()
{
groups.DataChanged += OnListChanged;
mailAddresses.DataChanged += OnListChanged;
phoneNumbers.DataChanged += OnListChanged;
customValues.DataChanged += OnListChanged;
messagingAddresses.DataChanged += OnListChanged;
postalAddresses.DataChanged += OnListChanged;
organizations.DataChanged += OnListChanged;
webAddresses.DataChanged += OnListChanged;
notes.DataChanged += OnListChanged;
extraValues.DataChanged += OnListChanged;
dates.DataChanged += OnListChanged;
}

void OnListChanged(object sender, HKQ e)
{
// Only these three event kinds are acted on; any other kind is ignored.
switch (e.I)
{
case MKQ.I:
case MKQ.Z:
case MKQ.WL:
{
// Edits to a list mark the contact as changed only while its state is RKQ.Unchanged.
if (WY == RKQ.Unchanged)
{
CG();
}
break;
}
}
}

/// <summary>
/// Builds a new JVN on the same device and clones the scalar record. Each list is built from this
/// contact's list by the list copy constructors: dates, notes and extra values clone their items
/// and accept changes, while the other lists add the given items through Add without cloning them.
/// </summary>
public virtual object RV()
{
JVN copy = new JVN(device);
copy.QT = (JBN)QT.Clone();
copy.groups = new XVN(this, groups);
copy.mailAddresses = new QVN(mailAddresses);
copy.postalAddresses = new FBN(postalAddresses);
copy.phoneNumbers = new QVN(phoneNumbers);
copy.customValues = new OVN(customValues);
copy.organizations = new DVN(organizations);
copy.webAddresses = new QVN(webAddresses);
copy.notes = new RVN(notes);
copy.extraValues = new RVN(extraValues);
copy.dates = new YBN(dates);
copy.messagingAddresses = new QVN(messagingAddresses);
AU();
return copy;
}

public YMN JU(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
{
// The sync action follows the item state; any other state keeps SRN.None, which ApplyAction does
// nothing for, so it reports failure.
SRN action = SRN.None;
switch (WY)
{
case RKQ.Added:
action = SRN.Add;
break;
case RKQ.Deleted:
action = SRN.Delete;
break;
case RKQ.Modified:
action = SRN.Update;
break;
}
// The task carries the chosen action, SyncItem as its callback, and the caller's handler and
// state.
MWN task = new MWN(action, new OMN(SyncItem), null, handler, state);
return task;
}

/// <summary>
/// With no connection, or when the action fails, every list rejects its changes and KG runs. On
/// success, every list accepts its changes and DH runs.
/// </summary>
internal bool SyncItem(YMN task, object state)
{
bool succeeded = false;
WON connection = this.device.JU;
if (connection != null)
{
succeeded = ApplyAction(((MWN)task).ClonedItem, connection);
if (!connection.BL)
{
connection.WL();
}
}
if (succeeded)
{
groups.AcceptChanges();
mailAddresses.AcceptChanges();
phoneNumbers.AcceptChanges();
customValues.AcceptChanges();
messagingAddresses.AcceptChanges();
postalAddresses.AcceptChanges();
organizations.AcceptChanges();
webAddresses.AcceptChanges();
notes.AcceptChanges();
extraValues.AcceptChanges();
dates.AcceptChanges();
DH();
}
else
{
groups.RejectChanges();
mailAddresses.RejectChanges();
phoneNumbers.RejectChanges();
customValues.RejectChanges();
messagingAddresses.RejectChanges();
postalAddresses.RejectChanges();
organizations.RejectChanges();
webAddresses.RejectChanges();
notes.RejectChanges();
extraValues.RejectChanges();
dates.RejectChanges();
KG();
}
return succeeded;
}

bool ApplyAction(SRN action, WON connection)
{
bool succeeded = false;
((LON)connection).Written = new UVN(OnItemWritten);
switch (action)
{
case SRN.Add:
succeeded = connection.LL(this);
// A successful add that left RU null, because the callback supplied no raw bytes, makes the device
// reload.
if (succeeded && RU == null)
{
this.device.Reload();
}
break;
case SRN.Delete:
succeeded = ((LON)connection).Delete((VON)this);
break;
case SRN.Update:
succeeded = connection.DL(this);
break;
}
return succeeded;
}

/// <summary>
/// For statuses I, DL and WL, both ids are taken from info. RU is replaced only when info has a
/// positive length and a non-zero pointer, so otherwise the old bytes stay.
/// </summary>
void OnItemWritten(DON status, OQN info)
{
switch (status)
{
case DON.I:
case DON.DL:
case DON.WL:
{
IU = info.DL;
BZ = info.Z;
if (info.LL > 0)
{
if (info.bo != IntPtr.Zero)
{
byte[] raw = new byte[info.LL];
Marshal.Copy(info.bo, raw, 0, (int)raw.Length);
RU = raw;
}
}
break;
}
}
}

/// <summary>
/// Creates the task through JU and calls PL on it before returning it.
/// </summary>
public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
{
YMN task = JU(handler, state);
task.PL();
return task;
}

public KVN Device
{
get
{
return device;
}
}


/// <summary>
/// NL and IU both read and write QT.I, so setting one changes the other.
/// </summary>
public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string MV
{
get
{
return QT.fv;
}
set
{
QT.fv = value;
}
}

public int Kind
{
get
{
return QT.Z;
}
set
{
QT.Z = value;
}
}

/// <summary>
/// AV, TV and HV hold basic fields 2, 3 and 4 in the parts of QT.fw; ZV reads a fourth part that no
/// native field here fills.
/// </summary>
public string AV
{
get
{
return QT.fw.I;
}
set
{
QT.fw.I = value;
}
}

public string TV
{
get
{
return QT.fw.Z;
}
set
{
QT.fw.Z = value;
}
}

public string HV
{
get
{
return QT.fw.DL;
}
set
{
QT.fw.DL = value;
}
}

public string ZV
{
get
{
return QT.fw.BL;
}
set
{
QT.fw.BL = value;
}
}

public string GV
{
get
{
return QT.fx;
}
set
{
QT.fx = value;
}
}

public string YV
{
get
{
return QT.DL;
}
set
{
QT.DL = value;
}
}

public byte[] EV
{
get
{
return QT.fy;
}
set
{
QT.fy = value;
}
}

public string KV
{
get
{
return QT.LL;
}
set
{
QT.LL = value;
}
}

public DateTime FV
{
get
{
return QT.fz;
}
set
{
QT.fz = value;
}
}

public DateTime BW
{
get
{
return QT.ga;
}
set
{
QT.ga = value;
}
}

public string CV
{
get
{
return QT.WL;
}
set
{
QT.WL = value;
}
}

public string UV
{
get
{
return QT.QL;
}
set
{
QT.QL = value;
}
}

public string DO
{
get
{
return QT.BL;
}
set
{
QT.BL = value;
}
}

public string LO
{
get
{
return QT.VL;
}
set
{
QT.VL = value;
}
}

public string WO
{
get
{
return QT.OL;
}
set
{
QT.OL = value;
}
}

public bool QO
{
get
{
return QT.gb;
}
set
{
QT.gb = value;
}
}

public string JV
{
get
{
return QT.PL;
}
set
{
QT.PL = value;
}
}

/// <summary>
/// The list properties expose the backing lists through their interfaces. The readers add items
/// through these, while the writers enumerate the fields directly.
/// </summary>
public JRP BO { get { return groups; } }
public HRP VO { get { return mailAddresses; } }
public HRP OO { get { return phoneNumbers; } }
public ZRP PO { get { return customValues; } }
public KRP SO { get { return postalAddresses; } }
public YRP XO { get { return organizations; } }
public HRP NO { get { return webAddresses; } }
public GRP IO { get { return notes; } }
public GRP RO { get { return extraValues; } }
public ERP MO { get { return dates; } }
public HRP JO { get { return messagingAddresses; } }
public int IU
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public int BZ
{
get
{
return QT.gc;
}
set
{
QT.gc = value;
}
}

/// <summary>
/// Null on a contact created without a native record; the first constructor and OnItemWritten set
/// it.
/// </summary>
public byte[] RU
{
get
{
return QT.gd;
}
set
{
QT.gd = value;
}
}

internal partial class ABN<TItem, TContract> : ZALRELIN.Device.DataItemList<TItem, TContract>, MRP<TContract> where TItem : class, TContract, IKQ, new() where TContract : class, DMP
{
protected JVN owner;
public ABN()
{
}
public ABN(JVN owner)
{
this.owner = owner;
}

/// <summary>
/// A list holding the given items (the contact's copy, RV).
/// </summary>
public ABN(IEnumerable<TContract> items)
{
foreach (TContract item in items)
{
Add(item);
}
}

/// <summary>
/// The item with this id, or null.
/// </summary>
public TItem UQ(int id)
{
// Linear scan in list order; only the first item with the id is ever returned.
foreach (TItem item in this)
{
if (item.NL == id)
{
return item;
}
}
return null;
}

/// <summary>
/// The parameterless constructor gives the new item a random id before it is added.
/// </summary>
virtual public TItem Z()
{
TItem item = new TItem();
Add(item);
return item;
}

TContract MRP<TContract>.Z() { return Z(); }
TContract MRP<TContract>.UQ(int id) { return UQ(id); }
void MRP<TContract>.RejectChanges()
{
base.RejectChanges();
}
}

internal class TBN<TItem, TContract> : ABN<TItem, TContract>, ARP<TContract> where TItem : class, TContract, new() where TContract : class, LMP
{
public TBN()
{
}
public TBN(IEnumerable<TContract> items) : base(items)
{
}

/// <summary>
/// An int key is stored as its decimal string, so 259 becomes "259", which AddValueField parses
/// back.
/// </summary>
public TContract Z(int key)
{
return Z(key.ToString());
}

public TContract Z(string key)
{
TItem item = Z();
TContract added = item;
added.IB = key;
return added;
}

/// <summary>
/// Ordinal string comparison; returns the first item with the key, or null.
/// </summary>
public TContract JU(string key)
{
foreach (TItem item in this)
{
string itemKey = item.IB;
bool matches = (itemKey == key);
if (matches)
{
return item;
}
}
return null;
}
}

internal class HBN<TItem, TContract> : TBN<TItem, TContract> where TItem : class, TContract, new() where TContract : class, VMP
{
public HBN()
{
}
public HBN(IEnumerable<TContract> items) : base(items)
{
}

public TContract Z(string key, string value)
{
TContract item = Z(key);
item.KO = value;
return item;
}

public TContract Z(int key, string value)
{
return Z(key.ToString(), value);
}
}

internal class GBN : XKQ<GBN.ZBN>, WMP
{
public GBN()
{
}
public GBN(string key, DateTime date)
{
QT.ge = key;
QT.gf = date;
}

/// <summary>
/// The item id comes from field.Z, and the key from the field id as a string.
/// </summary>
public GBN(YWN field)
{
QT.I = field.Z;
QT.ge = field.LL.ToString();
TWN time = NativeDataHelper.GetTimeValue(field);
DateTime date;
try
{
// The hour is capped at 12, and minute and second at 59, before building, so 14:75:10 becomes
// 12:59:10. A date DateTime rejects, such as month 0, becomes MinValue, which JU then refuses to
// write.
date = new DateTime(time.o, time.p, time.Z, Math.Min((byte)12, time.DL), Math.Min((byte)59, time.LL), Math.Min((byte)59, time.WL));
}
catch
{
date = DateTime.MinValue;
}
KO = date;
}

public virtual object Clone()
{
GBN copy = (GBN)base.MemberwiseClone();
copy.QT = (ZBN)QT.Clone();
return copy;
}

/// <summary>
/// Writes a type-1 field whose id comes from the key, or 19 when the key does not parse; when it
/// returns false, the field stays default.
/// </summary>
public bool JU(out YWN field)
{
field = default;
DateTime date = KO;
if (base.Exists && date != DateTime.MinValue)
{
TWN time = default(TWN); time = default;
time.I = Marshal.SizeOf(time);
time.o = (ushort)date.Year;
time.p = (byte)date.Month;
time.Z = (byte)date.Day;
time.DL = (byte)date.Hour;
time.LL = (byte)date.Minute;
time.WL = (byte)date.Second;
return JVN.JU(ref field, NL, 1, IB, 19, time);
}
return false;
}

public DateTime KO
{
get
{
return QT.gf;
}
set
{
QT.gf = value;
}
}

public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string IB
{
get
{
return QT.ge;
}
set
{
QT.ge = value;
}
}

public override string ToString()
{
string label = RSN.GetString(1377) + RSN.GetString(1394);
return string.Format(RSN.GetString(1403), label, IB, KO.ToLongDateString());
}
public class ZBN : NKQ
{
public int I;
public string ge;
public DateTime gf;
public bool gg;
public ZBN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class YBN : TBN<GBN, WMP>, ERP, MVN
{
public YBN()
{
}
/// <summary>
/// Clones each item and then accepts changes, so the copy starts with no pending edits.
/// </summary>
public YBN(IEnumerable<WMP> items)
{
foreach (WMP item in items)
{
WMP copy = (WMP)((ICloneable)item).Clone();
Add(copy);
}
AcceptChanges();
}

public WMP Z(string key, DateTime date)
{
GBN item = new GBN(key, date);
Add(item);
return item;
}
public WMP Z(int key, DateTime date)
{
return Z(key.ToString(), date);
}

/// <summary>
/// Renumbers the item found by oldId; does nothing when no item has that id.
/// </summary>
public void GO(int oldId, int newId)
{
GBN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

}

internal class KBN : XKQ<KBN.EBN>, SMP
{
public KBN()
{
}
public KBN(string key)
{
QT.gh = key;
}

/// <summary>
/// Reads the field's ZWN address value; AddAddressField writes the same members back.
/// </summary>
public KBN(YWN field)
{
ZWN address = NativeDataHelper.GetZwnValue(field);
IB = field.LL.ToString();
NL = field.Z;
LP = address.QL;
WP = address.WL;
BP = address.LL;
VP = address.Z;
PP = address.t;
OP = address.DL;
SP = address.BL;
// UO and SP are both taken from address.BL.
UO = address.BL;

}

public virtual object Clone()
{
KBN copy = (KBN)base.MemberwiseClone();
copy.QT = (EBN)QT.Clone();
return copy;
}

public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string IB
{
get
{
return QT.gh;
}
set
{
QT.gh = value;
}
}

public string UO
{
get
{
return QT.Z;
}
set
{
QT.Z = value;
}
}
public string LP
{
get
{
return QT.DL;
}
set
{
QT.DL = value;
}
}

public string WP
{
get
{
return QT.LL;
}
set
{
QT.LL = value;
}
}

public string BP
{
get
{
return QT.WL;
}
set
{
QT.WL = value;
}
}

public string VP
{
get
{
return QT.QL;
}
set
{
QT.QL = value;
}
}

public string OP
{
get
{
return QT.BL;
}
set
{
QT.BL = value;
}
}

public string PP
{
get
{
return QT.VL;
}
set
{
QT.VL = value;
}
}

public string SP
{
get
{
return QT.OL;
}
set
{
QT.OL = value;
}
}
public class EBN:NKQ
{
public int I;
public string gh;
public string Z;
public string DL;
public string LL;
public string WL;
public string QL;
public string BL;
public string VL;
public string OL;
public EBN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class FBN : TBN<KBN, SMP>, KRP, MVN
{
public FBN()
{
}
/// <summary>
/// Adds the given items through the base list without cloning them here.
/// </summary>
public FBN(IEnumerable<SMP> items) : base(items)
{
}

public void GO(int oldId, int newId)
{
KBN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

}

internal class UBN : XKQ<UBN.CBN>, NMP
{
public UBN()
{
}
public UBN(string key, string title, string name)
{
QT.gi = key;
QT.Z = title;
QT.WL = name;
}

public virtual object Clone()
{
UBN copy = (UBN)base.MemberwiseClone();
copy.QT = (CBN)QT.Clone();
return copy;
}

public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string IB
{
get
{
return QT.gi;
}
set
{
QT.gi = value;
}
}

public string NP
{
get
{
return QT.DL;
}
set
{
QT.DL = value;
}
}

public string IP
{
get
{
return QT.Z;
}
set
{
QT.Z = value;
}
}

public string RP
{
get
{
return QT.LL;
}
set
{
QT.LL = value;
}
}

public string DW
{
get
{
return QT.WL;
}
set
{
QT.WL = value;
}
}

public string MP
{
get
{
return QT.QL;
}
set
{
QT.QL = value;
}
}

public string JP
{
get
{
return QT.BL;
}
set
{
QT.BL = value;
}
}

public string AP
{
get
{
return QT.VL;
}
set
{
QT.VL = value;
}
}

public override string ToString()
{
string label = RSN.GetString(1430) + RSN.GetString(1473);
return string.Format(RSN.GetString(1498), label, DW, IP, NP, RP);
}
public class CBN:NKQ
{
public int I;
public string gi;
public string Z;
public string DL;
public string LL;
public string WL;
public string QL;
public string BL;
public string VL;

public CBN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class DVN : TBN<UBN, NMP>, YRP, MVN
{
public DVN()
{
}
public DVN(IEnumerable<NMP> items) : base(items)
{
}

public NMP Z(string key, string title, string name)
{
UBN item = new UBN(key, title, name);
Add(item);
return item;
}
public NMP Z(int key, string title, string name)
{
return Z(key.ToString(), title, name);
}

public void GO(int oldId, int newId)
{
UBN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

}

internal class WVN : XKQ<WVN.LVN>, VMP
{
public WVN()
{
}
public WVN(string key, string value)
{
QT.gj = key;
QT.Z = value;
}

/// <summary>
/// Takes the item id from field.Z, the key from the field id, and the text from the field's string
/// value.
/// </summary>
public WVN(YWN field)
{
QT.I = field.Z;
QT.gj = field.LL.ToString();
QT.Z = NativeDataHelper.GetString(field);
}

public virtual object Clone()
{
WVN copy = (WVN)base.MemberwiseClone();
copy.QT = (LVN)QT.Clone();
return copy;
}

public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string IB
{
get
{
return QT.gj;
}
set
{
QT.gj = value;
}
}

public string KO
{
get
{
return QT.Z;
}
set
{
QT.Z = value;
}
}

public int FO
{
get
{
return QT.gk;
}
set
{
QT.gk = value;
}
}
public class LVN:NKQ
{
public int I;
public string gj;
public string Z;
public int gk;
public LVN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class QVN : TBN<WVN, VMP>, HRP, MVN, TRP<VMP>
{
public QVN()
{
}
public QVN(IEnumerable<VMP> items) : base(items)
{
}

public VMP Z(string key, string value)
{
WVN item = new WVN(key, value);
Add(item);
return item;
}
public VMP Z(int key, string value)
{
return Z(key.ToString(), value);
}

public void GO(int oldId, int newId)
{
WVN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

}

internal class VVN : XKQ<VVN.BVN>, OMP
{
public VVN()
{
}
public VVN(string key, string value)
{
QT.gl = key;
QT.Z = value;
}

public virtual object Clone()
{
VVN copy = (VVN)base.MemberwiseClone();
copy.QT = (BVN)QT.Clone();
return copy;
}

public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string IB
{
get
{
return QT.gl;
}
set
{
QT.gl = value;
}
}
/// <summary>
/// Reads the same key as IB; assignments are ignored.
/// </summary>
public string CO
{
get
{
return QT.gl;
}
set
{
}
}
public string KO
{
get
{
return QT.Z;
}
set
{
QT.Z = value;
}
}

public int FO
{
get
{
return QT.gm;
}
set
{
QT.gm = value;
}
}
public override string ToString()
{
string label = RSN.GetString(1543) + RSN.GetString(1556);
return string.Format(RSN.GetString(1403), label, IB, KO);
}
public class BVN:NKQ
{
public int I;
public string gl;
public string Z;
public int gm;

public BVN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class OVN : HBN<VVN, OMP>, ZRP, MVN, TRP<OMP>
{
public OVN()
{
}
public OVN(IEnumerable<OMP> items) : base(items)
{
}

public void GO(int oldId, int newId)
{
VVN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

/// <summary>
/// Explicit interface members forward to the HBN overloads, which create the item by key and then
/// set its value.
/// </summary>
OMP TRP<OMP>.Z(string key, string value)
{
return Z(key, value);
}
OMP TRP<OMP>.Z(int key, string value)
{
return Z(key, value);
}

}

internal class SVN : XKQ<SVN.PVN>, QMP
{
internal JVN owner;
public SVN()
{
}
public SVN(JVN owner, int groupId)
{
QT.Z = groupId;
this.owner = owner;
}

public virtual object Clone()
{
SVN copy = (SVN)base.MemberwiseClone();
copy.QT = (PVN)QT.Clone();
return copy;
}
public int NL
{
get { return QT.I; }
set { QT.I = value; }
}
public int EO
{
get { return QT.Z; }
set { QT.Z = value; }
}

/// <summary>
/// Looks up EO in the device's group list and returns that group's key, or null if no group
/// matches; owner must be set, which XVN.Add does.
/// </summary>
public string IB
{
get
{
FRP group = owner.Device.BO.UQ(EO);
if (group != null)
{
return group.IB;
}
return null;
}
}
public class PVN:NKQ
{
public int I;
public int Z;
public PVN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class XVN:ABN<SVN, QMP>, JRP, MVN
{
public XVN(JVN owner) : base(owner)
{
}
public XVN(JVN owner, IEnumerable<QMP> items) : base(items)
{
this.owner = owner;
}

/// <summary>
/// Each added item is tied to this list's owner, so its IB lookup can reach the device.
/// </summary>
override public void Add(SVN item)
{
item.owner = owner;
base.Add(item);
}

public QMP Z(int groupId)
{
QMP item = new SVN(owner, groupId);
Add(item);
return item;
}

/// <summary>
/// Compares group ids (EO), not item ids (NL).
/// </summary>
public bool Contains(int groupid)
{
foreach (SVN item in this)
{
if (item.EO == groupid)
{
return true;
}
}
return false;
}

public void GO(int oldId, int newId)
{
SVN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

}

internal class IVN : XKQ<IVN.NVN>, PMP
{
public IVN()
{
}
public IVN(string text)
{
QT.gn = text;
}

/// <summary>
/// Takes the item id from field.Z and the text from the field's string value.
/// </summary>
public IVN(YWN field)
{
QT.I = field.Z;
QT.gn = NativeDataHelper.GetString(field);
}

public virtual object Clone()
{
IVN copy = (IVN)base.MemberwiseClone();
copy.QT = (NVN)QT.Clone();
return copy;
}

public int NL
{
get
{
return QT.I;
}
set
{
QT.I = value;
}
}

public string KO
{
get
{
return QT.gn;
}
set
{
QT.gn = value;
}
}
public class NVN:NKQ
{
public int I;
public string gn;

public NVN()
{
Random random = new Random(Guid.NewGuid().GetHashCode());
I = random.Next();
}
}
}

internal class RVN : ABN<IVN, PMP>, GRP, MVN
{
public RVN()
{
}
/// <summary>
/// Clones each item and then accepts changes, so the copy starts with no pending edits.
/// </summary>
public RVN(IEnumerable<PMP> items)
{
foreach (PMP item in items)
{
PMP copy = (PMP)((ICloneable)item).Clone();
Add(copy);
}
AcceptChanges();
}

public PMP Z(string text)
{
IVN item = new IVN(text);
Add(item);
return item;
}

public void GO(int oldId, int newId)
{
IVN item = UQ(oldId);
if (item != null)
{
item.NL = newId;
}
}

}

/// <summary>
/// Implemented by each list type here; GO renumbers the one item found by its old id.
/// </summary>
internal interface MVN
{
void GO(int oldId, int newId);
}
}

/// <summary>
/// A single static slot, shared process-wide and unsynchronised (moved here from JT.cs, beside the
/// type it holds).
/// </summary>
internal sealed class JVNListHolder
{
/// <summary>
/// A static field with no initializer, so it is null until something assigns a list.
/// </summary>
internal static List<JVN> Value;
}
}
