namespace A { 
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
using System.IO;
using System.Text;
public class CLL:QWL
{
private ELL backupOptions; 
public CLL(JVL device,AUX target,ELL options,ZALRELIN.Device.SyncCompletedHandler completed,object state):base(device,target,completed,state)
{
backupOptions=options;
} 
private void PrepareBackupFiles()
{
if(KB)
{
// hf is true when the options carry ELL.DL, or when both SCX.Z checks return false; false leads to
// writing the three files below, true passes the same five names to TCX.Z.
hf=(backupOptions&ELL.DL)== ELL.DL||(!SCX.Z(gw,KOL.I(13397))&&!SCX.Z(gw,KOL.I(13424)));
if(!hf)
{
string fileName=KOL.I(6936);
GUX file=gw.DW(fileName);
if(!file.SL)
{
using(Stream infoStream=file.ZL(FileOptions.RandomAccess))
{
CRX info=YLL.QL(gv);
QVL.I(info,infoStream);
} 
} 
fileName=KOL.I(13447);
file=gw.DW(fileName);
if(!file.SL)
{
using(Stream manifestStream=file.ZL(FileOptions.RandomAccess))
{
CRX manifest=base.YV();
manifest.I(manifestStream,DMX.Z,new System.Text.UTF8Encoding(false),true,false);
} 
} 
fileName=KOL.I(13468);
file=gw.DW(fileName);
if(!file.SL)
{
using(Stream statusStream=file.ZL(FileOptions.RandomAccess))
{
CRX status;
if(hf)
{
status=KV();
} 
else
{
status=EV();
} 
QVL.I(status,statusStream);
} 
} 
} 
else
{
TCX.Z(gw,KOL.I(13447));
TCX.Z(gw,KOL.I(13468));
TCX.Z(gw,KOL.I(6936));
TCX.Z(gw,KOL.I(13397));
TCX.Z(gw,KOL.I(13424));
} 
} 
} 
protected override bool I(object state)
{
bool succeeded=false;
ZLL connection=new ZLL(gv,null,MSL.I);
if(NB(connection,0d))
{
WB(FB,default(IAN));
using(YLL client=new YLL(gv))
{
gx=client;
if(client.DL())
{
if(client.QL(backupOptions))
{
PrepareBackupFiles();
succeeded=YV(client);
} 
} 
} 
JKN.I(string.Format(KOL.I(13493),hd),MKN.QL);
if(succeeded)
{
string fileName=KOL.I(13447);
if(!SCX.Z(gw,fileName))
{
using(Stream manifestStream=TCX.I(gw,fileName,FileOptions.RandomAccess))
{
CRX manifest=base.YV();
manifest.I(manifestStream,DMX.Z,new System.Text.UTF8Encoding(false),true,false);
} 
} 
fileName=KOL.I(13468);
{
GUX statusFile=gw.DW(fileName);
if(statusFile.SL)
{
using(Stream statusStream=SDN.I(statusFile))
{
FRX status=FRX.I(statusStream);
status[KOL.I(13544)]=hf;
// Rewinding and truncating before the write makes the new status replace the old content instead
// of leaving trailing bytes.
statusStream.Position=0;
statusStream.SetLength(0);
status.I(statusStream,DMX.LL);
} 
} 
} 
} 
} 
return succeeded;
} 
} 
} 
