/*
 * Application delegate registered with Cocoa; its constructor and its launch and terminate
 * callbacks do nothing.
 */
using Foundation;
using AppKit;

namespace QuintusCocoa
{
	[Register ("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public AppDelegate ()
		{
		}

		public override void DidFinishLaunching (NSNotification notification)
		{
		}

		public override void WillTerminate (NSNotification notification)
		{
		}
	}
}
