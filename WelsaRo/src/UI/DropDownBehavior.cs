/*
 * Attached properties that turn a button into a drop-down. Setting `DropDown` to non-null content
 * on a `ButtonBase` builds a `Popup` around that content and opens it on each click. `Placement`,
 * `StretchHorizontal` and `StretchVertical` are read only while the popup is built, so changing
 * them later has no effect on an existing popup. For a `ToggleButton`, the popup's open state
 * follows `IsChecked`.
 */
namespace WelsaRo.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Fusion.UI;

    /// <summary>
    /// Drop down helper for button with popup menu
    /// </summary>
    public sealed class DropDownBehavior
    {
        /// <summary>
        /// A change runs `DropDownPropertyChanged`; a null value or an element that is not a
        /// `ButtonBase` leaves everything as it is.
        /// </summary>
        public static readonly DependencyProperty DropDownProperty = DependencyProperty.RegisterAttached(
            "DropDown",
            typeof(object),
            typeof(DropDownBehavior),
            new UIPropertyMetadata(default(object), new PropertyChangedCallback(DropDownPropertyChanged)));

        /// <summary>
        /// Defaults to opening below the element.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached(
            "Placement",
            typeof(PlacementMode),
            typeof(DropDownBehavior),
            new UIPropertyMetadata(PlacementMode.Bottom));

        /// <summary>
        /// No metadata is given, so the default is false, as it is for `StretchVertical`.
        /// </summary>
        public static readonly DependencyProperty StretchHorizontalProperty = DependencyProperty.RegisterAttached(
            "StretchHorizontal",
            typeof(bool),
            typeof(DropDownBehavior));

        public static readonly DependencyProperty StretchVerticalProperty = DependencyProperty.RegisterAttached(
            "StretchVertical",
            typeof(bool),
            typeof(DropDownBehavior));

        /// <summary>
        /// One popup per helper; the helper stays reachable through the button's Click handler.
        /// </summary>
        private readonly Popup popup;

        private DropDownBehavior(FrameworkElement element, object dropDown)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (dropDown == null)
            {
                throw new ArgumentNullException("dropDown");
            }

            // With `StaysOpen` false, a click outside the popup closes it.
            this.popup = new Popup
            {
                Placement = DropDownBehavior.GetPlacement(element),
                PlacementTarget = element,
                Child = new ContentPresenter { Content = dropDown },
                StaysOpen = false
            };

            // The popup shares the element's `DataContext`, so bindings inside the drop-down
            // content resolve against the button's data.
            this.popup.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = element });

            if (DropDownBehavior.GetStretchHorizontal(element))
            {
                // The popup follows the element's rendered width as it changes; the vertical case
                // does the same with height.
                this.popup.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualWidth") { Source = element });
            }

            if (DropDownBehavior.GetStretchVertical(element))
            {
                this.popup.SetBinding(FrameworkElement.HeightProperty, new Binding("ActualHeight") { Source = element });
            }

            if (element is ToggleButton)
            {
                // Two-way: unchecking the toggle closes the popup, and the popup closing unchecks
                // the toggle.
                this.popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = element, Mode = BindingMode.TwoWay });
            }

            // The inverse converter makes the button ignore hit tests while the popup is open, so
            // clicks do not reach it then.
            element.SetBinding(UIElement.IsHitTestVisibleProperty, new Binding("IsOpen") { Source = this.popup, Converter = new ConvertBooleanToInverse() });
        }

        public static object GetDropDown(DependencyObject element)
        {
            return element.GetValue(DropDownProperty);
        }

        public static void SetDropDown(DependencyObject element, object value)
        {
            element.SetValue(DropDownProperty, value);
        }

        public static PlacementMode GetPlacement(DependencyObject element)
        {
            return (PlacementMode)element.GetValue(PlacementProperty);
        }

        /// <summary>
        /// The value is taken as object, but `SetValue` accepts only a `PlacementMode`.
        /// </summary>
        public static void SetPlacement(DependencyObject element, object value)
        {
            element.SetValue(PlacementProperty, value);
        }

        public static bool GetStretchHorizontal(DependencyObject element)
        {
            return (bool)element.GetValue(StretchHorizontalProperty);
        }

        public static void SetStretchHorizontal(DependencyObject element, object value)
        {
            element.SetValue(StretchHorizontalProperty, value);
        }

        public static bool GetStretchVertical(DependencyObject element)
        {
            return (bool)element.GetValue(StretchVerticalProperty);
        }

        public static void SetStretchVertical(DependencyObject element, object value)
        {
            element.SetValue(StretchVerticalProperty, value);
        }

        public static void DropDownPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            object dropDown = e.NewValue;
            ButtonBase element = o as ButtonBase;

            if (element != null && dropDown != null)
            {
                // Each new non-null value builds a fresh helper with its own popup.
                DropDownBehavior helper = new DropDownBehavior(element, dropDown);
                element.Click -= helper.OnClick;
                element.Click += helper.OnClick;
            }
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            ButtonBase element = sender as ButtonBase;

            if (element != null && DropDownBehavior.GetDropDown(element) != null)
            {
                this.popup.IsOpen = true;
                // Marking the routed event handled stops ordinary handlers further along the route
                // from also reacting to this click.
                e.Handled = true;
            }
        }
    }
}
