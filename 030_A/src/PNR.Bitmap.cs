using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace A
{
	public partial class PNR
	{
		/// <summary>
		/// The image as a bitmap of its pixel format. A negative stride marks bottom-up rows, whose
		/// last row comes first in Bits.
		/// </summary>
		public static Bitmap kr(PNR image)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height, (PixelFormat)image.PixelFormat);
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
			try
			{
				int rowSize = Math.Min(Math.Abs(image.Stride), Math.Abs(data.Stride));
				for (int row = 0; row < image.Height; row++)
				{
					int sourceRow = image.Stride < 0 ? image.Height - 1 - row : row;
					Marshal.Copy(image.Bits, sourceRow * Math.Abs(image.Stride), new IntPtr(data.Scan0.ToInt64() + (long)row * data.Stride), rowSize);
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
			return bitmap;
		}
	}
}
