/*
 * Marks a double-click as handled before the base grid processes it, except when the clicked
 * element's logical parent is a DataGridCell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALSAFEN.WPF.Styles
{
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement source)
            {
                e.Handled = !(source.Parent is DataGridCell);
            }
            base.OnMouseDoubleClick(e);
        }
    }
}
