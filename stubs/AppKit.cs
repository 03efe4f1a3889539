// Stand-in for macOS's Cocoa (Xamarin.Mac's AppKit), not the real thing: only the types and members
// that QuintusCocoa calls or overrides. Views keep their state; NSApplication.cs shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSAlertStyle { Warning }
	public enum NSTextAlignment { Center }
	public enum NSLineBreakMode { ByWordWrapping }
	public enum NSUserInterfaceLayoutOrientation { Vertical }
	public enum NSStackViewGravity { Center }

	public class NSColor : NSObject
	{
		public static NSColor Black { get; } = new NSColor ();
		public static NSColor Gray { get; } = new NSColor ();
	}

	public class NSView : NSObject
	{
		public string Identifier { get; set; }
	}

	public class NSControl : NSView
	{
		public event EventHandler Activated;
		public NSObject Target { get; set; }
		public Selector Action { get; set; }
		public string StringValue { get; set; } = "";
		public NSTextAlignment Alignment { get; set; }

		/// <summary>
		/// A click: the Activated handlers where there are any, else the action to the target.
		/// </summary>
		internal void SendAction ()
		{
			if (Activated != null)
				Activated (this, EventArgs.Empty);
			else
				NSApplication.SendAction (Action, Target, this);
		}
	}

	public class NSTextFieldCell
	{
		public bool Wraps { get; set; }
		public bool Scrollable { get; set; }
	}

	public class NSTextField : NSControl
	{
		public bool Editable { get; set; } = true;
		public bool UsesSingleLineMode { get; set; }
		public NSLineBreakMode LineBreakMode { get; set; }
		public NSTextFieldCell Cell { get; } = new NSTextFieldCell ();
		public NSColor TextColor { get; set; } = NSColor.Black;
		public bool Bordered { get; set; }
	}

	public class NSButton : NSControl
	{
		public string Title { get; set; } = "";
	}

	public class NSMenuItem : NSObject
	{
		public string Title { get; set; }
	}

	public class NSPopUpButton : NSButton
	{
		internal List<NSMenuItem> Items = new List<NSMenuItem> ();
		public bool PullsDown { get; set; }
		public NSMenuItem SelectedItem { get; private set; }
		public void RemoveAllItems () { Items.Clear (); SelectedItem = null; }
		public void AddItem (string title) { Items.Add (new NSMenuItem { Title = title }); SelectedItem ??= Items [0]; }
		/// <summary>
		/// Here a title that no item has keeps the previous selection; AppKit's
		/// selectItem(withTitle:) leaves no item selected in that case.
		/// </summary>
		public void SelectItem (string title) { SelectedItem = Items.FirstOrDefault (i => i.Title == title) ?? SelectedItem; }
	}

	public class NSStackView : NSView
	{
		internal List<NSView> Views = new List<NSView> ();
		public NSUserInterfaceLayoutOrientation Orientation { get; set; }
		/// <summary>
		/// The gravity is ignored and the view is simply appended; in AppKit the gravity picks
		/// which area of the stack view the view goes into.
		/// </summary>
		public void AddView (NSView view, NSStackViewGravity gravity) { Views.Add (view); }
	}

	public class NSScrollView : NSView
	{
		public CGSize ContentSize { get; internal set; }
	}

	public class NSTableColumn : NSObject
	{
		public string Identifier { get; internal set; }
		public nfloat Width { get; set; }
	}

	public class NSTableViewDataSource : NSObject
	{
		public virtual nint GetRowCount (NSTableView tableView) => 0;
	}

	public class NSTableViewDelegate : NSObject
	{
		public virtual nfloat GetRowHeight (NSTableView tableView, nint row) => 17;
		public virtual bool ShouldSelectRow (NSTableView tableView, nint row) => true;
		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
	}

	public class NSTableView : NSControl
	{
		internal List<NSTableColumn> Columns = new List<NSTableColumn> ();
		public NSTableViewDataSource DataSource { get; set; }
		public NSTableViewDelegate Delegate { get; set; }
		public nint ClickedRow { get; internal set; } = -1;
		public nint ClickedColumn { get; internal set; } = -1;
		public NSObject [] AccessibilityColumns => Columns.ToArray ();

		/// <summary>
		/// The storyboard holds no cell views to reuse, so every view is made anew.
		/// </summary>
		public NSView MakeView (string identifier, NSObject owner) => null;
	}

	public interface INSWindowDelegate
	{
	}

	public class NSViewController : NSObject
	{
		protected NSViewController (IntPtr handle) : base (handle) { }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual void ViewDidLoad () { }
		public virtual void ViewDidDisappear () { }
	}

	public class NSWindow : NSObject
	{
		public string Title { get; internal set; }
		public NSViewController ContentViewController { get; internal set; }
		public NSObject Delegate { get; internal set; }
	}

	public class NSWindowController : NSObject
	{
		protected NSWindowController (IntPtr handle) : base (handle) { }
		public NSWindow Window { get; internal set; }
		public virtual void WindowDidLoad () { }
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification) { }
		public virtual void WillTerminate (NSNotification notification) { }
	}

	public class NSAlert : NSObject
	{
		readonly List<string> buttons = new List<string> ();
		public string MessageText { get; set; }
		public string InformativeText { get; set; }
		public NSAlertStyle AlertStyle { get; set; }
		public void AddButton (string title) { buttons.Add (title); }

		/// <summary>
		/// Prints the alert and answers as if its first button were pressed.
		/// </summary>
		public nint RunModal ()
		{
			Console.WriteLine ("Meldung: {0} ({1}) [{2}]", MessageText, InformativeText, string.Join ("] [", buttons));
			return 1000;
		}
	}
}
