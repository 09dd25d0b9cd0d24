// SystemDll.cpp - SystemDll.dll, the native helper of WindowPositionRestore (64-bit Windows).
// Exports, under plain C names, the functions that the C# program P/Invokes (src/DllImport.cs,
// MainWindow.xaml.cs, CGetInfoWindows.cs, CRestoreWindows.cs): window enumeration and placement,
// process queries, program launch (desktop and store apps), virtual desktops, a log file, and
// the DXGI desktop capture drawn on the map. Build: see Makefile beside this file.
#include <windows.h>
#include <winternl.h>
#include <shobjidl.h>
#include <d3d11.h>
#include <dxgi1_2.h>
#include <cmath>
#include <cstdarg>
#include <cstdio>
#include <string>
#include <vector>
#include <algorithm>

#define EXPORT extern "C" __declspec(dllexport)

static BOOL g_vd = TRUE;        // FALSE (Windows 8.1): act as on a single virtual desktop
static int g_retry = 10;        // how often the launch functions look for the new window
static HANDLE g_log;            // log file, NULL when logging is off
static GUID g_launchVD;         // desktop that was current at GetLaunchVD
static BOOL g_launchKnown;

template <class T> static void Rel(T*& p) { if (p) { p->Release(); p = NULL; } }

static DWORD PidOf(HWND h) { DWORD p = 0; GetWindowThreadProcessId(h, &p); return p; }

// First visible, unowned top-level window in Z order (top first) that match() accepts.
template <class F> static HWND FindTop(F match)
{
	int n = 0;
	for (HWND h = GetTopWindow(NULL); h && n < 100000; h = GetWindow(h, GW_HWNDNEXT), n++)
		if (IsWindowVisible(h) && !GetWindow(h, GW_OWNER) && match(h)) return h;
	return NULL;
}

//----------------------------------------------------------------------------- settings, log

EXPORT void SetExceptbWin8(BOOL flag) { g_vd = flag; }

EXPORT void InitExecExecute(int retry) { g_retry = retry > 0 ? retry : 1; }

EXPORT BOOL SetThreadDpi(int buildNumber)
{
	typedef DPI_AWARENESS_CONTEXT (WINAPI *Fn)(DPI_AWARENESS_CONTEXT);
	Fn f = (Fn)(void*)GetProcAddress(GetModuleHandleW(L"user32.dll"), "SetThreadDpiAwarenessContext");
	if (!f) return FALSE;
	// Per-monitor version 2 exists from build 15063 (1703); earlier builds have version 1.
	if (buildNumber >= 15063 && f(DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2)) return TRUE;
	return f(DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE) != NULL;
}

EXPORT HANDLE InitLogOutput(const wchar_t* file)
{
	if (g_log) CloseHandle(g_log);
	g_log = NULL;
	if (file && *file) {
		HANDLE h = CreateFileW(file, FILE_APPEND_DATA, FILE_SHARE_READ | FILE_SHARE_WRITE, NULL,
		                       OPEN_ALWAYS, FILE_ATTRIBUTE_NORMAL, NULL);
		if (h != INVALID_HANDLE_VALUE) g_log = h;
	}
	return g_log;
}

// Appends "yyyy/mm/dd hh:mm:ss.fff text" as a UTF-8 line.
static void Log(const wchar_t* fmt, ...)
{
	if (!g_log) return;
	wchar_t msg[2048];
	va_list a;
	va_start(a, fmt);
	_vsnwprintf(msg, 2047, fmt, a);
	va_end(a);
	msg[2047] = 0;
	SYSTEMTIME t;
	GetLocalTime(&t);
	wchar_t line[2100];
	_snwprintf(line, 2099, L"%04d/%02d/%02d %02d:%02d:%02d.%03d %ls\r\n", t.wYear, t.wMonth, t.wDay,
	           t.wHour, t.wMinute, t.wSecond, t.wMilliseconds, msg);
	line[2099] = 0;
	char u[8400];
	int n = WideCharToMultiByte(CP_UTF8, 0, line, -1, u, sizeof u, NULL, NULL);
	DWORD w;
	if (n > 1) WriteFile(g_log, u, n - 1, &w, NULL);
}

EXPORT void WriteLogOutput(const wchar_t* text) { Log(L"%ls", text ? text : L""); }

