// Stand-in of the Xamarin.Android runtime glue (Android.Runtime), for running the app on Mono.
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer }

	public interface IJavaObject
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class GeneratedEnumAttribute : Attribute
	{
	}

	public static class Extensions
	{
		public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
		{
			return (T)instance;
		}
	}
}
