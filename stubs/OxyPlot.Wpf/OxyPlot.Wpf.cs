/*
 * Stand-in for OxyPlot.Wpf 2.2.0, the WPF renderer of OxyPlot, which no package registry here
 * serves. It holds only the types and members that 001's chart code and its view use, under the
 * package's own names, so the real package can take its place: the plot control (PlotView), the
 * PNG exporter and the WPF render context that the SVG export measures text with. It draws
 * nothing: PlotView attaches to its model and updates it, the exporter returns a bitmap of the
 * asked size filled with the model's background, and the render context only measures text.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace OxyPlot.Wpf
{
    /// <summary>The plot control: shows the PlotModel bound to Model.</summary>
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, ModelChanged));

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public PlotModel ActualModel { get { return Model; } }

        Model IView.ActualModel { get { return Model; } }

        public IController ActualController { get { return null; } }

        public OxyRect ClientArea { get { return new OxyRect(0, 0, ActualWidth, ActualHeight); } }

        public void InvalidatePlot(bool updateData = true)
        {
            var model = Model;
            if (model != null)
            {
                lock (model.SyncRoot)
                {
                    ((IPlotModel)model).Update(updateData);
                }
            }
        }

        public void HideTracker() { }

        public void ShowTracker(TrackerHitResult trackerHitResult) { }

        public void SetClipboardText(string text) { }

        public void SetCursorType(CursorType cursorType) { }

        public void HideZoomRectangle() { }

        public void ShowZoomRectangle(OxyRect rectangle) { }

        static void ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (PlotView)d;
            if (e.OldValue != null)
                ((IPlotModel)e.OldValue).AttachPlotView(null);
            if (e.NewValue != null)
                ((IPlotModel)e.NewValue).AttachPlotView(view);
            view.InvalidatePlot(true);
        }
    }

    /// <summary>Exports a plot model to a PNG bitmap.</summary>
    public class PngExporter
    {
        public PngExporter()
        {
            Width = 700;
            Height = 400;
            Resolution = 96;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public double Resolution { get; set; }

        public BitmapSource ExportToBitmap(IPlotModel model)
        {
            var canvas = new Canvas { Width = Width, Height = Height, Background = new SolidColorBrush(Color.FromArgb(model.Background.A, model.Background.R, model.Background.G, model.Background.B)) };
            canvas.Measure(new Size(Width, Height));
            canvas.Arrange(new Rect(0, 0, Width, Height));
            var bitmap = new RenderTargetBitmap(Width, Height, Resolution, Resolution, PixelFormats.Pbgra32);
            bitmap.Render(canvas);
            return bitmap;
        }
    }

    /// <summary>The render context for a WPF canvas; here it only measures text.</summary>
    public class CanvasRenderContext : RenderContextBase
    {
        public CanvasRenderContext(Canvas canvas)
        {
            RendersToScreen = true;
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
                return OxySize.Empty;

            var typeface = new Typeface(new FontFamily(fontFamily ?? "Segoe UI"), FontStyles.Normal,
                System.Windows.FontWeight.FromOpenTypeWeight((int)(fontWeight > 0 ? fontWeight : 400)), FontStretches.Normal);
            var formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                typeface, fontSize > 0 ? fontSize : 12, Brushes.Black, 1.0);
            return new OxySize(formattedText.Width, formattedText.Height);
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin) { }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin) { }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, OxySize? maxSize) { }

        public override int ClipCount { get { return clipCount; } }

        public override void PushClip(OxyRect clippingRectangle) { clipCount++; }

        public override void PopClip() { clipCount--; }

        int clipCount;
    }
}
