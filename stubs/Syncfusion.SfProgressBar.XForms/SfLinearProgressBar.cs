// Stand-in for the Syncfusion.Xamarin.SfProgressBar package: SfLinearProgressBar as WaitingPageView.xaml
// uses it (Progress, EasingEffect, CornerRadius, TrackHeight, RangeColors), a plain Xamarin.Forms view
// with those bindable properties; it draws nothing of its own.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public enum EasingEffects
    {
        Linear,
        SinIn,
        SinOut,
        SinInOut,
    }

    /// <summary>One colour band of the bar, from Start to End (percent of the range).</summary>
    public class RangeColor
    {
        public Color Color { get; set; }
        public bool IsGradient { get; set; }
        public double Start { get; set; }
        public double End { get; set; }
    }

    public class RangeColorCollection : ObservableCollection<RangeColor>
    {
    }

    public abstract class ProgressBarBase : View
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBarBase), 0d, BindingMode.TwoWay);

        public static readonly BindableProperty EasingEffectProperty =
            BindableProperty.Create(nameof(EasingEffect), typeof(EasingEffects), typeof(ProgressBarBase), EasingEffects.Linear);

        public static readonly BindableProperty RangeColorsProperty =
            BindableProperty.Create(nameof(RangeColors), typeof(RangeColorCollection), typeof(ProgressBarBase), null,
                defaultValueCreator: _ => new RangeColorCollection());

        /// <summary>The progress, 0 to 100.</summary>
        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public EasingEffects EasingEffect
        {
            get => (EasingEffects)GetValue(EasingEffectProperty);
            set => SetValue(EasingEffectProperty, value);
        }

        public RangeColorCollection RangeColors
        {
            get => (RangeColorCollection)GetValue(RangeColorsProperty);
            set => SetValue(RangeColorsProperty, value);
        }
    }

    public class SfLinearProgressBar : ProgressBarBase
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfLinearProgressBar), 0d);

        public static readonly BindableProperty TrackHeightProperty =
            BindableProperty.Create(nameof(TrackHeight), typeof(double), typeof(SfLinearProgressBar), 5d);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double TrackHeight
        {
            get => (double)GetValue(TrackHeightProperty);
            set => SetValue(TrackHeightProperty, value);
        }
    }
}

namespace Syncfusion.SfProgressBar.XForms
{
    // The code imports Syncfusion.SfProgressBar.XForms without using any of its types;
    // this marker only makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}
