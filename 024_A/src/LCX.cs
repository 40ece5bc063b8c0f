/*
 * LCX is DCX with a file as the destination: when the task runs, it creates the parent folder if
 * needed, creates the file, sets it as the base destination c and runs the base copy.
 */
using System;
using System.IO;

namespace A
{
    public class LCX : DCX
    {
        private string filePath;

        public LCX(System.Runtime.InteropServices.ComTypes.IStream stream, String path, Int32 bufferSize, ZALRELIN.Device.IAsyncTaskCompletedEventHandler completed, Object state)
            : base(stream, null, bufferSize, completed, state)
        {
            filePath = path;
        }

        protected override Boolean I(Object state)
        {
            FileInfo file = new FileInfo(filePath);
            if (!file.Directory.Exists)
                file.Directory.Create();

            // c is assigned only here, so the base copy writes into this file, and the using block
            // closes it whether the copy returns or throws.
            using (Stream output = c = file.Create())
                return base.I(state);
        }
    }
}
