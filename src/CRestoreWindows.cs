/*
 * Records the placement of top-level windows and later restores it across virtual desktops.
 * getWindow clears the record and enumerates windows; for each visible titled window,
 * FnWindowForLock stores its handle, title, placement, actual rectangle and virtual desktop ID.
 * RestoreWindowPosition waits until the display count matches the count captured at construction,
 * then sorts entries by desktop ID. It restores entries for which IsLaunchVD is false first and
 * those for which it is true afterwards, switching desktop only when the ID changes and reporting
 * progress as it goes. RestoreWindow moves each window to its desktop and reapplies its placement;
 * for normal windows it then polls and re-sets the rectangle until it matches or the retries run
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

//http://msdn.microsoft.com/ja-jp/library/cc428602.aspx

namespace WindowPositionRestore
{
    /// <summary>
    /// 再現に必要な情報を保持する構造
    /// </summary>
    class StRestoreWindow
    {
        /// <summary>
        /// ハンドル
        /// </summary>
        public IntPtr hwnd;
        /// <summary>
        /// ウィンドウタイトル
        /// </summary>
        public String WindowTitle;
        //ビューポートは無視してウィンドウのみの情報とする
        /// <summary>
        /// ウィンドウ情報
        /// </summary>
        public StWINDOWPLACEMENT wp;
        /// <summary>
        /// rectからでは取得できない本当の位置
        /// </summary>
        public StRes realPos;
        /// <summary>
        /// Virtual desktop ID string, left empty when the ID lookup failed. Restore uses it to
        /// group and skip entries.
        /// </summary>
        public string guid;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_hwnd">ハンドル</param>
        /// <param name="_title">タイトル文字列</param>
        /// <param name="_wp">ウィンドウ情報</param>
        /// <param name="_real">真の大きさ</param>
        /// <param name="_guid">仮想デスクトップID</param>
        public StRestoreWindow(IntPtr _hwnd, String _title, StWINDOWPLACEMENT _wp, StRes _real, string _guid)
        {
            hwnd = _hwnd;
            WindowTitle = _title;
            wp = _wp;
            realPos = _real;
            guid = _guid;
        }
        /// <summary>
        /// デバックプリント
        /// </summary>
        /// <param name="words">文言</param>
        public void DebugPrint(String words)
        {
            // Writes one aligned line per entry. The {n,5} and {n,10} format items right-align
            // numbers so columns line up in the console.
            Console.WriteLine("{0} hwnd[{1,10}], wp.ShowCmd[{2}], wp.rcNormalPosition[{3,5}, {4,5}, {5,5}, {6,5}], realPos[{7,5}, {8,5}, {9,5}, {10,5}], guid[{11}] WindowTitle[{12}]",
                words, hwnd, wp.showCmd,
                wp.rcNormalPosition.left, wp.rcNormalPosition.top, wp.rcNormalPosition.right, wp.rcNormalPosition.bottom,
                realPos.left, realPos.top, realPos.right, realPos.bottom,
                guid, WindowTitle);
        }
    }

    /// <summary>
    /// ウィンドウを再現するClass
    /// </summary>
    class CRestoreWindows
    {
        #region Private メンバー変数

        /// <summary>ここに保管する</summary>
        private List<StRestoreWindow> _window;
        /// <summary>ディスプレイの枚数を保存しておき、比較する</summary>
        private int _displayCount;

        /// <summary>最小化・最大化から元の大きさに戻して表示する</summary>
        private const int SW_RESTORE = 9;
        /// <summary>最前面以外のウィンドウの先頭に置く</summary>
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        /// <summary>大きさを変更しない</summary>
        private const uint SWP_NOSIZE = 0x0001;

        #endregion

        #region Native

        delegate bool _FnWindow(IntPtr hwnd, IntPtr lparam);
        [DllImport("SystemDll.dll")]
        static extern private bool Gui_RealEnumWindows(_FnWindow lpEnumFunc, IntPtr lParam);

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CRestoreWindows()
        {
            //ディスプレイ枚数も取得しておく
            CGetInfoResolution r = new CGetInfoResolution();
            // The display count is captured once here. RestoreWindowPosition waits until the
            // current count equals this value before restoring.
            r.getResolution();
            _displayCount = r.ListRes.Count;
            _window = new List<StRestoreWindow>();
        }
        /// <summary>
        /// 外部がList情報が欲しいとき
        /// </summary>
        public void getWindow()
        {
            // Clearing first makes each getWindow call a fresh snapshot rather than adding to the
            // previous one.
            _window.Clear();
            // FnWindowForLock adds one StRestoreWindow per accepted window. It has no exclusion
            // list or desktop filter, so windows from every virtual desktop are recorded.
            Gui_RealEnumWindows(new _FnWindow(FnWindowForLock), IntPtr.Zero);
        }

        /// <summary>
        /// ウィンドウを取得する
        /// </summary>
        /// <param name="hwnd">取得ウィンドウのハンドル</param>
        /// <param name="lparam">使用しない</param>
        /// <returns>true：ウィンドウの取得を続ける;false：ウィンドウの取得を終了する</returns>
        public bool FnWindowForLock(IntPtr hwnd, IntPtr lparam)
        {
            // The filters mirror the live-list callback: visible, titled, not suspended and with a
            // resolvable image path. Each rejected window returns true so enumeration continues.
            int bufferSize = 4096;
            //表示しているウィンドウ判定
            if (!DllIM.IsWindowVisible(hwnd))
            {
                return true;
            }

            //タイトル文字列取得
            System.Text.StringBuilder buffTitle = new System.Text.StringBuilder(2048);
            buffTitle.Clear();
            if (DllIM.GetWindowText(hwnd, buffTitle, 2048) == 0)
            {
                return true;
            }

            //Processの情報を取得
            uint processID = 0;
            DllIM.GetWindowThreadProcessId(hwnd, ref processID);

            //サスペンド状態のプロセスなら取得しない
            if (DllIM.IsProcessSuspended(processID))
            {
                return true;
            }

            System.Text.StringBuilder buffP = new System.Text.StringBuilder(bufferSize);
            buffP.Clear();
            DllIM.GetProcessImageNameFromPID(processID, buffP, bufferSize);

            if (buffP.Length == 0)
            {
                return true;
            }

            //フォルダ情報を削除
            var buffPrcName = buffP.ToString();
            // Only the file name is kept, for the UWP comparison below. For "C:\x\app.exe", the
            // result is "app.exe".
            buffPrcName = buffPrcName.Remove(0, buffPrcName.LastIndexOf("\\") + 1);

            //ウィンドウ情報
            //ウィンドウ表示状態、位置、ショウ情報を取得
            bool Iconic = DllIM.IsIconic(hwnd);
            StWINDOWPLACEMENT windowPlacement = new StWINDOWPLACEMENT();
            // The placement supplies showCmd and rcNormalPosition, which RestoreWindow later
            // reapplies.
            DllIM.GetWindowPlacementByNoSize(hwnd, ref windowPlacement);
            
            StWINDOWINFO windowInfo = new StWINDOWINFO();
            // rcWindow is stored as realPos. RestoreWindow compares it with rcNormalPosition and
            // uses it when the two differ.
            DllIM.GetWindowInfo(hwnd, ref windowInfo);

            //厄介なUWPの場合内部IDに切り替わるので、特殊な方法で取得する必要がある。
            if (buffPrcName == CommonCls.CUR_UWP_PROGRAM_NAME && processID == 0 && !Iconic)
            {
                //メールなどのアプリでこのケースになる
                return true;
            }

            //仮想デスクトップIDを取得
            StringBuilder buffVDId = new StringBuilder(100);
            // Defaults to empty when GetVDID fails. Such entries are later counted in progress but
            // never moved.
            string vdId = "";
            if (DllIM.GetVDID(hwnd, buffVDId))
            {
                vdId = buffVDId.ToString();
            }
            // Entries are stored in enumeration order. RestoreWindowPosition re-sorts them by
            // desktop ID.
            _window.Add(new StRestoreWindow(hwnd, buffTitle.ToString(), windowPlacement, windowInfo.rcWindow, vdId));

            return true;
        }

        /// <summary>
        /// 位置を復元する
        /// </summary>
        /// <param name="prog">プログレス情報</param>
        /// <param name="token"></param>
        /// <returns>True：正常に終了</returns>
        public bool RestoreWindowPosition(IProgress<ProgressReport> prog, CancellationToken token)
        {
            // Reports 0% before waiting for the displays, so the progress view shows this phase
            // immediately.
            prog.Report(new ProgressReport()
            {
                percent = 0,
                detailStr = Properties.Resources.InformationWindow_Detail_02_01,
                errorStr = ""
            });

            //ロック解除時にディスプレイの状態が不明なことがあるのでwhileで調査する
            CGetInfoResolution displayInf = new CGetInfoResolution();

            // i is declared outside the loop so that afterwards it shows whether a break happened.
            // With Retry set to 10 and a match on the third poll, i is 2; with no match, i ends at
            // 10.
            int i = 0;
            for (i = 0; i < Properties.Settings.Default.RestoreWIndow_Retry; i++)
            {
                // The sleep comes before each poll, so even an immediate match waits one sleep
                // interval.
                Thread.Sleep(Properties.Settings.Default.RestoreWindow_Sleep);
                displayInf.getResolution();
                //リトライ回数以下に収める
                if (_displayCount == displayInf.ListRes.Count)
                {
                    break;
                }
            }

            //狙いのスクリーンが取れないので、異常として戻る。
            if (i >= Properties.Settings.Default.RestoreWIndow_Retry)
            {
                // Reports the error text with 0% when the display count never matched.
                prog.Report(new ProgressReport()
                {
                    percent = 0,
                    detailStr = Properties.Resources.InformationWindow_Detail_02_01,
                    errorStr = Properties.Resources.InformationWindow_Error_02_01
                });
                // Returns false without restoring any window.
                return false;
            }

            //安定感を上げる(解らない人の気持ちで考える)ため画面数が増えてからウィンドウ再現を実行する
            Thread.Sleep(200);

            // Sorting groups entries from the same desktop, so SwitchVD runs once per group. Empty
            // IDs sort first. guid is never null here because FnWindowForLock defaults it to
            // empty.
            _window.Sort((a, b) => a.guid.CompareTo(b.guid));

            // This native call precedes every IsLaunchVD check in both loops below.
            DllIM.GetLaunchVD();

            // Starts at -1 so that the first counted window reports index 0.
            int cntPrg = -1;
            string prevVd = "";
            foreach (StRestoreWindow h in _window)
            {
                // Cancellation throws OperationCanceledException out of this method instead of
                // returning false.
                if (token.IsCancellationRequested)
                {
                    //Taskを終了する
                    token.ThrowIfCancellationRequested();
                }
                // Entries for which IsLaunchVD is true are deferred to the second loop. Entries
                // with an empty ID reach the check below.
                if (h.guid != "" && DllIM.IsLaunchVD(h.guid))
                {
                    continue;
                }
                cntPrg++;
                // Percent is the count so far over all entries. For example, 3 of 12 gives 25, and
                // the second loop continues the same count.
                prog.Report(new ProgressReport()
                {
                    percent = (int)(((float)cntPrg / _window.Count) * 100),
                    detailStr = String.Format(Properties.Resources.InformationWindow_Detail_02_02, cntPrg, h.WindowTitle),
                    errorStr = ""
                });

                // Entries with an empty or all-zero ID count toward progress but are not switched
                // to or moved.
                if (h.guid == "" || h.guid.CompareTo("00000000-0000-0000-0000-000000000000") == 0)
                {
                    continue;
                }

                // prevVd carries over into the second loop, so a desktop already active there is
                // not switched to again.
                if (h.guid.CompareTo(prevVd) != 0)
                {
                    DllIM.SwitchVD(h.guid);
                    prevVd = h.guid;
                }

                //ウィンドウを復帰する
                RestoreWindow(token, h, displayInf);
            }

            //起動していない仮想デスクトップを、最後に処理する
            foreach (StRestoreWindow h in _window)
            {
                // Second pass: only entries with a non-empty ID for which IsLaunchVD is true.
                // Cancellation is checked as in the first loop.
                if (token.IsCancellationRequested)
                {
                    //Taskを終了する
                    token.ThrowIfCancellationRequested();
                }
                // These are exactly the entries the first loop skipped at its IsLaunchVD check, so
                // no entry is restored twice.
                if (h.guid == "" || !DllIM.IsLaunchVD(h.guid))
                {
                    continue;
                }
                // Continues the same progress counter, so percentages keep rising across both
                // loops.
                cntPrg++;
                prog.Report(new ProgressReport()
                {
                    percent = (int)(((float)cntPrg / _window.Count) * 100),
                    detailStr = String.Format(Properties.Resources.InformationWindow_Detail_02_02, cntPrg, h.WindowTitle),
                    errorStr = ""
                });
                // Switches desktop only when the ID differs from the last one switched to.
                if (h.guid.CompareTo(prevVd) != 0)
                {
                    DllIM.SwitchVD(h.guid);
                    prevVd = h.guid;
                }
                //ウィンドウを復帰する
                RestoreWindow(token, h, displayInf);
            }
            // Returns true even when individual RestoreWindow calls returned false.
            return true;
        }

        /// <summary>
        /// 指定したウィンドウを復帰する
        /// </summary>
        /// <param name="token">キャンセルトークン</param>
        /// <param name="hopeWin">希望のウィンドウ</param>
        /// <param name="tempDisplay">ディスプレイの解像度情報</param>
        /// <returns>True:正常終了する</returns>
        public bool RestoreWindow(CancellationToken token, StRestoreWindow hopeWin, CGetInfoResolution tempDisplay)
        {
            // wp is the placement that gets adjusted and applied. hopeWin.wp is still read for the
            // recorded showCmd and rcNormalPosition.
            StWINDOWPLACEMENT wp = hopeWin.wp;

            bool bIncludeSysWindow = false;
            int i = 0;

            // If moving the window to its recorded desktop fails, nothing else is attempted and
            // false is returned.
            if (!DllIM.MoveWindowToOtherVD(hopeWin.hwnd, hopeWin.guid))
            {
                return false;
            }

            switch (hopeWin.wp.showCmd)
            {
                // Show command 1 (SW_SHOWNORMAL): position a normal window.
                case (1):
                    {
                        //最小化されているウィンドウの特別な対応
                        if (DllIM.IsIconic(hopeWin.hwnd))
                        {
                            // A minimized window is restored first, so the positioning below
                            // applies to a normal-state window.
                            DllIM.ShowWindow(hopeWin.hwnd, SW_RESTORE);
                        }

                        //SHOWNORMAALの場合、記録した位置と実際の位置が異なるときは、スナップを考慮して位置を調整します。
                        if (hopeWin.wp.rcNormalPosition.left != hopeWin.realPos.left ||
                            hopeWin.wp.rcNormalPosition.right != hopeWin.realPos.right ||
                            hopeWin.wp.rcNormalPosition.top != hopeWin.realPos.top ||
                            hopeWin.wp.rcNormalPosition.bottom != hopeWin.realPos.bottom)
                        {
                            // When the recorded normal position differs from the actual rect, the
                            // target is recomputed from the actual rect through
                            // CalcPositionForSnapWindow, using the current displays.
                            StRes calcSize = hopeWin.realPos;
                            tempDisplay.CalcPositionForSnapWindow(ref calcSize);
                            wp.rcNormalPosition = calcSize;
                        }

                        //Windows10の1607以降だと319(X,Y=0のウィンドウの場合変になる)へ対応
                        StWINDOWINFO windowInfo = new StWINDOWINFO();
                        // Reads the current rectangle. SetWindowPos is called only when it differs
                        // from the target.
                        DllIM.GetWindowInfo(hopeWin.hwnd, ref windowInfo);
                        // SetWindowPos takes a width and height, so the target 100,50,900,650
                        // becomes position 100,50 with size 800×600. Flags of 0 both move and
                        // resize the window.
                        if (windowInfo.rcWindow.left != wp.rcNormalPosition.left ||
                            windowInfo.rcWindow.top != wp.rcNormalPosition.top ||
                            windowInfo.rcWindow.right != wp.rcNormalPosition.right ||
                            windowInfo.rcWindow.bottom != wp.rcNormalPosition.bottom)
                        {
                            //タスクバーの調整
                            DllIM.SetWindowPos(
                                hopeWin.hwnd,
                                HWND_NOTOPMOST,
                                wp.rcNormalPosition.left,
                                wp.rcNormalPosition.top,
                                wp.rcNormalPosition.right - wp.rcNormalPosition.left,
                                wp.rcNormalPosition.bottom - wp.rcNormalPosition.top,
                                0);
                        }
                        // The verification loop after the switch runs for this case only.
                        break;
                    }
                // Show command 3 (SW_SHOWMAXIMIZED): the window is restored, moved to its recorded
                // actual rectangle, and then given the stored placement.
                case (3):
                    {
                        //MAXIMIZE
                        //最大化表示の場合で、ディスプレイ４枚の場合に復帰できないケースがあり、再現がうまく行かない
                        //まずは最小化から最大化のウィンドウ状態に戻し、そして大きさを調整し、
                        //再度SHOWMAXMIZEの状態の大きさを調整し呼ぶことで期待値までウィンドウ拡張することができる？
                        //安定化のための回避処理
                        DllIM.ShowWindow(hopeWin.hwnd, SW_RESTORE);
                        // The width and height are derived from realPos, so the window sits at its
                        // recorded actual bounds before the placement is applied.
                        DllIM.MoveWindow(hopeWin.hwnd, hopeWin.realPos.left, hopeWin.realPos.top,
                                                hopeWin.realPos.right - hopeWin.realPos.left, hopeWin.realPos.bottom - hopeWin.realPos.top, true);

                        // Applied after the move, so the stored placement takes effect with the
                        // window already at its recorded position.
                        DllIM.SetWindowPlacementByNoSize(hopeWin.hwnd, ref wp);
                        // Maximized windows are not polled afterwards.
                        break;
                    }
                // Any other show command: the placement is applied, then ShowWindow is called with
                // the recorded showCmd cast to int.
                default:
                    {
                        DllIM.SetWindowPlacementByNoSize(hopeWin.hwnd, ref wp);
                        // The recorded showCmd is passed to ShowWindow unchanged.
                        DllIM.ShowWindow(hopeWin.hwnd, (int)hopeWin.wp.showCmd);
                        break;
                    }
            }

            // Only show command 1 is verified, because only that case targets an exact rectangle.
            if (hopeWin.wp.showCmd == 1)
            {
                //成功を信じず最後まで確認する
                for (i = 0; i < Properties.Settings.Default.RestoreWIndow_Retry; i++)
                {
                    // Fresh window info on each pass. The loop ends early on an exact match of all
                    // four edges.
                    StWINDOWINFO windowInfo = new StWINDOWINFO();
                    DllIM.GetWindowInfo(hopeWin.hwnd, ref windowInfo);

                    if (windowInfo.rcWindow.left == wp.rcNormalPosition.left &&
                        windowInfo.rcWindow.top == wp.rcNormalPosition.top &&
                        windowInfo.rcWindow.right == wp.rcNormalPosition.right &&
                        windowInfo.rcWindow.bottom == wp.rcNormalPosition.bottom)
                    {
                        // A match ends the loop. Without one, the loop runs the full Retry count
                        // and the method still returns true.
                        break;
                    }
                    //イベント処理
                    System.Threading.Thread.Sleep(Properties.Settings.Default.RestoreWindow_Sleep);
                    // Cancellation is checked after each sleep and throws.
                    if (token.IsCancellationRequested)
                    {
                        //Taskを終了する
                        token.ThrowIfCancellationRequested();
                    }
                    if (bIncludeSysWindow)
                    {
                        //開始が表示系のウィンドウの場合は位置だけ合わせる
                        if (Properties.Settings.Default.RestoreStraddlingWindow)
                        {
                            //タスクバーの調整
                            DllIM.SetWindowPos(
                                hopeWin.hwnd,
                                HWND_NOTOPMOST,
                                wp.rcNormalPosition.left,
                                wp.rcNormalPosition.top,
                                0,
                                0,
                                SWP_NOSIZE);
                        }
                        continue;
                    }

                    //タスクバーの調整
                    DllIM.SetWindowPos(
                        hopeWin.hwnd,
                        HWND_NOTOPMOST,
                        wp.rcNormalPosition.left,
                        wp.rcNormalPosition.top,
                        wp.rcNormalPosition.right - wp.rcNormalPosition.left,
                        wp.rcNormalPosition.bottom - wp.rcNormalPosition.top,
                        0);
                }
            }
            // Returns true in every case except a failed desktop move.
            return true;
        }
    }
}
