/*
 * Runs one of two background jobs behind a progress dialog: running programs through the view
 * model (mode 1) or restoring window positions (mode 2), chosen by which constructor built the
 * window. The job starts on the first activation and runs on a thread-pool task. It reports back
 * through Progress<ProgressReport>, which updates the bar, the labels and the Retry button. Cancel
 * signals the current CancellationTokenSource. Retry either sets the wait handle given to the
 * mode-1 job or starts a new mode-2 run. After success or cancellation the window waits, flushes
 * queued dispatcher work, waits again and closes, saving its bounds only in the normal state.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace WindowPositionRestore
{
    /// <summary>
    /// InformationWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class InformationWindow : Window
    {
        private MainViewModel _viewModel;
        private CRestoreWindows _win;
        /// <summary>
        /// 1 selects program execution through _viewModel and 2 selects layout restore through
        /// _win; only the constructors set it, and other values make Window_Activated and
        /// Button_Retry_Click do nothing.
        /// </summary>
        private int _iMode;

        private CancellationTokenSource _cancel;
        /// <summary>
        /// Used only in mode 1; ExecProgram receives it, and Retry sets it.
        /// </summary>
        private EventWaitHandle _eventDoing;
        private Task<bool> _task;

        internal InformationWindow(MainViewModel viewModel)
        {
            InitializeComponent();

            // 自ウインドウサイズを復元する
            RestoreSelfSize();

            _iMode = 1;
            _viewModel = viewModel;
            this.Title = Properties.Resources.InformationWindowTitle_01;
            button_Cancel.IsEnabled = true;
            // Retry starts disabled and is enabled later only by a progress report with
            // bContinueFlag set, or by a failed mode-2 run.
            button_Retry.IsEnabled = false;
            button_Retry.Content = Properties.Resources.InformationWindow_Button_01_01;
        }

        internal InformationWindow(CRestoreWindows win)
        {
            InitializeComponent();

            // 自ウインドウサイズを復元する
            RestoreSelfSize();

            _iMode = 2;
            _win = win;
            this.Title = Properties.Resources.InformationWindowTitle_02;
            button_Cancel.IsEnabled = true;
            button_Retry.IsEnabled = false;
            button_Retry.Content = Properties.Resources.InformationWindow_Button_01_02;
        }

        /// <summary>
        /// 自ウインドウサイズを復元する
        /// </summary>
        private void RestoreSelfSize()
        {
            Properties.Settings settings = Properties.Settings.Default;
            // Left is restored only when the saved right edge lies inside the virtual screen
            // width. For example, a saved left of 1800 with width 300 on a 1920-wide screen gives
            // 2100, so the XAML default is kept. The check uses the saved width even if that width
            // is rejected below.
            if (settings.InformationWindowLeft + settings.InformationWindowWidth < SystemParameters.VirtualScreenWidth)
                this.Left = settings.InformationWindowLeft;
            if (settings.InformationWindowTop + settings.InformationWindowHeight < SystemParameters.VirtualScreenHeight)
                this.Top = settings.InformationWindowTop;
            // A width of zero, such as one never saved, keeps the XAML size; widths wider than the
            // work area are also ignored.
            if (settings.InformationWindowWidth > 0)
            {
                if (settings.InformationWindowWidth <= SystemParameters.WorkArea.Width)
                    this.Width = settings.InformationWindowWidth;
            }
            if (settings.InformationWindowHeight > 0)
            {
                if (settings.InformationWindowHeight <= SystemParameters.WorkArea.Height)
                    this.Height = settings.InformationWindowHeight;
            }
        }

        /// <summary>
        /// ウインドウがアクティブになった時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the window regains focus. _task stays non-null once a job
            // has started, so the job starts only on the first activation. Retry starts its own
            // run and does not go through here.
            if (_task != null) return;

            switch (_iMode)
            {
                case 1:
                    DoExecCommand();
                    break;
                case 2:
                    DoLayoutWindow();
                    break;
            }
        }

        /// <summary>
        /// 進捗状況
        /// </summary>
        /// <param name="prog"></param>
        private void
        SetProgressValue(ProgressReport prog)
        {
            // Runs on the UI thread, because the Progress instances are created there, from the
            // activation or Retry handlers.
            myProgress.Value = prog.percent;
            label_Detail.Text = prog.detailStr;
            label_Error.Text = prog.errorStr;

            if (prog.bContinueFlag)
                button_Retry.IsEnabled = true;
            else
                button_Retry.IsEnabled = false;
        }

        #region プログラム実行エントリ

        /// <summary>
        /// プログラムを実行する
        /// </summary>
        private async void
        DoExecCommand()
        {
            var progress = new Progress<ProgressReport>(SetProgressValue);

            _cancel = new CancellationTokenSource();
            // Created signalled and manual-reset, so it stays set until something resets it.
            _eventDoing = new EventWaitHandle(true, EventResetMode.ManualReset);
            try
            {
                _task = Task.Run(() => { return _viewModel.ExecProgram(progress, _cancel.Token, _eventDoing); });
                // If ExecProgram returns false, nothing changes here and the window stays open
                // with the state from the last report. Exceptions other than
                // OperationCanceledException escape this async void method.
                if (await _task)
                {
                    myProgress.Value = 100;
                    label_Detail.Text = Properties.Resources.InformationWindow_Detail_01_02;
                    label_Error.Text = "";
                    button_Retry.IsEnabled = false;
                    button_Cancel.IsEnabled = false;

                    CloseWindowAfterWait();
                }
            }
            catch (OperationCanceledException)
            {
                // Reached when the awaited task ends by cancellation, normally after Cancel was
                // clicked.
                button_Cancel.IsEnabled = false;
                button_Retry.IsEnabled = false;
                label_Error.Text = Properties.Resources.InformationWindow_Error_01_01;

                CloseWindowAfterWait();
            }
        }
        #endregion

        #region ウインドウレイアウトエントリ

        /// <summary>
        /// ウインドウレイアウトを戻す
        /// </summary>
        private async void
        DoLayoutWindow()
        {
            //ウインドウサイズを戻す
            var progress = new Progress<ProgressReport>(SetProgressValue);
            // Each run gets a fresh source, so Cancel always targets the run started most
            // recently.
            _cancel = new CancellationTokenSource();
            try
            {
                // Retry calls this again, replacing _cancel and _task. The new token is the one
                // Cancel will signal.
                _task = Task.Run(() => { return _win.RestoreWindowPosition(progress, _cancel.Token); });
                // On false the run is treated as retryable: Cancel is disabled, Retry is enabled,
                // and the window stays open.
                if (await _task)
                {
                    myProgress.Value = 100;
                    label_Detail.Text = Properties.Resources.InformationWindow_Detail_02_03;
                    label_Error.Text = "";
                    button_Retry.IsEnabled = false;
                    button_Cancel.IsEnabled = false;

                    CloseWindowAfterWait();
                }
                else
                {
                    button_Cancel.IsEnabled = false;
                    button_Retry.IsEnabled = true;
                }
            }
            catch (OperationCanceledException)
            {
                button_Cancel.IsEnabled = false;
                button_Retry.IsEnabled = false;
                label_Error.Text = Properties.Resources.InformationWindow_Error_02_02;

                CloseWindowAfterWait();
            }
        }
        #endregion

        /// <summary>
        /// ウインドウを少し待ってからクローズ
        /// </summary>
        private async void
        CloseWindowAfterWait()
        {
            // The waits are awaited on the UI thread, so the window keeps rendering and shows the
            // final progress, detail and error text while it waits.
            await Task.Delay(2000);

            //イベントキューを全て処理する
            var dframe = new System.Windows.Threading.DispatcherFrame();
            // Clearing Continue ends the nested frame pushed below.
            System.Windows.Threading.DispatcherOperationCallback callback =
                (existingFrame) => { ((System.Windows.Threading.DispatcherFrame)existingFrame).Continue = false; return null; };

            // Background priority is below render and input, so the callback runs only after those
            // queued items are processed.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background, callback, dframe);
            // Runs a nested message loop until the callback stops the frame, so pending UI updates
            // are drawn before the second wait.
            System.Windows.Threading.Dispatcher.PushFrame(dframe);

            await Task.Delay(2000);
            Close();
        }

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void
        Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Signals the token of the current run; the resulting OperationCanceledException is
            // handled in the catch of DoExecCommand or DoLayoutWindow.
            _cancel.Cancel();
        }

        /// <summary>
        /// リトライボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void
        Button_Retry_Click(object sender, RoutedEventArgs e)
        {
            switch (_iMode)
            {
                case 1:
                    // Mode 1 does not restart the job; it only sets the handle the running
                    // ExecProgram holds.
                    _eventDoing.Set();
                    button_Retry.IsEnabled = false;
                    break;
                case 2:
                    button_Cancel.IsEnabled = true;
                    button_Retry.IsEnabled = false;
                    // Mode 2 starts a fresh run, which replaces _cancel and _task.
                    DoLayoutWindow();
                    break;
            }
        }

        /// <summary>
        /// ウインドウが閉じる時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void
        Window_Closing(object sender, CancelEventArgs e)
        {
            // Bounds are saved only in the normal state, because maximized or minimized values
            // would be restored as an odd size by RestoreSelfSize.
            if (WindowState == WindowState.Normal)
            {
                Properties.Settings.Default.InformationWindowWidth = this.Width;
                Properties.Settings.Default.InformationWindowHeight = this.Height;
                Properties.Settings.Default.InformationWindowLeft = this.Left;
                Properties.Settings.Default.InformationWindowTop = this.Top;
                Properties.Settings.Default.Save();
            }
        }
    }
}
