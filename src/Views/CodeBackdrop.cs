using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace VSCodeSuperLauncher.Views;

/// <summary>
/// The window's background: scrolling source code, lit by three lamps.
///
/// The code is pre-rendered — FormattedText baked once into a
/// RenderTargetBitmap, shown twice, stacked, so one key-frame animation
/// on a shared Y transform scrolls it seamlessly in short bursts.
///
/// The lamps are radial gradients on a Grid; a VisualBrush over that
/// Grid is the code's OpacityMask, so the code shows brightest under a
/// lamp. Each lamp breathes, drifts and pulses in intensity on its own
/// periods. Lamp colours come from the LampA-C / LampAdminA-C resources
/// and are animated over when the admin state switches.
/// </summary>
public sealed class CodeBackdrop : Grid
{
    /// <summary>Code font size.</summary>
    private const double FontSize = 10;

    /// <summary>Height of one code line.</summary>
    private const double LineHeight = 15;

    /// <summary>Bounds of a burst's length in lines.</summary>
    private const int BurstMin = 3, BurstMax = 10;
    /// <summary>Advance per line.</summary>
    private const double LineSlide = 0.045;
    /// <summary>Gap between steps.</summary>
    private const double LineGap = 0.025;
    /// <summary>Between-burst pause range in seconds.</summary>
    private const double PauseMin = 0.12, PauseMax = 0.5;
    /// <summary>Number of code lines in one excerpt.</summary>
    private const int Lines = 160;

    /// <summary>Lamp opacity range of the intensity pulse.</summary>
    private const double LampLow = 0.1, LampHigh = 0.22;
    /// <summary>Opacity of the code layer.</summary>
    private const double InkOpacity = 0.45;

    /// <summary>Duration of the admin ↔ normal lamp colour switch.</summary>
    private static readonly Duration Retint = new(TimeSpan.FromMilliseconds(600));

    /// <summary>
    /// Lamp layer, code layer and the two stacked copies of the baked code.
    /// </summary>
    private readonly Lamp[] _lamps;
    private readonly Grid       _light    = new();
    private readonly Grid       _codeHost = new() { ClipToBounds = true };
    private readonly Image      _first    = new() { Stretch = Stretch.None };
    private readonly Image      _second   = new() { Stretch = Stretch.None };
    private readonly TranslateTransform _scroll = new();
    private readonly VisualBrush _mask;
    /// <summary>
    /// Zero until Bake succeeds; it stays zero when no Backdrop resources exist.
    /// </summary>
    private double _ribbonHeight;
    private bool _running;
    private bool _admin;

    public CodeBackdrop()
    {
        IsHitTestVisible = false;
        ClipToBounds = true;

        // Periods are in seconds and pairwise distinct, so the combined motion rarely lines up
        // into a visible loop.
        _lamps =
        [
            //        key      admin key     x     y     r     breath driftX driftY intensity
            new Lamp("LampA", "LampAdminA", 0.22, 0.30, 0.34, 11, 37, 29, 61),
            new Lamp("LampB", "LampAdminB", 0.72, 0.62, 0.30, 17, 43, 31, 83),
            new Lamp("LampC", "LampAdminC", 0.48, 0.85, 0.28, 13, 41, 23, 47),
        ];
        foreach (var lamp in _lamps)
            _light.Children.Add(lamp.Shape);

        // Both copies of the code share one scrolling transform.
        var ribbon = new Canvas { RenderTransform = _scroll };
        ribbon.Children.Add(_first);
        ribbon.Children.Add(_second);
        _codeHost.Children.Add(ribbon);

        // One VisualBrush over the lamp layer becomes the code's mask.
        _mask = new VisualBrush(_light)
        {
            Stretch = Stretch.Fill,
            ViewboxUnits = BrushMappingMode.Absolute,
            ViewportUnits = BrushMappingMode.Absolute,
        };
        _codeHost.OpacityMask = _mask;
        _codeHost.Opacity = InkOpacity;

        // The lamps are visible on their own and also serve as the mask for the code drawn over
        // them.
        Children.Add(_light);
        Children.Add(_codeHost);

        SizeChanged += (_, e) =>
        {
            var rect = new Rect(e.NewSize);
            _mask.Viewbox = rect;
            _mask.Viewport = rect;
        };
    }

    /// <summary>True once Start() has run and the lamps are breathing.</summary>
    public bool IsRunning => _running;

    /// <summary>Current scroll offset of the code.</summary>
    public double Offset => _scroll.Y;

    /// <summary>Height of one copy of the ribbon.</summary>
    public double RibbonHeight => _ribbonHeight;
    public double RibbonArranged => _first.ActualHeight;

    /// <summary>Current fill colour of the lamp at the given index.</summary>
    internal Color LampColor(int index) => _lamps[index].Fill.Color;

