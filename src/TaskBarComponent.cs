/*
 * Runs the notification-area icon and its context menu, which lists pinned and recent layout files
 * above the fixed commands and lets the user pin, unpin, drop or open them. The pin and history
 * path lists are read from application settings at construction, mirrored into menu items by the
 * Add/Remove helpers, and written back only by SaveXMLHistoryAndXMLPin, which the exit command
 * calls. Every menu-index calculation assumes this order: pin title, pins, history title, history
 * items, then the designer items, with a title present only while its group is non-empty.
 * Window-position snapshots taken on lock, on demand and after a launch are held in three
 * CRestoreWindows fields and replayed through a modal InformationWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows;
// MainWindow の重複を防ぐためにあえて修飾 using は使わずに省略記法で使用します。
using WF = System.Windows.Forms;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using System.Windows.Media.Effects;

namespace WindowPositionRestore
{
    public partial class TaskBarComponent : System.ComponentModel.Component
    {
        //メインウインドウ
        private MainWindow _mainWin;
        //タスクトレイメニュー(ピン)
        private List<string> _XMLPin;
        //タスクトレイメニュー(ヒストリー)
        private List<string> _XMLHistory;

        /// <summary>
        /// Number of pin items currently in the menu. It is static, so every instance of this
        /// component shares it, and every index calculation for pins and for the history title
        /// depends on it.
        /// </summary>
        public static int _menuXMLPinCnt;
        /// <summary>
        /// Number of history items currently in the menu. This can be smaller than the history
        /// list, because pinned paths stay in that list but are not shown as history items.
        /// </summary>
        private int _menuXMLHistoryCnt;

        //サブメニューのイベントが発生したとき親メニューも閉じるようにするためのフラグ
        private bool _CloseCancel;

        //コンテキストメニューのウインドウ・ハンドル
        public static IntPtr _menuHandle;

        //サブのコンテキストメニュー
        private WF.ContextMenuStrip _subContextMenu;
        //サブのコンテキストメニューで「ヒストリーから除外」をクリックしたとき、メインメニューを閉じないようにするためのフラグ
        private string _removeMenuHistory;

        //タスクトレイのツールチップ
        private WF.ToolTip _myToolTip;
        /// <summary>
        /// Name of the menu item the pointer was last over. MouseMove compares against it so the
        /// pin tooltip is only re-shown when the pointer reaches another item.
        /// </summary>
        private string _nameOfToolTip;
        /// <summary>
        /// True while the pointer is in the pin zone of the item named above and its tooltip has
        /// been shown.
        /// </summary>
        private bool _bDisplayPinOfToolTip;

        //すぐに復元用
        private CRestoreWindows _win_auto;
        //手動復元1用
        private CRestoreWindows _win_manual;
        //手動復元2用
        private CRestoreWindows _win_last;
        /// <summary>
        /// Setup order matters: the designer call creates the menu, and the lists must be loaded
        /// before the pin and history items are built from them. The fixed item texts and enable
        /// states are set afterwards.
        /// </summary>
        public TaskBarComponent()
        {


            InitializeComponent();

            // Fills both path lists from settings; Init_MenuXMLPin_And_MenuXMLHistory below reads
            // them.
            LoadXMLHistoryAndXMLPin();

            //コンテキストメニューの初期化
            Init_MenuXMLPin_And_MenuXMLHistory();

            //コンテキストメニュー入力イベント
            this.toolStripMenuItem_Display_Front.Click += Menu_Display_Front_Click;
            this.toolStripMenuItem_Display_PrimaryDisplay.Click += Menu_Display_PrimaryDisplay_Click;
            this.toolStripMenuItem_About.Click += Menu_About_Click;
            this.toolStripMenuItem_Save_Position.Click += Menu_Save_Position;
            this.toolStripMenuItem_Layout_Position.Click += Menu_Layout_Position;
            this.toolStripMenuItem_Layout_LastExec_Position.Click += Menu_Layout_LastExec_Position;
            this.toolStripMenuItem_Exit.Click += Menu_Exit_Click;

            //コンテキストメニューで表示するテキストリソースを読み込む
            this.toolStripMenuItem_Display_Front.Text = Properties.Resources.TaskBar_Menu_01;
            this.toolStripMenuItem_Display_PrimaryDisplay.Text = Properties.Resources.TaskBar_Menu_02;
            this.toolStripMenuItem_About.Text = Properties.Resources.TaskBar_Menu_03;
            this.toolStripMenuItem_Exit.Text = Properties.Resources.TaskBar_Menu_04;
            this.toolStripMenuItem_Restore_Flag.Text = Properties.Resources.TaskBar_Menu_05;
            this.toolStripMenuItem_Save_Position.Text = Properties.Resources.TaskBar_Menu_06;
            this.toolStripMenuItem_Layout_Position.Text = Properties.Resources.TaskBar_Menu_07;
            this.toolStripMenuItem_Layout_LastExec_Position.Text = Properties.Resources.TaskBar_Menu_08;
            // The restore check mark comes from the saved setting, overriding the designer's
            // default of checked; SaveXMLHistoryAndXMLPin writes it back.
            this.toolStripMenuItem_Restore_Flag.Checked = Properties.Settings.Default.MENU_Restore_Flag;

            // Both restore commands stay disabled until a snapshot exists. SetLock or
            // Menu_Save_Position enables the first; Save_Layout_LastExec_Position enables the
            // second.
            this.toolStripMenuItem_Layout_Position.Enabled = false;
            this.toolStripMenuItem_Layout_LastExec_Position.Enabled = false;

            // Reading Handle forces the menu's native window to be created now, and this publishes
            // it through a static field.
            _menuHandle = contextMenuStrip1.Handle;



            //サブコンテキストメニューを初期化(拡張ableにするため)
            _subContextMenu = new WF.ContextMenuStrip();
            // This is the sub menu shown when a history item is right-clicked. Item 0 removes the
            // path from the history; item 1 only closes the sub menu.
            WF.ToolStripMenuItem sub = new WF.ToolStripMenuItem(Properties.Resources.Context_Menu_01);
            sub.Click += new EventHandler(_subContextMenu_Remove);
           _subContextMenu.Items.Insert(0, sub);     //MenuItem[0]を作成
            sub = new WF.ToolStripMenuItem(Properties.Resources.Context_Menu_02);
            sub.Click += new EventHandler(_subContextMenu_Cancel);
            _subContextMenu.Items.Insert(1, sub);     //MenuItem[1]を作成            
            // Its Closing handler decides whether the main menu stays open after the sub menu goes
            // away.
            _subContextMenu.Closing += new WF.ToolStripDropDownClosingEventHandler(_subContextMenu_Closing);


            // No tooltip exists until the pointer first reaches a pin zone; MouseMove creates it
            // lazily.
            _myToolTip = null;
            _nameOfToolTip = "";
            _bDisplayPinOfToolTip = false;

        }
        /// <summary>
        /// Designer-support constructor. It only builds the designer controls, so on this path the
        /// path lists, the dynamic pin and history items, the click handlers and the sub menu are
        /// never set up.
        /// </summary>
        public TaskBarComponent(IContainer container)
        {
            /// これを必要とする有効な forms デザイナのサポートの場合。
            container.Add(this);
            InitializeComponent();
        }
        #region XMLヒストリー・ピン 関連コード
        /// <summary>
        ///  メニュークローズ時に発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuStrip1_Closing(object sender, WF.ToolStripDropDownClosingEventArgs e)
        {
            // Clicking a pin or history item would normally close the menu. The loop checks
            // whether the selected item is one of them and, if so, keeps the menu open; MouseUp
            // closes it explicitly when the click is meant to launch.
            if (e.CloseReason == WF.ToolStripDropDownCloseReason.ItemClicked)
            {
                //XMLをクリックした場合はメニューを完全に閉じない
                bool bMenuClose = false;
                for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
                {
                    // Pin and history items are recognised only by the prefixes in their Name,
                    // which AddMenuPin and AddMenuHistory assign.
                    if (contextMenuStrip1.Items[i].Name.Contains(CommonCls.CONST_PRE_XML_PIN) || contextMenuStrip1.Items[i].Name.Contains(CommonCls.CONST_PRE_XML_HISTORY))
                    {
                        if (contextMenuStrip1.Items[i].Selected)
                        {
                            bMenuClose = true;
                            break;
                        }
                    }
                }
                if (bMenuClose)
                {
                    e.Cancel = true; //親メニューを完全に閉じない                
                }
            }
            else if (_CloseCancel)
            {
                // Set by a right-click on a history item, so the main menu survives while the
                // removal sub menu takes focus.
                e.Cancel = true; //親メニューを完全に閉じない                
            }
            // The flag is one-shot: it is cleared on every Closing, whatever the reason.
            _CloseCancel = false;
            if (!e.Cancel)
            {
                //親メニューを閉じる際はツールチップも閉じる
                if (_myToolTip != null)
                {
                    _myToolTip.Hide(contextMenuStrip1);
                }
            }

        }

        /// <summary>
        /// メインウインドウの一時停止を切り替える
        /// </summary>
        public void SetSuspend()
        {
            // Does nothing when the main window has never been opened.
            if (_mainWin != null)
            {
                _mainWin.SetSuspend();  //変更
            }
        }

        //ロック時は、現在のウインドウ位置を記録する。
        public void SetLock()
        {
                // A snapshot is taken only while the restore option is checked. It replaces any
                // earlier automatic snapshot and also makes the manual restore command usable.
                if (this.toolStripMenuItem_Restore_Flag.Checked)
                {
                    _win_auto = new CRestoreWindows();
                    _win_auto.getWindow();
                    this.toolStripMenuItem_Layout_Position.Enabled = true;
                }

        }
        //スリープ抜け時は、最後に適用した画面の状態を復元する。
        public void ExecUnLock()
        {
                // Restores only if SetLock took a snapshot and the option is still checked.
                if (this.toolStripMenuItem_Restore_Flag.Checked && _win_auto != null)
                {
                    CallRestoreWindows(_win_auto);
                }

        }

        //ヒストリー・ピン のクリックイベント       
        private void Menu_XML_History_or_Pin_MouseUp(object sender, WF.MouseEventArgs e)
        {
            // This handler is attached only to pin and history items, so the cast is expected to
            // succeed.
            WF.ToolStripMenuItem menuItem = sender as WF.ToolStripMenuItem;
            System.Drawing.Rectangle r = menuItem.Bounds;
            string sFileName = menuItem.Text;
            //ピンボタンをクリックしたか？、ピンからヒストリーに変更ボタンをクリックしたか？
            switch (e.Button)
            {
                case WF.MouseButtons.Left:
                    // The pin zone is the rightmost CONST_PIN_SIZE pixels of the item bounds. A
                    // left click there toggles pinning instead of opening the file.
                    if ((e.X >= r.X + r.Width - CommonCls.CONST_PIN_SIZE) && (e.X <= r.X + r.Width))
                    {
                        //マウスポインタがピンの上にあるか？
                        if (menuItem.Name.Contains(CommonCls.CONST_PRE_XML_PIN))
                        {
                            //ピン -> ヒストリー(非表示)
                            System.Drawing.Point scrP = contextMenuStrip1.Location;
                            //ヒストリーテーブルの位置を探す
                            int idx_history = _XMLHistory.IndexOf(sFileName);
                            // An unpinned entry goes back among the visible history items, next to
                            // its nearest earlier neighbour in the history list, so the menu keeps
                            // the list order. If the path is not in the history list, the pin is
                            // removed without adding a history item.
                            if (idx_history >= 0) //ないことはないでしょうが・・
                            {
                                int insertIndex = 0;
                                if (!(_menuXMLHistoryCnt > 0))
                                {
                                    insertIndex = 0;
                                }
                                else
                                {
                                    // Walks backwards from the entry's list position to find the
                                    // closest earlier path that is shown as a history item, then
                                    // inserts just after it; if none is shown, insertIndex stays
                                    // 0. Example: with list A, B, C, only A shown, and C being
                                    // unpinned, i=1 finds no B item and i=0 finds A at j=0, so C
                                    // is inserted at history position 1, after A.
                                    for (int i = idx_history - 1; i >= 0; i--)
                                    {
                                        int j;
                                        for (j = 0; j < _menuXMLHistoryCnt; j++)
                                        {
                                            // Index of the first history item. When pins exist,
                                            // the pin title, the pins (still counting the one
                                            // being unpinned) and the history title come first;
                                            // otherwise only the history title does.
                                            int xloffset = _menuXMLPinCnt > 0 ? _menuXMLPinCnt + 1 + 1 : 1;
                                            if (contextMenuStrip1.Items[xloffset + j].Text == _XMLHistory[i])
                                            {
                                                break;
                                            }
                                        }
                                        if (j != _menuXMLHistoryCnt)
                                        {
                                            insertIndex = j + 1;
                                            break; //該当項目が見つかった場合
                                        }
                                    }
                                }
                                // The history item is added before the pin is removed, so the
                                // offset AddMenuHistory computes from the pin count matches the
                                // menu as it is now.
                                AddMenuHistory(insertIndex, _XMLHistory[idx_history], true);
                            }
                            // A pin's menu position equals its list position, because pins are
                            // appended to both in the same order; so the list index is passed as
                            // the menu index.
                            int idx_pin = _XMLPin.IndexOf(sFileName);
                            _XMLPin.Remove(sFileName);
                            RemoveMenuPin(idx_pin, sFileName);
                            // Inserting and removing items can move the open menu, so its previous
                            // screen location is put back.
                            contextMenuStrip1.Location = scrP;
                        }
                        else
                        {
                            //ヒストリー -> ピン(先頭に表示)
                            if (_menuXMLPinCnt < CommonCls.CONST_XML_PIN_MAX)
                            {
                                System.Drawing.Point scrP = contextMenuStrip1.Location;
                                // The path is appended to the pin list but stays in the history
                                // list; only its history menu item is removed. Passing the current
                                // pin count makes AddMenuPin append after the existing pins.
                                _XMLPin.Add(sFileName);
                                AddMenuPin(_menuXMLPinCnt, sFileName, true);
                                RemoveMenuHistory(sFileName);
                                contextMenuStrip1.Location = scrP;
                            }
                        }
                        // Returning here skips the launch, so a pin toggle leaves the menu open.
                        return;
                    }
                    else
                    {
                        // The menu is closed explicitly before launching, because the Closing
                        // handler cancelled the automatic close for file items.
                        contextMenuStrip1.Close();
                        //①カテゴリー名をクリックした場合

                        LaunchProgram_On_XML_History_or_Pin(sFileName);
                    }
                    break;
                case WF.MouseButtons.Right:
                    //ヒストリーの場合
                    if (menuItem.Name.Contains(CommonCls.CONST_PRE_XML_HISTORY))
                    {
                        // While the sub menu is shown, the main menu is disabled and marked to
                        // survive its next Closing. _subContextMenu_Closing re-enables it and
                        // clears the mark.
                        contextMenuStrip1.Enabled = false; //親メニュー(メインメニュー)を使用不可
                        _CloseCancel = true;
                        if (_myToolTip != null)
                        {
                            _myToolTip.Hide(contextMenuStrip1);
                        }

                        //除外メニューのコンテキストメニューを作成
                        _removeMenuHistory = menuItem.Text;
                        System.Drawing.Point scrP = System.Windows.Forms.Cursor.Position;
                        // The remembered path is read by _subContextMenu_Remove; the sub menu
                        // opens at the pointer.
                        _subContextMenu.Show(scrP.X, scrP.Y);
                    }
                    break;
            }
        }

        //ヒストリー・ピン のカーソル移動イベント       
        private void Menu_XML_History_or_Pin_MouseMove(object sender, WF.MouseEventArgs e)
        {
            WF.ToolStripMenuItem menuItem = sender as WF.ToolStripMenuItem;
            System.Drawing.Rectangle r = menuItem.Bounds;
            string sFileName = menuItem.Text;
            // Same pin-zone test as in MouseUp.
            if ((e.X >= r.X + r.Width - CommonCls.CONST_PIN_SIZE) && (e.X <= r.X + r.Width))
            {
                //マウスポインタがピンの上にあるか？
                if (menuItem.Name.Contains(CommonCls.CONST_PRE_XML_PIN) == false)
                {
                    //ヒストリーの場合、最大ピン数に達している場合。
                    if (_menuXMLPinCnt >= CommonCls.CONST_XML_PIN_MAX)
                    {
                        // A history item cannot be pinned once the pin limit is reached, so no
                        // tooltip is shown over its pin zone.
                        _bDisplayPinOfToolTip = false;
                        if (_myToolTip != null)
                        {
                            _myToolTip.Hide(contextMenuStrip1);
                        }
                        _nameOfToolTip = menuItem.Name;
                        menuItem.Invalidate();
                        return;
                    }
                }
                // The tooltip is re-shown only when the pointer enters the pin zone from outside
                // or moves onto another item, so moving within one zone does not re-show it.
                if ((menuItem.Name != _nameOfToolTip) || (_bDisplayPinOfToolTip == false))
                {
                    if (_myToolTip != null)
                    {
                        _myToolTip.Hide(contextMenuStrip1);
                    }
                    if (_myToolTip == null)
                    {
                        _myToolTip = new WF.ToolTip();
                    }
                    _myToolTip.ShowAlways = false;
                    if (menuItem.Name.Contains(CommonCls.CONST_PRE_XML_PIN))
                    {
                        // Shown relative to the menu, one pin size above the item's top edge:
                        // unpin text for pins, pin text for history items.
                        _myToolTip.Show(Properties.Resources.ToolTip_UnPin_Button, contextMenuStrip1, e.X, (menuItem.Bounds.Y - CommonCls.CONST_PIN_SIZE));
                    }
                    else
                    {
                        _myToolTip.Show(Properties.Resources.ToolTip_Pin_Button, contextMenuStrip1, e.X, (menuItem.Bounds.Y - CommonCls.CONST_PIN_SIZE));
                    }
                }
                _bDisplayPinOfToolTip = true;
            }
            else
            {
                _bDisplayPinOfToolTip = false;
                if (_myToolTip != null)
                {
                    _myToolTip.Hide(contextMenuStrip1);
                }
            }
            _nameOfToolTip = menuItem.Name;
            // Asks the item to repaint after every pointer move.
            menuItem.Invalidate();
        }

        //ヒストリー・ピン のマウスリープイベント       
        private void Menu_XML_History_or_Pin_MouseLeave(object sender, EventArgs e)
        {
            if (_myToolTip != null)
            {
                _myToolTip.Hide(contextMenuStrip1);
            }
            // Clearing the name makes the next MouseMove treat any item as new and show the
            // tooltip again.
            _nameOfToolTip = "";
        }

        //エンターキー押下
        private void Menu_PreviewKeyDown(object sender, WF.PreviewKeyDownEventArgs e)
        {
            // Enter opens the highlighted pin or history item the same way as a left click outside
            // the pin zone. Other keys, and Enter on a fixed command, are ignored here.
            if (e.KeyCode == WF.Keys.Return)
            {
                string sFileName = "";
                for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
                {
                    if (contextMenuStrip1.Items[i].Name.Contains(CommonCls.CONST_PRE_XML_PIN) || contextMenuStrip1.Items[i].Name.Contains(CommonCls.CONST_PRE_XML_HISTORY))
                    {
                        if (contextMenuStrip1.Items[i].Selected)
                        {
                            sFileName = contextMenuStrip1.Items[i].Text;
                            break;
                        }
                    }
                }
                // Nothing to open when no file item is selected.
                if (sFileName == "")
                {
                    return;
                }

                // As in the MouseUp handler, the menu is closed here, because Closing cancels
                // item-click closes for file items.
                contextMenuStrip1.Close();
                LaunchProgram_On_XML_History_or_Pin(sFileName);
            }
        }
        #endregion

        #region コンテキストメニューの項目を選択した際に呼ばれるイベントのコード
        //  タスクトレイメニュー > 最前面に表示
        private void Menu_Display_Front_Click(object sender, EventArgs e)
        {
            OpenMainWindowAtFront();
        }

        //  タスクトレイメニュー > プライマリーディスプレーに表示
        private void Menu_Display_PrimaryDisplay_Click(object sender, EventArgs e)
        {
            // A new MainWindow is created and shown when none exists or the earlier one reports
            // IsLoaded false.
            if ((_mainWin == null) || (_mainWin.IsLoaded == false))
            {
                _mainWin = new MainWindow();
                _mainWin.Show();
            }
            _mainWin.Window_Display_PrimaryDisplay();
        }

        //  タスクトレイメニュー > About
        private void Menu_About_Click(object sender, EventArgs e)
        {
            // The menu is disabled while the modal About dialog is open and re-enabled when it
            // returns.
            About about = new About();
            contextMenuStrip1.Enabled = false;
            about.ShowDialog();
            contextMenuStrip1.Enabled = true;
        }

        //  タスクトレイメニュー > 復元位置の最後の実行状態を復元

        //ピンやヒストリーのウインドウ位置を記録
        //起動方法に関わらず、常にアプリ起動時呼出す。
        public void Save_Layout_LastExec_Position(object sender, EventArgs e)
        {
            // Replaces any earlier last-run snapshot with the current window positions and enables
            // the command that restores it. LaunchProgram_On_XML_History_or_Pin calls this with
            // null arguments after a successful run.
            _win_last = new CRestoreWindows();
            _win_last.getWindow();
            this.toolStripMenuItem_Layout_LastExec_Position.Enabled = true;

        }
        private void Menu_Layout_LastExec_Position(object sender, EventArgs e)
        {
            // Does nothing when no launch has been recorded yet.
            if (_win_last != null)
            {
                CallRestoreWindows(_win_last);
            }

        }
        // タスクトレイメニュー > メニュー復元位置を現在位置で更新
        private void Menu_Save_Position(object sender, EventArgs e)
        {
            // Confirmation is asked only when a manual snapshot already exists; answering No keeps
            // the old one.
            if (_win_manual != null)
            {
                //メッセージボックスを表示して良いか確認する
                contextMenuStrip1.Enabled = false; //親メニュー(メインメニュー)を使用不可
                System.Windows.MessageBoxResult r = System.Windows.MessageBox.Show(WindowPositionRestore.Properties.Resources.InformationWindow_Message_01_Contents, WindowPositionRestore.Properties.Resources.InformationWindow_Message_01_Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                contextMenuStrip1.Enabled = true; //親メニュー(メインメニュー)を使用可
                if (r == MessageBoxResult.No)
                {
                    return;
                }
            }
            // On first use, or after Yes in the dialog, a fresh snapshot is stored and the restore
            // command is enabled.
            _win_manual = new CRestoreWindows();
            _win_manual.getWindow();
            this.toolStripMenuItem_Layout_Position.Enabled = true;

        }

        //  タスクトレイメニュー > 記録したウインドウ位置の復元
        private void Menu_Layout_Position(object sender, EventArgs e)
        {
            // The manual snapshot wins over the automatic one from SetLock; with neither, the
            // click does nothing.
            if (_win_manual != null)
            {
                CallRestoreWindows(_win_manual);
                return;
            }
            if (_win_auto != null)
            {
                CallRestoreWindows(_win_auto);
                return;
            }

        }


        /// <summary>
        /// Shows the restore window for the given snapshot as a topmost modal dialog and keeps the
        /// tray menu disabled until it closes.
        /// </summary>
        private void CallRestoreWindows(CRestoreWindows win)
        {
            InformationWindow desktopWindow = new InformationWindow(win);
            desktopWindow.Topmost = true;
            contextMenuStrip1.Enabled = false; //親メニュー(メインメニュー)を使用不可
            desktopWindow.ShowDialog();
            contextMenuStrip1.Enabled = true;
        }

        //  タスクトレイメニュー > アプリケーションの終了
        public void Menu_Exit_Click(object sender, EventArgs e)
        {
            // Pins, history and the restore option are persisted only here, so they must be saved
            // before the application shuts down.
            SaveXMLHistoryAndXMLPin();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// フォーカス移動.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotifyIcon1_MouseDoubleClick(object sender, WF.MouseEventArgs e)
        {
            // Double-clicking the icon does the same as the bring-to-front command.
            OpenMainWindowAtFront();
        }

        #endregion

        #region XMLヒストリー・ピン 関連コード

        //XMLヒストリー・ピンデータの読み込み
        private void LoadXMLHistoryAndXMLPin()
        {
            // Keys are the prefix followed by a two-digit index, so index 3 reads prefix + "03".
            // Reading stops at the first empty value, so an empty slot hides every later slot.
            _XMLHistory = new List<string>();
            for (int i = 0; i < CommonCls.CONST_XML_HISTORY_MAX; i++)
            {
                string hist = Properties.Settings.Default[string.Format(CommonCls.CONST_PRE_XML_HISTORY + "{0:00}", i)].ToString();
                if (hist == "")
                {
                    break;
                }
                _XMLHistory.Add(hist);
            }
            // Pins are read the same way, up to CONST_XML_PIN_MAX entries.
            _XMLPin = new List<string>();
            for (int i = 0; i < CommonCls.CONST_XML_PIN_MAX; i++)
            {
                string pin = Properties.Settings.Default[string.Format(CommonCls.CONST_PRE_XML_PIN + "{0:00}", i)].ToString();
                if (pin == "")
                {
                    break;
                }
                _XMLPin.Add(pin);
            }

        }

        //XMLヒストリー・ピンデータの保存
        public void SaveXMLHistoryAndXMLPin()
        {
            //残っているピンは消す
            int i = 0;
            // Writes each list entry to its indexed key, then blanks every remaining key up to the
            // maximum, so entries from a longer earlier list are not read back. Example: two pins
            // with a maximum of five leave keys 00 and 01 set and keys 02 to 04 empty.
            for (; i < _XMLPin.Count; i++)
            {
                string name = string.Format(CommonCls.CONST_PRE_XML_PIN + "{0:00}", i);
                Properties.Settings.Default[name] = _XMLPin[i];
            }
            for (int j = i; j < CommonCls.CONST_XML_PIN_MAX; j++)
            {
                string name = string.Format(CommonCls.CONST_PRE_XML_PIN + "{0:00}", j);
                Properties.Settings.Default[name] = "";
            }
            //残っているヒストリーは消す
            i = 0;
            // History is written the same way, including paths that are also pinned.
            for (; i < _XMLHistory.Count; i++)
            {
                string name = string.Format(CommonCls.CONST_PRE_XML_HISTORY + "{0:00}", i);
                Properties.Settings.Default[name] = _XMLHistory[i];
            }
            for (int j = i; j < CommonCls.CONST_XML_HISTORY_MAX; j++)
            {
                string name = string.Format(CommonCls.CONST_PRE_XML_HISTORY + "{0:00}", j);
                Properties.Settings.Default[name] = "";
            }
            //XMLの復元チェック

            Properties.Settings.Default.MENU_Restore_Flag = this.toolStripMenuItem_Restore_Flag.Checked;

            // Nothing reaches the settings store until this call.
            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// There are two paths. With no open main window, the file is loaded into a fresh view
        /// model and replayed in a modal InformationWindow; otherwise it is loaded into the open
        /// window's view model and executed there.
        /// </summary>
        private void LaunchProgram_On_XML_History_or_Pin(string path)
        {
            contextMenuStrip1.Enabled = false; //親メニュー(メインメニュー)を使用不可
            if ((_mainWin == null) || (_mainWin.IsLoaded == false))
            {
                MainViewModel vm = new MainViewModel(true);
                // History and the last-run snapshot are updated only when the file loads; a failed
                // load shows nothing.
                if (vm.LoadFile(path))
                {
                    InformationWindow desktopWindow = new InformationWindow(vm);
                    desktopWindow.Topmost = true;
                    desktopWindow.ShowDialog();
                    //XMLファイルヒストリーに追加する。
                    SetMenuXMLFileHistory(vm.XMLfileName);

                    //ピンやヒストリーの復元完了位置を記録
                    Save_Layout_LastExec_Position(null, null);
                }
            }
            else
            {
                // With the main window open, the second radio option is selected, the file is
                // loaded into its view model and its rectangles are redrawn; execution happens
                // only if loading succeeded.
                _mainWin.Radio2.IsChecked = true;
                bool bRel = (_mainWin.DataContext as MainViewModel).LoadFile(path);
                _mainWin.DrawRect_Executed_FromMainViewModel(null, null);
                if (bRel == true)
                {
                    (_mainWin.DataContext as MainViewModel).ExecExecute();
                }
            }
            // Re-enabled on both paths once the run or dialog has finished.
            contextMenuStrip1.Enabled = true;
        }

        //ピン・ヒストリーメニューを作成        
        private void Init_MenuXMLPin_And_MenuXMLHistory()
        {
            //ヒストリー

            for (int i = 0; i < _XMLHistory.Count; i++)
            {
                // Pinned paths are kept in the history list but are not shown as history items.
                if (_XMLPin.Contains(_XMLHistory[i]))
                {
                    continue;
                }
                AddMenuHistory(_menuXMLHistoryCnt, _XMLHistory[i], false);
            }

            // Pins are added after history, so AddMenuHistory computed its offsets with a pin
            // count of 0. Each pin insert then pushes the history block down, leaving pins first
            // and history after them at the top of the menu.
            for (int i = 0; i < _XMLPin.Count; i++)
            {
                AddMenuPin(_menuXMLPinCnt, _XMLPin[i], false);
            }

            //背景色の変更
            contextMenuStrip1.Renderer = new CustomProfessionalRenderer();

            //メニユーを閉じた時の。
            contextMenuStrip1.Closing += new WF.ToolStripDropDownClosingEventHandler(ContextMenuStrip1_Closing);
        }

        //メインウインドウを表示、あるいは最前面に配置する
        private void OpenMainWindowAtFront()
        {
            // Creates a new main window when none exists or the previous one reports IsLoaded
            // false, then brings it forward.
            if ((_mainWin == null) || (_mainWin.IsLoaded == false))
            {
                _mainWin = new MainWindow();
                _mainWin.Show();
            }
            _mainWin.Window_Display_Front();
        }

        /// <summary>
        /// 開いたり、保存したXMLファイルパスをヒストリーに登録する。
        /// </summary>
        /// <param name="xmlFileName"></param>
        public void SetMenuXMLFileHistory(string xmlFileName)
        {
            // An empty path is ignored.
            if (xmlFileName == "")
            {
                return;
            }
            //ヒストリーに登録済か？登録済ならその場所を調べる。
            int iExistIdx = _XMLHistory.IndexOf(xmlFileName);
            // A path always moves to the front of the history list: it is inserted if new, or else
            // removed from its old place first, with its history item deleted.
            if (iExistIdx < 0)
            {
                //登録なし
                _XMLHistory.Insert(0, xmlFileName);
            }
            else
            {
                //登録ありの場合、メニューから削除する。
                _XMLHistory.RemoveAt(iExistIdx);
                // RemoveMenuHistory finds nothing to remove when the path is pinned, since pinned
                // paths have no history item.
                RemoveMenuHistory(xmlFileName);
                //先頭に登録
                _XMLHistory.Insert(0, xmlFileName);
            }
            //ピンに登録されているか？
            if (_XMLPin.IndexOf(xmlFileName) < 0)
            {
                //新規登録の場合、ピンに登録されていなかったらメニューに登録する。
                AddMenuHistory(0, xmlFileName);
            }
            /*リストサイズを超えた場合は、一番古い(末尾の)リストを1つ削除する。
             * ※ここでの一個以上は余裕を持たせた単純な設計。
             * ※最大個数を格納出来るリストを使ってるわけではないので。
             */
            if (_XMLHistory.Count > CommonCls.CONST_XML_HISTORY_MAX)
            {
                // At most one entry is dropped per call, which is enough because each call adds at
                // most one. The oldest path's item is removed from the menu before the path leaves
                // the list, since the lookup is by its text.
                RemoveMenuHistory(_XMLHistory[_XMLHistory.Count - 1]);

                _XMLHistory.RemoveAt(_XMLHistory.Count - 1);
            }
        }
        //ピンメニュー削除(ピン→ヒストリー)
        private void RemoveMenuPin(int menuIdx, string sFileName)
        {
            // Pins start at index 1, after the pin title.
            int xmlpinIndex = menuIdx + 1;
            contextMenuStrip1.Items.RemoveAt(xmlpinIndex);
            _menuXMLPinCnt--;
            // When the last pin goes, the pin title at index 0 is removed too, so the history
            // title moves to the top.
            if (_menuXMLPinCnt == 0)
            {
                contextMenuStrip1.Items.RemoveAt(0); //XMLピンタイトル削除
            }
        }
        //ピンメニュー追加
        private void AddMenuPin(int menuIdx, string sFileName, bool bSelect = false)
        {
            // The first pin also inserts the gray pin title at index 0. The item then goes to 1 +
            // menuIdx, so callers pass the current pin count to append. Example: with two pins,
            // menuIdx 2 puts the new item at index 3.
            int xmlpinIndex = 0;
            if (_menuXMLPinCnt == 0)
            {
                //初回登録時はXMLピンタイトルを先頭に追加する
                WF.ToolStripLabel label = (new WF.ToolStripLabel(Properties.Resources.TaskBar_Pin));
                label.ForeColor = System.Drawing.Color.FromName("Gray");
                contextMenuStrip1.Items.Insert(0, label);     //XMLピンタイトル
            }
            xmlpinIndex++;  //XMLピンタイトル分ずらす

            xmlpinIndex += menuIdx;
            WF.ToolStripMenuItem menuItem = new WF.ToolStripMenuItem(sFileName);
            // The Name carries the pin prefix and the index at insertion time; elsewhere only the
            // prefix is used to recognise pins.
            menuItem.Name = string.Format(CommonCls.CONST_PRE_XML_PIN + "{0:00}", menuIdx);
            contextMenuStrip1.Items.Insert(xmlpinIndex, menuItem);
            contextMenuStrip1.Items[xmlpinIndex].MouseUp += new WF.MouseEventHandler(Menu_XML_History_or_Pin_MouseUp);
            contextMenuStrip1.Items[xmlpinIndex].MouseMove += new WF.MouseEventHandler(Menu_XML_History_or_Pin_MouseMove);
            contextMenuStrip1.Items[xmlpinIndex].MouseLeave += new EventHandler(Menu_XML_History_or_Pin_MouseLeave);
            contextMenuStrip1.Items[xmlpinIndex].Enabled = true;
            // Selecting highlights the new item when it was created by a pin toggle in the open
            // menu.
            if (bSelect)
            {
                contextMenuStrip1.Items[xmlpinIndex].Select();
            }
            // The count is incremented only after insertion, so the title check above sees the old
            // value.
            _menuXMLPinCnt++;
        }
        //ヒストリーメニュー削除
        private void RemoveMenuHistory(string sFileName)
        {
            // History items start after the pin block (title plus pins, if any) and the history
            // title. Example: with two pins, indices 0 to 2 hold the pin title and pins, 3 is the
            // history title, and history items start at 4.
            int xmlhistIndex = 0;
            int i = 0;
            if (_menuXMLPinCnt > 0)
            {
                i = i + _menuXMLPinCnt + 1;
            }
            i = i + 1; //(XMLピンメニュータイトル＋)XMLヒストリータイトル
            for (int j = 0; j < _menuXMLHistoryCnt; j++)
            {
                xmlhistIndex = i + j;
                // Items are matched by displayed text. Only the first matching item is removed; if
                // none matches, nothing changes.
                if (contextMenuStrip1.Items[xmlhistIndex].Text == sFileName)
                {
                    contextMenuStrip1.Items.RemoveAt(xmlhistIndex);
                    _menuXMLHistoryCnt--;
                    break;
                }
            }
            // When the last history item is removed, the title just above its index goes too. If
            // there were no history items to begin with, xmlhistIndex stays 0 and nothing is
            // removed.
            if (_menuXMLHistoryCnt == 0)
            {
                if (xmlhistIndex > 0)
                {
                    contextMenuStrip1.Items.RemoveAt(xmlhistIndex - 1); //XMLヒストリータイトル削除
                }
            }
        }

        //ヒストリーメニュー追加
        private void AddMenuHistory(int menuIdx, string sFileName, bool bSelect = false)
        {
            // The history block starts after the pin title and pins when pins exist, and at index
            // 0 otherwise.
            int xmlhistIndex = 0;
            if (_menuXMLPinCnt > 0)
            {
                //XMLピンメニュータイトル＋ピン数。
                xmlhistIndex = _menuXMLPinCnt + 1; //XMLピンタイトル分ずらす。
            }
            // The first history item also inserts the gray history title at the block start. Items
            // follow at start + 1 + menuIdx, so menuIdx 0 puts the path directly under the title.
            if (_menuXMLHistoryCnt == 0)
            {
                //初回登録時はXMLヒストリータイトルを追加する
                WF.ToolStripLabel label = (new WF.ToolStripLabel(Properties.Resources.TaskBar_History));
                label.ForeColor = System.Drawing.Color.FromName("Gray");
                contextMenuStrip1.Items.Insert(xmlhistIndex, label);     //XMLヒストリータイトル
            }
            xmlhistIndex = xmlhistIndex + 1;
            xmlhistIndex = xmlhistIndex + menuIdx;
            WF.ToolStripMenuItem menuItem = new WF.ToolStripMenuItem(sFileName);
            menuItem.Name = string.Format(CommonCls.CONST_PRE_XML_HISTORY + "{0:00}", menuIdx);
            menuItem.AutoToolTip = false; //明示的に標準のツールチップを非表示にする
            contextMenuStrip1.Items.Insert(xmlhistIndex, menuItem);
            contextMenuStrip1.Items[xmlhistIndex].MouseUp += new WF.MouseEventHandler(Menu_XML_History_or_Pin_MouseUp);
            contextMenuStrip1.Items[xmlhistIndex].MouseMove += new WF.MouseEventHandler(Menu_XML_History_or_Pin_MouseMove);
            contextMenuStrip1.Items[xmlhistIndex].MouseLeave += new EventHandler(Menu_XML_History_or_Pin_MouseLeave);
            contextMenuStrip1.Items[xmlhistIndex].Enabled = true;
            if (bSelect)
            {
                contextMenuStrip1.Items[xmlhistIndex].Select();
            }
            // Incremented after insertion, so the title check above sees the old count.
            _menuXMLHistoryCnt++;
        }

        /// <summary>
        /// サブメニューが閉じる際のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _subContextMenu_Closing(object sender, WF.ToolStripDropDownClosingEventArgs e)
        {
            // Runs both when the sub menu closes and when its items call it directly with null;
            // either way the main menu is re-enabled and the survive flag is cleared.
            contextMenuStrip1.Enabled = true; //親メニュー(メインメニュー)を使用可
            _CloseCancel = false;
            // After a sub menu item is chosen, the main menu stays open and regains capture and
            // focus. Closing the sub menu any other way, such as with Esc, closes the main menu
            // too.
            if ((e == null) || (e.CloseReason == WF.ToolStripDropDownCloseReason.ItemClicked))
            {
                //コンテキストメニュー(サブ)が閉じた際、メインメニューが選択状態にならない
                contextMenuStrip1.Capture = true; //キャプチャーを取得する
                contextMenuStrip1.Select(); //フォーカスを移動しておかないと閉じた時にどのプログラムもアクティブにならない（ツールチップも消えない）
            }
            else
            {
                contextMenuStrip1.Close(); //Escキーで閉じられた場合でもメニュー自体を閉じるようにする
            }
        }

        // ヒストリーコンテキストメニュー サブメニュー > キャンセル をクリックした際のイベント
        private void _subContextMenu_Cancel(object sender, EventArgs e)
        {
            // Passing null takes the keep-open branch of the closing handler.
            _subContextMenu_Closing(null, null);
        }


        /// <summary>
        /// Removes the right-clicked path from the history list and from the menu, then keeps the
        /// main menu open. If the path is also pinned, only the list entry goes, since pinned paths
        /// have no history item.
        /// </summary>
        private void _subContextMenu_Remove(object sender, EventArgs e)
        {
            //ヒストリから削除選択時
            _XMLHistory.Remove(_removeMenuHistory);
            RemoveMenuHistory(_removeMenuHistory);
            _subContextMenu_Closing(null, null);
        }
        #endregion


    }


}
