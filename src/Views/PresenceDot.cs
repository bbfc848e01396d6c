/*
 * Construction and every change to Presence run Apply. Apply swaps the dot's fill resource and
 * then starts or stops the pulse. A flag makes repeated ghost or non-ghost values no-ops, so
 * running animations are not restarted and resting opacities are not reset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using VSCodeSuperLauncher.Services;

namespace VSCodeSuperLauncher.Views;

/// <summary>
/// The running-window state mark: a dot whose fill follows the presence
/// (closed, open or ghost). In the ghost state a halo behind the dot and the
/// dot itself pulse with a looping opacity animation; otherwise both are static.
/// </summary>
public sealed class PresenceDot : Grid
{
    public static readonly DependencyProperty PresenceProperty =
        DependencyProperty.Register(nameof(Presence), typeof(WindowPresence), typeof(PresenceDot),
            new PropertyMetadata(WindowPresence.Closed, (d, _) => ((PresenceDot)d).Apply()));

    public WindowPresence Presence
    {
        get => (WindowPresence)GetValue(PresenceProperty);
        set => SetValue(PresenceProperty, value);
    }

    /// <summary>
    /// Half a cycle: each animation runs one second one way and then reverses, giving a two-second
    /// pulse.
    /// </summary>
    private static readonly Duration Half = new(TimeSpan.FromSeconds(1));
    private readonly Ellipse _halo;
    private readonly Ellipse _dot;
    /// <summary>
    /// True while the looping animations are attached; Breathe and Still check it before acting.
    /// </summary>
    private bool _breathing;

    public PresenceDot()
    {
        // The -3 margin gives the halo the 16-unit cell plus 3 on each side, which is exactly its
        // 22-unit size.
        _halo = new Ellipse { Width = 22, Height = 22, Margin = new Thickness(-3), Opacity = 0, IsHitTestVisible = false };
        _dot = new Ellipse { Width = 7, Height = 7 };
        Width = 16; Height = 16;
        // A transparent background, unlike none, makes the whole 16 by 16 area respond to the
        // mouse, not just the dot.
        Background = Brushes.Transparent;
        // Resource references rather than fixed brushes let the fills follow a theme change at
        // runtime.
        _halo.SetResourceReference(Shape.FillProperty, "PresenceGhostHalo");
        Children.Add(_halo);
        Children.Add(_dot);
        Apply();
    }

    private void Apply()
    {
        _dot.SetResourceReference(Shape.FillProperty,
            Presence == WindowPresence.Open ? "PresenceOpen"
                : Presence == WindowPresence.Ghost ? "PresenceGhost" : "PresenceClosed");
        if (Presence == WindowPresence.Ghost) Breathe(); else Still();
    }

    private void Breathe()
    {
        if (_breathing) return;
        _breathing = true;
        // The halo swings between 0.15 and 1 and the dot between 0.45 and 1, so the dot never
        // fades as far as the halo.
        _halo.BeginAnimation(OpacityProperty, Sine(0.15, 1.0));
        _dot.BeginAnimation(OpacityProperty, Sine(0.45, 1.0));
    }

    private void Still()
    {
        if (!_breathing) return;
        _breathing = false;
        // Passing null removes the animations, so the local values set below take effect again:
        // halo hidden and dot fully opaque.
        _halo.BeginAnimation(OpacityProperty, null);
        _dot.BeginAnimation(OpacityProperty, null);
        _halo.Opacity = 0;
        _dot.Opacity = 1;
    }

    private static DoubleAnimation Sine(double from, double to) => new(from, to, Half)
    {
        AutoReverse = true,
        RepeatBehavior = RepeatBehavior.Forever,
        EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut }
    };
}
