using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VSCodeSuperLauncher.Services;

namespace VSCodeSuperLauncher.Views;

/// <summary>
/// Gives a panel the "energy beam" hover effect.
///
/// Each panel hosts an EdgeBeam (Services/EdgeBeam.cs) that runs while
/// the pointer is over the panel or while Active is set, and stops
/// otherwise.
///
/// The beam colour is admin-aware: the Beam* resources normally, the
/// Beam*Admin resources when Admin is set. The keys resolve against
/// the panel.
/// </summary>
public static class Beam
{
    /// <summary>
    /// The Scale, Radius, Admin and Active accessors for XAML; only setting Scale to something
    /// other than None creates the beam.
    /// </summary>
    public static BeamScale GetScale(DependencyObject d) => (BeamScale)d.GetValue(ScaleProperty);
    public static void     SetScale(DependencyObject d, BeamScale value) => d.SetValue(ScaleProperty, value);
    public static double   GetRadius(DependencyObject d) => (double)d.GetValue(RadiusProperty);
    public static void     SetRadius(DependencyObject d, double value) => d.SetValue(RadiusProperty, value);
    public static bool     GetAdmin(DependencyObject d) => (bool)d.GetValue(AdminProperty);
    public static void     SetAdmin(DependencyObject d, bool value) => d.SetValue(AdminProperty, value);
    public static bool     GetActive(DependencyObject d) => (bool)d.GetValue(ActiveProperty);
    public static void     SetActive(DependencyObject d, bool value) => d.SetValue(ActiveProperty, value);

    public static readonly DependencyProperty ScaleProperty =
        DependencyProperty.RegisterAttached("Scale", typeof(BeamScale), typeof(Beam),
            new PropertyMetadata(BeamScale.None, OnScaleChanged));

    /// <summary>
    /// Corner radius used both for the panel's clip and for the beam's path; 0 gives square
    /// corners.
    /// </summary>
    public static readonly DependencyProperty RadiusProperty =
        DependencyProperty.RegisterAttached("Radius", typeof(double), typeof(Beam),
            new PropertyMetadata(0.0));

    /// <summary>
    /// Colour the beam with the admin resources when the panel stands
    /// for an elevated window. Changing it repaints an existing beam.
    /// </summary>
    public static readonly DependencyProperty AdminProperty =
        DependencyProperty.RegisterAttached("Admin", typeof(bool), typeof(Beam),
            new PropertyMetadata(false, (d, _) => { if (d is Panel p && BeamOf(p) is { } b) Paint(p, b); }));

    /// <summary>
    /// Keep the beam going while the pointer is elsewhere.
    /// </summary>
    public static readonly DependencyProperty ActiveProperty =
        DependencyProperty.RegisterAttached("Active", typeof(bool), typeof(Beam),
            new PropertyMetadata(false, (d, _) => Update(d as Panel)));

    /// <summary>
    /// Resources are looked up from the panel, so a panel-level override of the Beam* keys wins
    /// over app-level ones. FindResource throws if a key is missing.
    /// </summary>
    private static void Paint(Panel panel, EdgeBeam beam)
    {
        var admin = GetAdmin(panel);
        beam.Paint(
            (Brush)panel.FindResource(admin ? "BeamCoreAdmin" : "BeamCore"),
            (Brush)panel.FindResource(admin ? "BeamHaloAdmin" : "BeamHalo"));
    }

    /// <summary>
    /// Private per-panel slot for the EdgeBeam; its presence marks that the beam and its handlers
    /// are already wired.
    /// </summary>
    private static readonly DependencyProperty StateProperty =
        DependencyProperty.RegisterAttached("State", typeof(EdgeBeam), typeof(Beam));

    internal static EdgeBeam? BeamOf(DependencyObject d) => d.GetValue(StateProperty) as EdgeBeam;

    private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Wiring happens once per panel: later Scale changes, including back to None, never
        // rebuild, resize or remove the beam, and never add a second set of handlers.
        if (d is not Panel panel || BeamOf(panel) is not null || (BeamScale)e.NewValue == BeamScale.None)
            return;

        var core = (Brush)panel.FindResource("BeamCore");
        var halo = (Brush)panel.FindResource("BeamHalo");
        // Any non-Tile scale gets the larger beam (diameter 120, thickness 90).
        var beam = (BeamScale)e.NewValue == BeamScale.Tile
            ? new EdgeBeam(core, halo, diameter: 80, thickness: 56)
            : new EdgeBeam(core, halo, diameter: 120, thickness: 90);

        // The beam is stored before painting so the Admin callback can find it from now on.
        panel.SetValue(StateProperty, beam);
        Paint(panel, beam);
        // Added last among the children, so the layer draws above the panel's existing content.
        panel.Children.Add(beam.Layer);

        panel.MouseEnter += (_, _) => Update(panel);
        panel.MouseLeave += (_, _) => Update(panel);
        // The panel is clipped to its rounded edge (Beam.Radius); a
        // running beam is restarted at the new size.
        static void Sync(Panel p, EdgeBeam b, Size size)
        {
            var r = GetRadius(p);
            p.Clip = new RectangleGeometry(new Rect(size), r, r);
            if (b.IsRunning) b.Start(size.Width, size.Height, r);
            else Update(p);
        }
        // Every resize replaces the clip, so a Radius change alone takes effect at the next
        // resize.
        panel.SizeChanged += (_, args) => Sync(panel, beam, args.NewSize);
        // Unloading stops the beam; Loaded restarts it if the pointer is over the panel or Active
        // is set.
        panel.Unloaded += (_, _) => beam.Stop();
        panel.Loaded += (_, _) => Update(panel);
    }

    private static void Update(Panel? panel)
    {
        // Panels without a beam, or non-panels, are ignored.
        if (panel is null || BeamOf(panel) is not { } beam) return;
        if (panel.IsMouseOver || GetActive(panel))
        {
            // Start is skipped when already running, so repeated enter events don't restart the
            // beam mid-cycle.
            if (!beam.IsRunning)
                beam.Start(panel.ActualWidth, panel.ActualHeight, GetRadius(panel));
        }
        else beam.Stop();
    }
}
