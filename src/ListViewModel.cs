/*
 * Holds the window list that the view binds to, toggles two per-window settings (the UWP marker in
 * the program name and the launch order), and gives the view index values for selection. Replacing
 * the list goes through the property so the view is notified, while the toggles edit items in
 * place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace WindowPositionRestore {
	/// <summary>
	/// リストビュー用ビューモデルクラス
	/// </summary>
	class ListViewModel : ViewModelBase {

		/// <summary>
		/// データリストのフィールド
		/// </summary>
		private ObservableCollection<CInfoWindow> _listWin;

		/// <summary>
		/// データリストプロパティ
		/// </summary>
		public ObservableCollection<CInfoWindow> ListWin {
			get {
				return this._listWin;
			}
			set {
				// データリストに変更通知を発行する。（変更が画面に反映される。）
				this._listWin = value;
				RaisePropertyChanged("ListWin");
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ListViewModel() {
			// リストの初期化を行う。
			this._listWin = new ObservableCollection<CInfoWindow>();
		}

		public void SetListInformation(ObservableCollection<CInfoWindow> oc) {
			ListWin = oc;
		}

		//UWPストアアプリ名の変更
		public void ChangeStore(CInfoWindow cur) {
			// A window carrying the UWP name switches to the dummy name, and any other name
			// switches to the UWP name.
			if (cur.ProgramName == CommonCls.CUR_UWP_PROGRAM_NAME) {
				cur.ProgramName = CommonCls.CONST_DUMMY_PROGRAM_NAME;
			} else {
				cur.ProgramName = CommonCls.CUR_UWP_PROGRAM_NAME;
			}
		}


		public int IndexOfSelectedWindow(CInfoWindow cur) {
			// A null selection gives 0 rather than the -1 that IndexOf returns for an item not in
			// the list.
			if (cur == null) {
				return 0;
			}
			return ListWin.IndexOf(cur);
		}

		public int IndexOfLastWindow() {
			int s = ListWin.Count - 1;
			// An empty list would give -1, so both empty and one-item lists return 0.
			if (s < 0) {
				s = 0;
			}
			return s;
		}

		public bool IsExecOrderAlive(IntPtr hwnd, int execOrder) {
			// The window passed in is excluded by handle, so its own order does not count as
			// taken.
			var cur = ListWin.FirstOrDefault(c => c.ExecOrder == execOrder && c.Hwnd != hwnd);
			if (cur == null) { return false; }
			return true;
		}

		/// <summary>
		/// 起動順を設定
		/// </summary>
		/// <param name="cur"></param>
		public void ChangeExecOrder(CInfoWindow cur) {
			// Zero means no order, so a nonzero order is cleared; otherwise, for example, with
			// orders 0, 2 and 5 present, the window gets 6.
			if (cur.ExecOrder == 0) {
				int max = ListWin.Max(c => c.ExecOrder);
				if (int.MaxValue == max) {
					max = -1;
				}
				cur.ExecOrder = max + 1;
			} else {
				//変更
				cur.ExecOrder = 0;
			}
		}

	}
}
