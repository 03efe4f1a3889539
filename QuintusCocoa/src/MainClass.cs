/*
 * Program entry: initializes AppKit, then hands control to the Cocoa run loop.
 */
using AppKit;

namespace QuintusCocoa
{
	static class MainClass
	{
		static void Main (string[] args)
		{
			NSApplication.Init ();
			NSApplication.Main (args);
		}
	}
}
