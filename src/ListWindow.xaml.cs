/*
 * Shows every tracked window as one row of a grid beside the main window's map and keeps the row
 * selection, window geometry and launch order in step with the main window. The Owner must be a
 * MainWindow and the DataContext a ListViewModel, because every handler reaches them through
 * casts. Selections coming from the main window arrive through RectSelectIndex, and selections
 * made by the user go out through Main.RectObject_SelectedChange. Cell edits are parsed in
 * DataGrid_CellEditEnding and handed either to the view model or to Main.RectObject_Move.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace WindowPositionRestore
{
	/// <summary>
	/// ListWindow.xaml の相互作用ロジック
	/// 地図の横に全ウィンドウを一行ずつ表示し、選択・位置・起動順をメインウィンドウと同期する
	/// </summary>
	public partial class ListWindow : Window
	{
		/// <summary>
		/// メインウィンドウから選択した時は、メインウィンドウへ選択を返さない
		/// </summary>
		private bool _bSelectFromMain;

		/// <summary>
		/// 最後にスクロールした行。同じ行の再選択ではスクロールしない
		/// </summary>
		private CInfoWindow _scrolledItem;

		public ListWindow()
		{
			InitializeComponent();
			Width = CommonCls.CONST_WINDOW_LIST_WIDTH;
			Height = CommonCls.CONST_WINDOW_LIST_HEIGHT;
		}

		/// <summary>
		/// The cast throws if Owner is not a MainWindow, so Owner must be set before any handler
		/// here can run.
		/// </summary>
		private MainWindow Main
		{
			get { return (MainWindow)Owner; }
		}

		private ListViewModel ViewModel
		{
			get { return (ListViewModel)DataContext; }
		}

		private MainViewModel MainViewModel
		{
			get { return (MainViewModel)Main.DataContext; }
		}

		// 閉じるボタンを消す（一覧はメインウィンドウと一緒に閉じる）
		private void Window_SourceInitialized(object sender, EventArgs e)
		{
			IntPtr hwnd = new WindowInteropHelper(this).Handle;
			// Only the one style bit is cleared, and all the other current style bits are written
			// back unchanged.
			DllIM.SetWindowLong(hwnd, DllIM.GWL_STYLE, DllIM.GetWindowLong(hwnd, DllIM.GWL_STYLE) & ~0x00080000);	// WS_SYSMENU
		}

		// アクティブな間は最前面
		private void Window_Activated(object sender, EventArgs e)
		{
			// Topmost is not cleared when the list is deactivated; only
			// ListLostFocusFromMainWindow clears it.
			Topmost = true;
		}

		// メインウィンドウがフォーカスされたら最前面を解除
		public void ListLostFocusFromMainWindow()
		{
			Topmost = false;
		}

		// メインウィンドウで選択されたウィンドウの行を選択する（nullは選択解除）
		public void RectSelectIndex(CInfoWindow cur)
		{
			// Setting SelectedItem raises SelectionChanged straight away, so the flag must be up
			// first, or the row would be sent back to the main window as a new selection.
			_bSelectFromMain = true;
			dataGrid.SelectedItem = cur;
			if (cur != null && cur != _scrolledItem)
			{
				dataGrid.ScrollIntoView(cur);
			}
			// This is stored even when cur is null, so after a deselect, selecting the same window
			// again scrolls to it again.
			_scrolledItem = cur;
			_bSelectFromMain = false;
		}

		// 値の変更は各行の通知で表示される。sortの時だけ起動順で並べる
		public void DataGridRefresh(bool sort)
		{
			if (sort)
			{
				// Clearing first makes ExecOrder the only sort key, and a false argument leaves
				// the current order untouched.
				dataGrid.Items.SortDescriptions.Clear();
				dataGrid.Items.SortDescriptions.Add(new SortDescription("ExecOrder", ListSortDirection.Ascending));
			}
		}

		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			CInfoWindow cur = dataGrid.SelectedItem as CInfoWindow;
			// A cleared selection gives null and is not sent on.
			if (_bSelectFromMain || cur == null)
			{
				return;
			}
			Main.RectObject_SelectedChange(cur.Hwnd);
		}

		// 最小化・復元のセル
		private void IconicCell_Click(object sender, RoutedEventArgs e)
		{
			// The window is taken from the clicked cell's row, not from the grid selection, so a
			// row that is not selected can be minimized or restored.
			CInfoWindow cur = (CInfoWindow)((FrameworkElement)sender).DataContext;
			Main.RectObject_SelectedChange(cur.Hwnd, true);
		}

		// 起動順のセルをクリックすると、起動順を付ける・外す
		private void ExecOrderCell_Click(object sender, MouseButtonEventArgs e)
		{
			DataGridCell cell = (DataGridCell)sender;
			// A click inside a cell that is being edited must not toggle the order while the user
			// types a number.
			if (cell.IsEditing)
			{
				return;
			}
			CInfoWindow cur = (CInfoWindow)cell.DataContext;
			ViewModel.ChangeExecOrder(cur);
			Main.RectObject_SelectedChange(cur.Hwnd);
		}

		// ストアアプリのセルをクリックすると、ストアアプリかどうかを切り替える
		private void StoreCell_Click(object sender, MouseButtonEventArgs e)
		{
			ViewModel.ChangeStore((CInfoWindow)((DataGridCell)sender).DataContext);
		}

		// 編集中はタイマーで書き換えない
		private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			// This stays true until CellEditEnding sets it back to false, which happens on every
			// end of an edit, cancelled or not, before any early return.
			Main.RectDragging = true;
		}

		private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			Main.RectDragging = false;
			CInfoWindow cur = (CInfoWindow)e.Row.Item;
			TextBox box = e.EditingElement as TextBox;
			int value;
			// Cancelled edits, non-text editors and text that is not an integer (such as "12a")
			// end here with nothing applied.
			if (e.EditAction != DataGridEditAction.Commit || box == null || !int.TryParse(box.Text, out value))
			{
				return;
			}
			switch (e.Column.SortMemberPath)
			{
				case "ExecOrder":
					// 他の行で使っている起動順は受け付けない
					if (value > 0 && ViewModel.IsExecOrderAlive(cur.Hwnd, value))
					{
						MessageBox.Show(Properties.Resources.ListWindow_Message_01_Contents, Properties.Resources.ListWindow_Message_01_Title);
						box.Text = cur.ExecOrder.ToString();
						return;
					}
					cur.ExecOrder = value;
					Main.RectObject_SelectedChange(cur.Hwnd);
					break;
				case "InnerWin_left":
					// Each geometry column passes its new value together with the three current
					// ones. For example, setting the width to 800 calls Move(hwnd, left, top, 800,
					// height).
					Main.RectObject_Move(cur.Hwnd, value, cur.InnerWin_top, cur.InnerWin_width, cur.InnerWin_height);
					break;
				case "InnerWin_top":
					Main.RectObject_Move(cur.Hwnd, cur.InnerWin_left, value, cur.InnerWin_width, cur.InnerWin_height);
					break;
				case "InnerWin_width":
					Main.RectObject_Move(cur.Hwnd, cur.InnerWin_left, cur.InnerWin_top, value, cur.InnerWin_height);
					break;
				case "InnerWin_height":
					Main.RectObject_Move(cur.Hwnd, cur.InnerWin_left, cur.InnerWin_top, cur.InnerWin_width, value);
					break;
			}
		}

		// 行の追加と削除は編集モードのみ
		private void ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			menuAdd.IsEnabled = !Main.bRadioButton;
			menuDelete.IsEnabled = !Main.bRadioButton;
		}

		private void MenuAdd_Click(object sender, RoutedEventArgs e)
		{
			CInfoWindow cur = dataGrid.SelectedItem as CInfoWindow;
			// A new window is placed at the selected row's index, or at the last index when no row
			// is selected.
			Main.AddWindow_FromList(cur != null ? ViewModel.IndexOfSelectedWindow(cur) : ViewModel.IndexOfLastWindow());
		}

		private void MenuDelete_Click(object sender, RoutedEventArgs e)
		{
			// All selected rows are sent as window handles; with no selection the list is empty.
			Main.DelWindows_FromList(dataGrid.SelectedItems.Cast<CInfoWindow>().Select(c => c.Hwnd).ToList());
		}

		private void MenuIgnoreAdd_Click(object sender, RoutedEventArgs e)
		{
			CInfoWindow cur = dataGrid.SelectedItem as CInfoWindow;
			// Only the single SelectedItem is added, even when several rows are selected.
			if (cur != null)
			{
				MainViewModel.Ignore.Add(cur);
			}
		}

		// 無視リストの編集。OKの時だけ削除にチェックした項目を除いて書き戻す
		private void MenuIgnoreEdit_Click(object sender, RoutedEventArgs e)
		{
			CManageIgnoreWindow ignore = MainViewModel.Ignore;
			IgnoreViewModel vm = new IgnoreViewModel();
			vm.SetList(ignore.IgnoreWin);
			IgnoreWindow win = new IgnoreWindow { DataContext = vm, Owner = this };
			if (win.ShowDialog() == true)
			{
				// ToList fixes the set of checked entries before any removal, so removing from
				// IgnoreWin does not change a sequence that is still being enumerated.
				vm.DelList = vm.IgnoreWin.Where(c => c.Delete).ToList();
				foreach (CIgnoreWindow del in vm.DelList)
				{
					vm.IgnoreWin.Remove(del);
				}
				vm.GetList(ignore.IgnoreWin);
			}
			// Delete flags on the stored list are cleared whether or not OK was pressed, so check
			// marks do not carry over to the next time the dialog opens.
			foreach (CIgnoreWindow i in ignore.IgnoreWin)
			{
				i.Delete = false;
			}
		}
	}
}
