/*
 * Both bool dependency properties are registered with AffectsRender, so any change invalidates
 * rendering and OnRender repaints the markup's sensor ellipse through ApplyColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Torrozo.Core.UI.DeviceControl
{
    public partial class AITSensorOnOff : UserControl
    {
        /// <summary>
        /// Without AffectsRender, setting DeviceData would not reach ApplyColor until some
        /// unrelated render pass.
        /// </summary>
        public static readonly DependencyProperty DeviceDataProperty =
            DependencyProperty.Register("DeviceData", typeof(bool), typeof(AITSensorOnOff),
                new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.AffectsRender));

        public bool DeviceData
        {
            get { return (bool)GetValue(DeviceDataProperty); }
            set { SetValue(DeviceDataProperty, value); }
        }

        public static readonly DependencyProperty IsWarningColorProperty =
            DependencyProperty.Register("IsWarningColor", typeof(bool), typeof(AITSensorOnOff),
                new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsWarningColor
        {
            get { return (bool)GetValue(IsWarningColorProperty); }
            set { SetValue(IsWarningColorProperty, value); }
        }

        public AITSensorOnOff()
        {
            // Creates the sensor ellipse that ApplyColor writes to, so it must run before any
            // render.
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            ApplyColor();
        }

        private void ApplyColor()
        {
            // IsWarningColor matters only while DeviceData is true. For example, true and false
            // gives Lime, and false with either flag gives Gray.
            sensor.Fill = DeviceData
                ? (IsWarningColor ? new SolidColorBrush(Colors.Orange) : new SolidColorBrush(Colors.Lime))
                : new SolidColorBrush(Colors.Gray);
        }
    }
}
