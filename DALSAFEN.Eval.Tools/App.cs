/*
 * Starts the WPF application. If the user check fails it shuts down at once. Otherwise it shows a
 * splash screen, sets the UI language for every element to the current culture, and makes
 * text-bearing controls render text in display mode with ClearType, all before the base startup
 * runs.
 */
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Tools.Properties;
using DALSAFEN.WPF.Styles;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DALSAFEN.Eval.Tools
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // In explicit shutdown mode, closing a window does not end the application; only a
            // Shutdown call does, until the mode is switched back below.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            if (!Helper.VerifyUser())
            {
                Current.Shutdown();
                return;
            }

            var splashScreen = new SplashScreen(GetType().Assembly, "SplashImage.png");
            // The arguments are autoClose and topMost: the splash closes by itself once the
            // application has loaded, and it stays on top until then.
            splashScreen.Show(true, true);

            // Overriding the default Language on FrameworkElement makes bindings and StringFormat
            // format values with the current culture instead of the en-US default.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            // From here on, the application exits when its last window closes.
            ShutdownMode = ShutdownMode.OnLastWindowClose;

            OverrideTextFormatAndRenderModes(new[] { typeof(TextBlock), typeof(AccessText), typeof(TextBox) });

            base.OnStartup(e);
        }

        /// <summary>
        /// OverrideMetadata throws if metadata for a property is already overridden on the same
        /// type, so this must run only once per process.
        /// </summary>
        private void OverrideTextFormatAndRenderModes(IEnumerable<Type> types)
        {
            foreach (var type in types)
            {
                // Inherits lets child elements pick up the same text settings.
                TextOptions.TextFormattingModeProperty.OverrideMetadata(
                    type,
                    new FrameworkPropertyMetadata(TextFormattingMode.Display,
                        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

                TextOptions.TextRenderingModeProperty.OverrideMetadata(
                    type,
                    new FrameworkPropertyMetadata(TextRenderingMode.ClearType,
                        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
            }
        }
    }
}