//----------------------------------------------------------------------------- windows

// EnumWindows skips store app windows on Windows 8 and later, so this walks the Z order chain
// of all top-level windows (every virtual desktop). The snapshot keeps the walk intact while
// the callback moves windows.
EXPORT BOOL Gui_RealEnumWindows(WNDENUMPROC callback, LPARAM lparam)
{
	std::vector<HWND> v;
	for (HWND h = GetTopWindow(NULL); h && v.size() < 100000; h = GetWindow(h, GW_HWNDNEXT)) v.push_back(h);
	for (HWND h : v)
		if (!callback(h, lparam)) break;
	return TRUE;
}

EXPORT BOOL IsWindowFullScreen(HWND hwnd)
{
	RECT r;
	MONITORINFO mi = { sizeof mi };
	if (!GetWindowRect(hwnd, &r) || !GetMonitorInfoW(MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST), &mi))
		return FALSE;
	return r.left <= mi.rcMonitor.left && r.top <= mi.rcMonitor.top &&
	       r.right >= mi.rcMonitor.right && r.bottom >= mi.rcMonitor.bottom;
}

EXPORT BOOL GetWindowPlacementByNoSize(HWND hwnd, WINDOWPLACEMENT* wp)
{
	wp->length = sizeof *wp;
	return GetWindowPlacement(hwnd, wp);
}

EXPORT BOOL SetWindowPlacementByNoSize(HWND hwnd, WINDOWPLACEMENT* wp)
{
	wp->length = sizeof *wp;
	return SetWindowPlacement(hwnd, wp);
}

// Puts the window at movePos when that rectangle lies on a monitor, else at defPos.
// movePos and defPos are WPF units (1/96 inch); SetWindowPos takes pixels at the window's DPI.
EXPORT BOOL RestoreWindow(HWND hwnd, RECT movePos, RECT defPos)
{
	typedef UINT (WINAPI *Fn)(HWND);
	Fn f = (Fn)(void*)GetProcAddress(GetModuleHandleW(L"user32.dll"), "GetDpiForWindow");
	int dpi = f ? (int)f(hwnd) : 0;
	if (!dpi) {   // Windows 8.1: the screen's DPI
		HDC dc = GetDC(NULL);
		dpi = GetDeviceCaps(dc, LOGPIXELSX);
		ReleaseDC(NULL, dc);
	}
	for (RECT* r : { &movePos, &defPos }) {
		r->left = MulDiv(r->left, dpi, 96); r->top = MulDiv(r->top, dpi, 96);
		r->right = MulDiv(r->right, dpi, 96); r->bottom = MulDiv(r->bottom, dpi, 96);
	}
	bool on = movePos.right > movePos.left && movePos.bottom > movePos.top &&
	          MonitorFromRect(&movePos, MONITOR_DEFAULTTONULL) != NULL;
	RECT r = on ? movePos : defPos;
	return SetWindowPos(hwnd, NULL, r.left, r.top, r.right - r.left, r.bottom - r.top,
	                    SWP_NOZORDER | SWP_NOACTIVATE);
}

//----------------------------------------------------------------------------- processes

// A process counts as suspended when it has threads and all of them wait for "Suspended".
EXPORT BOOL IsProcessSuspended(DWORD pid)
{
	std::vector<BYTE> buf;
	ULONG len = 1 << 20;
	NTSTATUS st;
	do {
		buf.resize(len += 65536);
		st = NtQuerySystemInformation(SystemProcessInformation, buf.data(), (ULONG)buf.size(), &len);
	} while (st == (NTSTATUS)0xC0000004L);   // STATUS_INFO_LENGTH_MISMATCH
	if (st < 0) return FALSE;
	for (BYTE* p = buf.data();;) {
		SYSTEM_PROCESS_INFORMATION* pi = (SYSTEM_PROCESS_INFORMATION*)p;
		if ((DWORD)(ULONG_PTR)pi->UniqueProcessId == pid) {
			SYSTEM_THREAD_INFORMATION* t = (SYSTEM_THREAD_INFORMATION*)(pi + 1);
			for (ULONG i = 0; i < pi->NumberOfThreads; i++)
				if (t[i].ThreadState != 5 || t[i].WaitReason != 5) return FALSE;   // Waiting, Suspended
			return pi->NumberOfThreads > 0;
		}
		if (!pi->NextEntryOffset) return FALSE;
		p += pi->NextEntryOffset;
	}
}

