/*
 * Extends Entry with a bindable IsNumeric flag that defaults to false and binds one-way. Nothing
 * in this class reads the flag itself.
 */
using Xamarin.Forms;

namespace TorsaFen.Meta.Controls
{
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty IsNumericProperty =
      BindableProperty.Create("IsNumeric",
        typeof(bool),
        typeof(Entry),
        false,
        BindingMode.OneWay);
        public bool IsNumeric
        {
            get { return (bool)GetValue(IsNumericProperty); }
            set { SetValue(IsNumericProperty, value); }
        }    
    }
}
