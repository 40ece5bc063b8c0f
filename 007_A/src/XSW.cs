/*
 * Represents one playlist entry that refers to an album id and a parent id with an order value,
 * stored as a PSW record in the inherited QT. The two ids form the composite SSW key that OSW.DN
 * searches by. The entry also keeps its playlist and settable Media and Folder links. Sync calls
 * throw NotSupportedException.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;

namespace A
{
    internal class XSW : XKQ<XSW.PSW>, GJP, RJP
    {
        UXP media;

        ANP folder;

        VSW playlist;

        public XSW(VSW playlist, int albumId, int parentId, int order)
        {
            // The key takes parentId first and albumId second, so a caller must build
            // SSW(parentId, albumId) to find this entry.
            base.QT = new PSW
            {
                I = new SSW(parentId, albumId),
                DL = albumId,
                Z = parentId,
                ai = order,
            };
            this.playlist = playlist;
        }

        public XSW(VSW playlist, int albumId, int parentId)
            : this(playlist, albumId, parentId, 0)
        {
        }

        public XSW.SSW NL
        {
            get { return base.QT.I; }
        }

        public int EX
        {
            get { return base.QT.Z; }
        }

        object RJP.NL
        {
            get { return base.QT.I; }
        }

        object GJP.BZ
        {
            get { return base.QT.DL; }
        }

        public int BZ
        {
            get { return base.QT.DL; }
        }

        object GJP.EX
        {
            get { return base.QT.Z; }
        }

        public int Order
        {
            get { return base.QT.ai; }
            set { base.QT.ai = value; }
        }

        public UXP Media
        {
            get { return this.media; }
            set { this.media = value; }
        }

        public ANP Folder
        {
            get { return this.folder; }
            set { this.folder = value; }
        }

        #region GJP 成员

        public XJN LL(SyncItemCompletedHandler itemCompleted, object state)
        {
            throw new NotSupportedException();
        }

        #endregion

        public class PSW : NKQ
        {
            public SSW I;

            public int Z;
            public int DL;
            public System.Int32 ai;
        }

        /// <summary>
        /// Value key of two longs; two keys are equal only when both parts match, and Equals is
        /// false for anything that is not an SSW.
        /// </summary>
        public struct SSW
        {
            long first;
            long second;

            public SSW(long first, long second)
            {
                this.first = first;
                this.second = second;
            }

            public override bool Equals(object other)
            {
                return (other is SSW) && (((SSW)other) == this);
            }

            public static bool operator ==(SSW left, SSW right)
            {
                return left.first == right.first && left.second == right.second;
            }

            public static bool operator !=(SSW left, SSW right)
            {
                return !(left == right);
            }

            /// <summary>
            /// Equal keys give equal hashes. For first 3 and second 1, RotateLeft gives 1&lt;&lt;8
            /// | 1&gt;&gt;24 = 256, and 3 ^ 256 = 259.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)(first ^ RotateLeft(second, 8));
            }

            public static Int64 RotateLeft(Int64 value, int shift)
            {
                // The shift is reduced modulo 32, so a shift of 40 acts as 8.
                shift %= 32;
                return (Int64)((value << shift) | (value >> (32 - shift)));
            }
        }
    }
}