EXPORT BOOL GetProcessImageNameFromPID(DWORD pid, wchar_t* buf, int size)
{
	if (size <= 0) return FALSE;
	buf[0] = 0;
	HANDLE h = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, FALSE, pid);
	if (!h) return FALSE;
	DWORD n = size;
	BOOL ok = QueryFullProcessImageNameW(h, 0, buf, &n);
	CloseHandle(h);
	if (!ok) buf[0] = 0;
	return ok;
}

static std::wstring ExeName(DWORD pid)
{
	wchar_t b[1024];
	if (!GetProcessImageNameFromPID(pid, b, 1024)) return L"";
	const wchar_t* s = wcsrchr(b, L'\\');
	return s ? s + 1 : b;
}

// Returns 0 and the command line, or non-zero when it cannot be read.
EXPORT int GetCommandLineForOtherProcess(DWORD pid, wchar_t* buf, int size)
{
	if (size <= 0) return 1;
	buf[0] = 0;
	HANDLE h = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION | PROCESS_VM_READ, FALSE, pid);
	if (!h) h = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, FALSE, pid);
	if (!h) return 1;
	std::wstring s;
	int r = 1;
	std::vector<BYTE> b(65536 + sizeof(UNICODE_STRING));
	ULONG n;
	// ProcessCommandLineInformation (60, Windows 8.1 and later) needs only limited query access.
	if (NtQueryInformationProcess(h, (PROCESSINFOCLASS)60, b.data(), (ULONG)b.size(), &n) >= 0) {
		UNICODE_STRING* u = (UNICODE_STRING*)b.data();
		s.assign(u->Buffer, u->Length / 2);
		r = 0;
	} else {   // otherwise read it from the process parameters that its PEB points to
		PROCESS_BASIC_INFORMATION pbi;
		PEB peb;
		RTL_USER_PROCESS_PARAMETERS pp;
		if (NtQueryInformationProcess(h, ProcessBasicInformation, &pbi, sizeof pbi, &n) >= 0 &&
		    ReadProcessMemory(h, pbi.PebBaseAddress, &peb, sizeof peb, NULL) &&
		    ReadProcessMemory(h, peb.ProcessParameters, &pp, sizeof pp, NULL)) {
			s.resize(pp.CommandLine.Length / 2);
			if (s.empty() || ReadProcessMemory(h, pp.CommandLine.Buffer, &s[0], pp.CommandLine.Length, NULL)) r = 0;
		}
	}
	CloseHandle(h);
	if (r || s.empty()) return 1;
	lstrcpynW(buf, s.c_str(), size);
	return 0;
}

// The first descendant window of hwnd that belongs to another process than hwnd's.
struct ChildFind { DWORD own, pid; };
static BOOL CALLBACK FindOtherChild(HWND h, LPARAM lp)
{
	ChildFind* f = (ChildFind*)lp;
	DWORD p = PidOf(h);
	if (p == f->own) return TRUE;
	f->pid = p;
	return FALSE;
}
static DWORD OtherChildPid(HWND h, DWORD own)
{
	ChildFind f = { own, 0 };
	EnumChildWindows(h, FindOtherChild, (LPARAM)&f);
	return f.pid;
}

static bool Aumid(DWORD pid, wchar_t* buf, int size)
{
	typedef LONG (WINAPI *Fn)(HANDLE, UINT32*, PWSTR);
	static Fn f = (Fn)(void*)GetProcAddress(GetModuleHandleW(L"kernel32.dll"), "GetApplicationUserModelId");
	HANDLE h = f ? OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, FALSE, pid) : NULL;
	if (!h) return false;
	UINT32 n = size;
	LONG r = f(h, &n, buf);
	CloseHandle(h);
	return r == ERROR_SUCCESS;
}

