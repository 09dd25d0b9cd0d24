/*
 * View model for the exclusion-list dialog. SetList copies the caller's entries into a new
 * collection for editing, and GetList copies them back into the caller's collection. The OK and
 * Cancel commands close the dialog passed as the command parameter, setting DialogResult to true
 * or false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WindowPositionRestore
{
    class IgnoreViewModel : ViewModelBase
    {
        /// <summary>
        /// 保存データ
        /// </summary>
        public ObservableCollection<CIgnoreWindow> IgnoreWin
        {
            get
            {
                return _IgnoreWin;
            }

            set
            {
                _IgnoreWin = value;
                // Raising the notification lets bindings switch to the new collection that SetList
                // assigns.
                base.RaisePropertyChanged("IgnoreWin");
            }
        }
        /// <summary>
        /// 編集中のデータ
        /// </summary>
        ObservableCollection<CIgnoreWindow> _IgnoreWin;

        /// <summary>
        /// 引数のリストを格納する
        /// </summary>
        /// <param name="oi">リスト</param>
        public void SetList(ObservableCollection<CIgnoreWindow> oi)
        {
            // A new collection is built instead of reusing oi, so adding or removing rows in the
            // dialog leaves the caller's collection unchanged until GetList is called.
            IgnoreWin = new ObservableCollection<CIgnoreWindow>();
            foreach (CIgnoreWindow i in oi)
            {
                IgnoreWin.Add(i);
            }
        }

        /// <summary>
        /// IgnoreWinをoiリスト側に格納
        /// </summary>
        /// <param name="oi">リスト</param>
        public void GetList(ObservableCollection<CIgnoreWindow> oi)
        {
            // Clearing and refilling keeps the caller's collection instance, so anything bound to
            // oi sees the edited contents.
            oi.Clear();
            foreach (CIgnoreWindow t in IgnoreWin)
            {
                oi.Add(t);
            }
        }
        /// <summary>
        /// 削除予約リスト
        /// </summary>
        public List<CIgnoreWindow> DelList
        {
            get; set;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IgnoreViewModel()
        {
            // Starts as an empty list.
            DelList = new List<CIgnoreWindow>();
        }
        /// <summary>
        /// 常に除外を実行できる
        /// </summary>
        private Boolean CanExcludeExecute()
        {
            return true;
        }

        /// <summary>
        /// タスク判定
        /// OK時行う
        /// </summary>
        private DelegateCommandWithView _okCommand;
        public DelegateCommandWithView OkCommand
        {
            get
            {
                // Created lazily on first access, and the same instance is returned afterwards.
                if (_okCommand == null)
                    _okCommand = new DelegateCommandWithView(this.OkExecute, this.CanOkExecute);
                return _okCommand;
            }
        }
        /// <summary>
        /// OK押下時の動作を指定する
        /// OKボタンを押してCloseすると、BindingのSourceにおいてある値がSOURCE側へバインドさせる
        /// </summary>
        /// <param name="parameter"></param>
        public void OkExecute(object parameter)
        {
            // The command parameter must be the IgnoreWindow itself, or the cast throws.
            // DialogResult can only be set on a window shown with ShowDialog.
            IgnoreWindow win = (IgnoreWindow)parameter;
            win.DialogResult = true;
            win.Close();
        }
        /// <summary>
        /// 常にTrueにする
        /// </summary>
        /// <returns>判定結果</returns>
        private Boolean CanOkExecute()
        {
            return true;
        }
        /// <summary>
        /// キャンセルタスク判定
        /// </summary>
        private DelegateCommandWithView _cancelCommand;
        public DelegateCommandWithView CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommandWithView(this.CancelExecute, this.CanCancelExecute);
                return _cancelCommand;
            }
        }
        /// <summary>
        /// キャンセル時行うこと
        /// </summary>
        /// <param name="parameter"></param>
        public void CancelExecute(object parameter)
        {
            // Same contract as OK, but the result is false, so the caller can skip GetList.
            IgnoreWindow win = (IgnoreWindow)parameter;
            win.DialogResult = false;
            win.Close();
        }
        /// <summary>
        /// /常にキャンセルできる
        /// </summary>
        /// <returns></returns>
        private Boolean CanCancelExecute()
        {
            return true;
        }
    }
}
