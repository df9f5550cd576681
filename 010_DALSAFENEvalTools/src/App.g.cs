#pragma warning disable CS1591

namespace DALSAFEN.Eval.Tools {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {

        private bool _contentLoaded;

        public App() {
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            this.StartupUri = new System.Uri("Views/MainWindow.xaml", System.UriKind.Relative);
            System.Uri resourceLocater = new System.Uri("/DALSAFEN.Eval.Tools;component/app.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main() {
            DALSAFEN.Eval.Tools.App app = new DALSAFEN.Eval.Tools.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

#pragma warning restore CS1591
