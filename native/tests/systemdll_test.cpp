// systemdll_test.cpp - runs SystemDll.dll's exports under Wine through the signatures that the
// C# DllImport declarations imply. Prints one line per check and "N passed, M failed".
// Not checked, as Wine lacks them: virtual desktops, DXGI duplication, store apps, thread states
// (a suspended process), SetWindowPlacement on another process's window.
#include <windows.h>
#include <cstdio>
#include <cstdlib>
#include <cwchar>
#include <cstring>
#include <string>

static int passed, failed;
static void Check(bool ok, const char* what)
{
	printf("%s - %s\n", ok ? "ok  " : "FAIL", what);
	fflush(stdout);
	ok ? passed++ : failed++;
}

static HMODULE dll;
template <class T> static T Fn(const char* name, T) { return (T)(void*)GetProcAddress(dll, name); }
#define IMPORT(ret, name, args) static ret (*name) args = NULL; static const char* name##_n = #name;
IMPORT(BOOL, SetThreadDpi, (int))
IMPORT(void, SetExceptbWin8, (BOOL))
IMPORT(HANDLE, InitLogOutput, (const wchar_t*))
IMPORT(void, WriteLogOutput, (const wchar_t*))
IMPORT(void, InitExecExecute, (int))
IMPORT(BOOL, Gui_RealEnumWindows, (WNDENUMPROC, LPARAM))
IMPORT(BOOL, IsProcessSuspended, (DWORD))
IMPORT(BOOL, IsWindowFullScreen, (HWND))
IMPORT(BOOL, GetProcessImageNameFromPID, (DWORD, wchar_t*, int))
IMPORT(int, GetCommandLineForOtherProcess, (DWORD, wchar_t*, int))
IMPORT(int, GetCommandLineForUWP, (HWND, DWORD*, wchar_t*, int, BOOL, int, int))
IMPORT(BOOL, GetWindowPlacementByNoSize, (HWND, WINDOWPLACEMENT*))
IMPORT(BOOL, SetWindowPlacementByNoSize, (HWND, WINDOWPLACEMENT*))
IMPORT(BOOL, LaunchDesktopApplication, (const wchar_t*, int, BOOL, DWORD*, HWND*))
IMPORT(BOOL, LaunchUWP, (const wchar_t*, const wchar_t*, const wchar_t*, int, BOOL, DWORD*, HWND*))
IMPORT(BOOL, RestoreWindow, (HWND, RECT, RECT))
IMPORT(BOOL, IsWindowOnCurrentVD, (HWND))
IMPORT(BOOL, GetVDID, (HWND, wchar_t*))
IMPORT(BOOL, GetLaunchVD, ())
IMPORT(BOOL, IsLaunchVD, (const char*))
IMPORT(BOOL, MoveWindowToLaunchVD, (HWND))
IMPORT(BOOL, MoveWindowToOtherVD, (HWND, const char*))
IMPORT(BOOL, SwitchVD, (const char*))
IMPORT(int, InitOutputDuplication_withDXGI, (HWND, double, double))
IMPORT(BOOL, SetWindowResize_withDXGI, (double, double))
IMPORT(BOOL, CloseOutputDuplication_withDXGI, ())
IMPORT(int, GetBitmapBuffer_withDXGI, (RECT, BYTE*))

static bool LoadAll()
{
	bool ok = true;
#define LOAD(name) ok = (name = Fn(name##_n, name)) && ok;
	LOAD(SetThreadDpi) LOAD(SetExceptbWin8) LOAD(InitLogOutput) LOAD(WriteLogOutput) LOAD(InitExecExecute)
	LOAD(Gui_RealEnumWindows) LOAD(IsProcessSuspended) LOAD(IsWindowFullScreen) LOAD(GetProcessImageNameFromPID)
	LOAD(GetCommandLineForOtherProcess) LOAD(GetCommandLineForUWP) LOAD(GetWindowPlacementByNoSize)
	LOAD(SetWindowPlacementByNoSize) LOAD(LaunchDesktopApplication) LOAD(LaunchUWP) LOAD(RestoreWindow)
	LOAD(IsWindowOnCurrentVD) LOAD(GetVDID) LOAD(GetLaunchVD) LOAD(IsLaunchVD) LOAD(MoveWindowToLaunchVD)
	LOAD(MoveWindowToOtherVD) LOAD(SwitchVD) LOAD(InitOutputDuplication_withDXGI) LOAD(SetWindowResize_withDXGI)
	LOAD(CloseOutputDuplication_withDXGI) LOAD(GetBitmapBuffer_withDXGI)
	return ok;
}

