// Stand-in for macOS's Cocoa (Xamarin.Mac's Foundation, ObjCRuntime and CoreGraphics), not the real
// thing: only the types and members that QuintusCocoa calls or overrides.
using System;

namespace Foundation
{
	public class NSObject : IDisposable
	{
		public NSObject ()
		{
		}

		protected NSObject (IntPtr handle)
		{
		}

		public NSObject Self => this;

		public void Dispose ()
		{
		}
	}

	public class NSNotification : NSObject
	{
	}

	/// <summary>
	/// The name under which the storyboard finds a class.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; }
	}

	/// <summary>
	/// The selector under which Cocoa calls a method.
	/// </summary>
	[AttributeUsage (AttributeTargets.Method)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) { Selector = selector; }
		public string Selector { get; }
	}

	public class ActionAttribute : ExportAttribute
	{
		public ActionAttribute (string selector) : base (selector) { }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class OutletAttribute : Attribute
	{
	}
}

namespace ObjCRuntime
{
	public class Selector
	{
		public Selector (string name) { Name = name; }
		public string Name { get; }
	}
}

namespace CoreGraphics
{
	public struct CGSize
	{
		public CGSize (nfloat width) { Width = width; }
		public nfloat Width { get; }
	}
}