// For a store app's frame window: the app's own process id (0 when none is found) and its
// application user model id as the command line. Returns 0 when found.
EXPORT int GetCommandLineForUWP(HWND hwnd, DWORD* pid, wchar_t* buf, int size, BOOL fullScreen, int x, int y)
{
	if (size <= 0) return 1;
	buf[0] = 0;
	DWORD own = PidOf(hwnd);
	// Windows 10: the app's CoreWindow is a child of the frame and belongs to the app's process.
	DWORD p = OtherChildPid(hwnd, own);
	// A full-screen app's CoreWindow may stand alone as a top-level window at the frame's place.
	for (HWND c = NULL; !p && fullScreen && (c = FindWindowExW(NULL, c, L"Windows.UI.Core.CoreWindow", NULL));) {
		RECT r;
		if (GetWindowRect(c, &r) && r.left == x && r.top == y) p = PidOf(c);
	}
	if (!p) p = own;   // Windows 8.1: the window belongs to the app's own process
	if (Aumid(p, buf, size)) {
		*pid = p;
		return 0;
	}
	*pid = 0;
	buf[0] = 0;
	return 1;
}

//----------------------------------------------------------------------------- launch

// Starts the command line; with bRestorePos, looks for the new process's top-level window
// (InitExecExecute times, waitMsec + 100 ms apart). A launcher that hands over to another
// process of the same image name (e.g. notepad.exe on Windows 11) is followed through a
// window that did not exist before the start.
EXPORT BOOL LaunchDesktopApplication(const wchar_t* command, int waitMsec, BOOL bRestorePos, DWORD* pid, HWND* hwnd)
{
	*hwnd = NULL;
	*pid = 0;
	std::wstring cmd = command ? command : L"";   // CreateProcessW may write into it
	std::vector<HWND> before;
	FindTop([&](HWND h) { before.push_back(h); return false; });
	STARTUPINFOW si = { sizeof si };
	PROCESS_INFORMATION pi;
	if (cmd.empty() || !CreateProcessW(NULL, &cmd[0], NULL, NULL, FALSE, 0, NULL, NULL, &si, &pi)) {
		Log(L"LaunchDesktopApplication: cannot start [%ls] (error %lu)", command ? command : L"", GetLastError());
		return FALSE;
	}
	*pid = pi.dwProcessId;
	if (bRestorePos) {
		std::wstring exe = ExeName(pi.dwProcessId);
		WaitForInputIdle(pi.hProcess, waitMsec + 1000);
		for (int i = 0; i < g_retry && !*hwnd; i++) {
			if (i) Sleep(waitMsec + 100);
			*hwnd = FindTop([&](HWND h) {
				DWORD p = PidOf(h);
				return p == pi.dwProcessId ||
				       (!exe.empty() && std::find(before.begin(), before.end(), h) == before.end() &&
				        _wcsicmp(ExeName(p).c_str(), exe.c_str()) == 0);
			});
		}
		if (!*hwnd) Log(L"LaunchDesktopApplication: no window of [%ls]", command);
	}
	CloseHandle(pi.hThread);
	CloseHandle(pi.hProcess);
	return TRUE;
}

// Starts a store app by its application user model id; with bRestorePos, looks for its window,
// which belongs to the hostName process (Windows 10's frame host, whose child belongs to the app)
// or is the app's own window (Windows 8.1).
EXPORT BOOL LaunchUWP(const wchar_t* aumid, const wchar_t* arguments, const wchar_t* hostName, int waitMsec,
                      BOOL bRestorePos, DWORD* pid, HWND* hwnd)
{
	*hwnd = NULL;
	*pid = 0;
	HRESULT ci = CoInitializeEx(NULL, COINIT_MULTITHREADED);
	IApplicationActivationManager* m = NULL;
	DWORD p = 0;
	HRESULT hr = CoCreateInstance(CLSID_ApplicationActivationManager, NULL, CLSCTX_LOCAL_SERVER, IID_PPV_ARGS(&m));
	if (SUCCEEDED(hr)) {
		hr = m->ActivateApplication(aumid, arguments && *arguments ? arguments : NULL, AO_NONE, &p);
		m->Release();
	}
	if (SUCCEEDED(ci)) CoUninitialize();
	if (FAILED(hr)) {
		Log(L"LaunchUWP: cannot start [%ls] (0x%08lx)", aumid ? aumid : L"", (unsigned long)hr);
		return FALSE;
	}
	*pid = p;
	for (int i = 0; bRestorePos && i < g_retry && !*hwnd; i++) {
		if (i) Sleep(waitMsec + 100);
		*hwnd = FindTop([&](HWND h) {
			DWORD q = PidOf(h);
			return (q == p || OtherChildPid(h, q) == p) && hostName && _wcsicmp(ExeName(q).c_str(), hostName) == 0;
		});
	}
	if (bRestorePos && !*hwnd) Log(L"LaunchUWP: no window of [%ls]", aumid);
	return TRUE;
}

