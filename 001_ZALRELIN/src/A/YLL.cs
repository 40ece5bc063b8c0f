namespace A { 
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Text;
using B;
using C;
using D;
using E;
using F;
using H;
using I;
using J;
using K;
using L;
using M;
public class YLL:DOL
{
public YLL(JVL device):base(device,gn)
{
uc=300;
} 
public static readonly string gn=KOL.I(13350);
protected override void I()
{
base.I();
if(((VOL)this).BL)
{
// Because of the short-circuit, base.QL runs only after the version request is accepted; either
// failure leads to WL.
bool handshaken=((VOL)this).QL(CreateVersionRequest())&&base.QL(KOL.I(7364));
if(!handshaken)
{
WL();
} 
} 
} 
public bool QL(ELL options)
{
CRX request=this.CreateBackupRequest(((VOL)this).QL.Z,options);
return ((VOL)this).QL(request);
} 
public bool QL(string source,KLL options)
{
CRX request=this.CreateRestoreRequest(((VOL)this).QL.Z,source,options);
return ((VOL)this).QL(request);
} 
public bool QL(string currentValue,string newValue)
{
CRX request=this.CreateChangeRequest(un.Z,currentValue,newValue);
return ((VOL)this).QL(request);
} 
public bool QL(string currentValue)
{
return this.QL(currentValue,string.Empty);
} 
public bool BL(string newValue)
{
return this.QL(string.Empty,newValue);
} 
public static string ado(string first,string second)
{
return NEN.Z(APL.I(first,KOL.I(2226),second),System.Text.Encoding.UTF8,false);
} 
private CRX CreateVersionRequest()
{
ERX versions=new ERX();
versions.Add(2d);
versions.Add(2.1);
FRX message=new FRX();
message.I(KOL.I(7701),KOL.I(7724));
message.Add(KOL.I(7735),versions);
ERX request=new ERX();
request.Add(KOL.I(7364));
request.Add(message);
return new CRX(request);
} 
private CRX CreateBackupRequest(string target,ELL options)
{
FRX settings=new FRX();
// The flag is true only when options include ELL.DL, so settings always has exactly one entry.
settings[KOL.I(7786)]= ((options&ELL.DL)== ELL.DL);
FRX message=new FRX();
message.I(KOL.I(7701),KOL.I(7817));
if(settings.Count>0)
{
message.Add(KOL.I(7830),settings);
} 
message.I(KOL.I(7845),target);
ERX request=new ERX();
request.Add(KOL.I(7364));
request.Add(message);
return new CRX(request);
} 
private CRX CreateRestoreRequest(string target,string source,KLL options)
{
FRX settings=new FRX();
if(!string.IsNullOrEmpty(source))
{
settings.I(KOL.I(7878),source);
} 
settings.Add(KOL.I(7895),((options&KLL.DL)== KLL.DL));
settings.Add(KOL.I(7932),((options&KLL.LL)== KLL.LL));
// WL and QL are inverted: options of DL|WL give true for the 7895 and 8014 keys and false for the
// other four.
settings.Add(KOL.I(7971),!((options&KLL.WL)== KLL.WL));
settings.Add(KOL.I(8014),!((options&KLL.QL)== KLL.QL));
settings.Add(KOL.I(8061),((options&KLL.BL)== KLL.BL));
settings.Add(KOL.I(8106),((options&KLL.VL)== KLL.VL));
FRX message=new FRX();
message.I(KOL.I(7701),KOL.I(8157));
if(settings.Count>0)
{
message.Add(KOL.I(7830),settings);
} 
// The same target goes under two keys, 8172 and 7845.
message.I(KOL.I(8172),target);
message.I(KOL.I(7845),target);
ERX request=new ERX();
request.Add(KOL.I(7364));
request.Add(message);
return new CRX(request);
} 
private CRX CreateChangeRequest(string target,string currentValue,string newValue)
{
FRX message=new FRX();
message.I(KOL.I(7701),KOL.I(8205));
// Null or empty values add no key, so QL(currentValue) sends only the current value and
// BL(newValue) only the new one.
if(!string.IsNullOrEmpty(newValue))
{
message.I(KOL.I(8234),newValue);
} 
if(!string.IsNullOrEmpty(currentValue))
{
message.I(KOL.I(8257),currentValue);
} 
message.I(KOL.I(7845),target);
ERX request=new ERX();
request.Add(KOL.I(7364));
request.Add(message);
return new CRX(request);
} 
public CRX QL(ICollection<string> names,int code,string description)
{
FRX entry=new FRX();
// A zero code becomes -6 and an empty description the KOL.I(8468) default; one entry object is
// shared by every name, and the whole map is sent with code -13.
entry.Add(KOL.I(8402),code==0?-6:code);
entry.I(KOL.I(8433),string.IsNullOrEmpty(description)?KOL.I(8468):description);
FRX entries=new FRX();
foreach(string name in names)
{
entries.Add(name,entry);
} 
return this.QL(-13,KOL.I(8519),entries);
} 
/// <summary>
/// Status messages are four-item arrays: the KOL.I(8544) marker, the code, the description
/// (KOL.I(8591) when empty) and the content.
/// </summary>
public CRX QL(int code,string description,object content)
{
ERX status=new ERX();
status.Add(KOL.I(8544));
status.Add(code);
if(string.IsNullOrEmpty(description))
{
description=KOL.I(8591);
} 
status.Add(description);
status.Add(content);
return new CRX(status);
} 
public CRX QL(bool succeeded)
{
// Success goes through BL to code 0 with an empty FRX; failure gives code -1 with the KOL.I(6523)
// description and an empty FRX.
if(succeeded)
{
return BL();
} 
return this.QL(-1,KOL.I(6523),new FRX());
} 
public CRX QL(object content)
{
return this.QL(0,KOL.I(8591),content);
} 
public CRX BL()
{
return this.QL(new FRX());
} 
public static CRX QL(JVL device)
{
Version version=device.I.I;
string versionText=version.ToString();
FRX switches=new FRX();
switches.Add(KOL.I(8644),false);
switches.Add(KOL.I(8707),false);
switches.Add(KOL.I(8764),false);
switches.Add(KOL.I(8813),false);
switches.Add(KOL.I(8884),false);
switches.Add(KOL.I(8943),false);
FRX secondLists=new FRX();
secondLists.Add(KOL.I(8992),new ERX());
secondLists.Add(KOL.I(9017),new ERX());
FRX firstLists=new FRX();
firstLists.Add(KOL.I(8992),new ERX());
firstLists.Add(KOL.I(9017),new ERX());
FRX lists=new FRX();
lists.Add(KOL.I(9032),firstLists);
lists.Add(KOL.I(9051),secondLists);
FRX deviceInfo=new FRX();
deviceInfo.I(KOL.I(9062),device.I.I);
deviceInfo.I(KOL.I(9087),device.I.BL);
deviceInfo.I(KOL.I(9108),device.I.Z);
deviceInfo.I(KOL.I(9131),versionText);
deviceInfo.I(KOL.I(9160),device.I.WL);
deviceInfo.I(KOL.I(9185),device.I.LL);
deviceInfo.Add(KOL.I(9214),switches);
deviceInfo.Add(KOL.I(9261),new FRX());
deviceInfo.Add(KOL.I(9324),new FRX());
deviceInfo.Add(KOL.I(9373),lists);
deviceInfo.Add(KOL.I(9426),new FRX());
FRX enabledOptions=new FRX();
enabledOptions.Add(KOL.I(9497),true);
deviceInfo.Add(KOL.I(9540),enabledOptions);
string encodedData=KOL.I(9609);
FRX info=new FRX();
// The KOL.I(9609) value is Base64-decoded here, so Convert throws FormatException if it is not
// valid Base64.
info.Add(KOL.I(13179),Convert.FromBase64String(encodedData));
info.Add(KOL.I(13204),DateTime.Now);
info.Add(KOL.I(7020),false);
info.Add(KOL.I(13213),deviceInfo);
// Two keys depend on the major version: 12.x takes the first pair, 9.x the second, and 5.x or
// lower the third.
if(version.Major>=10)
{
info.I(KOL.I(13230),KOL.I(13271));
info.I(KOL.I(5097),KOL.I(13280));
} 
else if(version.Major>=6)
{
info.I(KOL.I(13230),KOL.I(13289));
info.I(KOL.I(5097),KOL.I(13298));
} 
else
{
info.I(KOL.I(13230),KOL.I(13305));
info.I(KOL.I(5097),KOL.I(13314));
} 
info.Add(KOL.I(13321),device.I.QL);
return new CRX(info);
} 
} 
} 
