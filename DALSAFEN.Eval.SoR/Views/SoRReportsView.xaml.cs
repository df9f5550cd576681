/*
 * Reports window that passes any ReportsViewModel to the base view and binds to it. The
 * parameterless constructor only loads the XAML.
 */
namespace DALSAFEN.Eval.SoR.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Common.ViewModels;
    using global::DALSAFEN.Eval.Common.Views;
    using ViewModels;

    /// <summary>
    /// Interaction logic for SoRReportsView.xaml
    /// </summary>
    public partial class SoRReportsView: BaseView
    {
        #region Constructors 
        
        public SoRReportsView()
        {
            InitializeComponent();
        }

        public SoRReportsView(ReportsViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        #endregion
    }
}
