using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
				/// <summary>
				/// A List&lt;T&gt; that keeps its own sync state in a and a count of finished sync
				/// runs in b; subclasses supply SA, the work done when the job runs.
				/// </summary>
				internal abstract class LXO<T>:List<T>,HIN
				{
								protected EIN a;
								protected int b;
								protected abstract bool SA(YMN job,object state);
								protected LXO()
								{
								}
								
								internal YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												YMN thread=new YMN(new OMN(RunSync),null,handler,state);
												return thread;
								}
								/// <summary>
								/// Sets a from SA's result and counts the run in b whether it
								/// succeeded or not: after two runs, the second failing, b is 2 and
								/// a is Failed. If SA throws, both assignments are skipped, so a
								/// stays Syncing and b is unchanged.
								/// </summary>
								private bool RunSync(YMN job, object state)
								{
												bool success=SA(job,state);
												if (success)
																a=EIN.Synced;
												else
																a=EIN.Failed;
												b+=1;
												return success;
								}
								public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												// Set before the job is built, so SyncState reads
												// Syncing from this call until RunSync replaces it.
												a=EIN.Syncing;
												YMN thread=JU(handler,state);
												bool started=thread.PL();
												return thread;
								}
								public EIN SyncState
								{
												get{return a;}
								}
								public int SyncVersion
								{
												get{return b;}
								}
								/// <summary>
								/// WXO overrides this and ORs KIN.Mobile onto the Task flag
								/// returned here.
								/// </summary>
								public virtual KIN DL
								{ 
												get
																{ 
																return KIN.Task; 
																} 
								}
				}
				
				/// <summary>
				/// Adds an item-level sync, LL, on top of LXO: the subclass's PA does the work and
				/// each list item is reported to an optional item handler.
				/// </summary>
				internal abstract class WXO<T>:LXO<T>,FIN,DRN,CIN,HIN
								where T:class
				{
								protected abstract bool PA(YMN job, object state);
								protected WXO():base(){}
								/// <summary>
								/// Starts the item-level job and returns it at once; a null
								/// itemHandler, as the shorter overload passes, leaves RunSync with
								/// no handler to call.
								/// </summary>
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
								{
												YMN thread=JU(handler ,itemHandler, state);
												bool started=thread.PL();
												return thread;
								}
						
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return LL(handler,null,state); 
								}

								/// <summary>
								/// Overloads LXO.JU with an item handler and binds this class's
								/// RunSync, so a job from here runs PA, never SA.
								/// </summary>
								internal YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
								{
												YMN thread=new YMN(new OMN(RunSync),itemHandler,handler,state);
												return thread;
								}
								/// <summary>
								/// Unlike LXO.RunSync, this leaves a and b untouched. A failed PA
								/// is reported as Error when job.ZL is true and as Unchanged
								/// otherwise.
								/// </summary>
								private bool RunSync(YMN job, object state)
								{
												bool success=PA(job,state);
												PRN result;
												if (success)
																result=PRN.Changed;
												else
																result=job.ZL ? PRN.Error : PRN.Unchanged;
												// The handler is looked up in the state argument,
												// the slot JU fills with itemHandler; MXO.RunSync
												// reads the same slot as a bool.
												ZALRELIN.Device.SyncItemCompletedHandler itemHandler = state as ZALRELIN.Device.SyncItemCompletedHandler;
												if (itemHandler != null)
												{
																// Every item gets the same result and SRN.None,
																// since T carries no change kind here; BXO reports a
																// kind per item.
																foreach (T item in this)
																{
																				ZALRELIN.Device.SyncItemCompletedEventArgs e = new ZALRELIN.Device.SyncItemCompletedEventArgs(state, item, result, job.TW, job.WL, SRN.None);
																				itemHandler(job, e);
																}
												}
												return success;
								}
				
								public override KIN DL
								{ 
												get
																{ 
																return base.DL|KIN.Mobile; 
																} 
								}
								/// <summary>
								/// LooseSync here, while BXO and OXO report TightSync.
								/// </summary>
								public virtual UIN WL
								{ 
												get
																{ 
																return UIN.LooseSync; 
																} 
								}
				}
				
				/// <summary>
				/// Counterpart of LXO for DataItemList lists: the state lives in c, and the version
				/// comes from the base list's AU rather than from a counter of its own.
				/// </summary>
				internal abstract class QXO<TItem,TBase>:ZALRELIN.Device.DataItemList<TItem,TBase>,HIN
								where TItem:class,IKQ,TBase
				{
								protected EIN c=EIN.None;
								protected QXO():base(){}
								internal YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												YMN thread=new YMN(new OMN(RunSync),null,handler,state);
												return thread;
								}
								private bool RunSync(YMN job, object state)
								{
												int version = base.JU();
												bool success=false;
												// An exception from SA sets c to Failed before it is
												// rethrown, so after a throw the state does not stay
												// at the Syncing set by I.
												try
												{
																success=SA(job,state);
												}
												catch (Exception)
												{
																c = EIN.Failed;
																throw;
												}
												if (success)
																c=EIN.Synced;
												else
																c=EIN.Failed;
												return success;
								}
								public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												c=EIN.Syncing;
												YMN thread=JU(handler,state);
												bool started=thread.PL();
												return thread;
								}
								protected abstract bool SA(YMN job, object state);
								public EIN SyncState
								{
												get{return c;}
												// Settable from outside, unlike the LXO and VXO
												// states, so callers can reset or force the state
												// without a sync run.
												set{c=value;}
								}
								/// <summary>
								/// Implemented explicitly, so it is reachable only through an HIN
								/// reference; the value is the base list's AU.
								/// </summary>
								int HIN.SyncVersion
								{
												get{return base.AU;}
								}
								public virtual KIN DL
								{ 
												get
																{ 
																return KIN.Task; 
																} 
								}
				}
				
				/// <summary>
				/// Adds WXO's item-level sync to QXO, with each item reported under its own change
				/// kind taken from WY.
				/// </summary>
				internal abstract class BXO<TItem,TBase>:QXO<TItem,TBase>,FIN,DRN,CIN,HIN
						where TItem:class,IKQ,TBase
				{
								public void JU()
								{
												base.ListClear();
												c=EIN.None;
												int version = base.JU();
								}
								
								protected abstract bool PA(YMN job, object state);
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
								{
												YMN thread=JU(handler ,itemHandler, state);
												bool started=thread.PL();
												return thread;
								}
						
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return LL(handler,null,state); 
								}

								internal YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
								{
												YMN thread=new YMN(new OMN(RunSync),itemHandler,handler,state);
												return thread;
								}
								/// <summary>
								/// As in WXO.RunSync, c is left unchanged; only QXO.RunSync,
								/// reached through I, sets it.
								/// </summary>
								private bool RunSync(YMN job, object state)
								{
												bool success=PA(job,state);
												bool changed=success;
												PRN outcome;
												if (changed)
																outcome=PRN.Changed;
												else if (job.ZL)
																outcome=PRN.Error;
												else
																outcome=PRN.Unchanged;
												PRN result=outcome;
												
												ZALRELIN.Device.SyncItemCompletedHandler itemHandler=state as ZALRELIN.Device.SyncItemCompletedHandler;
												if (itemHandler!=null)
												{
																// Items are reported with a type taken from WY; any
																// value other than added, modified or deleted is reported as None.
																foreach (TItem item in this)
																{
																				SRN type;
																				switch (item.WY)
																				{
																								case RKQ.Added:
																												type = SRN.Add;
																												break;
																								case RKQ.Modified:
																												type = SRN.Update;
																												break;
																								case RKQ.Deleted:
																												type = SRN.Delete;
																												break;
																								default:
																												type = SRN.None;
																												break;
																				}
																				ZALRELIN.Device.SyncItemCompletedEventArgs e = new ZALRELIN.Device.SyncItemCompletedEventArgs(state, item, result, job.TW, job.WL, type);
																				itemHandler(job, e);
																}
												}
												return changed;
								}
				
								public override KIN DL
								{ 
												get
																{ 
																return base.DL|KIN.Mobile; 
																} 
								}
								public virtual UIN WL
								{ 
												get
																{ 
																return UIN.TightSync; 
																} 
								}
				}
				
				/// <summary>
				/// The same sync scheme as LXO for objects that are not lists: d holds the state
				/// and e counts finished runs.
				/// </summary>
				internal abstract class VXO:HIN
				{
								protected EIN d;
								protected int e;
								protected abstract bool SA(YMN job, object state);
								protected VXO()
								{
								}
								
								internal YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												YMN thread=new YMN(new OMN(RunSync),null,handler,state);
												return thread;
								}
								private bool RunSync(YMN job, object state)
								{
												bool success=SA(job,state);
												if (success)
																d=EIN.Synced;
												else
																d=EIN.Failed;
												e+=1;
												return success;
								}
								/// <summary>
								/// Runs the sync with no handler and no state. With a parent job
								/// the run is handed to parent.NB and its result returned; without
								/// one, the job's own OB gives the result. Unlike I, d is not set
								/// to Syncing first.
								/// </summary>
								public bool JU(YMN parent)
								{
												YMN thread=JU(null,null);
												if (parent!=null)
																return parent.NB(thread);
												else
																return thread.OB();
								}
								public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												d=EIN.Syncing;
												YMN thread=JU(handler,state);
												bool started=thread.PL();
												return thread;
								}
								public EIN SyncState
								{
												get{return d;}
								}
								public int SyncVersion
								{
												get{return e;}
								}
								public virtual KIN DL
								{ 
												get
																{ 
																return KIN.Task; 
																} 
								}
				}
				
				/// <summary>
				/// Extends VXO with an item-level sync (LL), a local sync (SW) and a mode switch
				/// (XW) that picks between them and the mobile sync in I.
				/// </summary>
				internal abstract class OXO:VXO,FIN,DRN,CIN,HIN
				{
								protected abstract bool PA(YMN job, object state);
								protected OXO():base(){}
								/// <summary>
								/// Same as VXO.JU(parent), but the job runs PA through the
								/// three-argument JU; having the same signature, it hides VXO's
								/// version for calls made through an OXO reference, while calls
								/// through a VXO reference still reach SA.
								/// </summary>
								public bool JU(YMN parent)
								{
												YMN thread=JU(null,null,null);
												if (parent!=null)
																return parent.NB(thread);
												else
																return thread.OB();
								}
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
								{
												YMN thread=JU(handler ,itemHandler, state);
												bool started=thread.PL();
												return thread;
								}
						
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return LL(handler,null,state); 
								}

								internal YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
								{
												YMN thread=new YMN(new OMN(RunSync),itemHandler,handler,state);
												return thread;
								}
								/// <summary>
								/// Returns PA's result without touching d or e; only I's path
								/// through VXO.RunSync records state and version.
								/// </summary>
								private bool RunSync(YMN job, object state)
								{
												return PA(job,state);
								}
								
								/// <summary>
								/// The job is started here, as the mobile sync is in I.
								/// </summary>
								public XJN SW(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												YMN thread=new YMN(new OMN(RunLocalSync),null,handler,state);
												thread.PL();
												return thread;
								}
								/// <summary>
								/// Success sets d to Synced, so a later XW with SJP.Z skips the
								/// mobile download; failure leaves d as it was.
								/// </summary>
								private bool RunLocalSync(YMN job, object state)
								{
												bool success=VZ(job,state);
												if (success)
																d=EIN.Synced;
												return success;
								}
								/// <summary>
								/// Hook for the local pass; the default reports success without
								/// doing anything, so SW on a subclass that doesn't override it
								/// just marks the object Synced.
								/// </summary>
								protected virtual bool VZ(YMN job, object state)
								{
												return true;
								}
								/// <summary>
								/// I (local) only finishes at once without reading anything. Z (mobile)
								/// downloads only when not already Synced. Both flags together run
								/// the local pass. Any other value throws.
								/// </summary>
								public XJN XW(SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												switch (mode)
												{
																case SJP.I:
																				return new VJN(true, handler, state);
																case SJP.Z:
																				if (SyncState == EIN.Synced)
																				{
																								return new VJN(true, handler, state); //then don't download anything
																				}
																				else
																				{
																								return this.I(handler, state);//go retrieve from mobile
																				}
																case SJP.I | SJP.Z:
																				return SW(handler, state);
																default:
																				throw new ArgumentOutOfRangeException(OHO.I(1));
												}
								} 
								public XJN NW(SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return null;
								}
						
								public override KIN DL
								{ 
												get
																{ 
																return base.DL|KIN.Mobile; 
																} 
								}
								public virtual UIN WL
								{ 
												get
																{ 
																return UIN.TightSync; 
																} 
								}
				}
				
				
				/// <summary>
				/// One backup folder on disk, read lazily: the constructor only stores the path,
				/// and JL() must return true before Status, Manifest, Files or FindFile give useful
				/// values.
				/// </summary>
				public class SXO	:	WXP
				{
								string displayName = string.Empty;
								string folder=string.Empty;
								DateTime lastBackupDate = DateTime.Now;
								bool isEncrypted = false;
								FRO device;
								ZALRELIN.Device.iTunesBackup.StatusRecord status;
								ZALRELIN.Device.iTunesBackup.MainFestRecord manifest;
								bool isValid;
								bool usesHashedFolders;
								List<BQL> files;
								public SXO(string path)
								{
												folder = path;
								}
								/// <summary>
								/// Once a call has set isValid to true, later calls return true at
								/// once without reading the disk; a false result is not cached, so
								/// each later call checks again.
								/// </summary>
								public bool JL()
								{
												try
												{
																if (isValid)
																				return isValid;

																string infoPath = Path.Combine(Z,OHO.I (16));
																string indexPath = Path.Combine(Z,OHO.I (37));
																string alternateIndexPath = Path.Combine(Z,OHO.I (64));
																bool hasIndex = File.Exists(indexPath);
																bool hasAlternateIndex = File.Exists(alternateIndexPath);
																// The folder needs the info file plus at least one
																// of the two index files; when both index files
																// exist, the alternate one is read later.
																if (File.Exists(infoPath))
																{
																				if (!hasIndex && !hasAlternateIndex)
																				{
																								isValid = false;
																								return isValid;
																				}
																}
																else
																{
																				isValid = false;
																				return isValid;
																}

																// LoadRecord hands back a default record instead of
																// throwing when a file is missing or unreadable, so
																// the steps below may see empty fields.
																status = LoadRecord<ZALRELIN.Device.iTunesBackup.StatusRecord>(OHO.I (87));
																manifest = LoadRecord<ZALRELIN.Device.iTunesBackup.MainFestRecord>(OHO.I (112));
																// Values from the info plist overwrite the
																// manifest's IMEI, display name and version; a
																// failure stops this block silently and keeps
																// whatever was set before it.
																try
																{
																				FRX info = FRX.FromFile(infoPath);

																				if (info.ContainsKey(OHO.I (141)))
																								manifest.IMEI = info[OHO.I (141)].ToString ();
																
																				if (info.ContainsKey(OHO.I (150)))
																								manifest.DisplayName = info[OHO.I (150)].ToString ();
																				
																				if (info.ContainsKey(OHO.I (175)))
																								manifest.MyiTunesVersion = new Version(info[OHO.I (175)].ToString ());			
																				if (info.ContainsKey(OHO.I (150)))
																								displayName = info[OHO.I (150)].ToString ();
																}
																catch
																{}
																// The same info file is then read as a
																// MainFestRecord, and its fields overwrite those
																// just set. If new Version throws on a null or
																// malformed iTunesVersion, the display name and date
																// below are skipped, but the manifest's IMEI and
																// display name are already replaced.
																try
																{
																				ZALRELIN.Device.iTunesBackup.MainFestRecord infoRecord = LoadRecord<ZALRELIN.Device.iTunesBackup.MainFestRecord>(OHO.I (16));
																				manifest.IMEI = infoRecord.IMEI;
																				manifest.DisplayName = infoRecord.DisplayName;
																				manifest.MyiTunesVersion = new Version(infoRecord.iTunesVersion);
																				displayName = infoRecord.DisplayName;
																				lastBackupDate = infoRecord.LastBackupDate;
																}
																catch
																{}
																// Must be set before PrimaryFilePath and AL are
																// read, since JL(string) picks the folder layout
																// from it. A status version of 3.0 or higher means
																// the hashed layout; a null or malformed version
																// throws and sends control to the outer catch, which
																// returns false.
																usesHashedFolders = new Version(status.Version).Major >= 3;
																// Both properties return an empty string for a
																// missing file, and File.Exists on an empty string
																// is false, so either file missing fails the check.
																if (!File.Exists(PrimaryFilePath)
																				|| !File.Exists(AL))
																{
																				isValid = false;
																				return isValid;
																}

																isValid=true;
																// The status record's date, converted to local time,
																// replaces any date taken from the info record.
																lastBackupDate = status.Date.ToLocalTime();
																isEncrypted = manifest.IsEncrypted;

																string location; 
																if (hasAlternateIndex)
																				location = alternateIndexPath;
																else
																				location = indexPath;
																BackupManifest index=new BackupManifest(location);
																files = new List<BQL>(index.Files.Values);
																return true;
												}
												catch(Exception ex)
												{
																Trace.WriteLine(ex);
																return false;
												}
								}
						
								/// <summary>
								/// Starts from a default T, so the caller gets an empty record
								/// rather than an exception when the file is missing or unreadable;
								/// T therefore needs the public parameterless constructor that
								/// Activator.CreateInstance&lt;T&gt; requires.
								/// </summary>
								private T LoadRecord<T>(string fileName) where T:class
								{
												T record=Activator.CreateInstance<T>() ;
												try
												{
																string path=Path.Combine(folder,fileName);

																FRX plist =FRX.FromFile(path);
																if (plist!=null)
																{
																				FRX cleaned = new FRX();
																				// Every key has two strings from the OHO table
																				// removed before WMX.I turns the cleaned dictionary
																				// into a T.
																				foreach (KeyValuePair<string,object> row in plist)
																				{
																								cleaned.Add(row.Key.Replace(OHO.I (204), string.Empty).Replace(OHO.I (207), string.Empty),row.Value);
																				}
																				WMX serializer=new WMX();
																				record=serializer.I(cleaned,typeof(T)) as T ;
																}
												}
												catch (Exception ex)
												{
																string message = ex.Message;
												}
												return record;
								}
						
								/// <summary>
								/// In the hashed layout, the name's first two characters are passed
								/// to KEN.I as a separate part along with the folder and the full
								/// name; a name starting "3d" passes "3d". A name shorter than two
								/// characters makes Substring throw. In the other layout the file
								/// sits directly in the folder.
								/// </summary>
								public string JL(string fileName)
								{
												if (usesHashedFolders)
																return KEN.I(Z, fileName.Substring(0,2), fileName);
												else
																return Path.Combine(Z, fileName);
								}
								public ZALRELIN.Device.iTunesBackup.StatusRecord Status
								{
												get{return status;}
								}
								public List<BQL> Files
								{
												get{return files;}
								}
								public ZALRELIN.Device.iTunesBackup.MainFestRecord Manifest
								{
												get{return manifest;}
								}
								/// <summary>
								/// Each of these path properties resolves a fixed name from the OHO
								/// table through JL(string) and returns an empty string, not null,
								/// when the file is absent; the result depends on the
								/// usesHashedFolders value set by JL().
								/// </summary>
								public string PrimaryFilePath
								{
												get
																{
																				string path = JL(OHO.I (210));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string AL
								{
												get
																{
																				string path = JL(OHO.I (291));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string TL
								{
												get
																{
																				string path = JL(OHO.I (372));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string HL
								{
												get
																{
																				string path = JL(OHO.I (453));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string ZL
								{
												get
																{
																				string path = JL(OHO.I (534));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string GL
								{
												get
																{
																				string path = JL(OHO.I (615));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string YL
								{
												get
																{
																				string path = JL(OHO.I (696));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								/// <summary>
								/// EL and KL look under the user's Music folder rather than the
								/// backup folder, so the layout does not affect them.
								/// </summary>
								public string EL
								{
												get
																{
																				string path = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyMusic),OHO.I (777));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string KL
								{
												get
																{
																				string path = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyMusic),OHO.I (840));
																				if (File.Exists(path))
																				{
																								Trace.WriteLine(OHO.I (891) + path);
																								return path;
																				}
																				Trace.WriteLine(OHO.I (950));
																				return string.Empty;
																}
								}
								public string FL
								{
												get
																{
																				string path = JL(OHO.I (1007));
																				if (File.Exists(path))
																								return path;
																				return string.Empty;
																}
								}
								public string I{get{return displayName;}}
						
								public string Z{get{return folder;}}
						
								public DateTime DL{get{return lastBackupDate;}}
								public bool QL{get{return isEncrypted;}}
								/// <summary>
								/// Created on first read and then kept; FRO gets this backup and
								/// false, whereas XXO.nb passes true.
								/// </summary>
								public YMP WL
								{
												get
																{
																				if (device==null)
																								device=new FRO(this, false);
																				return device;
																}
								}
						
								/// <summary>
								/// Acts only once WL has created the device: it disposes the device
								/// and then deletes the whole backup folder recursively. If WL was
								/// never read, nothing is deleted.
								/// </summary>
								public void LL()
								{
												if (device!=null)
												{
																device.Dispose();
																device=null;
																Directory.Delete(Z,true);
												}
								}
								
								/// <summary>
								/// Needs Files, so JL() must have succeeded first. Returns an empty
								/// string when no entry's DL equals the prefixed name exactly, a
								/// path when a file is found on disk, and null when a matching
								/// entry exists but no file for it does.
								/// </summary>
								public string FindFile(string name)
								{
												FileMatcher matcher=new FileMatcher();
												matcher.pattern = OHO.I(1088) + name;
												BQL entry = Files.Find(new Predicate<BQL>(matcher.IsMatch));
												if (entry==null)
												{
																return string.Empty;
												}
												if (string.IsNullOrEmpty(entry.I))
												{
																matcher.pattern = OHO.I(1101) + name;
																// FindAll builds the candidate list before the loop,
																// so overwriting pattern with a path inside the loop
																// doesn't change which entries are tried; the next
																// search sets pattern again first.
																List<BQL> candidates=Files.FindAll(new Predicate<BQL>(matcher.ContainsPattern));
																foreach (BQL candidate in candidates)
																{
																				if (!string.IsNullOrEmpty(candidate.I))
																				{
																								matcher.pattern=JL(candidate.I);
																								if (File.Exists(matcher.pattern))
																								{
																												return matcher.pattern;
																								}
																				}
																}
																matcher.pattern = OHO.I(1162) + name;
																candidates=Files.FindAll(new Predicate<BQL>(matcher.ContainsAlternatePattern));
																foreach (BQL candidate in candidates)
																{
																				if (!string.IsNullOrEmpty(candidate.I))
																				{
																								matcher.pattern=JL(candidate.I);
																								if (File.Exists(matcher.pattern))
																								{
																												return matcher.pattern;
																								}
																				}
																}
												}
												// Reached also when the pattern searches find
												// nothing. An entry with an empty name then gives
												// null in either layout.
												matcher.pattern=string.IsNullOrEmpty(entry.I) ? string.Empty : JL(entry.I);
												if (File.Exists(matcher.pattern))
												{
																return matcher.pattern;
												}
												Trace.WriteLine(OHO.I(1223) + name);
												return null;
								}
						
								/// <summary>
								/// Holds the pattern read by the Predicate delegates, so one
								/// instance serves all three searches, with pattern changed between
								/// them.
								/// </summary>
								private sealed class FileMatcher
								{
												public string pattern = string.Empty;
												public bool IsMatch(BQL file)
												{
																return file.DL == this.pattern;
												}

												public bool ContainsPattern(BQL file)
												{
																return file.DL.Contains(this.pattern);
												}

												public bool ContainsAlternatePattern(BQL file)
												{
																return file.DL.Contains(this.pattern);
												}
								} 
				}
			
				/// <summary>
				/// Calendar and event lists of one FRO, refreshed together from the device by a
				/// child FXO job.
				/// </summary>
				internal class MXO	:	SIP,CIN,HIN,FIN
				{
								[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
								TXO events=null;
								[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
								AXO calendars=null;	
								[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
								FRO device=null;
								[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
								EIN syncState=EIN.None;
						
								/// <summary>
								/// Device is set before the lists are built, so anything the AXO
								/// and TXO constructors read from this object already sees the
								/// owner.
								/// </summary>
								public MXO(FRO owner)
								{
												Device=owner;
												Calendars = new AXO(this);
												Events = new TXO(this);								
								}
						
								public TXO Events
								{
												get
												{
																return events;
												}
												private set
												{
																events=value;
												}
								}
								public AXO Calendars
								{
												get
												{
																return calendars;
												}
												private set
												{
																calendars=value;
												}
								}
								IIP SIP.FQ
								{
												get{return Calendars;}
								}
								RIP SIP.KQ
								{
												get{return Events;}
								}
								public FRO Device
								{
												get
												{
																return device;
												}
												private set
												{
																device=value;
												}
								}
								public EIN SyncState{get{return syncState;}private set{syncState=value;}}
								/// <summary>
								/// Sum of both lists' AU values; for example, 4 and 7 give 11.
								/// </summary>
								public int SyncVersion
								{ 
												get
												{ 
																return Events.AU + Calendars.AU;
												} 
								}
								public KIN DL{get{return KIN.All;}}
								public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												YMN thread=JU(true, handler,state);
												thread.PL();
												return thread; 
								}
								/// <summary>
								/// refresh is passed in the slot that RunSync reads back as its
								/// state.
								/// </summary>
								public YMN JU(bool refresh, ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return new YMN(new OMN(RunSync),refresh,handler,state);
								}
								/// <summary>
								/// Both lists are emptied before the calendar job runs under this
								/// job through NB, and changes are accepted on both whatever the
								/// outcome. If NB throws, SyncState stays Syncing.
								/// </summary>
								private bool RunSync(YMN job, object state)
								{
												SyncState=EIN.Syncing;
												// Unboxing throws if state is null or not a bool.
												bool refresh=(bool)state;
												bool success=false;
												Calendars.ListClear();
												Events.ListClear();
												
												// Needs Device and its ZW.YL to be reachable; the
												// calendar job gets this object and that value.
												FXO calendarJob=new FXO(this,Device.ZW.YL);
												success=job.NB(calendarJob);
												Calendars.AcceptChanges();
												Events.AcceptChanges();
												if (success)
																SyncState=EIN.Synced;
												else
																SyncState=EIN.Failed;
												return success;
								}
								public XJN SW(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return null;
								}
								public XJN XW(SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return null;
								}
								private void OnRefreshCompleted(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
								{
												if (e.Result==PRN.Changed)
												{
																Calendars.ListClear();
																Events.ListClear();
																SyncState=EIN.Synced;
												}
												else
												{
																SyncState=EIN.Failed;
												}
								}
								public UIN WL{get{return UIN.Mobile;}}
								public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state)
								{
												return null;
								}
								private void OnCommitCompleted(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
								{
												if (e.Result==PRN.Changed)
												{
																Calendars.AcceptChanges();
																Events.AcceptChanges();
												}
								}
				}
}
