/*
 * Chooses a platform-specific message-box helper on first use and caches it. PlatformInfo maps the
 * OS reported by Environment to a Platforms value once, with Unix counted as MacOSX.
 * PlatformFunctionality.Get then builds the matching subclass from that value.
 */
using System;
using System.Runtime.InteropServices;

namespace Engine
{
	internal static class PlatformInfo
	{
		static bool initialized;
		static Platforms platform;

		public static Platforms Platform
		{
			get
			{
				// A separate flag marks the cache because Windows is the enum's zero value and
				// cannot signal "unset".
				if( !initialized )
				{
					if( Environment.OSVersion.Platform == PlatformID.Unix )
						platform = Platforms.MacOSX;
					else
						platform = Platforms.Windows;

					initialized = true;
				}

				return platform;
			}
		}

		public enum Platforms
		{
			Windows,
			MacOSX,
		}
	}

	internal abstract class PlatformFunctionality
	{
		static PlatformFunctionality instance;

		public abstract void ShowMessageBox( string text, string caption );

		public static PlatformFunctionality Get()
		{
			// Later calls reuse whichever instance the first call built.
			if( instance == null )
			{
				if( PlatformInfo.Platform == PlatformInfo.Platforms.MacOSX )
					instance = new MacOSXPlatformFunctionality();
				else
					instance = new WindowsPlatformFunctionality();
			}

			return instance;
		}
	}

	class WindowsPlatformFunctionality : PlatformFunctionality
	{
		const int MB_OK = 0;
		const int MB_ICONEXCLAMATION = 48;

		[DllImport( "user32.dll", CharSet = CharSet.Auto )]
		static extern int MessageBox( IntPtr hWnd, string text, string caption, int type );

		[DllImport( "user32.dll" )]
		static extern int ShowCursor( int show );

		/// <summary>
		/// ShowCursor raises the display counter and returns it, and the cursor is visible at zero
		/// or above. For example, a counter of -2 takes two calls (returning -1, then 0) before the
		/// loop stops.
		/// </summary>
		public override void ShowMessageBox( string text, string caption )
		{
			//show cursor
			do
			{
			} while( ShowCursor( 1 ) < 0 );

			//show message box
			MessageBox( IntPtr.Zero, text, caption, MB_ICONEXCLAMATION );
		}
	}

	class MacOSXPlatformFunctionality : PlatformFunctionality
	{
		public override void ShowMessageBox( string text, string caption )
		{
			throw new Exception( "Log: MacOSXPlatformFunctionality" );
		}
	}
}