struct Enum { HWND want; int index, count, stopAfter; };
static BOOL CALLBACK OnWindow(HWND h, LPARAM lp)
{
	Enum* e = (Enum*)lp;
	if (h == e->want && e->index < 0) e->index = e->count;
	return ++e->count != e->stopAfter;
}

static bool EndsWithI(const wchar_t* s, const wchar_t* tail)
{
	size_t a = wcslen(s), b = wcslen(tail);
	return a >= b && _wcsicmp(s + a - b, tail) == 0;
}

static bool SameRect(const RECT& a, const RECT& b)
{
	return a.left == b.left && a.top == b.top && a.right == b.right && a.bottom == b.bottom;
}

// a rectangle in WPF units (1/96 inch) as pixels at dpi
static RECT Px(const RECT& r, int dpi)
{
	return { MulDiv(r.left, dpi, 96), MulDiv(r.top, dpi, 96), MulDiv(r.right, dpi, 96), MulDiv(r.bottom, dpi, 96) };
}

// argument: the DPI that the run set (Makefile runs this at 96 and 144)
int main(int argc, char** argv)
{
	dll = LoadLibraryW(L"SystemDll.dll");
	Check(dll != NULL, "SystemDll.dll loads");
	if (!dll) { printf("0 passed, 1 failed\n"); return 1; }
	Check(LoadAll(), "every export the C# program imports resolves");
	if (failed) { printf("%d passed, %d failed\n", passed, failed); return 1; }

	Check(SetThreadDpi(19045) != FALSE, "SetThreadDpi makes the thread per-monitor DPI aware");

	// log file beside the test program
	wchar_t log[MAX_PATH];
	GetModuleFileNameW(NULL, log, MAX_PATH);
	wcscpy(wcsrchr(log, L'\\') + 1, L"systemdll_test.log");
	DeleteFileW(log);
	Check(InitLogOutput(log) != NULL, "InitLogOutput opens the named file");
	WriteLogOutput(L"first line");
	Check(InitLogOutput(L"") == NULL, "InitLogOutput with an empty name turns logging off");
	WriteLogOutput(L"not logged");
	char text[4096] = "";
	FILE* f = _wfopen(log, L"rb");
	if (f) { text[fread(text, 1, sizeof text - 1, f)] = 0; fclose(f); }
	Check(strstr(text, "first line\r\n") && !strstr(text, "not logged") && text[4] == '/',
	      "WriteLogOutput appends a time-stamped line, nothing when logging is off");

	// launch notepad and find its window
	InitExecExecute(40);
	DWORD pid = 0;
	HWND hwnd = NULL;
	BOOL ok = LaunchDesktopApplication(L"notepad.exe", 250, TRUE, &pid, &hwnd);
	Check(ok && pid != 0, "LaunchDesktopApplication starts notepad.exe");
	Check(hwnd != NULL && IsWindow(hwnd), "LaunchDesktopApplication returns notepad's top-level window");
	DWORD wpid = 0;
	if (hwnd) GetWindowThreadProcessId(hwnd, &wpid);
	Check(hwnd && wpid == pid, "the window belongs to the started process");

	Enum e = { hwnd, -1, 0, 0 };
	Gui_RealEnumWindows(OnWindow, (LPARAM)&e);
	Check(hwnd && e.index >= 0, "Gui_RealEnumWindows reaches notepad's window");
	// windows may come and go between two walks, so each comparison gets a few tries
	bool same = false;
	for (int i = 0; i < 5 && !same; i++, Sleep(200)) {
		Enum c = { NULL, -1, 0, 0 };
		Gui_RealEnumWindows(OnWindow, (LPARAM)&c);
		int chain = 0;
		for (HWND h = GetTopWindow(NULL); h; h = GetWindow(h, GW_HWNDNEXT)) chain++;
		same = c.count > 1 && c.count == chain;
	}
	Check(same, "Gui_RealEnumWindows hands over every top-level window");
	Enum s = { NULL, -1, 0, 2 };
	Gui_RealEnumWindows(OnWindow, (LPARAM)&s);
	Check(s.count == 2, "Gui_RealEnumWindows stops when the callback returns FALSE");
	if (hwnd) {
		SetForegroundWindow(hwnd);
		SetWindowPos(hwnd, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
		same = false;
		for (int i = 0; i < 5 && !same; i++) {
			Sleep(200);
			Enum z = { hwnd, -1, 0, 0 };
			Gui_RealEnumWindows(OnWindow, (LPARAM)&z);
			int before = 0;
			for (HWND h = GetTopWindow(NULL); h && h != hwnd; h = GetWindow(h, GW_HWNDNEXT)) before++;
			same = z.index == before;
		}
		Check(same, "Gui_RealEnumWindows goes in Z order, top first");
	}

	wchar_t buf[4096];
	Check(GetProcessImageNameFromPID(wpid, buf, 4096) && EndsWithI(buf, L"\\notepad.exe") && wcschr(buf, L':'),
	      "GetProcessImageNameFromPID gives notepad.exe's full path");
	printf("     image: %ls\n", buf);
	Check(!GetProcessImageNameFromPID(0xFFFFFFF0, buf, 4096) && buf[0] == 0,
	      "GetProcessImageNameFromPID fails with an empty buffer for a missing process");
	int r = GetCommandLineForOtherProcess(wpid, buf, 4096);
	Check(r == 0 && wcsstr(buf, L"notepad") != NULL, "GetCommandLineForOtherProcess reads notepad's command line");
	printf("     command line: %ls\n", buf);
	Check(GetCommandLineForOtherProcess(0xFFFFFFF0, buf, 4096) != 0, "GetCommandLineForOtherProcess fails for a missing process");
	Check(!IsProcessSuspended(wpid), "IsProcessSuspended is false for a running process");

	DWORD upid = 12345;
	GetCommandLineForUWP(hwnd, &upid, buf, 4096, FALSE, 0, 0);
	Check(upid == 0 && buf[0] == 0, "GetCommandLineForUWP gives process 0 for a window that is no store app");

	// placement: Wine places no window of another process (its SetWindowPlacement refuses them),
	// so the round trip runs on a window of this process
	HWND top = CreateWindowExW(0, L"STATIC", L"placement", WS_OVERLAPPEDWINDOW | WS_VISIBLE, 10, 10, 300, 200,
	                           NULL, NULL, NULL, NULL);
	WINDOWPLACEMENT wp = {};
	wp.showCmd = SW_SHOWNORMAL;
	wp.rcNormalPosition = { 110, 90, 610, 470 };
	Check(SetWindowPlacementByNoSize(top, &wp) && wp.length == sizeof wp, "SetWindowPlacementByNoSize sets the length itself");
	WINDOWPLACEMENT got = {};
	Check(GetWindowPlacementByNoSize(top, &got) && got.length == sizeof got, "GetWindowPlacementByNoSize sets the length itself");
	Check(SameRect(got.rcNormalPosition, wp.rcNormalPosition) && got.showCmd == SW_SHOWNORMAL,
	      "GetWindowPlacementByNoSize reads back the rectangle that was set");
	RECT wr = {};
	GetWindowRect(top, &wr);
	Check(SameRect(wr, wp.rcNormalPosition), "SetWindowPlacementByNoSize moved the window");
	Check(!IsWindowFullScreen(top) && !IsWindowFullScreen(hwnd), "IsWindowFullScreen is false for normal windows");
	DestroyWindow(top);

	// a window of this process covering the monitor, then RestoreWindow on it
	MONITORINFO mi = { sizeof mi };
	GetMonitorInfoW(MonitorFromPoint({ 0, 0 }, MONITOR_DEFAULTTOPRIMARY), &mi);
	RECT m = mi.rcMonitor;
	HWND own = CreateWindowExW(0, L"STATIC", L"fullscreen", WS_POPUP | WS_VISIBLE, m.left, m.top,
	                           m.right - m.left, m.bottom - m.top, NULL, NULL, NULL, NULL);
	Check(own && IsWindowFullScreen(own), "IsWindowFullScreen is true for a window covering its monitor");
	int dpi = (int)GetDpiForWindow(own);
	Check(argc < 2 || dpi == atoi(argv[1]), "the window has the DPI that the run set");
	RECT move = { 50, 60, 450, 360 }, def = { 20, 30, 220, 230 }, off = { 30000, 30000, 30400, 30300 };
	Check(RestoreWindow(own, move, def) && GetWindowRect(own, &wr) && SameRect(wr, Px(move, dpi)),
	      "RestoreWindow puts the window at movePos, scaled to the window's DPI, when that is on a monitor");
	Check(RestoreWindow(own, off, def) && GetWindowRect(own, &wr) && SameRect(wr, Px(def, dpi)),
	      "RestoreWindow puts the window at defPos, scaled to the window's DPI, when movePos is on no monitor");
	DestroyWindow(own);

	// virtual desktops on a single desktop (Windows 8.1 mode)
	const char* id = "12345678-9abc-def0-1234-56789abcdef0";
	SetExceptbWin8(FALSE);
	wchar_t vd[100] = L"";
	Check(IsWindowOnCurrentVD(hwnd) && GetVDID(hwnd, vd) && wcscmp(vd, L"00000001-0000-0000-0000-000000000000") == 0,
		"single desktop: window is on the current desktop, with the one desktop's id");
	GetLaunchVD();
	Check(IsLaunchVD(id) && MoveWindowToLaunchVD(hwnd) && MoveWindowToOtherVD(hwnd, id) && SwitchVD(id),
	      "single desktop: IsLaunchVD, moves and switch succeed");
	SetExceptbWin8(TRUE);
	printf("     with virtual desktops on: IsWindowOnCurrentVD=%d GetVDID=%d\n", IsWindowOnCurrentVD(hwnd), GetVDID(hwnd, vd));

	// the map capture must answer with a status code whatever the system supports
	int st = InitOutputDuplication_withDXGI(NULL, 320, 240);
	BYTE px[16 * 16 * 4];
	int gb = GetBitmapBuffer_withDXGI({ 0, 0, 16, 16 }, px);
	SetWindowResize_withDXGI(160, 120);
	CloseOutputDuplication_withDXGI();
	Check(gb >= 0 && gb <= 2, "DXGI capture calls return a status code (duplication itself is not tested)");
	printf("     DXGI: init %d, buffer %d\n", st, gb);

	// failures
	DWORD p2 = 1;
	HWND h2 = (HWND)1;
	Check(!LaunchDesktopApplication(L"no_such_program_4711.exe", 100, TRUE, &p2, &h2) && h2 == NULL,
	      "LaunchDesktopApplication returns false for a command that does not exist");
	Check(!LaunchUWP(L"NoSuch.App_0000000000000!App", L"", L"ApplicationFrameHost.exe", 100, TRUE, &p2, &h2),
	      "LaunchUWP returns false for an app that does not exist");

	// suspended process and clean-up
	STARTUPINFOW si = { sizeof si };
	PROCESS_INFORMATION pi;
	wchar_t cmd[] = L"notepad.exe";
	if (CreateProcessW(NULL, cmd, NULL, NULL, FALSE, CREATE_SUSPENDED, NULL, NULL, &si, &pi)) {
		printf("     suspended process: IsProcessSuspended=%d\n", IsProcessSuspended(pi.dwProcessId));
		TerminateProcess(pi.hProcess, 0);
		CloseHandle(pi.hThread);
		CloseHandle(pi.hProcess);
	}
	HANDLE hp = OpenProcess(PROCESS_TERMINATE, FALSE, wpid);
	if (hp) { TerminateProcess(hp, 0); CloseHandle(hp); }
	DeleteFileW(log);

	printf("%d passed, %d failed\n", passed, failed);
	return failed ? 1 : 0;
}
