// Stand-in for the maker's CommonWPF4Controls library (not available): picks a colour from WPF's
// named colours.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXRIRIO.CommonWPF4Controls
{
    /// <summary>
    /// A drop-down list of the named colours, each shown as a swatch with its name. SelectedColor
    /// follows the choice and raises SelectedColorChanged.
    /// </summary>
    public class CColorPickerEx : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(CColorPickerEx),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, selectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color>), typeof(CColorPickerEx));

        public CColorPickerEx()
        {
            foreach (PropertyInfo property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                var color = (Color)property.GetValue(null, null);
                var swatch = new StackPanel { Orientation = Orientation.Horizontal };
                swatch.Children.Add(new Rectangle { Width = 16, Height = 12, Margin = new Thickness(0, 0, 4, 0), Stroke = Brushes.Gray, Fill = new SolidColorBrush(color) });
                swatch.Children.Add(new TextBlock { Text = property.Name });
                Items.Add(new ComboBoxItem { Content = swatch, Tag = color });
            }
            selectItemOf(SelectedColor);
        }

        public Color SelectedColor
        {
            get
            {
                return (Color)GetValue(SelectedColorProperty);
            }
            set
            {
                SetValue(SelectedColorProperty, value);
            }
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add
            {
                AddHandler(SelectedColorChangedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectedColorChangedEvent, value);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var item = SelectedItem as ComboBoxItem;
            // SetCurrentValue keeps a binding of SelectedColor, one-way ones too.
            if (item != null)
            {
                SetCurrentValue(SelectedColorProperty, (Color)item.Tag);
            }
        }

        private static void selectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (CColorPickerEx)d;
            picker.selectItemOf((Color)e.NewValue);
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }

        /// <summary>
        /// Selects the item of that colour; a colour without a name leaves no item selected.
        /// </summary>
        private void selectItemOf(Color a_color)
        {
            object selected = null;
            foreach (ComboBoxItem item in Items)
            {
                if ((Color)item.Tag == a_color)
                {
                    selected = item;
                    break;
                }
            }
            SelectedItem = selected;
        }
    }
}
