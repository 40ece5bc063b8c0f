/*
 * An exception with a message and optional HResult; the parameterless form reuses the default
 * message of DirectoryNotFoundException.
 */
namespace A
{
    public class MOB : DeviceInfoException
      {
        public MOB(string I, int Z)
          : base(I)
        {
          this.HResult = Z;
        }

        public MOB(string I)
          : base(I)
          {}

        public MOB()
          : base(new System.IO.DirectoryNotFoundException().Message){}
      }
}
