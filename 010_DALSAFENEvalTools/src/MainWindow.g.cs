#pragma warning disable CS1591

namespace DALSAFEN.Eval.Tools {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shell;
    using DALSAFEN.WPF.Styles;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : DALSAFEN.WPF.Styles.ChromeWindow, System.Windows.Markup.IComponentConnector {
        
        
        #line 19 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.Grid VisualGrid;
        
        #line default
        #line hidden
        
        
        #line 54 "..\..\..\Views\MainWindow.xaml"
        internal System.Windows.Controls.TabControl TabControl;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// MainWindow
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DALSAFEN.Eval.Tools;component/views/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.VisualGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.TabControl = ((System.Windows.Controls.TabControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
