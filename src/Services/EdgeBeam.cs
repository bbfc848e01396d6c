using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace VSCodeSuperLauncher.Services;

/// <summary>
/// A glow that travels in a loop along the rounded edge of a panel: a core at its heart and a
/// halo round it, diameter long along the edge and thickness wide across it. Layer is the
/// element to place above the panel's content.
/// </summary>
public sealed class EdgeBeam
{
    /// <summary>Travel speed along the edge, in units a second.</summary>
    private const double Speed = 400;

    private readonly Ellipse _core;
    private readonly Ellipse _halo;
    private readonly MatrixTransform _motion = new();

    /// <summary>Takes no pointer input, so the panel's content under it still does.</summary>
    public Canvas Layer { get; } = new() { IsHitTestVisible = false, Visibility = Visibility.Collapsed };

    public bool IsRunning { get; private set; }

    public EdgeBeam(Brush core, Brush halo, double diameter, double thickness)
    {
        _halo = Glow(halo, diameter, thickness);
        _core = Glow(core, diameter / 2, thickness / 2);
        // The glow is centred on the origin, which the motion carries along the edge, turned
        // with it.
        var glow = new Canvas { RenderTransform = _motion };
        glow.Children.Add(_halo);
        glow.Children.Add(_core);
        Layer.Children.Add(glow);
    }

    private static Ellipse Glow(Brush fill, double length, double width)
    {
        var shape = new Ellipse { Width = length, Height = width, Fill = fill };
        Canvas.SetLeft(shape, -length / 2);
        Canvas.SetTop(shape, -width / 2);
        return shape;
    }

    /// <summary>Recolours the beam at once, running or not.</summary>
    public void Paint(Brush core, Brush halo)
    {
        _core.Fill = core;
        _halo.Fill = halo;
    }

    /// <summary>Shows the beam and (re)starts its loop along the edge of the given size.</summary>
    public void Start(double width, double height, double radius)
    {
        var edge = PathGeometry.CreateFromGeometry(
            new RectangleGeometry(new Rect(0, 0, width, height), radius, radius));
        edge.Freeze();
        var lap = Math.Max(2 * (width + height), Speed) / Speed;
        _motion.BeginAnimation(MatrixTransform.MatrixProperty, new MatrixAnimationUsingPath
        {
            PathGeometry = edge,
            DoesRotateWithTangent = true,
            Duration = TimeSpan.FromSeconds(lap),
            RepeatBehavior = RepeatBehavior.Forever,
        });
        Layer.Visibility = Visibility.Visible;
        IsRunning = true;
    }

    /// <summary>Ends the motion and hides the beam.</summary>
    public void Stop()
    {
        _motion.BeginAnimation(MatrixTransform.MatrixProperty, null);
        Layer.Visibility = Visibility.Collapsed;
        IsRunning = false;
    }
}
