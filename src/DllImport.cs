/*
 * Declares sequential-layout structs that mirror the Win32 RECT, POINT, WINDOWINFO,
 * WINDOWPLACEMENT and MONITORINFO records, and a static class of constants and P/Invoke signatures
 * for SystemDll.dll, Kernel32, User32, GDI32, Shcore and dwmapi. StRes and StPOINT are nested as
 * fields in the larger records, so every field's order and width must stay as declared for the
 * marshaler to lay them out as native code expects. Callers set the size fields before passing
 * records by ref, and they release the handles these calls hand back.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WindowPositionRestore
{
	/// <summary>
	/// Mirrors RECT as four 32-bit edges, 16 bytes in total. Width is right minus left, so left 100
	/// and right 900 give 800.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct StRes
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// Mirrors POINT. It is nested twice in StWINDOWPLACEMENT, so its two-int layout fixes that
	/// record's offsets.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct StPOINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// Per the Win32 contract, cbSize must be set to this struct's marshaled size before
	/// GetWindowInfo. That size is 4 + 16 + 16 + 5×4 + 2 + 2 = 60 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct StWINDOWINFO
	{
		public uint						cbSize;
		public StRes					rcWindow;
		public StRes					rcClient;
		/// <summary>
		/// Holds style bits as uint, while GetWindowLong returns the same bits as a signed int, so
		/// comparing the two needs a cast.
		/// </summary>
		public uint						dwStyle;
		public uint						dwExStyle;
		public uint						dwWindowStatus;
		public uint						cxWindowBorders;
		public uint						cyWindowBorders;
		public ushort					atomWindowType;
		public ushort					wCreatorVersion;
	};

	/// <summary>
	/// length must be set to the marshaled size before the placement calls: 3×4 + 2×8 + 16 = 44
	/// bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct StWINDOWPLACEMENT
	{
		public uint						length;
		public uint						flags;
		/// <summary>
		/// Holds a ShowWindow command value, such as SHOWWINDOW_MODE.SW_RESTORE.
		/// </summary>
		public uint						showCmd;
		public StPOINT					ptMinPosition;
		public StPOINT					ptMaxPosition;
		public StRes					rcNormalPosition;
	}

	/// <summary>
	/// Per the Win32 contract, cbSize must be set before GetMonitorInfo. rcWork is the monitor
	/// rectangle minus taskbar-reserved space.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct StMONITORINFO
	{
		public int						cbSize;
		public StRes					rcMonitor;
		public StRes					rcWork;
		public uint						dwFlags;

		/// <summary>
		/// Fixed at 32 elements inline, so the marshaler copies exactly that many and the array
		/// must not be resized.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
		public char[]					szDevice;
	}

	public static class DllIM
	{
		/// <summary>
		/// Index passed to GetWindowLong and SetWindowLong to read or replace the window style
		/// bits.
		/// </summary>
		public const int					GWL_STYLE						= -16;
		/// <summary>
		/// Values for SetWindowPos's hWndInsertAfter: 0 places the window at the top, and -1 and -2
		/// add or remove topmost status.
		/// </summary>
		public static readonly IntPtr		HWND_TOP						= new IntPtr(0);
		public static readonly IntPtr		HWND_TOPMOST					= new IntPtr(-1);
		public static readonly IntPtr		HWND_NOTOPMOST					= new IntPtr(-2);
		/// <summary>
		/// Bit flags for SetWindowPos that are meant to be OR'ed. NOSIZE|NOMOVE|NOACTIVATE = 0x0013
		/// changes only z-order without activating the window.
		/// </summary>
		public const uint					SWP_NOSIZE						= 0x0001;
		public const uint					SWP_NOMOVE						= 0x0002;
		public const uint					SWP_NOACTIVATE					= 0x0010;

		public enum SHOWWINDOW_MODE
		{
			/// <summary>
			/// ShowWindow takes an int, so this value is cast when passed.
			/// </summary>
			SW_RESTORE = 9,
		}

		[DllImport("SystemDll.dll")]
		public static extern void	InitOtherModule					();

		[DllImport("SystemDll.dll")]
		public static extern void	InitExecExecute					(int retry);

		[DllImport("SystemDll.dll")]
		public static extern void	SetExceptbWin8					(bool flag);

		[DllImport("SystemDll.dll")]
		public static extern bool	IsProcessSuspended				(uint iProcess);

		[DllImport("SystemDll.dll")]
		public static extern bool	IsWindowFullScreen				(IntPtr hwnd);

		/// <summary>
		/// The CharSet.Unicode declarations marshal strings as UTF-16. Imports here that omit
		/// CharSet use the DllImport default, ANSI.
		/// </summary>
		[DllImport("SystemDll.dll", CharSet=CharSet.Unicode)]
		public static extern IntPtr InitLogOutput					(string strFileName);

		[DllImport("SystemDll.dll", CharSet=CharSet.Unicode)]
		public static extern void	WriteLogOutput					(string message);

		/// <summary>
		/// The caller sizes the StringBuilder's capacity and passes that capacity as sizePtr.
		/// </summary>
		[DllImport("SystemDll.dll")]
		public static extern bool	GetProcessImageNameFromPID		(uint iProcess, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder ptr, int sizePtr);

		[DllImport("SystemDll.dll")]
		public static extern bool	GetWindowPlacementByNoSize		(IntPtr hwnd, ref StWINDOWPLACEMENT win);

		[DllImport("SystemDll.dll")]
		public static extern bool	SetWindowPlacementByNoSize		(IntPtr hwnd, ref StWINDOWPLACEMENT win);

		/// <summary>
		/// piProcess is passed by ref, so the callee can write a process id back to the caller.
		/// </summary>
		[DllImport("SystemDll.dll")]
		public static extern int	GetCommandLineForUWP			(IntPtr hwnd, ref uint piProcess, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder ptr, int sizePtr, bool bFullScreen, int x, int y);

		[DllImport("SystemDll.dll")]
		public static extern int	GetCommandLineForOtherProcess	(uint iProcess, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder ptr, int sizePtr);

		/// <summary>
		/// pPid and pHwnd come back through ref, so callers pass initialized variables and read
		/// them after the call.
		/// </summary>
		[DllImport("SystemDll.dll", CharSet=CharSet.Unicode)]
		public static extern bool	LaunchUWP						(string aumid, string argument, string uwpApplicationHostName, int iWaitMsec, bool bRestorePos, ref uint pPid, ref IntPtr pHwnd);

		[DllImport("SystemDll.dll")]
		public static extern IntPtr GetParentHwndFromChildHwnd		(IntPtr hwnd);

		[DllImport("SystemDll.dll", CharSet=CharSet.Unicode)]
		public static extern bool	LaunchDesktopApplication		(string stCommand, int iWaitMsec, bool bRestorePos, ref uint pPid, ref IntPtr pHwnd);

		[DllImport("SystemDll.dll")]
		public static extern bool	IsWindowOnCurrentVD				(IntPtr hwnd);

		/// <summary>
		/// Fills ptrGuid as Unicode text, so the StringBuilder needs capacity for the full string
		/// before the call.
		/// </summary>
		[DllImport("SystemDll.dll", CharSet=CharSet.Unicode)]
		public static extern bool	GetVDID							(IntPtr hwnd, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder ptrGuid);

		[DllImport("SystemDll.dll")]
		public static extern bool	RestoreWindow					(IntPtr hwnd, StRes movePos, StRes defPos);

		[DllImport("SystemDll.dll")]
		public static extern bool	GetLaunchVD						();

		[DllImport("SystemDll.dll")]
		public static extern bool	MoveWindowToLaunchVD			(IntPtr hwnd);

		[DllImport("SystemDll.dll")]
		public static extern bool	IsLaunchVD						(string ptrGuid);

		[DllImport("SystemDll.dll")]
		public static extern bool	SwitchVD						(string ptrGuid);

		[DllImport("SystemDll.dll")]
		public static extern bool	MoveWindowToOtherVD				(IntPtr hwnd, string ptrGuid);

		/// <summary>
		/// A ref SafeArray lets native code return a byte SAFEARRAY that the marshaler converts
		/// into a new managed array.
		/// </summary>
		[DllImport("SystemDll.dll")]
		public static extern int	DwmCapture						(IntPtr hWnd, [MarshalAs(UnmanagedType.SafeArray)] ref byte[] bPixel);

		[DllImport("SystemDll.dll")]
		public static extern int	SaveDDB							(string lpFileName, IntPtr hMemDC, int width, int height);

		[DllImport("SystemDll.dll")]
		public static extern int	GetBitmapBuffer_withDXGI		(StRes rect, byte[] pixelBuff);

		/// <summary>
		/// width and height come back through ref.
		/// </summary>
		[DllImport("SystemDll.dll")]
		public static extern int	GetWindowRect_GraphicsCapture	(ref int width, ref int height);

		[DllImport("SystemDll.dll")]
		public static extern int	GetBitmapBuffer_GraphicsCapture	(IntPtr hWnd, int width, int height, byte[] pixelBuff);

		[DllImport("SystemDll.dll")]
		public static extern bool	SetThreadDpi					(int buildNumber);

		/// <summary>
		/// The returned snapshot handle is released with CloseHandle. Enumeration starts with
		/// Process32First, then repeats Process32Next until it returns false.
		/// </summary>
		[DllImport("Kernel32.dll")]
		public static extern IntPtr	CreateToolhelp32Snapshot		(uint dwFlags, uint th32ProcessID);

		[DllImport("Kernel32.dll")]
		public static extern bool	Process32First					(IntPtr hSnapshot, ref StProcessEntry lppe);

		[DllImport("Kernel32.dll")]
		public static extern bool	Process32Next					(IntPtr hSnapshot, ref StProcessEntry lppe);

		[DllImport("Kernel32.dll")]
		public static extern bool	CloseHandle						(IntPtr hHandle);

		[DllImport("User32.dll")]
		public static extern bool	IsWindowVisible					(IntPtr hWnd);

		[DllImport("User32.dll")]
		public static extern bool	IsWindow						(IntPtr hWnd);

		[DllImport("User32.dll")]
		public static extern bool	IsIconic						(IntPtr hWnd);

		[DllImport("User32.dll")]
		public static extern bool	GetWindowInfo					(IntPtr hwnd, ref StWINDOWINFO pwi);

		/// <summary>
		/// nMaxCount counts the terminating null, so a capacity of 256 yields at most 255
		/// characters.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern int	GetWindowText					(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		/// <summary>
		/// Returns the thread id and writes the owning process id into lpdwProcessId.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern uint	GetWindowThreadProcessId		(IntPtr hWnd, ref uint lpdwProcessId);

		/// <summary>
		/// A DC from GetWindowDC or GetDC must be returned with ReleaseDC on the same window
		/// handle.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern IntPtr GetWindowDC						(IntPtr hwnd);

		[DllImport("User32.dll")]
		public static extern int	GetWindowRect					(IntPtr hwnd, ref StRes lpRect);

		[DllImport("User32.dll")]
		public static extern IntPtr	ReleaseDC						(IntPtr hwnd, IntPtr hdc);

		[DllImport("User32.dll")]
		public static extern bool	MoveWindow						(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

		[DllImport("User32.dll")]
		public static extern bool	ShowWindow						(IntPtr hWnd, int nCmdShow);

		[DllImport("User32.dll")]
		public static extern bool	SetWindowPos					(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		[DllImport("User32.dll")]
		public static extern IntPtr	GetDC							(IntPtr hWnd);

		/// <summary>
		/// Passing 0 for bRevert returns the menu copy that AppendMenu can add items to.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern IntPtr	GetSystemMenu					(IntPtr hWnd, int bRevert);

		[DllImport("User32.dll", EntryPoint="AppendMenu")]
		public static extern int	AppendMenu						(IntPtr hMenu, int uFlags, int IDNewItem, string lpNewItem);

		[DllImport("User32.dll")]
		public static extern int	GetWindowLong					(IntPtr hwnd, int nIndex);

		[DllImport("User32.dll")]
		public static extern int	SetWindowLong					(IntPtr hwnd, int nIndex, int dwNewLong);

		/// <summary>
		/// StMONITORINFO.cbSize must be set before this call, or it fails.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern bool	GetMonitorInfo					(IntPtr hMonitor, ref StMONITORINFO moni);

		[DllImport("User32.dll")]
		public static extern int	SendMessage						(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);



		//----- GDI32

		[DllImport("gdi32.dll")]
		public static extern int	StretchBlt						(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, uint dwRop);

		/// <summary>
		/// dwRop picks the raster operation used to combine source and destination pixels.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool	BitBlt							(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSrc, int xSrc, int ySrc, uint dwRop);

		[DllImport("gdi32.dll")]
		public static extern bool	DeleteObject					(IntPtr hObject);

		/// <summary>
		/// Bitmaps from CreateCompatibleBitmap are freed with DeleteObject, and DCs from
		/// CreateCompatibleDC with DeleteDC. Per GDI rules, a bitmap still selected into a DC must
		/// not be deleted.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr	CreateCompatibleBitmap			(IntPtr hdc, int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		public static extern IntPtr	CreateCompatibleDC				(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern bool	DeleteDC						(IntPtr hdc);

		/// <summary>
		/// Returns the previously selected object, which is selected back in before the DC or
		/// bitmap is deleted.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr	SelectObject					(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		public static extern int	SetStretchBltMode				(IntPtr hdc, int mode);

		/// <summary>
		/// After the stretch mode is switched to halftone, GDI requires this call to reset the
		/// brush origin.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool	SetBrushOrgEx					(IntPtr hdc, int x, int y, IntPtr lppt);

		[DllImport("gdi32.dll")]
		public static extern int	SetBkMode						(IntPtr hdc, int mode);



		//----- Shcore

		[DllImport("Shcore.dll")]
		public static extern int	GetDpiForMonitor				(IntPtr hMonitor, uint dpiType, ref uint dpiX, ref uint dpiY);



		//----- DWM API

		[DllImport("dwmapi.dll")]
		public static extern int	DwmGetWindowAttribute			(IntPtr hWnd, uint dwAttribute, ref StRes rect, int cbAttribute);
	}
}
