/*
 * Code-behind for the exclusion dialog. It restores the saved position and size from settings when
 * they fit the screen, removes the minimize button once the native handle exists, and saves the
 * bounds on closing only in the Normal state.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace WindowPositionRestore
{
    /// <summary>
    /// IgnoreWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class IgnoreWindow : Window
    {
        /// <summary>
        /// ウィンドウスタイルのインデックス
        /// </summary>
        private const int GWL_STYLE = -16;
        /// <summary>
        /// 最小化ボタン
        /// </summary>
        private const int WS_MINIMIZEBOX = 0x00020000;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IgnoreWindow()
        {
            // The saved values are applied after InitializeComponent, so they override sizes set
            // in XAML.
            InitializeComponent();
            // 保存した位置と大きさを復元する
            Properties.Settings settings = Properties.Settings.Default;
            // Left is applied only when the saved right edge lies inside the virtual-screen width.
            // For example, left 1800 plus width 400 is 2200, which exceeds 1920, so the default
            // position stays.
            if (settings.IgnoreWindowLeft + settings.IgnoreWindowWidth < SystemParameters.VirtualScreenWidth)
            {
                Left = settings.IgnoreWindowLeft;
            }

            if (settings.IgnoreWindowTop + settings.IgnoreWindowHeight < SystemParameters.VirtualScreenHeight)
            {
                Top = settings.IgnoreWindowTop;
            }

            // Size is applied only when positive and no larger than the primary work area, so a
            // width of 0 keeps the XAML size.
            if (settings.IgnoreWindowWidth > 0
                && settings.IgnoreWindowWidth <= SystemParameters.WorkArea.Width)
            {
                Width = settings.IgnoreWindowWidth;
            }

            if (settings.IgnoreWindowHeight > 0
                && settings.IgnoreWindowHeight <= SystemParameters.WorkArea.Height)
            {
                Height = settings.IgnoreWindowHeight;
            }
        }
        /// <summary>
        /// 最小化ボタンを非表示にする
        /// </summary>
        private void Window_SourceInitialized(object sender, System.EventArgs e)
        {
            // The native handle exists from SourceInitialized onward, which is why the style is
            // changed here rather than in the constructor.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;          // Get HWND of this window
            int val = DllIM.GetWindowLong(hwnd, GWL_STYLE);        // Get window style
            // Clears only the minimize-box bit and leaves the other style bits as they were.
            val = val & ~WS_MINIMIZEBOX;                           // Clear minimize box
            DllIM.SetWindowLong(hwnd, GWL_STYLE, val);             // Set window style
        }
        /// <summary>
        /// IgnoreWindowの保存情報設定
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 通常表示の場合のみ保存する
            if (WindowState == WindowState.Normal)
            {
                // Bounds are saved only in the Normal state; otherwise the previously saved values
                // stay.
                Properties.Settings.Default.IgnoreWindowWidth = Width;
                Properties.Settings.Default.IgnoreWindowHeight = Height;
                Properties.Settings.Default.IgnoreWindowLeft = Left;
                Properties.Settings.Default.IgnoreWindowTop = Top;
                Properties.Settings.Default.Save();
            }
        }
    }
}