//----------------------------------------------------------------------------- virtual desktops
// Through the documented IVirtualDesktopManager. Without it (Windows 8.1 via SetExceptbWin8,
// or where the COM object is missing) everything acts as on a single desktop.

static IVirtualDesktopManager* Vdm()
{
	static thread_local IVirtualDesktopManager* m;
	static thread_local bool tried;
	if (!g_vd) return NULL;
	if (!tried) {
		tried = true;
		CoInitializeEx(NULL, COINIT_MULTITHREADED);   // the object is used on each calling thread
		if (FAILED(CoCreateInstance(CLSID_VirtualDesktopManager, NULL, CLSCTX_ALL, IID_PPV_ARGS(&m)))) m = NULL;
	}
	return m;
}

static bool DeskOf(HWND h, GUID* g)
{
	IVirtualDesktopManager* m = Vdm();
	return m && SUCCEEDED(m->GetWindowDesktopId(h, g));
}

static bool OnCurrent(IVirtualDesktopManager* m, HWND h)
{
	BOOL on = FALSE;
	return SUCCEEDED(m->IsWindowOnCurrentVirtualDesktop(h, &on)) && on;
}

// "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx" (no braces) to a GUID.
static bool ParseId(const char* s, GUID* g)
{
	wchar_t w[64] = L"{";
	if (!s || strlen(s) != 36) return false;
	MultiByteToWideChar(CP_ACP, 0, s, -1, w + 1, 60);
	wcscat(w, L"}");
	return SUCCEEDED(IIDFromString(w, g));
}

EXPORT BOOL IsWindowOnCurrentVD(HWND hwnd)
{
	IVirtualDesktopManager* m = Vdm();
	BOOL on = TRUE;
	if (m && FAILED(m->IsWindowOnCurrentVirtualDesktop(hwnd, &on))) on = TRUE;
	return on;
}

// The window's desktop id as text without braces into buffer (at least 37 characters). On a
// single desktop every window gets the same id, so that a recorded layout is still restored.
EXPORT BOOL GetVDID(HWND hwnd, wchar_t* buffer)
{
	GUID g = {1};
	wchar_t s[40];
	if ((Vdm() && !DeskOf(hwnd, &g)) || !StringFromGUID2(g, s, 40)) return FALSE;
	wcsncpy(buffer, s + 1, 36);
	buffer[36] = 0;
	return TRUE;
}

// Remembers the desktop that is current now. The documented interface cannot name the current
// desktop, so this takes the desktop of the topmost window that is on it; with no window on the
// current desktop it stays unknown and FALSE is returned. (A window pinned to all desktops may
// report the desktop it was first on.)
EXPORT BOOL GetLaunchVD()
{
	IVirtualDesktopManager* m = Vdm();
	g_launchKnown = FALSE;
	if (!m) return TRUE;
	FindTop([&](HWND h) {
		GUID g;
		if (OnCurrent(m, h) && DeskOf(h, &g) && g != GUID_NULL) g_launchVD = g, g_launchKnown = TRUE;
		return g_launchKnown;
	});
	return g_launchKnown;
}

EXPORT BOOL IsLaunchVD(const char* id)
{
	GUID g;
	if (!Vdm()) return TRUE;
	return g_launchKnown && ParseId(id, &g) && g == g_launchVD;
}

// MoveWindowToDesktop moves only windows of the calling process; a window of another process
// succeeds only when it already is on that desktop.
static BOOL MoveTo(HWND hwnd, const GUID& g)
{
	GUID cur;
	if (DeskOf(hwnd, &cur) && cur == g) return TRUE;
	Vdm()->MoveWindowToDesktop(hwnd, g);
	return DeskOf(hwnd, &cur) && cur == g;
}

EXPORT BOOL MoveWindowToLaunchVD(HWND hwnd)
{
	if (!Vdm()) return TRUE;
	if (!g_launchKnown) return IsWindowOnCurrentVD(hwnd);
	return MoveTo(hwnd, g_launchVD);
}

