// Stand-in of the Java runtime classes of the Android host (Java.*), for running the app on Mono.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object : IJavaObject, IDisposable
	{
		public Object()
		{
		}

		/// <summary>
		/// Keeps the handle as given and ignores transfer, unlike Xamarin.Android, which takes its
		/// own JNI reference as transfer directs.
		/// </summary>
		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; protected set; }

		/// <summary>
		/// Only runs the empty Dispose(bool) here; in Xamarin.Android Dispose also releases the
		/// object's JNI reference.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public static implicit operator Object(string value)
		{
			return value == null ? null : new String(value);
		}

		public static implicit operator Object(int value)
		{
			return new Integer(value);
		}
	}

	public sealed class String : Object
	{
		readonly string mValue;

		public String(string value)
		{
			mValue = value;
		}

		public override string ToString()
		{
			return mValue;
		}

		public override bool Equals(object obj) => obj is String other && other.mValue == mValue;
		public override int GetHashCode() => mValue?.GetHashCode() ?? 0;
	}

	public sealed class Integer : Object
	{
		readonly int mValue;

		public Integer(int value)
		{
			mValue = value;
		}

		public override string ToString() => mValue.ToString();
		public override bool Equals(object obj) => obj is Integer other && other.mValue == mValue;
		public override int GetHashCode() => mValue;
	}

	public static class Math
	{
		public static int Round(float value)
		{
			return (int)System.Math.Floor(value + 0.5f);
		}
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public static readonly Locale TraditionalChinese = new Locale("zh", "TW");

		public Locale(string language, string country)
		{
			Language = language;
			Country = country;
		}

		public string Language { get; }
		public string Country { get; }
	}
}

namespace Java.Interop
{
	// Only imported by the app.
	[AttributeUsage(AttributeTargets.Method)]
	public class ExportAttribute : Attribute
	{
	}
}
