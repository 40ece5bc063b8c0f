/*
 * Releases an object that may be a COM object. If MTW.I yields an IComObjectAlive, that is
 * disposed; otherwise the IDisposable that JTW.I yields is disposed. Any exception from this is
 * logged to Trace, and a runtime callable wrapper then has all its references dropped with
 * FinalReleaseComObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Syromex.COM;
namespace A
{
    public class XJW
    {

        public static void I(object comObject)
        {
            if (comObject != null)
            {
                try
                {
                    IComObjectAlive alive = MTW.I(comObject);
                    if (alive != null)
                    {
                        alive.Dispose();
                    }
                    else
                    {
                        IDisposable disposable = JTW.I(comObject);
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    return;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ATW.I(RTW.I(1), ex.ToString()));
                    return;
                }
                finally
                {
                    // Runs on both the success and the exception paths; failures of the final
                    // release are swallowed.
                    try
                    {
                        if (Marshal.IsComObject(comObject))
                        {
                            Marshal.FinalReleaseComObject(comObject);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