EXPORT BOOL MoveWindowToOtherVD(HWND hwnd, const char* id)
{
	GUID g;
	if (!Vdm()) return TRUE;
	return ParseId(id, &g) && MoveTo(hwnd, g);
}

// No documented call switches desktops: this activates a window that is on the wanted desktop,
// which makes Windows switch to it. FALSE when no such window exists or it cannot be activated.
EXPORT BOOL SwitchVD(const char* id)
{
	IVirtualDesktopManager* m = Vdm();
	GUID g;
	if (!m) return TRUE;
	if (!ParseId(id, &g)) return FALSE;
	HWND w = FindTop([&](HWND h) { GUID d; return DeskOf(h, &d) && d == g; });
	if (!w) return FALSE;
	return OnCurrent(m, w) || SetForegroundWindow(w);
}

//----------------------------------------------------------------------------- DXGI capture
// Every output of every adapter is duplicated; the frames are scaled (nearest neighbour) into one
// width x height image of the bounding box of all outputs, the map's size in device pixels.
// Rotated outputs are not turned. All calls come from the map's UI thread.

struct Output {
	ID3D11Device* dev;
	ID3D11DeviceContext* ctx;
	IDXGIOutput1* out;
	IDXGIOutputDuplication* dup;
	ID3D11Texture2D* stg;   // CPU-readable copy of the last frame
	RECT rc;                // desktop coordinates
	bool have;              // part of the image has been drawn from this output
};
static std::vector<Output> g_outs;
static std::vector<UINT32> g_img;
static int g_w, g_h, g_state = 1;   // g_state: result of the last setup (0 ok, 1 retry, 2 failed)
static RECT g_vs;
static bool g_have;

EXPORT BOOL CloseOutputDuplication_withDXGI()
{
	for (Output& o : g_outs) { Rel(o.stg); Rel(o.dup); Rel(o.out); Rel(o.ctx); Rel(o.dev); }
	g_outs.clear();
	g_img.clear();
	g_w = g_h = 0;
	g_have = false;
	g_state = 1;
	return TRUE;
}

static int Setup(double width, double height)
{
	CloseOutputDuplication_withDXGI();
	g_w = (int)(width + 0.5);
	g_h = (int)(height + 0.5);
	if (g_w <= 0 || g_h <= 0) return 1;
	IDXGIFactory1* f = NULL;
	if (FAILED(CreateDXGIFactory1(IID_PPV_ARGS(&f)))) return 2;
	IDXGIAdapter1* a;
	for (UINT i = 0; f->EnumAdapters1(i, &a) == S_OK; i++) {
		ID3D11Device* dev = NULL;
		ID3D11DeviceContext* ctx = NULL;
		IDXGIOutput* o;
		for (UINT j = 0; a->EnumOutputs(j, &o) == S_OK; j++) {
			DXGI_OUTPUT_DESC d;
			IDXGIOutput1* o1 = NULL;
			if (SUCCEEDED(o->GetDesc(&d)) && d.AttachedToDesktop && SUCCEEDED(o->QueryInterface(IID_PPV_ARGS(&o1))) &&
			    (dev || SUCCEEDED(D3D11CreateDevice(a, D3D_DRIVER_TYPE_UNKNOWN, NULL, 0, NULL, 0,
			                                        D3D11_SDK_VERSION, &dev, NULL, &ctx)))) {
				dev->AddRef();
				ctx->AddRef();
				g_outs.push_back({ dev, ctx, o1, NULL, NULL, d.DesktopCoordinates, false });
			} else
				Rel(o1);
			o->Release();
		}
		Rel(ctx);
		Rel(dev);
		a->Release();
	}
	f->Release();
	if (g_outs.empty()) return 2;
	g_vs = g_outs[0].rc;
	for (Output& o : g_outs) UnionRect(&g_vs, &g_vs, &o.rc);
	g_img.assign((size_t)g_w * g_h, 0);
	return 0;
}

EXPORT int InitOutputDuplication_withDXGI(HWND, double width, double height)
{
	return g_state = Setup(width, height);
}

EXPORT BOOL SetWindowResize_withDXGI(double width, double height)
{
	return (g_state = Setup(width, height)) == 0;
}

