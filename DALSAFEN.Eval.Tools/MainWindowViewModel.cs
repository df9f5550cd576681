/*
 * Acts as the shell view model. It forwards most menu commands to the MainViewModel of the
 * selected view, mirrors that view's profile icon and units, and handles window-level actions:
 * closing, licence requests, copying the window as an image and exporting it to Word. Only the
 * SelectedView setter assigns SelectedViewModel, so the forwarding commands need a view to be
 * selected first.
 */
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.ViewModels;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MVVM = DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Tools
{
    public class MainWindowViewModel : MVVM.ViewModelBase
    {
        private int m_selectedIndex;
        private object m_selectedView;
        private MainViewModel m_selectedViewModel;
        private Units m_units;
        private string m_profileIcon;

        public MainWindowViewModel()
        {
            Close = new MVVM.DelegateCommand(DoCloseView);
            Licence = new MVVM.DelegateCommand(DoLicence);
            AboutBox = new MVVM.DelegateCommand(DoAboutBox);
            ShowNotes = new MVVM.DelegateCommand(DoShowNotes);
            OpenProject = new MVVM.DelegateCommand<string>(DoOpenProject);
            // Both save commands are enabled only while CanSave holds.
            SaveProject = new MVVM.DelegateCommand(DoSaveProject, () => CanSave);
            SaveProjectAs = new MVVM.DelegateCommand(DoSaveProjectAs, () => CanSave);
            SetUnits = new MVVM.DelegateCommand<string>(DoSetUnits);
            CustomerGuidance = new MVVM.DelegateCommand(DoCustomerGuidance);
            CopyView = new MVVM.DelegateCommand(DoCopyView);
            ExportView = new MVVM.DelegateCommand(DoExportView);
        }

        public MVVM.ISyncCommand Close { get; private set; }
        public MVVM.ISyncCommand Licence { get; private set; }
        public MVVM.ISyncCommand AboutBox { get; private set; }
        public MVVM.ISyncCommand ShowNotes { get; private set; }
        public MVVM.ISyncCommand<string> OpenProject { get; private set; }
        public MVVM.ISyncCommand SaveProject { get; private set; }
        public MVVM.ISyncCommand SaveProjectAs { get; private set; }
        public MVVM.ISyncCommand<string> SetUnits { get; private set; }
        public MVVM.ISyncCommand CustomerGuidance { get; private set; }

        public MVVM.ISyncCommand CopyView { get; private set; }
        public MVVM.ISyncCommand ExportView { get; private set; }

        public string ProfileIcon
        {
            get { return m_profileIcon; }
            private set { SetValue(ref m_profileIcon, value); }
        }

        public Units Units
        {
            get { return m_units; }
            private set { SetValue(ref m_units, value); }
        }

        public MainViewModel SelectedViewModel
        {
            get { return m_selectedViewModel; }
            private set { SetValue(ref m_selectedViewModel, value); }
        }

        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set { SetValue(ref m_selectedIndex, value); }
        }

        public object SelectedView
        {
            get { return m_selectedView; }
            set
            {
                // A null value is ignored, so the previous view and its view model stay selected.
                if (value == null)
                    return;

                SetValue(ref m_selectedView, value);
                // The view is read dynamically at run time; its Content must have a DataContext
                // that is a MainViewModel, or this assignment throws.
                SelectedViewModel = ((dynamic)m_selectedView).Content.DataContext;

                // The icon file name follows the profile type; for example, a SoR profile gives
                // "SoR.png".
                ProfileIcon = SelectedViewModel.ProfileType + ".png";
                Units = SelectedViewModel.Units;

                // The disclaimer is queued on the dispatcher rather than shown inline, so it
                // appears after this selection change has finished.
                if (SelectedViewModel.ProfileType == Data.ProfileType.SoR )
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(ShowCustomerDisclaimer));
            }
        }

        /// <summary>
        /// Set by MainWindow; the copy and export commands capture the window that hosts this
        /// element.
        /// </summary>
        public Visual VisualGrid { get; set; }

        /// <summary>
        /// Saving needs a valid system and a valid profile, and is blocked for development view
        /// models.
        /// </summary>
        private bool CanSave
        {
            get
            {
                return
                    SelectedViewModel.SystemValid &&
                    SelectedViewModel.ProfileValid &&
                    !SelectedViewModel.Development;
            }
        }

        public void CheckCommandLine()
        {
            var arguments = Environment.GetCommandLineArgs();

            // Only a single argument after the executable path is handled; no argument, or
            // several, does nothing.
            if (arguments.Length != 2)
                return;

            // Each extension maps to a fixed index that is set before the file is opened; for
            // example, "plan.vto" sets index 2. The match is case-sensitive, so ".VPO" is ignored.
            if (arguments[1].EndsWith(".vpo"))
            {
                SelectedIndex = 0;
                DoOpenProject(arguments[1]);
            }
            else if (arguments[1].EndsWith(".vcs"))
            {
                SelectedIndex = 1;
                DoOpenProject(arguments[1]);
            }
            else if (arguments[1].EndsWith(".vto"))
            {
                SelectedIndex = 2;
                DoOpenProject(arguments[1]);
            }
            else if (arguments[1].EndsWith(".vco"))
            {
                SelectedIndex = 3;
                DoOpenProject(arguments[1]);
            }
        }

        private void DoCloseView()
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void DoLicence()
        {
            Helper.SpawnRequestLicence();
        }

        private void DoAboutBox()
        {
            // These methods pass straight to the command of the same name on the selected view
            // model.
            SelectedViewModel.AboutBox.Execute(null);
        }

        private void DoShowNotes()
        {
            SelectedViewModel.ShowNotes.Execute(null);
        }

        private void DoSetUnits(string unit)
        {
            SelectedViewModel.SetUnits.Execute(unit);
        }

        private void DoSaveProject()
        {
            SelectedViewModel.SaveProject.Execute(null);
        }

        private void DoSaveProjectAs()
        {
            SelectedViewModel.SaveProjectAs.Execute(null);
        }

        private void DoOpenProject(string path)
        {
            SelectedViewModel.OpenProject.Execute(path);
        }

        private void DoCustomerGuidance()
        {
            // Guidance runs only in the customer version; otherwise the command does nothing.
            if (SelectedViewModel.IsCustomerVersion)
                SelectedViewModel.GuidanceNotes.Execute(null);
        }

        private void ShowCustomerDisclaimer()
        {
            if (SelectedViewModel.IsCustomerVersion)
                Helper.ShowWarning(Constants.SoRMainDisclaimer);
        }

        private void DoCopyView()
        {
            // Captures the whole window that hosts VisualGrid, not just the grid; if the grid is
            // not in a window, nothing happens.
            var window = Window.GetWindow(VisualGrid);
            if (window == null)
                return;

            // The size is truncated to whole pixels at 96 DPI; for example, a window 1024.6 wide
            // gives a bitmap 1024 pixels wide.
            var bmp = new RenderTargetBitmap((int)window.ActualWidth, (int)window.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(window);

            var image = BitmapFrame.Create(bmp);

            Clipboard.SetImage(image);
        }

        private void DoExportView()
        {
            Microsoft.Office.Interop.Word._Application wordApp = null;
            Microsoft.Office.Interop.Word._Document document = null;

            try
            {
                // Looks up the COM type by its CLSID; the instance is created and cast to the Word
                // Application interface below.
                var wordType = Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"));

                wordApp = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(wordType);
                wordApp.Visible = true;

                document = wordApp.Documents.Add();
                document.Activate();

                // The current clipboard data is kept, because DoCopyView overwrites the clipboard,
                // and it is put back after the paste.
                var clip = Clipboard.GetDataObject();

                DoCopyView();
                document.Content.Paste();

                if (clip != null)
                    Clipboard.SetDataObject(clip);
            }
            catch (Exception exception)
            {
                // Any failure, including a COM type that cannot be found or created, is reported
                // as an error message instead of being thrown.
                OnShowErrorMessage(Constants.ExportMsWordError + exception.Message);
            }
            finally
            {
                // Releases the COM wrappers for the document and for Word; a reference never
                // assigned stays null and is skipped.
                if (document != null)
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(document);

                if (wordApp != null)
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(wordApp);
            }
        }
    }
}
