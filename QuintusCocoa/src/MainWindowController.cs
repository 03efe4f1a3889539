/*
 * Forwards both the live-resize and the end-of-resize window notifications to the content
 * ViewController, whose Resize recomputes the table's column widths from the scroll view's width.
 */
using System;
using Foundation;
using AppKit;

namespace QuintusCocoa
{
	[Register ("MainWindowController")]
	public class MainWindowController : NSWindowController, INSWindowDelegate
	{
		#region Constructors
		// Called when created from unmanaged code
		public MainWindowController (IntPtr handle) : base (handle)
		{
		}

		#endregion

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
		}

		/// <summary>
		/// Relies on the content view controller being a ViewController, since the as-cast
		/// otherwise yields null.
		/// </summary>
		[Export ("windowDidEndLiveResize:")]
		public void DidEndLiveResize (NSNotification notification)
		{
			(Window.ContentViewController as ViewController).Resize ();
		}

		[Export ("windowDidResize:")]
		public void DidResize (NSNotification notification)
		{
			(Window.ContentViewController as ViewController).Resize ();
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
