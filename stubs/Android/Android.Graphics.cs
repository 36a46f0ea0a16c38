// Stand-in of the Android host's Android.Graphics namespaces (Color, Bitmap, Canvas, Paint ...),
// for running the app on Mono. A bitmap keeps only its size; a canvas records what is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int mArgb;

		public Color(int argb)
		{
			mArgb = argb;
		}

		public int ToArgb() => mArgb;
		public byte A => (byte)(mArgb >> 24);
		public byte R => (byte)(mArgb >> 16);
		public byte G => (byte)(mArgb >> 8);
		public byte B => (byte)mArgb;

		public static Color Transparent => new Color(0);
		public static Color White => new Color(unchecked((int)0xffffffff));
		public static Color DarkGray => new Color(unchecked((int)0xffa9a9a9));
		public static Color Red => new Color(unchecked((int)0xffff0000));
		public static Color Lime => new Color(unchecked((int)0xff00ff00));

		public static Color Argb(int alpha, int red, int green, int blue)
		{
			return new Color((alpha & 0xff) << 24 | (red & 0xff) << 16 | (green & 0xff) << 8 | (blue & 0xff));
		}

		public static Color Rgb(int red, int green, int blue) => Argb(255, red, green, blue);

		// "#RRGGBB" or "#AARRGGBB".
		public static Color ParseColor(string colorString)
		{
			var hex = colorString.TrimStart('#');
			// Android also accepts colour names such as red and throws IllegalArgumentException on
			// bad input; here only hex digits parse, and anything else throws the exception from
			// int.Parse.
			int value = int.Parse(hex, NumberStyles.HexNumber);
			return new Color(hex.Length == 6 ? value | unchecked((int)0xff000000) : value);
		}

		public override string ToString() => "#" + mArgb.ToString("X8");
	}

	public class Point : Java.Lang.Object
	{
		public int X;
		public int Y;

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	public class RectF : Java.Lang.Object
	{
		public float Left, Top, Right, Bottom;

		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	[Flags]
	public enum PaintFlags { StrikeThruText = 16 }

	public class Paint : Java.Lang.Object
	{
		public Color Color { get; set; }
		public bool AntiAlias { get; set; }
		public float TextSize { get; set; }
		public PaintFlags Flags { get; set; }
	}

	public class Bitmap : Java.Lang.Object
	{
		public sealed class Config : Java.Lang.Object
		{
			public static readonly Config Argb4444 = new Config();
			public static readonly Config Rgb565 = new Config();
		}

		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }
		public int Height { get; }
		public bool IsRecycled { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			return new Bitmap(width, height);
		}

		public void Recycle() => IsRecycled = true;

		// Reads the size of an encoded image; null when it is not one.
		internal static Bitmap Decode(Stream stream)
		{
			try
			{
				using (var image = System.Drawing.Image.FromStream(stream))
					return new Bitmap(image.Width, image.Height);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public Bitmap.Config InPreferredConfig { get; set; }
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			return Bitmap.Decode(new MemoryStream(data, offset, length));
		}

		/// <summary>
		/// The options are ignored here, unlike Android, which decodes in the preferred config.
		/// </summary>
		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			try
			{
				using (var stream = File.OpenRead(pathName))
					return Bitmap.Decode(stream);
			}
			catch (IOException)
			{
				return null;
			}
		}
	}

	// Records what is drawn on it, for the host to read back.
	public class Canvas : Java.Lang.Object
	{
		public Canvas()
		{
		}

		public Canvas(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }
		public readonly List<string> Drawn = new List<string>();

		static string N(float f) => f.ToString("0.#", CultureInfo.InvariantCulture);

		/// <summary>
		/// The corner radii are not recorded, so two rectangles that differ only in rx or ry leave
		/// the same entry.
		/// </summary>
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
		{
			Drawn.Add("rect(" + N(rect.Left) + "," + N(rect.Top) + "," + N(rect.Right) + "," + N(rect.Bottom) + " " + paint.Color + ")");
		}

		public void DrawText(string text, float x, float y, Paint paint)
		{
			Drawn.Add("text('" + text + "' " + N(x) + "," + N(y) + " " + paint.Color + ")");
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }
	}
}
