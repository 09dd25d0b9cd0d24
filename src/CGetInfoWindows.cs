/*
 * Keeps a live list of visible top-level windows for display and captures window images into WPF
 * brushes. getWindow marks every known entry as not alive and enumerates windows through a native
 * enumerator that calls FnWindow once per window, then sweeps out entries that were not revisited.
 * Enumeration runs only when the list is empty or on every fifth call. FnWindow filters out
 * windows that are invisible, on another virtual desktop, untitled, suspended or excluded; it
 * resolves the program name and command line and then inserts or updates an entry keyed by window
 * handle. The two capture methods work out a pixel size, have native code fill a 32-bit BGR
 * buffer, and wrap the result in an ImageBrush.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace WindowPositionRestore
{
    /// <summary>
    /// すべてのウィンドウ情報を取得するClass
    /// </summary>
    class CGetInfoWindows
    {
        /// <summary>
        /// キャプチャ正常終了
        /// </summary>
        private const int SYS_NORMAL = 0;
        /// <summary>
        /// ウィンドウ情報が取得できない
        /// </summary>
        private const int SYS_GetWindowInf_ERROR = 1;
        /// <summary>
        /// DWMWA_EXTENDED_FRAME_BOUNDS
        /// </summary>
        private const uint DWMWA_EXTENDED_FRAME_BOUNDS = 9;

        /// <summary>
        /// 取得したウィンドウ情報List
        /// </summary>
        ObservableCollection<CInfoWindow> _listWin;
        /// <summary>
        /// GetListWin Property
        /// </summary>
        public ObservableCollection<CInfoWindow> ListWin
        {
            get { return _listWin; }
            // Replacing the list here changes the collection that getWindow sweeps and FnWindow
            // adds to, because both work on _listWin in place.
            set { _listWin = value; }
        }
        /// <summary>
        /// Holds the exclusion list passed to getWindow, because the enumeration callback only
        /// receives a handle and an unused lparam. It must be assigned before FnWindow runs.
        /// </summary>
        ObservableCollection<CIgnoreWindow>  _tempIgnore;
        //除外ウィンドウにより一時描画回数
        static int _iGetCount = 0;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CGetInfoWindows()
        {
            // The list is created once and kept for the object's lifetime, so existing CInfoWindow
            // entries are updated in place across refreshes instead of being recreated.
            _listWin = new ObservableCollection<CInfoWindow>();
        }

        #region Native DLL

        /// <summary>
        /// The callback signature the native enumerator expects. Returning true asks it to continue
        /// with the next window.
        /// </summary>
        delegate bool _FnWindow(IntPtr hwnd, IntPtr lparam);
        [DllImport("SystemDll.dll")]
        static extern private bool Gui_RealEnumWindows(_FnWindow lpEnumFunc, IntPtr lParam);

        #endregion

        /// <summary>
        /// すべてのウィンドウ情報を取得します
        /// </summary>
        /// <param name="iw">除外ウィンドウリスト</param>
        public void getWindow(ObservableCollection<CIgnoreWindow> iw)
        {
            // Stored before enumeration so that FnWindow can consult it. A null list makes the
            // FirstOrDefault lookup in FnWindow throw.
            _tempIgnore = iw;

            // The counter is static, so all instances share it. Starting from 0 with a non-empty
            // list, calls 1 to 4 only increment it; call 5 reaches 5, enumerates and resets it to
            // 0.
            _iGetCount++;
            //１回目の表示はウィンドウが見つからず、白い画面になってしまうので、再取得する
            if (_listWin.Count == 0 || _iGetCount >= 5)
            {
                // Resetting here puts the next full refresh five calls later, whichever of the two
                // conditions triggered this one.
                _iGetCount = 0;

                //現在のウィンドウの生を示すための物
                foreach (var a in _listWin)
                {
                    // This is a mark-and-sweep step. FnWindow sets AliveFlag back to true for
                    // every window it still finds, so entries left false afterwards belong to
                    // windows that are gone or now filtered out.
                    a.AliveFlag = false;
                }

                // The delegate is created inline for this call. The sweep below assumes that all
                // callbacks have finished once this call returns.
                Gui_RealEnumWindows(new _FnWindow(FnWindow), IntPtr.Zero);

                //不要なウィンドウをリストから削除
                for (int i = _listWin.Count - 1; i >= 0; i--)
                {
                    if (!_listWin[i].AliveFlag)
                    {
                        // The loop runs from the end so that RemoveAt does not shift the indices
                        // still to be visited.
                        _listWin.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// ウィンドウ情報を取得するCallback関数
        /// </summary>
        /// <param name="hwnd">取得ウィンドウのハンドル</param>
        /// <param name="lparam">特に使用しない</param>
        /// <returns>true:順次取得、false:ウィンドウ取得終了</returns>
        public bool FnWindow(IntPtr hwnd, IntPtr lparam)
        {
            // Capacity shared by the image-path and command-line buffers.
            int bufferSize = 4096;

            //表示しているウィンドウ判定(最小化は表示ウィンドウ含まれる)
            if (!DllIM.IsWindowVisible(hwnd)) { 
                // Every filter returns true, which skips only this window and lets enumeration
                // continue. Returning false would stop the whole enumeration.
                return true;
            }

            //現在の仮想デスクトップにないウィンドウは取得しない
            if (!DllIM.IsWindowOnCurrentVD(hwnd))
            {
                // Windows on other virtual desktops are skipped. Because they are no longer marked
                // alive, the next sweep drops them from the list.
                return true;
            }

            //タイトル文字列取得
            System.Text.StringBuilder buffTitle = new System.Text.StringBuilder(2048);
            buffTitle.Clear();
            // A zero result, for an empty title or a failed call, skips the window, so untitled
            // windows never appear in the list.
            if (DllIM.GetWindowText(hwnd, buffTitle, 2048) == 0) { 
                return true;
            }

            //Processの情報を取得
            uint processID = 0;
            // Stays 0 for ordinary processes. Only the UWP branch sets it, to the host process ID.
            uint procParentID = 0;
            // processID is filled by reference with the owning process of the window.
            DllIM.GetWindowThreadProcessId(hwnd, ref processID);

            //サスペンド状態のプロセスなら取得しない
            if (DllIM.IsProcessSuspended(processID))
            {
                return true;
            }
            StringBuilder buffP = new StringBuilder(bufferSize);
            buffP.Clear();

            // Fills buffP with the full image path of the process. An empty result means no path
            // was obtained, and the window is skipped.
            DllIM.GetProcessImageNameFromPID(processID, buffP, bufferSize);
            if (buffP.Length == 0) { 
                return true;
            }
            //フォルダ情報を削除
            var buffPrcName = buffP.ToString();
            // Keeps only the file name. For "C:\Dir\app.exe", LastIndexOf returns 6, so Remove(0,
            // 7) leaves "app.exe". With no backslash, LastIndexOf gives -1 and Remove(0, 0) leaves
            // the string unchanged.
            buffPrcName = buffPrcName.Remove(0, buffPrcName.LastIndexOf("\\") +1);

            //除外リストの場合はスルー
            if (_tempIgnore.FirstOrDefault(c => ( (c.WindowTitle == buffTitle.ToString()) && (c.ProgramName == buffPrcName))) != null)
            {
                // A window is excluded only when both its title and its program name equal an
                // exclusion entry exactly, using case-sensitive string equality.
                return true;
            }

            //---------------------------------
            bool isFullScreen = DllIM.IsWindowFullScreen(hwnd);
            //ウィンドウ情報
            bool Iconic = DllIM.IsIconic(hwnd);

            //---------------------------------
            //ウィンドウの情報を取得
            StWINDOWINFO windowInfo = new StWINDOWINFO();
            // rcWindow from this call supplies the stored rectangle, the border-size calculation
            // and the coordinates passed to the UWP command-line lookup.
            DllIM.GetWindowInfo(hwnd, ref windowInfo);

            //強制終了とかされた場合に、char[]でゴミ情報が取れるときがあるので取り除いておく
            System.Text.StringBuilder buffCmdLine = new System.Text.StringBuilder(bufferSize);
            buffCmdLine.Clear();
            if (buffPrcName == CommonCls.CUR_UWP_PROGRAM_NAME)
            {
                // For the UWP host program, the ID obtained so far belongs to the host. It is kept
                // as the parent ID, and the native call below replaces processID by reference.
                procParentID = processID;
                //厄介なUWPの場合内部IDに切り替わるので、特殊な方法で取得する必要がある。
                //コマンドラインや子供プロセスIDを取得する
                DllIM.GetCommandLineForUWP(hwnd, ref processID, buffCmdLine, bufferSize, isFullScreen, windowInfo.rcWindow.left, windowInfo.rcWindow.top);
                // A UWP window whose lookup yields process ID 0 is skipped unless it is minimized.
                // Minimized ones are kept even with ID 0.
                if (processID == 0 && !Iconic)
                {
                    //メールなどのアプリでこのケースになる
                    return true;
                }
            }
            else
            {
                //IWbemServicesから各プロセスのコマンドラインを取得する.
                if ( DllIM.GetCommandLineForOtherProcess(processID, buffCmdLine, bufferSize) != 0)
                {
                    //プロセスが解らない場合はファイル名を「"」付きでコマンドラインに格納しておく
                    buffCmdLine = buffP;
                    // buffCmdLine now refers to the same StringBuilder as buffP, so the path gets
                    // wrapped in quotes: C:\a\b.exe becomes "C:\a\b.exe". buffPrcName was already
                    // copied out as a string, so the name used below is unaffected.
                    buffCmdLine.Insert(0, "\"");
                    buffCmdLine.Append("\"");
                }
            }
            //影の大きさを算出
            int borderSize = Utill.GetBorderSizeFromDWM(hwnd, windowInfo.rcWindow);

            //リストに登録されているか確認
            CInfoWindow windows = _listWin.FirstOrDefault(c => c.Hwnd == hwnd);

            //すでにリストにあるか
            if (windows == null)
            {
                //新規なら、登録する
                _listWin.Add(new CInfoWindow(windowInfo.rcWindow, processID, procParentID,
                    buffTitle.ToString(), buffPrcName, hwnd, Iconic, buffCmdLine.ToString(), isFullScreen, borderSize));
            }
            else {
                //あるなら、最新の情報で更新する
                if (Iconic == false)
                {
                    // A non-minimized window takes its current rectangle, border size and command
                    // line.
                    windows.Rect = windowInfo.rcWindow;
                    windows.BorderSize = borderSize;
                    windows.CommandLine = buffCmdLine.ToString();
                }
                else {
                    // A minimized window is stored with an all-zero rectangle and a border of 0
                    // instead of its current rect.
                    StRes rect = new StRes();
                    rect.left = rect.top = rect.right = rect.bottom = 0;
                    windows.Rect = rect;
                    windows.BorderSize = 0;
                    //UWPの場合、IDが消えたまま戻ってくるケースがあるので、場当たり的な対応として、すでに登録済みの場合IGNOREする
                    if (buffPrcName != CommonCls.CUR_UWP_PROGRAM_NAME)
                    {
                        // For non-UWP programs, the command line is always overwritten.
                        windows.CommandLine = buffCmdLine.ToString();
                    }
                    else if( buffCmdLine.ToString() != "")
                    {
                        // For a minimized UWP window, an empty lookup result keeps the previously
                        // stored command line instead of erasing it.
                        windows.CommandLine = buffCmdLine.ToString();
                    }
                }
                // The fields from here on are refreshed whether or not the window is minimized.
                // Setting AliveFlag to true keeps the entry from being removed by the sweep in
                // getWindow.
                windows.ParentProcessID = procParentID;
                windows.ProcessID = processID;
                windows.WindowTitle = buffTitle.ToString();
                windows.ProgramName = buffPrcName;
                windows.AliveFlag = true;
                windows.Iconic = Iconic;
                windows.IsFullScreen = isFullScreen;
            }

            // Always true, so enumeration always visits every window.
            return true;
        }

        /// <summary>
        /// DXGIでのキャプチャ
        /// </summary>
        /// <returns>表示用ブラシ(取得できない場合はnull)</returns>
        public System.Windows.Media.ImageBrush  CaptureActiveWindow_withDXGI(IntPtr hWnd
                                                                                , double xScale
                                                                                , double yScale
                                                                                , int displayMaxLeft
                                                                                , int displayMaxTop
                                                                                , double transFormDeviceX
                                                                                , double transFormDeviceY
                                                                                , ref bool bAppError)
        {
            // The flag is cleared first, so callers see true only when the default branch below is
            // reached.
            bAppError = false;
            const double LOGICAL_DPI_X = 96.0;
            const double LOGICAL_DPI_Y = 96.0;
            // Bitmap DPI is 96 times the device transform. For example, a transform of 1.5 gives
            // 144 DPI, so WPF shows a 300-pixel-wide bitmap as 200 device-independent units.
            double wpfDpiScaleX = LOGICAL_DPI_X * transFormDeviceX;
            double wpfDpiScaleY = LOGICAL_DPI_Y * transFormDeviceY;

            StRes outRect = new StRes();
            // DWMWA_EXTENDED_FRAME_BOUNDS returns the window frame in screen coordinates without
            // the DWM drop shadow.
            DllIM.DwmGetWindowAttribute(hWnd, DWMWA_EXTENDED_FRAME_BOUNDS, ref outRect, Marshal.SizeOf(typeof(StRes)));
            // Each edge is shifted so that displayMaxLeft/displayMaxTop becomes the origin, then
            // scaled and truncated. For example, left 2000, displayMaxLeft 0, xScale 0.5 and
            // transFormDeviceX 1.25 give 1250.
            outRect.left = (int)((outRect.left - displayMaxLeft) * xScale * transFormDeviceX);
            outRect.top = (int)((outRect.top - displayMaxTop) * yScale * transFormDeviceY);
            outRect.right = (int)((outRect.right - displayMaxLeft) * xScale * transFormDeviceX);
            outRect.bottom = (int)((outRect.bottom - displayMaxTop) * yScale * transFormDeviceY);

            int width = outRect.right - outRect.left;
            int height = outRect.bottom - outRect.top;
            // If scaling leaves a zero or negative size, the method returns null without touching
            // the native capture, and bAppError stays false.
            if (width <= 0 || height <= 0) {
                return null;
            }

            // Bgr32 uses 4 bytes per pixel and rows have no padding. An 800×600 capture gives a
            // stride of 3200 and a buffer of 1,920,000 bytes.
            int strideByte = width * 4;
            byte[] bitMapBuffer = new byte[strideByte * height];
            // The native side receives the scaled rectangle and fills bitMapBuffer. Its return
            // code picks one of the three branches below.
            int ret = DllIM.GetBitmapBuffer_withDXGI(outRect, bitMapBuffer);
            switch (ret)
            {
                // Success: the buffer is wrapped as a Bgr32 bitmap with no palette, using the
                // stride computed above.
                case SYS_NORMAL:
                    //メモリから読み込む処理
                    BitmapSource image = System.Windows.Media.Imaging.BitmapSource.Create(
                                                                    width,
                                                                    height,
                                                                    wpfDpiScaleX,
                                                                    wpfDpiScaleY,
                                                                    System.Windows.Media.PixelFormats.Bgr32,
                                                                    null,
                                                                    bitMapBuffer,
                                                                    strideByte);
                    // 表示用ブラシ
                    System.Windows.Media.ImageBrush imageBrush = new System.Windows.Media.ImageBrush();
                    // An absolute viewport of exactly the pixel size, with Stretch.None and
                    // top-left alignment, draws the image unscaled from the brush origin. The
                    // scaling was already applied to the capture rectangle.
                    imageBrush.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
                    imageBrush.Viewport = new System.Windows.Rect(0, 0, width, height);
                    imageBrush.AlignmentX = System.Windows.Media.AlignmentX.Left;
                    imageBrush.AlignmentY = System.Windows.Media.AlignmentY.Top;
                    imageBrush.Stretch = System.Windows.Media.Stretch.None;
                    imageBrush.ImageSource = image;
                    return imageBrush;

                // The window could not be captured. null is returned with bAppError still false,
                // so the caller can treat it as recoverable.
                case SYS_GetWindowInf_ERROR:
                    // ウィンドウを取得できないケースがたまにある。しかたがない。
                    return null;

                // Any other code sets bAppError so the caller can tell an unrecoverable native
                // failure apart from a plain null.
                default:
                    // それ以外の戻り値の時は、処理中に回復不能なエラーが発生。
                    bAppError = true;
                    return null;
            }
        }

        /// <summary>
        /// Graphics Captureでのキャプチャ
        /// </summary>
        /// <returns>表示用ブラシ(取得できない場合はnull)</returns>
        public System.Windows.Media.ImageBrush CaptureActiveWindow_GraphicsCapture(IntPtr hWnd
                                                                                , double xScale
                                                                                , double yScale
                                                                                , int displayMaxLeft
                                                                                , int displayMaxTop
                                                                                , double transFormDeviceX
                                                                                , double transFormDeviceY
                                                                                , ref bool bAppError)
        {
            // The flag and DPI follow the same rules as the DXGI path: cleared first, and DPI is
            // 96 times the device transform.
            bAppError = false;
            const double LOGICAL_DPI_X = 96.0;
            const double LOGICAL_DPI_Y = 96.0;
            double wpfDpiScaleX = LOGICAL_DPI_X * transFormDeviceX;
            double wpfDpiScaleY = LOGICAL_DPI_Y * transFormDeviceY;

            int width = 0;
            int height = 0;

            // The dimensions come from the native side by reference; hWnd is not passed here. If
            // they stay 0, the method returns null below.
            DllIM.GetWindowRect_GraphicsCapture(ref width, ref height);

            if (width <= 0 || height <= 0)
            {
                // No capture size is available, so there is nothing to allocate or capture.
                return null;
            }

            int strideByte = width * 4;
            byte[] bitMapBuffer = new byte[strideByte * height];
            // Unlike the DXGI path, the capture is at native size and scaling is applied
            // afterwards in the brush.
            int ret = DllIM.GetBitmapBuffer_GraphicsCapture(hWnd, width, height, bitMapBuffer);
            switch (ret)
            {
                case SYS_NORMAL:
                    //メモリから読み込む処理
                    BitmapSource image = System.Windows.Media.Imaging.BitmapSource.Create(
                                                                    width,
                                                                    height,
                                                                    wpfDpiScaleX,
                                                                    wpfDpiScaleY,
                                                                    System.Windows.Media.PixelFormats.Bgr32,
                                                                    null,
                                                                    bitMapBuffer,
                                                                    strideByte);
                    // 表示用ブラシ
                    System.Windows.Media.ImageBrush imageBrush = new System.Windows.Media.ImageBrush();
                    // The viewport is the scaled target size. For example, 1600×900 with both
                    // scales at 0.5 gives 800×450, and Stretch.Uniform fits the image into it
                    // while keeping the aspect ratio.
                    int w = (int)(width * xScale);
                    int h = (int)(height * yScale);
                    imageBrush.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
                    imageBrush.Viewport = new System.Windows.Rect(0, 0, w, h);
                    imageBrush.AlignmentX = System.Windows.Media.AlignmentX.Left;
                    imageBrush.AlignmentY = System.Windows.Media.AlignmentY.Top;
                    //領域にアスペクト比を保って内接するように拡大・縮小.
                    imageBrush.Stretch = System.Windows.Media.Stretch.Uniform;
                    imageBrush.ImageSource = image;
                    return imageBrush;

                // The return-code handling matches the DXGI path: code 1 is a recoverable null,
                // and any other non-zero code sets bAppError.
                case SYS_GetWindowInf_ERROR:
                    // ウィンドウを取得できないケースがたまにある。しかたがない。
                    return null;

                default:
                    // それ以外の戻り値の時は、処理中に回復不能なエラーが発生。
                    bAppError = true;
                    return null;
            }
        }

        /// <summary>
        /// Named GDI ternary raster-operation codes of the kind taken by BitBlt-style calls,
        /// grouped as constants.
        /// </summary>
        public static class ImageConstants
        {
            public const int SRCCOPY = 0x00CC0020;
            public const int SRCPAINT = 0x00EE0086;
            public const int SRCAND = 0x008800C6;
            public const int SRCINVERT = 0x00660046;
            public const int SRCERASE = 0x00440328;
            public const int NOTSRCCOPY = 0x00330008;
            public const int NOTSRCERASE = 0x001100A6;
            public const int MERGECOPY = 0x00C000CA;
            public const int MERGEPAINT = 0x00BB0226;
            public const int PATCOPY = 0x00F00021;
            public const int PATPAINT = 0x00FB0A09;
            public const int PATINVERT = 0x005A0049;
            public const int DSTINVERT = 0x00550009;
            public const int BLACKNESS = 0x00000042;
            public const int WHITENESS = 0x00FF0062;
            public const int CAPTUREBLT = 0x40000000;
        }
    }
}
