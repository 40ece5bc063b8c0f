/*
 * Adds column, path and kind properties. CurrentRunningApps stays null until IW first runs, and
 * after that IW clears and refills the same list on each call.
 */
using System.Collections.Generic;
using ZALRELIN.Device;
using A;
namespace A
{
    internal partial class IO
    {
        public string[] JW
        {
            get { return _internalColumns; }
        }
        /// <summary>
        /// Get the local apk path.
        /// </summary>
        public JXP AW
        {
            get { return null; }
        }

        public NNP TW
        {
            get { return NNP.All; }
        }

        /// <summary>
        /// 得到当前正在运行的程序的包名列表
        /// </summary>
        public List<ENP> CurrentRunningApps { get; private set; }
    }
}
