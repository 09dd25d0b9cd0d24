/*
 * A DataGrid that marks the Return key as handled and skips the base handler, so Enter does not
 * move the current cell.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace WindowPositionRestore
{
    /// <summary>
    /// Enter入力させない（ignoreWindow対応）
    /// </summary>
    class DataGridCustom : DataGrid
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter押下時は移動させない
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }
    }
}
