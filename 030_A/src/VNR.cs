/*
 * Owns an image as a header plus unmanaged pixel memory and exposes both through HMR. The
 * constructor copies the caller's rows into co-task memory, storing them bottom-up when the given
 * stride is positive. FromBitmap locks a Bitmap as 32bpp ARGB to feed that constructor. UL
 * allocates the header block on demand and refreshes it, and OL frees both blocks, so pointers
 * from UL and DW stay valid only until disposal.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace A
{
    public class VNR : SNR, HMR
    {
        private IZR header;
        private PixelFormat pixelFormat;

        /// <summary>
        /// Allocated by the first UL call and freed by OL.
        /// </summary>
        private IntPtr headerPtr;

        private IntPtr bitsPtr;

        public VNR(int width, int height, PixelFormat pixelFormat, int stride, byte[] bits)
        {
            this.pixelFormat = pixelFormat;
            int bitCount = KAR.I(pixelFormat);
            this.header = new IZR(width, height, bitCount);
            this.bitsPtr = Marshal.AllocCoTaskMem((int)XYR.I(bits) + 4);
            // rowSize is the byte count copied per row; a stride of zero skips copying entirely.
            int rowSize = Math.Abs(stride);
            // A positive stride marks top-down rows, a negative one rows already bottom-up.
            if (stride != 0)
            {
                int source = 0;
                // For a positive stride writing starts at the last row, so the first source row
                // lands at the bottom. Example: height 3 and row size 100 put source row 0 at
                // offset 200, row 1 at 100 and row 2 at 0. A negative stride keeps the row order.
                long target = PYR.I(this.bitsPtr) + (stride > 0 ? (height - 1) * rowSize : 0);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(bits, source, SYR.I(target), rowSize);
                    source += rowSize;
                    // Subtracting stride moves up one row when stride is positive and down one row
                    // when it is negative.
                    target -= stride;
                }
            }
        }

        /// <summary>
        /// Passes the absolute stride so the constructor stores the rows bottom-up; the method
        /// reads no instance state.
        /// </summary>
        public VNR FromBitmap(Bitmap bitmap)
        {
            VNR result = null;
            Rectangle rectangle1 = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(rectangle1, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            if (data != null)
            {
                int rowSize = Math.Abs(data.Stride);
                byte[] buffer1 = OYR.I(rowSize * data.Height);
                if (data.Stride > 0)
                {
                    int target = 0;
                    // Reads start from the first locked row, so buffer1 keeps the top-down order
                    // that the constructor turns bottom-up.
                    long source = PYR.I(data.Scan0);
                    for (int i = 0; i < data.Height; i++)
                    {
                        Marshal.Copy(SYR.I(source), buffer1, target, rowSize);
                        target += rowSize;
                        source += rowSize;
                    }
                }
                result = new VNR(data.Width, data.Height, data.PixelFormat, Math.Abs(data.Stride), buffer1);
                bitmap.UnlockBits(data);
            }
            return result;
        }

        /// <summary>
        /// Each freed pointer is reset to IntPtr.Zero, the value both this method and UL compare it
        /// against.
        /// </summary>
        protected override void OL(bool disposing)
        {
            if (BYR.I(this.headerPtr, IntPtr.Zero))
            {
                Marshal.FreeCoTaskMem(this.headerPtr);
                this.headerPtr = IntPtr.Zero;
            }
            if (BYR.I(this.bitsPtr, IntPtr.Zero))
            {
                Marshal.FreeCoTaskMem(this.bitsPtr);
                this.bitsPtr = IntPtr.Zero;
            }
            base.OL(disposing);
        }

        public Size Size
        {
            get
            {
                return new Size(this.Width, this.Height);
            }
        }

        public int Width
        {
            get
            {
                return this.header.Z;
            }
        }

        /// <summary>
        /// Height, like YL, reports the header's DL without its sign.
        /// </summary>
        public int Height
        {
            get
            {
                return Math.Abs(this.header.DL);
            }
        }

        public PixelFormat PixelFormat
        {
            get
            {
                return this.pixelFormat;
            }
        }

        int HMR.GL()
        {
            return this.header.Z;
        }

        int HMR.YL()
        {
            return Math.Abs(this.header.DL);
        }

        int HMR.EL()
        {
            return this.header.ig;
        }

        int HMR.KL()
        {
            return this.header.WL;
        }

        /// <summary>
        /// The stride is WL divided by the row count, or 0 when DL is zero. Example: WL 1200 with
        /// DL -3 gives 400.
        /// </summary>
        int HMR.FL()
        {
            if (0 != this.header.DL)
            {
                return this.header.WL / Math.Abs(this.header.DL);
            }
            return 0;
        }

        /// <summary>
        /// The block is sized eight bytes beyond the structure and allocated once; every call
        /// copies the current header into it again.
        /// </summary>
        IntPtr HMR.UL()
        {
            if (QYR.I(this.headerPtr, IntPtr.Zero))
            {
                this.headerPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(this.header) + 8);
            }
            Marshal.StructureToPtr(this.header, this.headerPtr, true);
            return this.headerPtr;
        }

        IntPtr HMR.DW()
        {
            return this.bitsPtr;
        }

        /// <summary>
        /// Reports the marshalled header size, without the eight extra bytes UL allocates.
        /// </summary>
        int HMR.LW()
        {
            return Marshal.SizeOf(this.header);
        }
    }
}