    /// <summary>Starts the scroll and every lamp's animation. Idempotent.</summary>
    public void Start()
    {
        if (_running) return;
        _running = true;
        foreach (var lamp in _lamps)
        {
            // Colours are read at start, so resources must be reachable by then; before Start the
            // fills are transparent.
            lamp.Fill.Color = ((SolidColorBrush)FindResource(_admin ? lamp.AdminKey : lamp.NormalKey)).Color;
            lamp.Start();
        }
        // Every Start re-bakes, picking a new random excerpt.
        Bake();
    }

    public void Stop()
    {
        if (!_running) return;
        _running = false;
        foreach (var lamp in _lamps) lamp.Stop();
        // Clearing the animation snaps the ribbon back to its base Y of 0.
        _scroll.BeginAnimation(TranslateTransform.YProperty, null);
    }

    /// <summary>
    /// Animates every lamp to its admin or normal colour.
    /// </summary>
    public void SetAdmin(bool admin)
    {
        // A repeated value does nothing, so a running colour transition isn't restarted.
        if (_admin == admin) return;
        _admin = admin;
        foreach (var lamp in _lamps)
        {
            var to = ((SolidColorBrush)FindResource(admin ? lamp.AdminKey : lamp.NormalKey)).Color;
            // Animating from the current colour makes a switch mid-transition continue smoothly.
            // While the animation holds the colour, the direct assignment in Start is hidden by
            // it.
            lamp.Fill.BeginAnimation(SolidColorBrush.ColorProperty,
                new ColorAnimation(to, Retint) { EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut } });
        }
    }

    private void Bake()
    {
        var excerpt = Excerpt();
        // Without source lines nothing is drawn and no scroll runs.
        if (excerpt.Length == 0) return;
        var ink = ((SolidColorBrush)FindResource("CodeInk")).Color;
        var text = new FormattedText(excerpt,
            CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
            new Typeface(new FontFamily("Cascadia Mono, Consolas"),
                         FontStyles.Normal, FontWeights.Normal,
                         FontStretches.Normal),
            FontSize, new SolidColorBrush(ink), new NumberSubstitution(), TextFormattingMode.Ideal, 1)
        {
            LineHeight = LineHeight,
        };

        // At least 1600 pixels wide, or the full virtual desktop width if wider, so no window
        // width shows the bitmap's edge.
        var width = Math.Max(SystemParameters.VirtualScreenWidth, 1600);
        // Counted from the joined excerpt, so the height matches exactly what FormattedText draws
        // at a fixed LineHeight.
        var lineCount = excerpt.Count(c => c == '\n') + 1;
        var height = lineCount * LineHeight;

        var visual = new DrawingVisual();
        using (var dc = visual.RenderOpen())
            dc.DrawText(text, new Point(16, 0));
        // Bitmap at 96 DPI so that pixels equal device-independent units; 160 lines × 15 gives
        // 2400 pixels of height.
        var bitmap = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
        bitmap.Render(visual);
        bitmap.Freeze();

        _first.Source = bitmap;
        _second.Source = bitmap;
        Canvas.SetTop(_first, 0);
        // The second copy sits right below the first, so at offset -height it looks identical to
        // offset 0 and the repeat jump is invisible.
        Canvas.SetTop(_second, height);
        _ribbonHeight = height;

        // The ribbon scrolls through exactly lineCount lines, one copy's height, before repeating.
        _scroll.BeginAnimation(TranslateTransform.YProperty, Rhythm(lineCount, Random.Shared));
    }

    /// <summary>The scroll motion: bursts of BurstMin-BurstMax line steps,
    /// separated by pauses, over the whole ribbon, repeated forever.</summary>
    internal static DoubleAnimationUsingKeyFrames Rhythm(int lineCount, Random random)
    {
        var motion = new DoubleAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
        var ease = new SineEase { EasingMode = EasingMode.EaseOut };
        var time = 0.0;
        var line = 0;
        motion.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.Zero)));
        while (line < lineCount)
        {
            // Capped so the last burst ends exactly on lineCount; with 160 lines the final key
            // frame is at -2400.
            var burst = Math.Min(random.Next(BurstMin, BurstMax + 1), lineCount - line);
            for (var i = 0; i < burst; i++)
            {
                line++;
                // Each line takes 0.045 s to slide, then waits 0.025 s; a 10-line burst lasts 0.7
                // s.
                time += LineSlide;
                motion.KeyFrames.Add(new EasingDoubleKeyFrame(-line * LineHeight,
                    KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time)), ease));
                time += LineGap;
            }
            time += PauseMin + random.NextDouble() * (PauseMax - PauseMin);
        }
        // The duration includes the last pause, so the ribbon rests at the end before snapping
        // back to 0.
        motion.Duration = TimeSpan.FromSeconds(time);
        return motion;
    }

    /// <summary>A window of Lines consecutive source lines at a random
    /// start, seeded when a seed is given.</summary>
    internal static string Excerpt(int? seed = null)
    {
        var lines = SourceLines();
        if (lines.Count == 0) return string.Empty;
        var random = seed is { } s ? new Random(s) : Random.Shared;
        // The start lies in [0, Count - Lines), so a full window of Lines always fits; shorter
        // sources are used whole.
        var start = lines.Count > Lines ? random.Next(lines.Count - Lines) : 0;
        return string.Join('\n', lines.Skip(start).Take(Lines));
    }

    /// <summary>Concatenated source lines in ordinal resource-name order, with
    /// tabs expanded to four spaces.</summary>
    internal static IReadOnlyList<string> SourceLines()
    {
        var assembly = Assembly.GetExecutingAssembly();
        var lines = new List<string>();
        foreach (var name in assembly.GetManifestResourceNames()
                                     .Where(n => n.StartsWith("Backdrop/", StringComparison.Ordinal))
                                     .Order(StringComparer.Ordinal))
        {
            // Each name comes from GetManifestResourceNames, so the stream exists.
            using var stream = assembly.GetManifestResourceStream(name)!;
            using var reader = new StreamReader(stream);
            // One blank line between files.
            lines.AddRange(reader.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r').Replace("\t", "    ")));
            lines.Add(string.Empty);
        }
        return lines;
    }

    /// <summary>One lamp: a radial gradient mask over a coloured rectangle
    /// that breathes in scale, drifts and pulses in opacity.</summary>
    private sealed class Lamp
    {
        private readonly double _breath;
        private readonly double _driftX;
        private readonly double _driftY;
        private readonly double _intensity;

        private ScaleTransform Scale { get; } = new(1, 1);
        private TranslateTransform Drift { get; } = new();

        public string NormalKey { get; }
        public string AdminKey { get; }
        public Rectangle Shape { get; }
        public SolidColorBrush Fill { get; }

        public Lamp(string normalKey, string adminKey, double x, double y, double radius,
                    double breath, double driftX, double driftY, double intensity)
        {
            NormalKey = normalKey;
            AdminKey = adminKey;
            _breath = breath;
            _driftX = driftX;
            _driftY = driftY;
            _intensity = intensity;
            Fill = new SolidColorBrush(Colors.Transparent);

            var gradient = new RadialGradientBrush
            {
                Center = new Point(x, y),
                GradientOrigin = new Point(x, y),
                RadiusX = radius,
                RadiusY = radius * 1.4,
                MappingMode = BrushMappingMode.RelativeToBoundingBox,
                RelativeTransform = new TransformGroup
                {
                    Children = { Scale, Drift },
                },
            };
            // Smoothstep fall-off from full at the centre to nothing at the rim.
            for (var i = 0; i <= 24; i++)
            {
                // Smoothstep at phase 0.5 is 0.5, so the midpoint alpha is 128; both ends are
                // exact, 255 and 0.
                var phase = i / 24.0;
                var density = 1 - (6 * Math.Pow(phase, 5) - 15 * Math.Pow(phase, 4) + 10 * Math.Pow(phase, 3));
                var stop = Colors.White;
                stop.A = (byte)Math.Round(255 * density);
                gradient.GradientStops.Add(new GradientStop(stop, phase));
            }
            Shape = new Rectangle { Fill = Fill, OpacityMask = gradient, Opacity = LampLow };
            // The scale centre is in the same relative units as the gradient, so breathing grows
            // the lamp around its own centre.
            Scale.CenterX = x;
            Scale.CenterY = y;
        }

        public void Start()
        {
            // Both axes share one period so the lamp grows without distorting its shape.
            Animate(Scale, ScaleTransform.ScaleXProperty, 1, 1.18, _breath);
            Animate(Scale, ScaleTransform.ScaleYProperty, 1, 1.18, _breath);
            Animate(Drift, TranslateTransform.XProperty, -0.12, 0.12, _driftX);
            Animate(Drift, TranslateTransform.YProperty, -0.1, 0.1, _driftY);
            Animate(Shape, UIElement.OpacityProperty, LampLow, LampHigh, _intensity);
        }

        public void Stop()
        {
            Scale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
            Scale.BeginAnimation(ScaleTransform.ScaleYProperty, null);
            Drift.BeginAnimation(TranslateTransform.XProperty, null);
            Drift.BeginAnimation(TranslateTransform.YProperty, null);
            Shape.BeginAnimation(UIElement.OpacityProperty, null);
        }

        private static void Animate(IAnimatable target, DependencyProperty property, double from, double to, double seconds)
        {
            // Each animation runs from `from` to `to` and back; one full cycle takes twice the given
            // period.
            target.BeginAnimation(property, new DoubleAnimation(from, to, TimeSpan.FromSeconds(seconds))
            {
                AutoReverse = true,
                RepeatBehavior = RepeatBehavior.Forever,
                EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut },
            });
        }
    }
}
