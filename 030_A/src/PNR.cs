/*
 * Copies pixel data into a PNR, either from a locked Bitmap or from an HMR source, and turns a PNR
 * or any ONR back into a VNR. The Bitmap path keeps 32bpp ARGB and locks every other format as
 * 24bpp RGB, then copies stride times height bytes. The HMR path reads size, format, stride and a
 * header structure from the source. It makes the stride negative when the header's DL field is
 * positive. Width, Height, Stride, PixelFormat and Bits are exactly the values the VNR constructor
 * takes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace A
{
    public partial class PNR : ONR
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int Stride { get; set; }

        public int PixelFormat { get; set; }

        public int Reserved { get; set; }

        public byte[] Bits { get; set; }

        public static PNR I(Bitmap bitmap)
        {
            PNR nr = null;
            Rectangle rectangle1 = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            System.Drawing.Imaging.PixelFormat format1 = bitmap.PixelFormat;
            if (format1 != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                format1 = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            }
            BitmapData data = bitmap.LockBits(rectangle1, ImageLockMode.ReadOnly, format1);
            if (data != null)
            {
                nr = new PNR();
                nr.Width = data.Width;
                nr.Height = data.Height;
                nr.PixelFormat = (int)data.PixelFormat;
                nr.Stride = data.Stride;
                nr.Reserved = data.Reserved;
                // Math.Abs keeps the byte count positive when the locked stride is negative; row
                // padding is copied along with the pixels.
                nr.Bits = OYR.I(Math.Abs(data.Stride) * data.Height);
                Marshal.Copy(data.Scan0, nr.Bits, 0, (int)XYR.I(nr.Bits));
                bitmap.UnlockBits(data);
            }
            return nr;
        }

        public static PNR I(HMR source)
        {
            PNR nr = null;
            int width = source.GL();
            int height = source.YL();
            // A width or height of zero or less returns null.
            if (width > 0)
            {
                if (height > 0)
                {
                    nr = new PNR();
                    nr.Width = width;
                    nr.Height = height;
                    nr.PixelFormat = (int)KAR.Z(source.EL());
                    IntPtr headerPtr = source.UL();
                    IZR header = new IZR();
                    RYR.I(ref header);
                    header.id = Marshal.SizeOf(header);
                    // The header actually used is the one read from the pointer the source
                    // returns.
                    header = (IZR)Marshal.PtrToStructure(headerPtr, typeof(IZR));
                    nr.Stride = source.FL();
                    // A negative stride makes the VNR constructor copy rows in their stored order
                    // rather than reversing them.
                    if (header.DL > 0)
                    {
                        nr.Stride = -nr.Stride;
                    }
                    nr.Bits = OYR.I(source.KL());
                    Marshal.Copy(source.DW(), nr.Bits, 0, (int)XYR.I(nr.Bits));
                }
            }
            return nr;
        }

        public VNR I()
        {
            VNR result = new VNR(this.Width, this.Height, (System.Drawing.Imaging.PixelFormat)this.PixelFormat, this.Stride, this.Bits);
            return result;
        }

        public Bitmap kq()
        {
            return PNR.kr(this);
        }

        /// <summary>
        /// Returns null for a null source.
        /// </summary>
        public static VNR I(ONR source)
        {
            if (source != null)
            {
                VNR result = new VNR(source.Width, source.Height, (System.Drawing.Imaging.PixelFormat)source.PixelFormat, source.Stride, source.Bits);
                return result;
            }
            return null;
        }
    }
}
