/*
 * Holds the display list, captured window list and ignore list, and drives the tool's commands
 * around the window list in Windows.ListWin. Save and Load write and read that list as UTF-8 XML.
 * Loading renumbers handles and fills defaults so entries work with the handle lookups, AddWindow,
 * DelWindow and the position setters. ExecProgram launches entries by ExecOrder and moves each new
 * window to its stored rectangle, reporting either through message boxes or through a progress
 * reporter and a pause event; RestoreWindowPosition instead moves existing windows once the
 * display count matches. _XMLfileName links the parts: a successful save or load sets it, and
 * ExecExecute adds it to the file history.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace WindowPositionRestore
{
    internal class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// These three are created in the constructor and exposed read-only; _windows.ListWin is
        /// the list that every command reads and edits.
        /// </summary>
        private CGetInfoResolution _display;
        private CGetInfoWindows _windows;
        private CManageIgnoreWindow _ignore;

        private DelegateCommand _saveCommand;
        private DelegateCommand _loadCommand;
        private DelegateCommand _execCommand;
        /// <summary>
        /// Path of the last XML file saved or loaded without an exception; ExecExecute passes it to
        /// the file history after a run.
        /// </summary>
        private string _XMLfileName;

        /// <summary>
        /// Assigned from outside this class; LoadExecute executes it with the display list after
        /// loading, so it must be set before the Load command runs.
        /// </summary>
        public RoutedCommand rDrawRectCommand { get; set; }
        public CGetInfoResolution Display
        {
            get { return _display; }
        }
        public CGetInfoWindows Windows
        {
            get { return _windows; }
        }
        public CManageIgnoreWindow Ignore
        {
            get { return _ignore; }
        }
        public string XMLfileName
        {
            get { return _XMLfileName; }
            set { _XMLfileName = value; }

        }

        public MainViewModel()
        {
            _display = new CGetInfoResolution();
            _windows = new CGetInfoWindows();
            _ignore = new CManageIgnoreWindow();
        }

        /// <summary>
        /// This overload doesn't create _ignore, so Ignore stays null after it.
        /// </summary>
        public MainViewModel(bool bCommandFlg)
        {
            _display = new CGetInfoResolution();
            _windows = new CGetInfoWindows();
        }

        /// <summary>
        /// Refreshes the display list first; the window list is captured, filtered by the ignore
        /// list, only when at least one display was found, otherwise the previous window list stays
        /// as it was.
        /// </summary>
        public void GetData()
        {
            _display.getResolution();
            if (_display.ListRes.Count > 0)
            {
                _windows.getWindow(_ignore.IgnoreWin);
            }
        }

        /// <summary>
        /// Returns the first entry with this handle, or null when none matches.
        /// </summary>
        public CInfoWindow CInfoWindow_GetByHwnd(IntPtr hwnd)
        {
            return Windows.ListWin.FirstOrDefault(c => c.Hwnd == hwnd);
        }

        public CInfoWindow CInfoWindow_GetByWindow(CInfoWindow cur)
        {
            //同一のHwndでも、ProcessIDとProgramNameが異なるとみなす。
            return Windows.ListWin.FirstOrDefault(c => (c.Hwnd == cur.Hwnd && c.ProcessID == cur.ProcessID && c.ProgramName == cur.ProgramName));
        }

        /// <summary>
        /// Moves the matching entry to the new top-left; returns true whether or not an entry was
        /// found.
        /// </summary>
        public bool RectInCInfoWindow_ChangePosition(IntPtr hwnd, int innerWin_left, int innerWin_top)
        {
            var infoWin = Windows.ListWin.FirstOrDefault(c => c.Hwnd == hwnd);
            if (infoWin != null)
            {
                infoWin.SetPosition(innerWin_left, innerWin_top);
            }
            return true;
        }


        /// <summary>
        /// Created on first access and reused afterwards; CanSaveExecute always allows it.
        /// </summary>
        public DelegateCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand(SaveExecute, CanSaveExecute);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// Asks for a target file, then writes the whole window list as UTF-8 XML, overwriting an
        /// existing file; a cancelled dialog shows a notice and writes nothing.
        /// </summary>
        private void SaveExecute()
        {
            var sf = new Microsoft.Win32.SaveFileDialog();
            sf.Title = Properties.Resources.MainWindow_SaveDialog;
            sf.Filter = "WindowPositionRestore XML|*.xml";
            bool? result = sf.ShowDialog();
            if (result == false)
            {
                MessageBox.Show(Properties.Resources.MainWindow_SaveDialog_Message_01_Contents,
                                Properties.Resources.MainWindow_SaveDialog_Message_01_Title);
                return;
            }

            try
            {
                // The serializer type matches the one in LoadFile, so saved files can be read
                // back.
                var serializer = new XmlSerializer(typeof(ObservableCollection<CInfoWindow>));
                using (var sr = new StreamWriter(sf.FileName, false, System.Text.Encoding.UTF8))
                {
                    serializer.Serialize(sr, Windows.ListWin);
                    sr.Flush();
                }

                // Recorded only after the write succeeded; on an exception the previous file name
                // is kept.
                _XMLfileName = sf.FileName;

            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Properties.Resources.Error_04_Message_Contents, ex.Message),
                                Properties.Resources.Error_04_Message_Title);
            }

        }

        private bool CanSaveExecute()
        {
            return true;
        }

        /// <summary>
        /// Built lazily like SaveCommand; CanLoadExecute always allows it.
        /// </summary>
        public DelegateCommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    _loadCommand = new DelegateCommand(LoadExecute, CanLoadExecute);
                }
                return _loadCommand;
            }
        }

        /// <summary>
        /// Loads the chosen file, then asks the view to redraw rectangles for the current displays;
        /// the redraw runs even when LoadFile returned false.
        /// </summary>
        private void LoadExecute()
        {
            var sf = new Microsoft.Win32.OpenFileDialog();
            sf.Title = Properties.Resources.MainWindow_LoadDialog;
            sf.Filter = "WindowPositionRestore XML|*.xml";
            bool? result = sf.ShowDialog();

            if (result == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MainWindow_LoadDialog_Message_01_Contents,
                                               Properties.Resources.MainWindow_LoadDialog_Message_01_Title);
                return;
            }

            LoadFile(sf.FileName);
            rDrawRectCommand.Execute(_display.ListRes, null);
        }

        /// <summary>
        /// Replaces the window list with the file's content and normalizes each entry; returns true
        /// on success, and on any exception shows the error, empties the list and returns false.
        /// </summary>
        public bool LoadFile(string strFileName)
        {
            bool bRet = false;
            try
            {
                var serializer = new XmlSerializer(typeof(ObservableCollection<CInfoWindow>));
                using (var sr = new StreamReader(strFileName, System.Text.Encoding.UTF8))
                {
                    using (XmlReader xr = XmlReader.Create(sr))
                    {
                        // Empties the existing collection before the property is pointed at the
                        // newly deserialized one.
                        Windows.ListWin.Clear();
                        Windows.ListWin = (ObservableCollection<CInfoWindow>)serializer.Deserialize(xr);

                        // V1.0.1.6 --> V1.1.0.0
                        int index = 1;          //ProcccesID用。0は不可
                        int execOrder = 1;

                        // Handles read from a file are replaced by sequence numbers 1, 2, 3..., so
                        // lookups by handle such as CInfoWindow_GetByHwnd and DelWindow stay
                        // unique; AddWindow continues from the highest number.
                        foreach (CInfoWindow tmp in Windows.ListWin)
                        {
                            // 以前のバージョン用
                            tmp.Hwnd = (IntPtr)(index++);
                            // Entries marked IsExecute but without an order are unmarked and
                            // numbered in list order, e.g. two such entries get ExecOrder 1 and 2,
                            // which makes them eligible for ExecProgram (ExecOrder > 0).
                            if (tmp.IsExecute && tmp.ExecOrder == 0)
                            {
                                tmp.IsExecute = false;
                                tmp.ExecOrder = execOrder++;
                            }
                            // An empty program name gets the same dummy name that AddWindow gives
                            // new rows.
                            if (tmp.ProgramName == "")
                            {
                                tmp.ProgramName = CommonCls.CONST_DUMMY_PROGRAM_NAME;
                            }
                            // A zero border size is recomputed from the entry's rectangle only
                            // when the Win10 UWP name is current; otherwise it stays 0.
                            if (tmp.BorderSize == 0)
                            {
                                if(CommonCls.CUR_UWP_PROGRAM_NAME == CommonCls.CONST_UWP_PROGRAM_NAME_WIN10)
                                {
                                    tmp.BorderSize = GetBorderSizeFromRect(tmp.Rect);
                                }else
                                {
                                    tmp.BorderSize = 0;
                                }
                            }
                        }                        

                        // The file name is kept only when every entry was processed without an
                        // exception.
                        _XMLfileName = strFileName;
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Properties.Resources.Error_03_Message_Contents, ex.Message),
                                Properties.Resources.Error_03_Message_Title);
                // Clears whatever collection ListWin holds at this point, which may already be the
                // newly deserialized one.
                Windows.ListWin.Clear();
                bRet = false;
            }

            return bRet;
        }
        private bool CanLoadExecute()
        {
            return true;
        }

        /// <summary>
        /// Built lazily like SaveCommand; CanExecExecute always allows it.
        /// </summary>
        public DelegateCommand ExecCommand
        {
            get
            {
                if (_execCommand == null)
                {
                    _execCommand = new DelegateCommand(ExecExecute, CanExecExecute);
                }
                return _execCommand;
            }
        }

        /// <summary>
        /// Runs the launch sequence synchronously with no progress reporter or pause handle, so
        /// errors appear as message boxes. It then calls SaveLayoutLastExecPosition whatever the
        /// result, and records the file in the history only when the run returned true and the name
        /// isn't the empty string.
        /// </summary>
        public void ExecExecute()
        {
            //初回起動時に実行された場合は、イベントを生成できないためキャンセルはできない。
            bool ret = ExecProgram(null, new CancellationToken(), null);
            (Application.Current as App).SaveLayoutLastExecPosition();

            //辞書に保存しておく
            if (ret && _XMLfileName != "" && System.Windows.Application.Current != null)
            {
                (Application.Current as App).SetXMLFileHistoryAndSetMenu(_XMLfileName);
            }
        }

        /// <summary>
        /// Launches each stored program whose ExecOrder is positive, in ascending order, and moves
        /// its window to the stored rectangle. With eventDoing null, errors go to message boxes,
        /// and an exception stops the run and returns false. With eventDoing set, prog must be
        /// non-null: errors are reported through it, the event is reset so the run pauses before
        /// the next entry, and it then continues. Cancellation throws OperationCanceledException.
        /// </summary>
        public bool ExecProgram(IProgress<ProgressReport> prog, CancellationToken token, EventWaitHandle eventDoing = null)
        {
            // Logging and the retry count are initialized before the virtual desktop call and
            // before any launch.
            DllIM.InitLogOutput(Properties.Settings.Default.LogFile);
            DllIM.InitExecExecute(Properties.Settings.Default.RetryCntForCheckProgram);

            //仮想デスクトップを起動。
            DllIM.GetLaunchVD();

            // Entries with ExecOrder 0 or less are never launched; equal orders keep their list
            // order because OrderBy is stable.
            IEnumerable<CInfoWindow> query = Windows.ListWin.OrderBy(p => p.ExecOrder).Where(p => p.ExecOrder > 0);
            int count = 0;
            foreach (CInfoWindow cur in query)
            {
                // Minimized entries and entries without a command line are skipped without
                // advancing the progress count.
                if (cur.Iconic == true || cur.CommandLine == "")
                {
                    continue;
                }

                // The wait loop blocks in 100 ms slices until the event is signalled and checks
                // cancellation on each slice, so a Reset after an error holds the run here until
                // the event is set again.
                if (eventDoing != null)
                {
                    //一時停止機構。
                    do
                    {
                        if (token.IsCancellationRequested)
                        {
                            token.ThrowIfCancellationRequested();
                        }
                    } while (eventDoing.WaitOne(100) == false);
                    //進捗表示。
                    count++;
                    // Percent is taken over the whole list, e.g. the 3rd launched entry of a
                    // 10-entry list reports 3 / 10 * 100 = 30.
                    prog.Report(new ProgressReport() { percent = (int)((float)count / Windows.ListWin.Count * 100), detailStr = string.Format(Properties.Resources.InformationWindow_Detail_01_01, count, cur.CommandLine, cur.WindowTitle), errorStr = "" });
                }

                try
                {
                    //parameterに"、'があるアプリ（brackets.exe、vscodeなど）はパラメータの解釈が違ってくるので対策

                    //パラメータ分確認
                    string strFile = "";
                    string strArgs = "";
                    int nStart = -1;
                    bool bBracket = false;
                    // Splits CommandLine into strFile (first token, quotes kept) and strArgs (the
                    // rest). For "C:\a b\x.exe" -n, the opening quote sets nStart 0 and bBracket,
                    // the inner space is ignored, the closing quote at 13 gives strFile with both
                    // quotes, and the first non-space after it starts strArgs = -n. For app.exe
                    // x.txt, the space at 7 gives strFile app.exe, and x starts strArgs.
                    for(int index = 0; index < cur.CommandLine.Length; index++)
                    {
                        Char c = cur.CommandLine[index];
                        if (c == ' ')
                        {
                            // An unquoted first token ends at its first space; inside quotes
                            // (bBracket) spaces are kept.
                            if (nStart != -1 && bBracket == false && strFile == "")
                            {
                                //通常文字列のパースの時に、空白があれば確定
                                strFile = cur.CommandLine.Substring(nStart, index - nStart);
                            }
                            continue;
                        }
                        else if (c == '"' )
                        {
                            if(nStart == -1)
                            {
                                //括弧で始まる場合
                                nStart = index;
                                bBracket = true;
                                continue;
                            }else
                            {
                                if (strFile == "")
                                {
                                    //括弧で終わっていれば、ここで確定
                                    strFile = cur.CommandLine.Substring(nStart, index - nStart + 1);
                                    continue;
                                }else
                                {
                                    //括弧がstrFile後にあるならば、strArgsにパラメータがあるはず、最後までインデックスを進める
                                    strArgs = cur.CommandLine.Substring(index, cur.CommandLine.Length - index);
                                    index = cur.CommandLine.Length;
                                    continue;
                                }
                            }
                        }

                        //以下は括弧がないか、strFileが一回も更新されていない場合
                        if (nStart == -1)
                        {
                            // The first character that is neither a space nor a quote starts an
                            // unquoted token.
                            nStart = index;
                            continue;
                        }
                        else if (strFile != "")
                        {
                            //strFileが確定した後の文字はパラメータとみなす
                            strArgs = cur.CommandLine.Substring(index, cur.CommandLine.Length - index);
                            index = cur.CommandLine.Length;
                            continue;
                        }
                    }
                    // A single token with no space after it runs to the end of the line, e.g.
                    // notepad.exe alone gives strFile notepad.exe and an empty strArgs.
                    if(strFile == "")
                    {
                        //forを抜けても、strFileにデータがなければ、単一でコマンドラインデータがある場合。
                        strFile = cur.CommandLine.Substring(nStart, cur.CommandLine.Length - nStart);
                    }

                    bool bExec = false;
                    IntPtr hwnd = IntPtr.Zero;
                    uint uExitOrTimeOut = 0;

                    bool useSize = false;
                    // Positioning is attempted only when the stored inner width and height are
                    // both positive; otherwise the program is launched and left where it opens.
                    if (cur.InnerWin_width > 0 && cur.InnerWin_height > 0)
                    {
                        useSize = true;
                    }

                    // Only UWP entries use the split strFile and strArgs; desktop programs get the
                    // full CommandLine.
                    if (cur.ProgramName == CommonCls.CUR_UWP_PROGRAM_NAME)
                    {
                        // When this Edge entry is positioned, it launches without arguments, and
                        // the URL in strArgs is typed into its address box once the window exists.
                        if (strFile == "Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge" && useSize != false)
                        {
                            //Microsoft.MicrosoftEdge_8wekyb3d8bbweは新規の時に、
                            //コマンドラインパラメータにジャンプ先のURLを入れずに起動する。
                            bExec = DllIM.LaunchUWP(strFile, "", CommonCls.CUR_UWP_PROGRAM_NAME,
                                                cur.WaitMsec, useSize, ref uExitOrTimeOut, ref hwnd);
                        }else
                        {
                            bExec = DllIM.LaunchUWP(strFile, strArgs, CommonCls.CUR_UWP_PROGRAM_NAME,
                                            cur.WaitMsec, useSize, ref uExitOrTimeOut, ref hwnd);
                        }
                    }
                    else
                    {
                        bExec = DllIM.LaunchDesktopApplication(cur.CommandLine, cur.WaitMsec, useSize, ref uExitOrTimeOut, ref hwnd);
                    }

                    // A failed launch is reported and the entry skipped; with a pause handle the
                    // event is reset and the report carries bContinueFlag.
                    if (bExec == false)
                    {
                        if (eventDoing == null)
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Error_01_Message_Contents_04, cur.WindowTitle),
                                            Properties.Resources.Error_01_Message_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            eventDoing.Reset();
                            prog.Report(new ProgressReport() { percent = (int)((float)count / Windows.ListWin.Count * 100), detailStr = string.Format(Properties.Resources.InformationWindow_Detail_01_01, count, cur.CommandLine, cur.WindowTitle), 
                                                               errorStr = string.Format(Properties.Resources.Error_01_Message_Contents_04, cur.WindowTitle), bContinueFlag = true });
                        }
                        continue;
                    }

                    // A launch that returned no window handle can't be positioned, so it is
                    // reported the same way as a failed launch.
                    if (hwnd == IntPtr.Zero && useSize != false)
                    {
                        if (eventDoing == null)
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Error_01_Message_Contents_02, cur.WindowTitle),
                                            Properties.Resources.Error_01_Message_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            eventDoing.Reset();
                            prog.Report(new ProgressReport()
                            {
                                percent = (int)((float)count / Windows.ListWin.Count * 100),
                                detailStr = string.Format(Properties.Resources.InformationWindow_Detail_01_01, count, cur.CommandLine, cur.WindowTitle),
                                errorStr = string.Format(Properties.Resources.Error_01_Message_Contents_02, cur.WindowTitle),
                                bContinueFlag = true
                            });
                        }
                        continue;
                    }

                    // Reached only by launches that succeeded but have no size to apply.
                    if (useSize == false)
                    {
                        //Sizeが(0,0)の時は、起動ウィンドウが存在しなかったこととみなす。
                        continue;
                    }

                    // useSize is already true here, because entries without it continued above.
                    if (strFile == "Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge" && strArgs != "")
                    {
                        //'Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge'が第１引数でかつパラメータありだったとき
                        //アドレス欄にパラメータを入力する。
                        Thread.Sleep(100 + cur.WaitMsec);

                        // After waiting 100 ms plus WaitMsec, UI Automation finds the descendant
                        // with AutomationId addressEditBox, sets its value and sends Enter, then
                        // polls up to RETRY_MAX times until the box shows strArgs; a missing root
                        // or edit box skips this without a message.
                        AutomationElement rootElement = AutomationElement.FromHandle(hwnd);
                        if (rootElement != null)
                        {
                            AutomationElement edit = rootElement.FindFirst(
                                    TreeScope.Element | TreeScope.Descendants,
                                    new PropertyCondition(AutomationElement.AutomationIdProperty, "addressEditBox"));
                            if (edit != null)
                            {
                                ((ValuePattern)edit.GetCurrentPattern(ValuePattern.Pattern)).SetValue(strArgs);
                                // SendWait types into whichever window has keyboard focus.
                                System.Windows.Forms.SendKeys.SendWait("{ENTER}");

                                for (int cntCheckValue = 0; cntCheckValue < CommonCls.RETRY_MAX; cntCheckValue++)
                                {
                                    System.Threading.Thread.Sleep(100 + cur.WaitMsec);

                                    //URLが反映されていれば抜ける
                                    if (((ValuePattern)edit.GetCurrentPattern(ValuePattern.Pattern)).Current.Value == strArgs)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //仮想デスクトップに表示を移動。
                    if (DllIM.MoveWindowToLaunchVD(hwnd) == false)
                    {
                        // A failed move to the launch desktop is reported, but the window is still
                        // restored and positioned below.
                        if (eventDoing == null)
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Error_01_Message_Contents_05, cur.WindowTitle),
                                            Properties.Resources.Error_01_Message_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            eventDoing.Reset();
                            prog.Report(new ProgressReport() { percent = (int)((float)count / Windows.ListWin.Count * 100), detailStr = string.Format(Properties.Resources.InformationWindow_Detail_01_01, count, cur.CommandLine, cur.WindowTitle), 
                                                               errorStr = string.Format(Properties.Resources.Error_01_Message_Contents_05, cur.WindowTitle), bContinueFlag = true });
                        }
                    }

                    // Shows the window in restored state before the positioning loop moves it.
                    DllIM.ShowWindow(hwnd, (int)DllIM.SHOWWINDOW_MODE.SW_RESTORE);

                    //指定された位置にウィンドウを移動させる。
                    for (int cntCheckValue = 0; cntCheckValue < CommonCls.RETRY_MAX; cntCheckValue++)
                    {
                        System.Threading.Thread.Sleep(100 + cur.WaitMsec);

                        // Up to RETRY_MAX attempts, each after 100 ms plus WaitMsec. Rect stores
                        // edges, so (10, 20, 810, 620) becomes left 10, top 20, width 800, height
                        // 600. The loop stops once GetWindowRect returns exactly these edges;
                        // after the last attempt the window is left as it is, with no error.
                        bExec = DllIM.MoveWindow(hwnd, cur.Rect.left, cur.Rect.top,
                                                    cur.Rect.right - cur.Rect.left,
                                                    cur.Rect.bottom - cur.Rect.top, true);

                        if (bExec)
                        {
                            StRes test = new StRes();
                            DllIM.GetWindowRect(hwnd, ref test);

                            if (cur.Rect.left == test.left && cur.Rect.top == test.top && cur.Rect.right == test.right && cur.Rect.bottom == test.bottom)
                            {
                                //指定された座標である時、抜ける。
                                break;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Without a pause handle any exception ends the whole run with false; with
                    // one, it is reported without bContinueFlag and the next entry follows.
                    if (eventDoing == null)
                    {
                        MessageBox.Show(string.Format(Properties.Resources.Error_01_Message_Contents_01, cur.WindowTitle, ex.Message),
                                                        Properties.Resources.Error_01_Message_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    else
                    {
                        eventDoing.Reset();
                        prog.Report(new ProgressReport() { percent = (int)((float)count / Windows.ListWin.Count * 100), detailStr = string.Format(Properties.Resources.InformationWindow_Detail_01_01, count, cur.CommandLine, cur.WindowTitle), errorStr = string.Format(Properties.Resources.Error_01_Message_Contents_01, cur.WindowTitle, ex.Message) });
                    }
                    continue;
                }
            }

            return true;
        }
        private bool CanExecExecute()
        {
            return true;
        }

        /// <summary>
        /// Moves windows that already exist back to their stored rectangles, using the Hwnd stored
        /// in each entry, instead of launching programs. Returns false if the display count never
        /// matches; cancellation throws.
        /// </summary>
        public bool RestoreWindowPosition(IProgress<ProgressReport> prog, CancellationToken token)
        {
            prog.Report(new ProgressReport() { percent = 0, detailStr = Properties.Resources.InformationWindow_Detail_02_01, errorStr = "" });

            //現在の解像度合っているかを調べるために再度更新する
            CGetInfoResolution current = new CGetInfoResolution();
            int count;
            // Polls up to RestoreWIndow_Retry times, sleeping RestoreWindow_Sleep before each
            // poll, until the number of displays equals the count held in Display; only the counts
            // are compared, not the resolutions.
            for (count = 0; count < Properties.Settings.Default.RestoreWIndow_Retry; count++)
            {
                System.Threading.Thread.Sleep(Properties.Settings.Default.RestoreWindow_Sleep);
                current.getResolution();

                if (Display.ListRes.Count == current.ListRes.Count)
                {
                    break;
                }
            }

            // count reaches the limit only when no poll matched.
            if (count >= Properties.Settings.Default.RestoreWIndow_Retry)
            {
                prog.Report(new ProgressReport() { percent = 0, detailStr = Properties.Resources.InformationWindow_Detail_02_01, errorStr = Properties.Resources.InformationWindow_Error_02_01 });
                return false;
            }

            //めんどくさそうなアプリケーション向けに待機する。
            System.Threading.Thread.Sleep(200);

            // index starts at -1, so the first report shows 0 percent, and the 5th of 10 windows
            // reports 40.
            int index = -1;
            foreach (CInfoWindow cur in Windows.ListWin)
            {
                index++;

                prog.Report(new ProgressReport() { percent = (int)((float)index / Windows.ListWin.Count * 100), detailStr = string.Format(Properties.Resources.InformationWindow_Detail_02_02, index, cur.WindowTitle), errorStr = "" });

                // Minimized entries are left untouched but still count toward progress.
                if (cur.Iconic == true)
                {
                    continue;
                }

                // A failed MoveWindow is retried at once, while a move whose resulting rectangle
                // differs waits RestoreWindow_Sleep first; after the last try the window stays
                // where it is and the next entry follows.
                for (int cntCheckValue = 0; cntCheckValue < Properties.Settings.Default.RestoreWIndow_Retry; cntCheckValue++)
                {
                    if (token.IsCancellationRequested)
                    {
                        token.ThrowIfCancellationRequested();
                    }


                    //該当ウィンドウ位置を変える。
                    bool bRet = DllIM.MoveWindow(cur.Hwnd, cur.Rect.left, cur.Rect.top, cur.Rect.right - cur.Rect.left, cur.Rect.bottom - cur.Rect.top, true);

                    if (bRet == true)
                    {
                        StRes test = new StRes();
                        DllIM.GetWindowRect(cur.Hwnd, ref test);

                        if (cur.Rect.left == test.left && cur.Rect.top == test.top && cur.Rect.right == test.right && cur.Rect.bottom == test.bottom)
                        {
                            //指定された座標である時、抜ける。
                            break;
                        }
                        else
                        {
                            //指定された座標と現状の座標が異なるときは、待機して再度Move。
                            System.Threading.Thread.Sleep(Properties.Settings.Default.RestoreWindow_Sleep);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts a new row at index, which must lie between 0 and the list count. The row has a
        /// 100 x 100 rectangle at the origin, process id 0, the dummy program name and an empty
        /// command line. Its Hwnd is one above the highest in the list, e.g. handles 1, 2, 5 give
        /// 6, and an empty list gives 1. Returns the inserted entry.
        /// </summary>
        public CInfoWindow AddWindow(int index)
        {
            StRes initRect = new StRes()
            {
                left = 0,
                top = 0,
                right = 100,
                bottom = 100
            };
            IntPtr maxHwnd = IntPtr.Zero;

            //最大のHwndを探す
            foreach (CInfoWindow cur in Windows.ListWin)
            {
                if (cur.Hwnd.ToInt64() > maxHwnd.ToInt64())
                {
                    maxHwnd = cur.Hwnd;
                }
            }
            maxHwnd = (IntPtr)(maxHwnd.ToInt64() + 1);      //インクリメント

            // The border size follows the DPI of the display under the initial rectangle.
            int borderSize = GetBorderSizeFromRect(initRect);

            //位置情報リストに１行追加。Exeは実行しない。
            CInfoWindow newWin = new CInfoWindow(initRect, /*nProcID*/0u, /*nParentProcID*/0u, Properties.Resources.ListWindow_NewRow, CommonCls.CONST_DUMMY_PROGRAM_NAME, maxHwnd, false, "", false, borderSize);
            Windows.ListWin.Insert(index, newWin);
            return newWin;
        }

        /// <summary>
        /// Removes the first entry with this handle; an unknown handle leaves the list unchanged.
        /// </summary>
        public void DelWindow(IntPtr hwnd)
        {
            var QueryResult = Windows.ListWin.FirstOrDefault(c => c.Hwnd == hwnd);
            if (QueryResult != null)
            {
                Windows.ListWin.Remove(QueryResult);
            }
        }


        /// <summary>
        /// Converts the edited left, top, width and height into edges, e.g. (100, 50, 800, 600)
        /// gives right 900 and bottom 650, so the border size follows the DPI of the display under
        /// the edited rectangle.
        /// </summary>
        public void SetEditPositionWithCalculatingBorder(CInfoWindow cur, int innerWin_left, int innerWin_top, int innerWin_width, int innerWin_height)
        {
            StRes wRect = new StRes();
            wRect.left = innerWin_left;
            wRect.top = innerWin_top;
            wRect.right = innerWin_left + innerWin_width;
            wRect.bottom = innerWin_top + innerWin_height;
            int borderSize = GetBorderSizeFromRect(wRect);
            cur.SetEditPosition(innerWin_left,
                                innerWin_top,
                                innerWin_width,
                                innerWin_height,
                                borderSize);
        }

        /// <summary>
        /// Returns 0 when the Win 8.1 UWP name is current; otherwise gets the rectangle's DPI from
        /// Display and lets Utill turn it into a border size.
        /// </summary>
        private int GetBorderSizeFromRect(StRes rect)
        {
            if (CommonCls.CUR_UWP_PROGRAM_NAME == CommonCls.CONST_UWP_PROGRAM_NAME_WIN81)
            {
                //for Win8.1
                return 0;
            }
            //枠線のサイズはDPIによってピクセル数が変わるため、DPIから求める。
            return Utill.GetBorderSizeFromDpi(Display.GetDPIFromRect(rect));
        }

    }
}
