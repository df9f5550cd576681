// Stand-in for OxyPlot.Wpf (see PngExporter.cs): a plain plot control for the views. It shows its
// Model as one image drawn through OxyPlot.SkiaSharp at the control's size; there is no panning,
// zooming or tracker.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    /// <summary>Shows a plot model; it is drawn again on a new size, model or InvalidateFlag, and on InvalidatePlot.</summary>
    public class PlotView : Control
    {
        /// <summary>The model to show.</summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(PlotView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>A change signal for binding: each new value draws the plot again, the value has no meaning.</summary>
        public static readonly DependencyProperty InvalidateFlagProperty = DependencyProperty.Register(
            nameof(InvalidateFlag), typeof(int), typeof(PlotView),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public int InvalidateFlag
        {
            get { return (int)GetValue(InvalidateFlagProperty); }
            set { SetValue(InvalidateFlagProperty, value); }
        }

        /// <summary>The model shown.</summary>
        public PlotModel ActualModel
        {
            get { return Model; }
        }

        /// <summary>
        /// Draws the plot again. Each drawing goes through an export that brings the model's data up
        /// to date, so the data is updated whatever updateData says.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var rect = new Rect(RenderSize);
            if (Background != null)
            {
                drawingContext.DrawRectangle(Background, null, rect);
            }

            var dpi = VisualTreeHelper.GetDpi(this);
            var width = (int)Math.Round(rect.Width * dpi.DpiScaleX);
            var height = (int)Math.Round(rect.Height * dpi.DpiScaleY);
            if (Model == null || width < 1 || height < 1)
            {
                return;
            }

            // The image has more pixels than the control has units on a scaled screen, and is drawn
            // into the control's size, so it stays sharp.
            drawingContext.DrawImage(PngExporter.Render(Model, width, height, dpi.PixelsPerInchY), rect);
        }
    }
}
