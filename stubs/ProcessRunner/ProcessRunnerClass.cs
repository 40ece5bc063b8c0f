// Stand-in for the COM class of the native process runner (an outside helper that runs a program,
// elevated when asked, behind 011's IProcessRunner/IProcessRunner2 in ANM.cs). The interfaces name
// it as their coclass; no file creates it or calls a member of it, so it holds none.
namespace ZALRELIN.Device
{
    public class ProcessRunnerClass
    {
    }
}
