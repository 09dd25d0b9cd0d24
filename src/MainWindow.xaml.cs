/*
 * Draws a scaled map of every display and every non-minimized window inside myGrid and keeps it in
 * step with the real desktop. A DispatcherTimer polls MainViewModel for displays and windows,
 * redraws the rectangles and syncs the selection into the ListWindow. Radio1 is the apply mode,
 * where drags and list edits move real windows through DllIM. Radio2 is the edit mode, where the
 * timer stops refreshing and only the planned positions and ExecOrder numbers change. Rectangles
 * are found again by name: a prefix plus a display index or a decimal hwnd, parsed back with
 * long.Parse. _selectWin holds the current selection for each mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace WindowPositionRestore
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	///
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Bound in the XAML to DrawRect_Executed_FromMainViewModel, so whatever raises it forces
		/// edit mode and a full rebuild of the window rectangles.
		/// </summary>
		public static readonly RoutedCommand DrawRectCommand = new RoutedCommand("DrawRect", typeof(MainWindow));

		/// <summary>
		/// Rectangle and label names are these prefixes plus a display index or a window handle;
		/// every lookup, removal and hwnd parse in this class depends on this scheme.
		/// </summary>
		const string _prefixDisplayWord = "Display_";
		const string _prefixLabelWord = "Label_";
		const string _prefixWord = "Windows_";

		/// <summary>
		/// Canvas pixels per desktop pixel. RectObjects_CalcScale always sets both to the same
		/// value so the map keeps its aspect ratio.
		/// </summary>
		double _xScale;
		double _yScale;
		/// <summary>
		/// Bounds of the union of all displays in desktop coordinates. They are reset to 0 before
		/// each scan, so the union always contains the origin; canvas x = (desktop x -
		/// _displayMaxLeft) * _xScale.
		/// </summary>
		int    _displayMaxTop;
		int    _displayMaxLeft;
		int    _displayMaxRight;
		int    _displayMaxBottom;
		/// <summary>
		/// Created on the first draw and reused after that; methods that use it without a null
		/// check assume at least one draw has run.
		/// </summary>
		ListWindow _subWin;
		CSelectedWindow	_selectWin		= new CSelectedWindow();

		/// <summary>
		/// Fires every MainWindowRefresh milliseconds and drives ExecTimer.
		/// </summary>
		private DispatcherTimer _timer;
		/// <summary>
		/// True while a rectangle is being dragged. ExecTimer skips its refresh so polled data does
		/// not overwrite the dragged position.
		/// </summary>
		private bool _rectDragging;
		/// <summary>
		/// True for Radio1 (apply mode, acts on real windows) and false for Radio2 (edit mode,
		/// plans only).
		/// </summary>
		private bool _bRadioButton	        = true;
		public bool RectDragging { set { _rectDragging = value; } }
		public bool bRadioButton  { get { return _bRadioButton; } }

		/// <summary>
		/// Asks the list window to sort only on the first refresh after a rebuild;
		/// DrawRect_Executed clears it after one use.
		/// </summary>
		private bool bSortListWindow = true;

		/// <summary>
		/// Set after the first InitOutputDuplication_withDXGI call; later scale changes go through
		/// SetWindowResize_withDXGI.
		/// </summary>
		private bool _bFirstFlag;

		// FPS計測
		const int _iMaxTime = 10;
		/// <summary>
		/// The tick times of the last _iMaxTime timer ticks, oldest first, used for the FPS figure.
		/// </summary>
		ulong[] _iPreviousTime;

		//-------------------------------------------------------------------------------
		// メイン
		//-------------------------------------------------------------------------------
		#region メイン
		[System.Runtime.InteropServices.DllImport("SystemDll.dll")]
		static extern int InitOutputDuplication_withDXGI(IntPtr WindowHandle, double ActualWidth, double ActualHeight);
		[System.Runtime.InteropServices.DllImport("SystemDll.dll")]
		static extern bool SetWindowResize_withDXGI(double ActualWidth, double ActualHeight);
		[System.Runtime.InteropServices.DllImport("SystemDll.dll")]
		static extern bool CloseOutputDuplication_withDXGI();

		public MainWindow()
		{
			// Named controls exist only after this call, so the rest of the constructor has to
			// come after it.
			InitializeComponent();
			DllIM.InitLogOutput(WindowPositionRestore.Properties.Settings.Default.LogFile);

			_xScale = _yScale = 0;
			_displayMaxTop = _displayMaxLeft = _displayMaxRight = _displayMaxBottom = 0;

			// 無視リストを読み込む
			((MainViewModel)DataContext).Ignore.LoadIgnoreWin();
			// 読み込んだレイアウトを描き直すコマンドを渡す
			((MainViewModel)DataContext).rDrawRectCommand = DrawRectCommand;

			// タイマー設定
			_timer = new DispatcherTimer();
			// The tick handler refreshes everything on the UI thread, so a small interval costs a
			// full redraw each time.
			_timer.Interval = new TimeSpan(0, 0, 0, 0, Properties.Settings.Default.MainWindowRefresh);
			_timer.Tick += new EventHandler(ExecTimer);
			_timer.Start();

			// ウィンドウの終了時にタイマーを止めるように設定
			Closing += new System.ComponentModel.CancelEventHandler(StopTimer);

			// FPS表示を隠す
			if (!WindowPositionRestore.Properties.Settings.Default.VisibleFPS)
			{
				labelFPS.Visibility = Visibility.Hidden;
			}
			// FPS計測
			_iPreviousTime = new ulong[_iMaxTime];
			// The zeros make the first _iMaxTime FPS readings measure against time zero, which
			// shows as a value near 0.0 until the history fills.
			for (int c = 0; c < _iMaxTime; c++)
			{
				_iPreviousTime[c] = 0;
			}
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			// The native handle exists from this point on, which is why positioning and the style
			// change happen here rather than in the constructor.
			Properties.Settings s = Properties.Settings.Default;
			// 現在のウィンドウ情報をSettings.xamlの値から修正
			Left = s.MainWindowLeft;
			Top = s.MainWindowTop;
			Width = s.MainWindowWidth;
			Height = s.MainWindowHeight;


			// 自分のハンドルを取得
			IntPtr hnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;

			StRes srcPos = default(StRes);
			srcPos.left = (int)s.MainWindowLeft;
			srcPos.top = (int)s.MainWindowTop;
			// StRes holds edges, not sizes, so right and bottom are left + width and top + height.
			// The saved values are truncated to int.
			srcPos.right = (int)s.MainWindowWidth + (int)s.MainWindowLeft;
			srcPos.bottom = (int)s.MainWindowHeight + (int)s.MainWindowTop;

			StRes defPos = default(StRes);
			// The fallback rectangle comes from the CommonCls constants and uses the same edge
			// form.
			defPos.left = CommonCls.CONST_WINDOW_MAIN_LEFT; 
			defPos.top = CommonCls.CONST_WINDOW_MAIN_TOP;
			defPos.right = CommonCls.CONST_WINDOW_MAIN_WIDTH + defPos.left;
			defPos.bottom = CommonCls.CONST_WINDOW_MAIN_HEIGHT + defPos.top;

			// 座標を元に戻す
			DllIM.RestoreWindow(hnd, srcPos, defPos);

			// 最小化ボタンを無効にする
			int d = DllIM.GetWindowLong(hnd, DllIM.GWL_STYLE);
			// Reads the current style, clears only this bit and writes the rest back unchanged.
			d &= ~0x00020000;
			DllIM.SetWindowLong(hnd, DllIM.GWL_STYLE, d);
		}

		// メインウィンドウがフォーカスされた時にリスト一覧をTOPMOST解除
		private void Window_Activated(object sender, EventArgs e)
		{
			// The list window is created by the first draw, so the null check covers activation
			// before any timer tick.
			if (_subWin != null)
			{
				_subWin.ListLostFocusFromMainWindow();
			}
		}

		//-------------------------------------------------------------------------------
		// ウィンドウが消えるときの処理
		//-------------------------------------------------------------------------------
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stopped first so no tick can run against the list window or the capture after they
			// are closed below.
			_timer.Stop();
			CInfoWindow infoWin = _selectWin.GetSelectWindow(_bRadioButton);
			if (infoWin != null)
			{
				// In TopMode 1 the selected window may have been made topmost by this class, so it
				// is put back to non-topmost before exit.
				if (WindowPositionRestore.Properties.Settings.Default.MainWindowTopMode == 1)
				{
					DllIM.SetWindowPos(infoWin.Hwnd, DllIM.HWND_NOTOPMOST, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE | DllIM.SWP_NOACTIVATE);
				}
			}

			// The list window is created by the first draw, so it is null before the first tick.
			if (_subWin != null)
			{
				_subWin.Close();
			}

			// Ends the capture that RectObjects_CalcScale started on the first draw.
			CloseOutputDuplication_withDXGI();

			// 通常表示の時のみサイズと座標を保存する
			if (WindowState == WindowState.Normal)
			{
				// ウィンドウの大きさと座標を保存
				WindowPositionRestore.Properties.Settings.Default.MainWindowWidth = Width;
				// Only the normal state is saved, so a maximized or minimized size is never stored
				// as the next start position.
				WindowPositionRestore.Properties.Settings.Default.MainWindowHeight = Height;
				WindowPositionRestore.Properties.Settings.Default.MainWindowLeft = Left;
				WindowPositionRestore.Properties.Settings.Default.MainWindowTop = Top;
				WindowPositionRestore.Properties.Settings.Default.Save();
			}

			// 無視リストを保存する
			((MainViewModel)DataContext).Ignore.SaveIgnoreWin();

		}
		#endregion

		//-------------------------------------------------------------------------------
		// タイマー起動タスク
		//-------------------------------------------------------------------------------
		#region タイマー起動タスク
		// タイマーの起動タスク
		private void ExecTimer(object sender, EventArgs e)
		{
			// Edit mode freezes the snapshot, and so does an active drag, so planned positions are
			// not replaced by live data.
			if (!_rectDragging && _bRadioButton)
			{
				//
				// ドラッグ中又は実行中ではない
				// 
				// FPS計測
				if (WindowPositionRestore.Properties.Settings.Default.VisibleFPS)
				{
					// DateTime ticks are 100 ns. Ten frames over iTime ticks gives 1e8 / iTime
					// fps; if ten ticks took 0.5 s (5,000,000 ticks) the label shows 20.0.
					ulong iNow = (ulong)(DateTime.Now.Ticks);
					ulong iTime = iNow - _iPreviousTime[0];
					// Shifts the history one slot left so slot 0 is the oldest again, then stores
					// the current tick time in the last slot.
					for (int c=0; c< _iMaxTime -1; c++)
					{
						_iPreviousTime[c] = _iPreviousTime[c + 1];
					}
					_iPreviousTime[_iMaxTime - 1] = iNow;
					if (iTime != 0)
					{
						labelFPS.Content = $"{1e8 / iTime:0.0}";
					}
					else
					{
						labelFPS.Content = "";
					}
				}

				// 現在のディスプレイ、ウィンドウ一覧を取得
				((MainViewModel)DataContext).GetData();

				// RectObjectを描画する
				DrawRect_Executed();

				// ListDataGridを選択する
				// Looks the selection up again in the fresh data, because the stored selection is
				// a clone and may be stale or gone.
				CInfoWindow infoWin = _selectWin.GetSelectWindow(_bRadioButton);
				if (infoWin != null)
				{
					CInfoWindow SelectedCInfoWindow = ((MainViewModel)DataContext).CInfoWindow_GetByWindow(infoWin);
					if (SelectedCInfoWindow != null)
					{
						_subWin.RectSelectIndex(SelectedCInfoWindow);
					}
				}
			}
		}
		//
		// ウィンドウが非表示になったときにタイマーを止める
		//
		private void StopTimer(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// ウィンドウが非表示になった時
			_timer.Stop();
		}
		#endregion

		//-------------------------------------------------------------------------------
		// ドローイング
		//-------------------------------------------------------------------------------
		#region ドローイング

		public void DrawRect_Executed_FromMainViewModel(object sender, ExecutedRoutedEventArgs e)
		{
			// Checking Radio2 raises RadioButton_Checked, which switches _bRadioButton to edit
			// mode before the selection is cleared below.
			Radio2.IsChecked = true;
			_selectWin.UnSelectedWindow(_bRadioButton);

			// Enumerable.Reverse buffers the sequence first, so removing children inside the loop
			// does not break the enumeration.
			var allRect = myGrid.Children.OfType<Rectangle>().Reverse();
			foreach (Rectangle myRect in allRect)
			{
				if (myRect.Name.Contains(_prefixWord))
				{
					myGrid.Children.Remove(myRect);
				}
			}
			// The rebuilt list is sorted once, on this redraw.
			bSortListWindow = true;
			DrawRect_Executed();
		}

		//
		// RectObjectを描く
		//
		private void DrawRect_Executed()
		{
			RectObjects_Draw();

			//
			// 一覧表を描く
			//
			if (_subWin == null)
			{
				_subWin = new ListWindow();
			}
			// Owner and the list are set again on every draw; Show on a window that is already
			// visible only keeps it shown.
			_subWin.Owner = GetWindow(this);
			((ListViewModel)_subWin.DataContext).SetListInformation(((MainViewModel)DataContext).Windows.ListWin);
			_subWin.DataGridRefresh(bSortListWindow);
			bSortListWindow = false;
			_subWin.Show();
		}

		private void myGrid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (_rectDragging)
			{
				return;
			}
			// Any click on the grid itself or on a label clears the selection on both the map and
			// the list.
			if (e.Source.GetType().Name != "Rectangle")
			{
				// 矩形物以外をクリックしたら選択を解除する
				RectObject_ColorChange(IntPtr.Zero);
				_subWin.RectSelectIndex(null);
				_selectWin.UnSelectedWindow(_bRadioButton);
				return;
			}
			Rectangle myrect = e.Source as Rectangle;
			if (myrect == null)
			{
				return;
			}
			// Display rectangles have no window prefix and cannot be selected.
			if (myrect.Name.IndexOf(_prefixWord) == -1)
			{
				return;
			}
			string tmpstr = myrect.Name.Substring(myrect.Name.IndexOf(_prefixWord) + _prefixWord.Length);
			IntPtr hWnd = (IntPtr)long.Parse(tmpstr);
			var infoWin = ((MainViewModel)DataContext).CInfoWindow_GetByHwnd(hWnd);
			_subWin.RectSelectIndex(infoWin);
			_selectWin.AddSelectedWindow(infoWin.Clone(), _bRadioButton);
		}

		// hWndを探し枠を赤くする
		public void RectObject_SelectedChange(IntPtr hWnd, bool bSmallCellClick = false)
		{
			bool bSelected = false;
			// The previous selection is read before it is replaced, so its topmost state and
			// z-order can be undone below.
			CInfoWindow curSelectedWin = _selectWin.GetSelectWindow(_bRadioButton);

			if (hWnd != IntPtr.Zero)
			{
				var listWin = ((MainViewModel)DataContext).Windows.ListWin;
				foreach (CInfoWindow infoWin in listWin)
				{
					if (infoWin.Hwnd == hWnd)
					{
						bSelected = true;
						bool bSelectedFlag = false;
						if (curSelectedWin != null)
						{
							// Clicking the window that is already selected sets bSelectedFlag,
							// which stops the HWND_TOP call below from repeating.
							if (curSelectedWin.Hwnd == infoWin.Hwnd)
							{
								bSelectedFlag = true;
							}

							if (_bRadioButton)
							{
								// 適用済み
								if (WindowPositionRestore.Properties.Settings.Default.MainWindowTopMode == 1)
								{
									DllIM.SetWindowPos(curSelectedWin.Hwnd, DllIM.HWND_NOTOPMOST, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE | DllIM.SWP_NOACTIVATE);
								}
							}
							else
							{
								// 未適用
								Rectangle myRect2;
								// In edit mode only the map's z-order changes. The previous
								// selection gets Count-1 and the new one Count, so the new one
								// ends up above it and above every rectangle drawn with a lower
								// index.
								var item = listWin.FirstOrDefault(c => c.Hwnd == curSelectedWin.Hwnd);
								if (item != null)
								{
									// あったら矩形オブジェクトの重なりを大きくする
									myRect2 = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + curSelectedWin.Hwnd.ToString());
									if (myRect2 != null)
									{
										Panel.SetZIndex(myRect2, myGrid.Children.Count - 1);
									}
								}
								// 選択された矩形オブジェクトを最前面にする
								myRect2 = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + hWnd.ToString());
								if (myRect2 != null)
								{
									Panel.SetZIndex(myRect2, myGrid.Children.Count);
								}
							}
						}
						if (_bRadioButton)
						{
							//　右リストのあるボタンクリックし最小化してる場合は復元し、それ以外は最小化する
							if (bSmallCellClick)
							{
								if (infoWin.Iconic)
								{
									DllIM.ShowWindow(infoWin.Hwnd, (int)DllIM.SHOWWINDOW_MODE.SW_RESTORE);
								}
								else
								{
									DllIM.ShowWindow(infoWin.Hwnd, 6);	// SW_MINIMIZE
								}
							}
						}
						// A clone is stored, so later refreshes of the list do not change the
						// saved selection.
						_selectWin.AddSelectedWindow(infoWin.Clone(), _bRadioButton);
						if (_bRadioButton && (!bSelectedFlag || bSmallCellClick) && WindowPositionRestore.Properties.Settings.Default.MainWindowTopMode == 1)
						{
							// 適用済み
							DllIM.SetWindowPos(infoWin.Hwnd, DllIM.HWND_TOP, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE);
						}
						break;
					}
				}
			}
			else
			{
				// 選択を解除された時
				if (curSelectedWin != null)
				{
					if (WindowPositionRestore.Properties.Settings.Default.MainWindowTopMode == 1)
					{
						DllIM.SetWindowPos(curSelectedWin.Hwnd, DllIM.HWND_NOTOPMOST, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE | DllIM.SWP_NOACTIVATE);
					}
				}
			}
			// An hwnd that is not in the list, and IntPtr.Zero, both clear the highlight from
			// every rectangle.
			RectObject_ColorChange(bSelected ? hWnd : IntPtr.Zero);
		}

		void ExecOrder_Draw(Rectangle myrect)
		{
			if (myrect.Name.IndexOf(_prefixWord) == -1)
			{
				return;
			}

			string strhwnd = myrect.Name.Substring(myrect.Name.IndexOf(_prefixWord) + _prefixWord.Length);
			IntPtr hwnd = (IntPtr)long.Parse(strhwnd);
			CInfoWindow infoWin = ((MainViewModel)DataContext).CInfoWindow_GetByHwnd(hwnd);
			// Windows without an order (ExecOrder below 1) keep the fill set by the caller.
			if (infoWin == null || infoWin.ExecOrder < 1)
			{
				return;
			}

			DrawingGroup drawingGroup = new DrawingGroup();
			using (DrawingContext dc = drawingGroup.Open())
			{
				// 実行順の番号
				FormattedText text = new FormattedText(
					infoWin.ExecOrder.ToString(),
					System.Globalization.CultureInfo.GetCultureInfo("en-us"),
					FlowDirection.LeftToRight,
					new Typeface("Segoe UI"),
					48, Brushes.Black,
					VisualTreeHelper.GetDpi(this).PixelsPerDip
				);
				// The number is turned into geometry so it can be filled and outlined; (20, 0)
				// offsets it from the brush's top-left corner.
				Geometry geometry = text.BuildGeometry(new Point(20, 0));

				// The red stroke set by RectObject_ColorChange or RectObject_DrawWindow marks the
				// selection, so the selected number is red and the others yellow.
				if (myrect.Stroke == Brushes.Red)
				{
					dc.DrawGeometry(Brushes.Red, new Pen(Brushes.Black, 1.0), geometry);
				}
				else
				{
					dc.DrawGeometry(Brushes.Yellow, new System.Windows.Media.Pen(Brushes.Black, 1.0), geometry);
				}
				// This replaces any fill set earlier, so in edit mode a numbered window shows its
				// number instead of a solid fill.
				myrect.Fill = new DrawingBrush(drawingGroup);
			}
		}

		// RectObjectを再び描く
		public void RectObject_ColorChange(IntPtr hwnd)
		{
			//
			// Rectangle内の文字もListWindowにある文字も全て色を変える
			//
			foreach (var myRect in myGrid.Children.OfType<Rectangle>())
			{
				if (myRect.Name.Contains(_prefixWord))
				{
					// Names hold the hwnd in decimal, the same form RectObject_DrawWindow uses, so
					// an exact name match finds the rectangle.
					if (hwnd != IntPtr.Zero && myRect.Name == _prefixWord + hwnd.ToString())
					{
						myRect.Stroke = Brushes.Red;
						// 表示順の時はRectObjectを赤で塗りつぶす
						if (!_bRadioButton)
						{
							myRect.Fill = Brushes.Red;
						}
					}
					else
					{
						myRect.Stroke = Brushes.Yellow;
						myRect.Fill = Brushes.Transparent;
					}

					// In edit mode the number brush is drawn after the colour is set, so it picks
					// up the new stroke colour.
					if (!_bRadioButton)
					{
						ExecOrder_Draw(myRect);
					}
				}
			}
		}

		//-------------------------------------------------------------------------------
		// 描画
		//-------------------------------------------------------------------------------

		// ウィンドウサイズ変更時、矩形オブジェクトを作り直す
		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The scale depends on myGrid's actual size, so every resize recomputes it and
			// repositions all rectangles.
			RectObjects_Draw();
		}

		//
		// 座標計算
		//
		bool RectObjects_CalcScale(List<StDisplay> listDisplay)
		{
			// With no displays the scale is left as it was and the draw stops, so old rectangles
			// stay where they are.
			if (listDisplay == null || listDisplay.Count == 0)
			{
				return false;
			}

			// 作り直し前のScale値の保存
			int iDisplayMaxTop = _displayMaxTop;
			int iDisplayMaxLeft = _displayMaxLeft;
			int iDisplayMaxRight = _displayMaxRight;
			int iDisplayMaxBottom = _displayMaxBottom;
			double dScaleX = _xScale;
			double dScaleY = _yScale;

			_displayMaxTop = _displayMaxLeft = _displayMaxRight = _displayMaxBottom = 0;
			foreach (var V in listDisplay)
			{
				if (_displayMaxTop > V.realRect.top)
				{
					_displayMaxTop = V.realRect.top;
				}
				if (_displayMaxLeft > V.realRect.left)
				{
					_displayMaxLeft = V.realRect.left;
				}
				if (_displayMaxRight < V.realRect.right)
				{
					_displayMaxRight = V.realRect.right;
				}
				if (_displayMaxBottom < V.realRect.bottom)
				{
					_displayMaxBottom = V.realRect.bottom;
				}
			}
			// The smaller of the two ratios wins, so the whole desktop fits. Example: two
			// 1920x1080 displays side by side in a 960x540 grid give 0.25 and 0.5, and both become
			// 0.25.
			_xScale = myGrid.ActualWidth / (_displayMaxRight - _displayMaxLeft);
			_yScale = myGrid.ActualHeight / (_displayMaxBottom - _displayMaxTop);
			if (_xScale > _yScale)
			{
				_xScale = _yScale;
			}
			else
			{
				_yScale = _xScale;
			}
			// 画面リサイズのための設定
			// スクリーン全体の縦幅、横幅を取得し、windowの比率値を設定する
			PresentationSource source = PresentationSource.FromVisual(this);
			if (!_bFirstFlag)
			{
				_bFirstFlag = true;
				// Sizes are passed in device pixels: the scaled desktop size in DIPs times the DPI
				// transform (M11, M22).
				InitOutputDuplication_withDXGI(
					((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(myGrid)).Handle,
					((_displayMaxRight - _displayMaxLeft) * _xScale) * source.CompositionTarget.TransformToDevice.M11,
					((_displayMaxBottom - _displayMaxTop) * _yScale) * source.CompositionTarget.TransformToDevice.M22
				);
			}
			else
			{
				// Only a real change in bounds or scale resizes the capture, so a timer tick with
				// nothing changed makes no native call.
				if (iDisplayMaxTop != _displayMaxTop || iDisplayMaxBottom != _displayMaxBottom || iDisplayMaxLeft != _displayMaxLeft || iDisplayMaxRight != _displayMaxRight ||
					dScaleX != _xScale||dScaleY!=_yScale)
				{
					// 変更があったらリサイズを行う
					SetWindowResize_withDXGI(
						((_displayMaxRight - _displayMaxLeft) * _xScale) * source.CompositionTarget.TransformToDevice.M11,
						((_displayMaxBottom - _displayMaxTop) * _yScale) * source.CompositionTarget.TransformToDevice.M22
					);
				}
			}

			return true;
		}

		void RectObjects_Draw()
		{
			//
			// Displayの枠を描く
			//
			var listDisplay = ((MainViewModel)DataContext).Display.ListRes;

			if (!RectObjects_CalcScale(listDisplay))
			{
				return;
			}

			//
			// ウィンドウの矩形を描く統合したリストの順番に作成
			// 矩形オブジェクトも作成する、矩形オブジェクトの重なり順をリストの降順とする
			//
			foreach (var V in listDisplay)
			{
				double dispLeft = (V.realRect.left - _displayMaxLeft) * _xScale;
				double dispTop = (V.realRect.top - _displayMaxTop) * _yScale;
				// The rectangle stretches inside the Grid, so the right and bottom margins are the
				// distance from the scaled edge to the grid's far side.
				var posRect = new Thickness(dispLeft,	// 上下左右の位置（分かりにくい。。。）
											dispTop,
											myGrid.ActualWidth - ((V.realRect.right - _displayMaxLeft) * _xScale),
											myGrid.ActualHeight - ((V.realRect.bottom - _displayMaxTop) * _yScale));

				// displayの何番目か?display名はリサイズを考慮して毎回書き換える
				int index = listDisplay.IndexOf(V);
				string strdata = string.Format("Display {0}\r\n {1} x {2}", listDisplay.IndexOf(V) + 1, V.realWidth, V.realHeight);

				// Display rectangles are reused by index, so a display keeps its colour; only the
				// margin and label text change.
				Rectangle dispRect = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixDisplayWord + index);
				if (dispRect == null)
				{
					// Rectangle新規作成
					Rectangle myRect = new Rectangle();

					//表示する長方形をディスプレイごとの色で塗りつぶす
					SolidColorBrush mySolidColorBrush = new SolidColorBrush();
					// The blue part grows by 30 for each display index and is cast to byte, so
					// from index 9 on it wraps around.
					mySolidColorBrush.Color = Color.FromArgb(255, 0, 0, (byte)(listDisplay.IndexOf(V) * 30));
					myRect.Fill = mySolidColorBrush;
					myRect.Margin = posRect;
					myRect.Name = _prefixDisplayWord + index;

					// 作ったrectangleをdrawing canvasの子要素に追加
					myGrid.Children.Add(myRect);


					//
					// 矩形オブジェクトにDisplay名を書く
					//
					Label labelDisplayName = new Label
					{
						Content = strdata,
						Foreground = Brushes.White,
						Margin = new Thickness(dispLeft + 5, dispTop + 5, 0, 0),
						HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
						VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
						Name = _prefixLabelWord + index
					};
					myGrid.Children.Add(labelDisplayName);
				}
				else
				{
					//
					// 変更があった場合に書きかえるのはここだけ
					//
					dispRect.Margin = posRect;
					dispRect.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
					dispRect.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

					var label = myGrid.Children.OfType<Label>().FirstOrDefault(c => c.Name == _prefixLabelWord + index);
					if (label != null)
					{
						label.Content = strdata;
						label.Margin = new Thickness(dispLeft + 5, dispTop + 5, 0, 0);
						label.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
						label.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
					}
				}
			}

			//
			// ListWindowを描く
			// 描く順番をコントロールする。最新のActive window以外最下層から描く
			//
			var listWin = ((MainViewModel)DataContext).Windows.ListWin;
			if (listWin == null)
			{
				return;
			}

			// 最新のActive windowを選択する
			CInfoWindow activeWin = _selectWin.GetSelectWindow(_bRadioButton);

			// Non-active windows get increasing z-indexes from the end of the list, so earlier
			// entries are drawn above later ones. With [A, B, C] and B selected: C gets 1, A gets
			// 2, and B gets Count (3), the highest.
			int i = 1;
			foreach (var j in listWin.Reverse())
			{
				// 最小化windowはスキップして
				if (j.Iconic)
				{
					// Minimized windows are skipped, and any rectangle left from when they were
					// visible is removed.
					var myrect = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + j.Hwnd.ToString());
					if (myrect != null)
					{
						myGrid.Children.Remove(myrect);
					}
					continue;
				}

				if (activeWin != null && activeWin.Hwnd == j.Hwnd)
				{
					RectObject_DrawWindow(j, listWin.Count, true);
				}
				else
				{
					RectObject_DrawWindow(j, i++, false);
				}
			}

			//
			// WINDOW一覧に存在しない矩形は表示から消す
			//
			foreach (var myrect in myGrid.Children.OfType<Rectangle>().Reverse())
			{
				if (myrect.Name.Contains(_prefixWord))
				{
					string strhwnd = myrect.Name.Substring(_prefixWord.Length);
					IntPtr intptr = (IntPtr)long.Parse(strhwnd);
					if (((MainViewModel)DataContext).CInfoWindow_GetByHwnd(intptr) == null)
					{
						myGrid.Children.Remove(myrect);
					}
				}
				else if (myrect.Name.Contains(_prefixDisplayWord))
				{
					int index = int.Parse(myrect.Name.Substring(_prefixDisplayWord.Length));
					if (index >= listDisplay.Count)
					{
						myGrid.Children.Remove(myrect);

						var label = myGrid.Children.OfType<Label>().FirstOrDefault(c => c.Name == _prefixLabelWord + index);
						if (label != null)
						{
							myGrid.Children.Remove(label);
						}
					}
				}
			}
		}

		private void RectObject_DrawWindow(CInfoWindow item, int zindex, bool bImage = false)
		{
			ImageBrush	brimage = null;
			// Windows with no inner area get no rectangle, and an existing one is not updated.
			if (item.InnerWin_width <= 0 || item.InnerWin_height <= 0)
			{
				return;
			}
			//ウィンドウ座標をcanvasに合わせて、比率を考慮して座標を作成する(左上基準)
			//ウィンドウ右下座標をcanvasに合わせて、比率を考慮して座標を作成する(右下基準)
			Thickness rectPosition;
			// Same edge-to-margin mapping as the display rectangles, truncated to whole pixels.
			rectPosition = new Thickness(
											(int)((item.InnerWin_left - _displayMaxLeft) * _xScale),
											(int)((item.InnerWin_top - _displayMaxTop) * _yScale),
											(int)(myGrid.ActualWidth - ((item.InnerWin_left + item.InnerWin_width - _displayMaxLeft) * _xScale)),
											(int)(myGrid.ActualHeight - ((item.InnerWin_top + item.InnerWin_height - _displayMaxTop) * _yScale))
										);

			// A live capture is taken only for the selected window and only in apply mode; edit
			// mode never captures.
			if ( bImage && _bRadioButton)
			{
				PresentationSource source = PresentationSource.FromVisual(this);

				bool bDxgi = false;
				brimage = ((MainViewModel)DataContext).Windows.CaptureActiveWindow_withDXGI(
					item.Hwnd,
					_xScale, _yScale, _displayMaxLeft, _displayMaxTop,
					source.CompositionTarget.TransformToDevice.M11, source.CompositionTarget.TransformToDevice.M22,
					ref bDxgi
				);
				if (bDxgi)
				{
					// When the capture call sets bDxgi, the main window closes once the current
					// draw has finished, so the draw never shows the list window after it closed.
					Dispatcher.BeginInvoke(new Action(Close));
				}
			}

			string strHwnd = item.Hwnd.ToString();
			var myrect = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + strHwnd);
			// A new rectangle is made only the first time; later calls update the margin, brush
			// and z-index of the same rectangle, so the drag behavior is attached only once.
			if (myrect == null)
			{
				//矩形オブジェクト新規作成
				myrect = new Rectangle();
				//矩形オブジェクトの位置を指定する
				myrect.Margin = rectPosition;

				//表示する長方形を指定した色で塗りつぶす
				//選択された矩形は赤色、それ以外は黄色
				if (bImage)
				{
					if (brimage != null)
					{
						myrect.Fill = brimage;
					}
					else
					{
						// Red is the fallback fill for the selected window when no capture image
						// is returned.
						myrect.Fill = Brushes.Red;
					}
					myrect.Stroke = Brushes.Red;
				}
				else
				{
					myrect.Fill = Brushes.Transparent;
					myrect.Stroke = Brushes.Yellow;
				}
				//表示する長方形に任意の文字列、色を割り当てる
				myrect.Name = _prefixWord + strHwnd;

				//作ったrectangleをdrawing canvasの子要素に追加
				myGrid.Children.Add(myrect);

				// 重なる順番を指定する
				Panel.SetZIndex(myrect, zindex);

				//
				// ウィンドウの矩形オブジェクトの機能実装
				//
				///Interactivityを適用したコントロールがマウスクリックされた時、
				///MouseDragElementBehaviorExのDragBegunイベントが発生し、RectObject_DragStartが実行される
				///Interactivityを適用したコントロールが移動中、
				///MouseDragElementBehaviorExのDraggingイベントが発生し、RectObject_Draggingが実行される
				///Interactivityを適用したコントロールのマウスボタンが離された時、
				///MouseDragElementBehaviorExのDragFinishedイベントが発生し、RectObject_DragEndが実行される
				MouseEventHandler OnDragStart = new MouseEventHandler(RectObject_DragStart);
				MouseEventHandler OnDragging = new MouseEventHandler(RectObject_Dragging);
				MouseEventHandler OnDragEnd = new MouseEventHandler(RectObject_DragEnd);
				// MouseDragElementBehaviorEx raises the three events that call back into
				// RectObject_DragStart, RectObject_Dragging and RectObject_DragEnd. Each handler
				// gets the rectangle's hwnd back from the behavior's Rect name.
				MouseDragElementBehaviorEx behavior = new MouseDragElementBehaviorEx();
				behavior.Attach(myrect);	// 対象オブジェクトに振る舞いをアタッチ
				behavior.DragBegun += OnDragStart;	///クリックされた時に実行される
				behavior.Dragging += OnDragging;	///移動したときに実行される
				behavior.DragFinished += OnDragEnd;	///ボタンを離した時に実行される
				Interaction.GetBehaviors(myrect).Add(behavior); // Behaviorsに対象オブジェクトの振る舞いを追加
			}
			else
			{
				myrect.Margin = rectPosition;
				if (bImage)
				{
					if (brimage != null)
					{
						myrect.Fill = brimage;
					}
					else
					{
						myrect.Fill = Brushes.Red;
					}
					myrect.Stroke = Brushes.Red;
				}
				else
				{
					myrect.Fill = Brushes.Transparent;
					myrect.Stroke = Brushes.Yellow;
				}
				//
				// 重なる順番を指定する
				//
				Panel.SetZIndex(myrect, zindex);
			}
			// 実行順
			if (!_bRadioButton)
			{
				 ExecOrder_Draw(myrect);
			}
		}

		//-------------------------------------------------------------------------------
		// ドラッグ＆ドロップ
		//-------------------------------------------------------------------------------
		#region ドラッグ＆ドロップ
		//
		// ドラッグスタート
		//
		public void RectObject_DragStart(Object sender, MouseEventArgs e)
		{
			// RectObject_GetHwnd_ForMouseDragEvent returns IntPtr.Zero for a rectangle without the
			// window prefix; the lookup below then finds nothing.
			IntPtr hwnd = RectObject_GetHwnd_ForMouseDragEvent(sender);
			RectObject_ColorChange(hwnd);   //矩形を赤くする、他の矩形は黄色くする
			CInfoWindow myData = ((MainViewModel)DataContext).CInfoWindow_GetByHwnd(hwnd);
			// 自分自身のウィンドウは移動させないように。
			if (myData.ProgramName == "WindowPositionRestore.exe" && myData.WindowTitle == Properties.Resources.MainWindowTitle)
			{
				e.Handled = false;
				return;
			}
			if (_bRadioButton && Properties.Settings.Default.MainWindowTopMode == 1)
			{
				DllIM.SetWindowPos(myData.Hwnd, DllIM.HWND_TOPMOST, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE | DllIM.SWP_NOACTIVATE);
			}
			// Set before the redraw, so the timer stays paused for the rest of the drag.
			_rectDragging = true;
			// Redrawn with the current child count as z-index, so the dragged rectangle stays
			// above the others.
			RectObject_DrawWindow(myData, myGrid.Children.Count, true);
			_selectWin.AddSelectedWindow(myData.Clone(), _bRadioButton);
			_subWin.RectSelectIndex(myData);
		}

		//
		// ドラッグ中
		//
		public void RectObject_Dragging(Object sender, MouseEventArgs e)
		{
			IntPtr hwnd = RectObject_GetHwnd_ForMouseDragEvent(sender);
			CInfoWindow myData = ((MainViewModel)DataContext).CInfoWindow_GetByHwnd(hwnd);
			// 自分自身のウィンドウは移動させないように。
			if (myData.ProgramName == "WindowPositionRestore.exe" && myData.WindowTitle == Properties.Resources.MainWindowTitle)
			{
				e.Handled = false;
				return;
			}
			// The behavior's X and Y are canvas coordinates. Dividing by the scale and adding the
			// bounds gives desktop coordinates: X 120 at scale 0.25 with _displayMaxLeft -1920
			// gives 480 - 1920 = -1440.
			var sendMouseEvent = (MouseDragElementBehaviorEx)sender;
			//ドラッグした矩形の位置に応じて、CInfoWindowのdata値を書き換える
			((MainViewModel)DataContext).RectInCInfoWindow_ChangePosition(hwnd,
																			(int)((sendMouseEvent.X / _xScale) + _displayMaxLeft),
																			(int)((sendMouseEvent.Y / _yScale) + _displayMaxTop));

			// In apply mode the real window follows each drag step. Width and height come from the
			// Rect the view model has just updated.
			if (_bRadioButton)
			{
				//適用済み
				DllIM.MoveWindow(myData.Hwnd, myData.Rect.left, myData.Rect.top, myData.Rect.right - myData.Rect.left, myData.Rect.bottom - myData.Rect.top, true);
			}
			_subWin.RectSelectIndex(myData);
		}

		/// <summary>
		/// ドラッグ＆ドロップ終了
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RectObject_DragEnd(Object sender, MouseEventArgs e)
		{
			IntPtr hwnd = RectObject_GetHwnd_ForMouseDragEvent(sender);
			CInfoWindow myData = ((MainViewModel)DataContext).CInfoWindow_GetByHwnd(hwnd);
			// Cleared here and in MyGrid_MouseLeftButtonUp, so the timer starts again once the
			// drag ends.
			_rectDragging = false;
			if (_bRadioButton && Properties.Settings.Default.MainWindowTopMode == 1)
			{
				DllIM.SetWindowPos(myData.Hwnd, DllIM.HWND_NOTOPMOST, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE | DllIM.SWP_NOACTIVATE);
			}

			var myRect = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + hwnd.ToString());
			// The dragged rectangle is removed, so the redraw builds a new one with a new behavior
			// at the margin computed from the updated data.
			myGrid.Children.Remove(myRect);
			RectObject_DrawWindow(myData, myGrid.Children.Count, true);
		}
		#endregion

		// イベント発生元のhWndを取得
		IntPtr RectObject_GetHwnd_ForMouseDragEvent(Object sender)
		{
			var myRect = ((MouseDragElementBehaviorEx)(sender)).Rect;

			//矩形名を取得
			if (myRect.Name.IndexOf(_prefixWord) == -1)
			{
				return IntPtr.Zero;
			}

			// Parses the decimal hwnd that follows the prefix in the name.
			return (IntPtr)long.Parse(myRect.Name.Substring(myRect.Name.IndexOf(_prefixWord) + _prefixWord.Length));
        }

		private void MyGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Clears the drag flag whenever the left button is released over the grid, even when
			// DragFinished did not run.
			_rectDragging = false;
		}

		//-------------------------------------------------------------------------------
		// 順序設定
		//-------------------------------------------------------------------------------
		/// <summary>
		/// ラジオボタンの変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			RadioButton radio = (RadioButton)sender;

			// Radio1 starts checked in the XAML and is declared before the buttons, so this
			// handler can run during InitializeComponent while the button fields are still null;
			// hence the checks.
			if (radio.Name == "Radio1")
			{
				_bRadioButton = true;
				if (buttonLoad != null)
				{
					buttonLoad.IsEnabled = false;
				}
				if (buttonSave != null)
				{
					buttonSave.IsEnabled = false;
				}
				if (buttonExec != null)
				{
					buttonExec.IsEnabled = false;
				}
			}
			else
			{
				_bRadioButton = false;
				if (buttonLoad != null)
				{
					buttonLoad.IsEnabled = true;
				}
				if (buttonSave != null)
				{
					buttonSave.IsEnabled = true;
				}
				if (buttonExec != null)
				{
					buttonExec.IsEnabled = true;
				}
				((MainViewModel)DataContext).XMLfileName = "";
				_selectWin.UnSelectedWindow(_bRadioButton);
			}
		}

		/// <summary>
		/// 停止待ちモード
		/// </summary>
		public void SetSuspend()
		{
			// Does nothing when edit mode is already active. Otherwise checking Radio2 raises
			// RadioButton_Checked, and this method then sets the same flag and buttons again.
			if (_bRadioButton)
			{
				Radio2.IsChecked = true;
				_bRadioButton = false;
				if (buttonLoad != null)
				{
					buttonLoad.IsEnabled = true;
				}
				if (buttonSave != null)
				{
					buttonSave.IsEnabled = true;
				}
				if (buttonExec != null)
				{
					buttonExec.IsEnabled = true;
				}

			}
		}

		/// <summary>
		/// リスト一覧ウィンドウから直接移動
		/// </summary>
		/// <param name="innerWin_left"></param>
		/// <param name="innerWin_top"></param>
		/// <param name="innerWin_width"></param>
		/// <param name="innerWin_height"></param>
		public void RectObject_Move(IntPtr hwnd, int innerWin_left, int innerWin_top, int innerWin_width, int innerWin_height)
		{
			// The window to move is looked up from the current selection. The hwnd argument is
			// only used to find the old rectangle and to move the real window.
			CInfoWindow activeWin = _selectWin.GetSelectWindow(_bRadioButton);
			if (activeWin != null)
			{
				var listWin = ((MainViewModel)DataContext).Windows.ListWin;

				var infoWin = listWin.FirstOrDefault(c => c.Hwnd == activeWin.Hwnd);
				if (infoWin != null)
				{
					// ボーダーを減らさない
					if (_bRadioButton)
					{
						// 適用済み
						infoWin.SetEditPosition(innerWin_left, innerWin_top, innerWin_width, innerWin_height, infoWin.BorderSize);
					}
					else
					{
						// 未適用
						((MainViewModel)DataContext).SetEditPositionWithCalculatingBorder(infoWin, innerWin_left, innerWin_top, innerWin_width, innerWin_height);
					}

					// 古い矩形を削除する
					var myrect = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + hwnd.ToString());
					// The old rectangle is removed, so the redraw builds it new at the new margin,
					// with z-index listWin.Count to stay on top.
					myGrid.Children.Remove(myrect);

					// 新しい矩形を作成する
					// 矩形オブジェクトを移動する
					// リスト一覧は移動しない
					_selectWin.AddSelectedWindow(infoWin.Clone(), _bRadioButton);
					RectObject_DrawWindow(infoWin, listWin.Count, false);
					RectObject_ColorChange(infoWin.Hwnd);

					if (_bRadioButton)
					{
						// 適用済み
						DllIM.MoveWindow(hwnd, infoWin.Rect.left, infoWin.Rect.top, infoWin.Rect.right - infoWin.Rect.left, infoWin.Rect.bottom - infoWin.Rect.top, true);
					}
				}
			}
		}
		//
		// 追加
		//
		public void AddWindow_FromList(int index)
		{
			// The view model adds the window from the list index, and its rectangle is drawn above
			// every current child.
			CInfoWindow tmpInfoWin = ((MainViewModel)DataContext).AddWindow(index);
			RectObject_DrawWindow(tmpInfoWin, myGrid.Children.Count, false);
		}
		//
		// 削除
		//
		public void DelWindows_FromList(List<IntPtr> hwndList)
		{
			// Each handle loses its map rectangle, if it has one, and its view-model entry;
			// handles with no rectangle are still removed from the model.
			foreach (var hwnd in hwndList)
			{
				var myrect = myGrid.Children.OfType<Rectangle>().FirstOrDefault(c => c.Name == _prefixWord + hwnd.ToString());
				if (myrect != null)
				{
					myGrid.Children.Remove(myrect);
				}
				((MainViewModel)DataContext).DelWindow(hwnd);
			}
		}

		//
		// ウィンドウを前面に表示
		//
		public void Window_Display_Front()
		{
			// 自分のハンドルを取得
			IntPtr hnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
			// Both the main window and the list window are raised with HWND_TOP, without moving or
			// resizing them.
			DllIM.SetWindowPos(hnd, DllIM.HWND_TOP, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE);

			// リスト一覧のハンドルを取得
			if (_subWin != null)
			{
				IntPtr hnd2 = new System.Windows.Interop.WindowInteropHelper(_subWin).Handle;
				DllIM.SetWindowPos(hnd2, DllIM.HWND_TOP, 0, 0, 0, 0, DllIM.SWP_NOMOVE | DllIM.SWP_NOSIZE);
			}
		}

		//
		// プライマリディスプレイを表示
		//
		public void Window_Display_PrimaryDisplay()
		{
			// Moves the main window to the origin and puts the list window directly below it, then
			// raises both.
			Left = 0;
			Top = 0;
			if (_subWin != null)
			{
				_subWin.Left = Left;
				_subWin.Top = Top + Height;
			}
			Window_Display_Front();
		}
	}
	#endregion
}
