using System.Drawing;
namespace A
{
	internal static class RectangleFitter
	{
		public static void Fit(ref Rectangle source, ref Rectangle target, VWO mode)
		{
			if (mode != VWO.Z)
			{
				if (mode != VWO.I)
				{
					return;
				}
				// E.g. source 400x300, target 200x200: 0.75 is not above 1, so height becomes 150
				// and target becomes 200x150 moved down 25.
				double ratio = (double)source.Height / (double)source.Width;
				if (ratio > (double)target.Height / (double)target.Width)
				{
					ratio = (double)target.Height / (double)source.Height;
					int width = (int)((double)source.Width * ratio);
					target = new Rectangle(target.X + (target.Width - width) / 2, target.Y, width, target.Height);
				}
				else
				{
					ratio = (double)target.Width / (double)source.Width;
					int height = (int)((double)source.Height * ratio);
					target = new Rectangle(target.X, target.Y + (target.Height - height) / 2, target.Width, height);
				}
			}
			else
			{
				double targetRatio = (double)target.Height / (double)target.Width;
				if ((double)source.Height / (double)source.Width > targetRatio)
				{
					int croppedHeight = (int)((double)source.Width * targetRatio);
					source = new Rectangle(source.X, (source.Height - croppedHeight) / 2, source.Width, croppedHeight);
				}
				else
				{
					// E.g. source 400x300 at the origin, square target: croppedWidth is 300 and
					// source becomes 300x300 at X 50.
					int croppedWidth = (int)((double)source.Height / targetRatio);
					source = new Rectangle((source.Width - croppedWidth) / 2, source.Y, croppedWidth, source.Height);
				}
			}
		}
	}
}
