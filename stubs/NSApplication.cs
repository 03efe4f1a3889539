// Stand-in for macOS's Cocoa (Xamarin.Mac's NSApplication), not the real thing: Main loads the
// program's storyboard as Cocoa does, then, in place of a screen and a mouse, prints the window and
// reads one typed command a line from standard input:
//   type FIELD TEXT     the text field of outlet FIELD gets TEXT (which may be empty)
//   click TITLE         the window's button with that title sends its action
//   click ROW COLUMN    a click in the table
//   choose COLUMN ITEM  the pop-up of table row 1 in that column picks ITEM
//   resize WIDTH        the table's scroll view becomes WIDTH wide
//   close               the window closes, as does the end of input
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSApplication : NSObject
	{
		public static NSApplication SharedApplication { get; private set; }
		public NSApplicationDelegate Delegate { get; set; }
		bool running = true;
		// The storyboard's objects in document order, and the outlet names that point at them.
		readonly List<object> objects = new List<object> ();
		readonly Dictionary<object, string> outletNames = new Dictionary<object, string> ();
		NSWindow window;

		public static void Init ()
		{
			SharedApplication = new NSApplication ();
		}

		public static void Main (string [] args)
		{
			var app = SharedApplication;
			var plist = XDocument.Load (Path.Combine (AppContext.BaseDirectory, "Info.plist")).Descendants ("key");
			var storyboard = (string)plist.First (k => k.Value == "NSMainStoryboardFile").ElementsAfterSelf ().First ();
			var windowController = (NSWindowController)app.Load (Path.Combine (AppContext.BaseDirectory, storyboard + ".storyboard"));
			app.window = windowController.Window;
			app.window.ContentViewController.ViewDidLoad ();
			windowController.WindowDidLoad ();
			app.Delegate?.DidFinishLaunching (new NSNotification ());
			app.Print ();
			string line;
			while (app.running && (line = Console.ReadLine ()) != null) {
				app.Command (line.Trim ().Split (' ', 3));
				if (app.running)
					app.Print ();
			}
			if (app.running)
				app.Command (new [] { "close" });
		}

		public void Terminate (NSObject sender)
		{
			Delegate?.WillTerminate (new NSNotification ());
			running = false;
		}

		/// <summary>
		/// Creates the storyboard's objects, sets their outlets and actions, and returns its initial
		/// controller.
		/// </summary>
		object Load (string path)
		{
			var document = XDocument.Load (path);
			var byId = new Dictionary<string, object> ();
			var classes = AppDomain.CurrentDomain.GetAssemblies ()
				.Where (a => a.GetReferencedAssemblies ().Any (r => r.Name == "Xamarin.Mac"))
				.SelectMany (a => a.GetTypes ())
				.Where (t => t.GetCustomAttribute<RegisterAttribute> () != null)
				.ToDictionary (t => t.GetCustomAttribute<RegisterAttribute> ().Name);
			foreach (var element in document.Descendants ().Where (e => e.Attribute ("id") != null)) {
				var name = element.Name.LocalName;
				var customClass = (string)element.Attribute ("customClass");
				var type = customClass != null ? classes [customClass] :
					typeof (NSObject).Assembly.GetType ("AppKit.NS" + char.ToUpper (name [0]) + name.Substring (1));
				if (type == null || name.EndsWith ("Cell"))
					continue;
				var handleConstructor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new [] { typeof (IntPtr) });
				var item = type == typeof (NSApplication) ? this :
					handleConstructor != null ? handleConstructor.Invoke (new object [] { IntPtr.Zero }) : Activator.CreateInstance (type, true);
				byId [(string)element.Attribute ("id")] = item;
				objects.Add (item);
				// An element with a key is that property of the object around it, created before it, as
				// a window is its controller's Window.
				var key = (string)element.Attribute ("key");
				if (key != null && byId.TryGetValue ((string)element.Parent.Attribute ("id") ?? "", out var owner))
					Set (owner, key, item);
				var cell = element.Elements ().FirstOrDefault (e => (string)e.Attribute ("key") == "cell");
				var width = (string)element.Attribute ("width") ?? (string)element.Elements ("rect").FirstOrDefault ()?.Attribute ("width");
				switch (item) {
				case NSButton button:
					button.Title = (string)cell?.Attribute ("title") ?? "";
					break;
				case NSTextField textField:
					textField.Editable = (string)cell?.Attribute ("editable") == "YES";
					textField.StringValue = (string)cell?.Attribute ("title") ?? "";
					break;
				case NSTableColumn column:
					column.Identifier = (string)element.Attribute ("identifier");
					column.Width = nfloat.Parse (width);
					objects.OfType<NSTableView> ().Last ().Columns.Add (column);
					break;
				case NSScrollView scrollView:
					scrollView.ContentSize = new CGSize (nfloat.Parse (width));
					break;
				case NSWindow window:
					window.Title = (string)element.Attribute ("title");
					break;
				}
			}
			foreach (var connection in document.Descendants ("connections").SelectMany (c => c.Elements ())) {
				var source = byId [(string)connection.Parent.Parent.Attribute ("id")];
				switch (connection.Name.LocalName) {
				case "outlet":
					var destination = byId [(string)connection.Attribute ("destination")];
					Set (source, (string)connection.Attribute ("property"), destination);
					outletNames [destination] = (string)connection.Attribute ("property");
					break;
				case "action":
					((NSControl)source).Target = (NSObject)byId [(string)connection.Attribute ("target")];
					((NSControl)source).Action = new Selector ((string)connection.Attribute ("selector"));
					break;
				case "segue":
					((NSWindowController)source).Window.ContentViewController = (NSViewController)byId [(string)connection.Attribute ("destination")];
					break;
				}
			}
			return byId [(string)document.Root.Attribute ("initialViewController")];
		}

		static void Set (object owner, string property, object value)
		{
			owner.GetType ().GetProperty (property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase)?.SetValue (owner, value);
		}

		/// <summary>
		/// Calls the target's method that is exported under the selector, with the sender.
		/// </summary>
		internal static void SendAction (Selector action, NSObject target, NSObject sender)
		{
			var method = target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == action.Name);
			method.Invoke (target, new object [] { sender });
		}

		NSTableView Table => objects.OfType<NSTableView> ().First ();

		void Command (string [] words)
		{
			switch (words [0]) {
			case "type":
				objects.OfType<NSTextField> ().First (f => outletNames.GetValueOrDefault (f) == words [1]).StringValue = words.Length > 2 ? words [2] : "";
				break;
			case "click" when words.Length == 3 && int.TryParse (words [1], out var row) && int.TryParse (words [2], out var column):
				// Only a cell that the table shows can be clicked.
				if (row < 0 || row >= Table.DataSource.GetRowCount (Table) || column < 0 || column >= Table.Columns.Count)
					break;
				if (ViewAt (row, column) is NSButton button) {
					button.SendAction ();
				} else {
					Table.ClickedRow = row;
					Table.ClickedColumn = column;
					Table.SendAction ();
				}
				break;
			case "click":
				objects.OfType<NSButton> ().First (b => b.Title == string.Join (" ", words.Skip (1))).SendAction ();
				break;
			case "choose":
				var popUp = (NSPopUpButton)ViewAt (1, int.Parse (words [1]));
				popUp.SelectItem (words [2]);
				popUp.SendAction ();
				break;
			case "resize":
				objects.OfType<NSScrollView> ().First ().ContentSize = new CGSize (nfloat.Parse (words [1]));
				SendAction (new Selector ("windowDidResize:"), window.Delegate, new NSNotification ());
				SendAction (new Selector ("windowDidEndLiveResize:"), window.Delegate, new NSNotification ());
				break;
			case "close":
				window.ContentViewController.ViewDidDisappear ();
				break;
			default:
				Console.WriteLine ("Befehle: type FIELD TEXT, click TITLE, click ROW COLUMN, choose COLUMN ITEM, resize WIDTH, close");
				break;
			}
		}

		/// <summary>
		/// The view that the table shows at a cell, asked of its delegate as the table draws it.
		/// </summary>
		NSView ViewAt (int row, int column) => Table.Delegate.GetViewForItem (Table, Table.Columns [column], row);

		static string Show (NSView view)
		{
			switch (view) {
			case NSPopUpButton popUp:
				return "<" + popUp.SelectedItem?.Title + ">";
			case NSButton button:
				return "[" + button.Title + "]";
			case NSStackView stack:
				return string.Join (" / ", stack.Views.Select (Show).Where (s => s != ""));
			case NSTextField textField:
				var text = string.Join (" / ", textField.StringValue.Split ('\n').Where (s => s != ""));
				return text != "" && textField.TextColor == NSColor.Gray ? "(grau) " + text : text;
			default:
				return "";
			}
		}

		void Print ()
		{
			Console.WriteLine ("== " + window.Title);
			foreach (var field in objects.OfType<NSTextField> ().Where (outletNames.ContainsKey))
				Console.WriteLine ("{0}: {1}", outletNames [field], field.StringValue);
			Console.WriteLine ("Knöpfe: [" + string.Join ("] [", objects.OfType<NSButton> ().Select (b => b.Title)) + "]");
			Console.WriteLine ("Spaltenbreiten: " + string.Join (" ", Table.Columns.Select (c => c.Width)));
			var rows = Table.DataSource.GetRowCount (Table);
			for (int row = 0; row < rows; row++) {
				var cells = Table.Columns.Select ((c, column) => (column, text: Show (ViewAt (row, column)))).Where (c => c.text != "");
				Console.WriteLine ("{0,3} | {1}", row, string.Join (" | ", cells.Select (c => c.column + ": " + c.text)));
			}
		}
	}
}
