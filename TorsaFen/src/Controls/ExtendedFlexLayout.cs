/*
 * Renders a bound collection as FlexLayout children by instantiating ItemTemplate once for each
 * item whenever ItemsSource is replaced. The change callback discards all existing children and
 * rebuilds them. So only assigning a new ItemsSource refreshes the layout; adding to or removing
 * from the same collection in place does not.
 */
using System.Collections;
using Xamarin.Forms;

namespace TorsaFen.Meta.Controls
{
    public class ExtendedFlexLayout : FlexLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource),
                typeof(IEnumerable),
                typeof(ExtendedFlexLayout),
                null,
                BindingMode.OneWay,
                propertyChanged: OnItemsSourceChanged
                );

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate),
                typeof(DataTemplate),
                typeof(ExtendedFlexLayout),
                null);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Runs on each ItemsSource change; a null source just leaves the layout empty.
        /// </summary>
        static void OnItemsSourceChanged(BindableObject bindable,
            object oldVal, object newVal)
        {
            var items = newVal as IEnumerable;
            var control = (ExtendedFlexLayout)bindable;
            control.Children.Clear();
            if (items != null)
                foreach (var item in items)
                    control.Children.Add(
                        control.CreateChildView(item));
        }

        Xamarin.Forms.View CreateChildView(object item)
        {
            // ItemTemplate must be set before a non-empty ItemsSource arrives, or this
            // dereferences null. The template's content must be a View for the cast below.
            ItemTemplate.SetValue(BindingContextProperty, item);
            return (Xamarin.Forms.View)ItemTemplate.CreateContent();
        }
    }
}
