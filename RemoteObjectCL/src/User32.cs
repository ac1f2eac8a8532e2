/*
 * Imports the ANSI PostMessage from user32, with constants for a key-down message carrying the
 * Enter key.
 */
using System;
using System.Runtime.InteropServices;


namespace RemoteObjectCL
{
	public class User32 {
	  [DllImport( "User32.Dll", EntryPoint = "PostMessageA" )]
	  public static extern bool PostMessage( IntPtr hWnd, uint msg, int wParam, int lParam );

	  public const int VK_RETURN = 0x0D;
	  public const int WM_KEYDOWN = 0x100;
	}
}
