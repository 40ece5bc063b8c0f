/*
 * Carries a cancelable device event's arguments: source, path and options are fixed at
 * construction, along with a copy of path passed through NKN.I, while handlers can reset the
 * target and Handled.
 */
using ZALRELIN;
using C;
namespace A { 
public class DWL:Device.CancelableEventArgs
{
private string normalizedPath; 
private string source; 
private string target; 
private string path; 
private TUX options; 
private bool handled; 
/// <summary>
/// Options default to OXL.I when omitted.
/// </summary>
public DWL(string source,string path,string target):this(source,path,target,OXL.I){} 
public DWL(string source,string path,string target,TUX options)
{
this.normalizedPath=NKN.I(path);
this.source=source;
this.path=path;
this.target=target;
this.options=options;
} 
public string BL
{
get
{
return normalizedPath;
} 
} 
public string VL
{
get
{
return source;
} 
} 
public string OL
{
get
{
return target;
} 
set
{
target=value;
} 
} 
public string PL
{
get
{
return path;
} 
} 
public TUX Options
{
get
{
return options;
} 
} 
public bool Handled
{
get
{
return handled;
} 
set
{
handled=value;
} 
} 
} 
} 
