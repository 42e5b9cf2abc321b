// Stand-in for the MaterialDesignThemes package (not served here): TimePicker is a text box that
// shows SelectedTime as hours and minutes and reads back what the user types.
using System;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty SelectedTimeProperty =
            DependencyProperty.Register(nameof(SelectedTime), typeof(DateTime?), typeof(TimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((TimePicker)d).Text = ((DateTime?)e.NewValue)?.ToString("HH:mm") ?? string.Empty));

        public DateTime? SelectedTime
        {
            get { return (DateTime?)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            SelectedTime = TimeSpan.TryParse(Text, out TimeSpan hora) ? DateTime.Today + hora : null;
        }
    }
}
