/*
 * Tracks the window currently selected, in one of two modes chosen by a flag passed to each call.
 * When the flag is false, one field holds the selection. When it is true, a sorted table keyed by
 * virtual desktop ID holds one selection per desktop. On Windows 8.1, detected at construction,
 * the table uses one fixed key instead. AddSelectedWindow stores the selection under the window's
 * desktop ID, UnSelectedWindow removes the first table entry whose window is on the current
 * desktop, and GetSelectWindow returns the first stored window that is visible and on the current
 * desktop.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WindowPositionRestore
{
    /// <summary>
    /// ラジオボタンの生成を管理する
    /// </summary>
    /// <remarks>目的は２つ
    ///生成予約と削除予約。
    /// SelectedWindowViewModelのバインド用に生成しては、　誰か一人でも参照している場合は、削除されないｈ
    /// 同じIDのウィンドウを削除する必要があるときは、予約しておき、残りの仲間が来た時に削除する。
    /// 生成する必要がある場合は、前の参照を解除し。新規パーツを作る。</remarks>
    class CSelectedWindow
    {
        /// <summary>
        /// デスクトップIDとウィンドウIDリスト
        /// </summary>
        private SortedDictionary<String, CInfoWindow> _TableGuid;

        /// <summary>
        /// Selection used when the flag is false; the table is not involved.
        /// </summary>
        private CInfoWindow _SelectedWindow;
        /// <summary>
        /// ツールウィンドウのGUID
        /// </summary>
        const string _c_GUID_OF_TOOLWINDOW = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Win8.1固有のKeyとして使用
        /// WinXで統一できそうではあるが、一応念のため維持しておく。
        /// </summary>
        const string _c_WIN81_KEY = "1";
        //win10(true) or Win8.1(false)か。
        private bool _bWin10 = true;

        /// <summary>
        /// 保管場所
        /// </summary>
        public CSelectedWindow()
        {
            // SortedDictionary keeps keys in ordinal string order, which fixes the order the loops
            // below visit desktops.
            _TableGuid = new SortedDictionary<string, CInfoWindow>();

            // Win8.1対応
            if (CommonCls.CUR_WIN_VERSION.Substring(0, CommonCls.WIN_VERSION_81.Length) == CommonCls.WIN_VERSION_81)
            {
                // This compares a prefix of CUR_WIN_VERSION the length of WIN_VERSION_81, which
                // requires the current version string to be at least that long or Substring
                // throws.
                _bWin10 = false;
            }
        }

        /// <summary>
        /// 選択中のウィンドウを追加
        /// </summary>
        /// <param name="selectedWin">選択ウィンドウの情報</param>
        /// <param name="bDisplayRadioButton">ラジオボタンを表示するか</param>
        public void AddSelectedWindow(CInfoWindow selectedWin, Boolean bDisplayRadioButton)
        {
            //表示モードウィンドウチェック
            if (bDisplayRadioButton)
            {
                // The key is the desktop ID on Windows 10, or the fixed single key on 8.1.
                String guid;
                if (_bWin10)
                {
                    //IDを取得する
                    StringBuilder buffVDId = new StringBuilder(100);
                    buffVDId.Clear();
                    if (!DllIM.GetVDID(selectedWin.Hwnd, buffVDId))
                    {
                        // If GetVDID fails or returns an empty ID, nothing is stored and the
                        // previous selection for that desktop stays.
                        return;
                    }
                    guid = buffVDId.ToString();
                    if (guid == "")
                    {
                        return;
                    }
                    // The tool-window entry is kept but its value is set to null. Both loops below
                    // skip null values, so it no longer counts as a selection.
                    if (_TableGuid.ContainsKey(_c_GUID_OF_TOOLWINDOW))
                    {
                        //削除予約だったレコードを消しておく
                        _TableGuid[_c_GUID_OF_TOOLWINDOW] = null;
                    }
                }
                else
                {
                    guid = _c_WIN81_KEY;
                }
                // The indexer replaces any earlier selection on the same desktop. An ID equal to
                // the tool-window key overwrites the null set above.
                _TableGuid[guid] = selectedWin;
                return;
            }

            //捜査モード
            _SelectedWindow = selectedWin;
        }

        /// <summary>
        /// 選択中のウィンドウを保持するリストからウィンドウ情報を削除
        /// </summary>
        /// <param name="bDisplayRadioButton">ラジオボタン表示モードか判定フラグ</param>
        public void UnSelectedWindow(Boolean bDisplayRadioButton)
        {
            //表示モードウィンドウチェック
            //選択中は、ウィンドウが変化したり、存在しなくなることがあるので、乱暴に格納と削除をする。
            if (bDisplayRadioButton)
            {
                if (_bWin10)
                {
                    // delete records whether any entry was removed, which decides whether the
                    // tool-window key is dropped below.
                    bool delete = false;
                    foreach (var t in _TableGuid)
                    {
                        if (t.Value != null)
                        {
                            if (DllIM.IsWindowOnCurrentVD(t.Value.Hwnd))
                            {
                                // Only the first matching entry in key order is removed. The break
                                // leaves the foreach immediately after changing the dictionary, so
                                // enumeration does not continue over it.
                                _TableGuid.Remove(t.Key);
                                delete = true;
                                break;
                            }
                        }
                    }

                    //消えるものがない場合は、ツールウィンドウを選択したとみなす
                    if (!delete && _TableGuid.ContainsKey(_c_GUID_OF_TOOLWINDOW))
                    {
                        // Runs only when no desktop entry matched the current desktop.
                        _TableGuid.Remove(_c_GUID_OF_TOOLWINDOW);
                    }
                }
                else
                {
                    // On Windows 8.1 the single fixed key is removed; a missing key is ignored.
                    _TableGuid.Remove(_c_WIN81_KEY);
                }
                return;
            }
            //捜査モード
            _SelectedWindow = null;
        }

        /// <summary>
        /// 選択中のウィンドウ情報を取得(ないときは null)
        /// </summary>
        /// <param name="bDisplayRadioButton">ラジオボタンを表示するか</param>
        /// <returns>選択中のウィンドウ情報</returns>
        public CInfoWindow GetSelectWindow(Boolean bDisplayRadioButton)
        {
            //表示モードウィンドウチェック
            //選択中は、ウィンドウが変化したり、存在しなくなることがあるので、乱暴に格納と削除をする。
            if (bDisplayRadioButton)
            {
                // Scans in key order and returns the first non-null window that is both visible
                // and on the current desktop.
                if (_bWin10)
                {
                    foreach (var t in _TableGuid)
                    {
                        if (t.Value != null)
                        {
                            if (DllIM.IsWindowVisible(t.Value.Hwnd) && DllIM.IsWindowOnCurrentVD(t.Value.Hwnd))
                            {
                                return t.Value;
                            }
                        }
                    }
                }
                else
                {
                    if (_TableGuid.ContainsKey(_c_WIN81_KEY))
                    {
                        return _TableGuid[_c_WIN81_KEY];
                    }
                }

                // Null when nothing qualifies or the 8.1 key is absent.
                return null;
            }
            //捜査モード
            return _SelectedWindow;
        }
    }
}
