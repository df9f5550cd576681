using System;
using System.ComponentModel;
using System.Windows;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.Views
{
    /// <summary>
    /// Base of the dialogs: joins a window to its view model's CloseView, ShowView and ShowMessage
    /// events and tells the view model whether the dialog was cancelled.
    /// </summary>
    public class BaseView : Window
    {
        #region Fields
        private readonly ViewModelBase m_viewModel;
        #endregion

        #region ctor
        /// <summary>
        /// Parameterless constructor for the XAML designer; no view model is joined.
        /// </summary>
        public BaseView()
        {
        }

        public BaseView(ViewModelBase viewModel)
        {
            m_viewModel = viewModel;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            m_viewModel.CloseView += ViewModel_CloseView;
            m_viewModel.ShowView += ViewModel_ShowView;
            m_viewModel.ShowMessage += ViewModel_ShowMessage;
        }
        #endregion

        #region methods
        protected override void OnClosing(CancelEventArgs e)
        {
            m_viewModel?.ViewClosing(e);
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (m_viewModel != null)
            {
                // View models are reused for the next dialog, so Cancelled is set on every close:
                // false only when the view model closed the dialog through CloseView.
                m_viewModel.Cancelled = DialogResult != true;

                // A closed window must not answer the view model's events when it is shown again.
                m_viewModel.CloseView -= ViewModel_CloseView;
                m_viewModel.ShowView -= ViewModel_ShowView;
                m_viewModel.ShowMessage -= ViewModel_ShowMessage;
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Setting DialogResult closes a dialog shown with ShowDialog.
        /// </summary>
        private void ViewModel_CloseView(object sender, EventArgs e)
        {
            DialogResult = true;
        }

        private void ViewModel_ShowView(object sender, ShowViewEventArgs e)
        {
            e.View.Owner = this;
            e.View.ShowDialog();
        }

        private void ViewModel_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            Helper.ShowMessage(e);
        }
        #endregion
    }
}