// Copies the frame in tex into this output's part of the map image.
static void Draw(Output& o, ID3D11Texture2D* tex)
{
	D3D11_TEXTURE2D_DESC td;
	tex->GetDesc(&td);
	if (o.stg) {
		D3D11_TEXTURE2D_DESC sd;
		o.stg->GetDesc(&sd);
		if (sd.Width != td.Width || sd.Height != td.Height || sd.Format != td.Format) Rel(o.stg);
	}
	if (!o.stg) {
		td.Usage = D3D11_USAGE_STAGING;
		td.BindFlags = 0;
		td.CPUAccessFlags = D3D11_CPU_ACCESS_READ;
		td.MiscFlags = 0;
		td.MipLevels = td.ArraySize = 1;
		td.SampleDesc.Count = 1;
		td.SampleDesc.Quality = 0;
		if (FAILED(o.dev->CreateTexture2D(&td, NULL, &o.stg))) return;
	}
	o.ctx->CopyResource(o.stg, tex);
	D3D11_MAPPED_SUBRESOURCE mp;
	if (FAILED(o.ctx->Map(o.stg, 0, D3D11_MAP_READ, 0, &mp))) return;
	double sx = (double)(g_vs.right - g_vs.left) / g_w, sy = (double)(g_vs.bottom - g_vs.top) / g_h;
	int ow = std::min<int>(o.rc.right - o.rc.left, td.Width), oh = std::min<int>(o.rc.bottom - o.rc.top, td.Height);
	for (int y = 0; y < g_h; y++) {
		int py = (int)floor(g_vs.top + (y + 0.5) * sy) - o.rc.top;
		if (py < 0 || py >= oh) continue;
		const UINT32* src = (const UINT32*)((const BYTE*)mp.pData + (size_t)py * mp.RowPitch);
		for (int x = 0; x < g_w; x++) {
			int px = (int)floor(g_vs.left + (x + 0.5) * sx) - o.rc.left;
			if (px >= 0 && px < ow) g_img[(size_t)y * g_w + x] = src[px] | 0xFF000000;
		}
	}
	o.ctx->Unmap(o.stg, 0);
	o.have = g_have = true;
}

// Copies rect of the map image into buffer as 32-bit BGR rows (width*4 bytes each).
// 0: done, 1: nothing can be read now, 2: duplication is not possible.
EXPORT int GetBitmapBuffer_withDXGI(RECT rect, BYTE* buffer)
{
	if (g_state == 2) return 2;
	if (g_outs.empty()) return 1;
	for (Output& o : g_outs) {
		if (!o.dup) {
			HRESULT hr = o.out->DuplicateOutput(o.dev, &o.dup);
			if (FAILED(hr)) {
				o.dup = NULL;
				// secure desktop, mode change, too many duplications, session away, mode not duplicable
				// now: try again later
				if (hr != E_ACCESSDENIED && hr != DXGI_ERROR_ACCESS_LOST && hr != DXGI_ERROR_NOT_CURRENTLY_AVAILABLE &&
				    hr != DXGI_ERROR_SESSION_DISCONNECTED && hr != DXGI_ERROR_UNSUPPORTED) return 2;
				continue;
			}
		}
		DXGI_OUTDUPL_FRAME_INFO fi;
		IDXGIResource* res = NULL;
		HRESULT hr = o.dup->AcquireNextFrame(o.have ? 0 : 100, &fi, &res);
		if (hr == DXGI_ERROR_WAIT_TIMEOUT) continue;
		if (FAILED(hr)) {   // access lost: duplicate again on the next call
			Rel(o.dup);
			continue;
		}
		ID3D11Texture2D* tex = NULL;
		if ((fi.LastPresentTime.QuadPart || !o.have) && SUCCEEDED(res->QueryInterface(IID_PPV_ARGS(&tex)))) {
			Draw(o, tex);
			tex->Release();
		}
		res->Release();
		o.dup->ReleaseFrame();
	}
	if (!g_have) return 1;
	UINT32* d = (UINT32*)buffer;
	for (int y = rect.top; y < rect.bottom; y++)
		for (int x = rect.left; x < rect.right; x++)
			*d++ = (x >= 0 && y >= 0 && x < g_w && y < g_h) ? g_img[(size_t)y * g_w + x] : 0;
	return 0;
}
