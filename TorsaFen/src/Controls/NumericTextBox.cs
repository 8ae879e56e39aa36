using Xamarin.Forms;

namespace TorsaFen.Meta.Controls
{
    /// <summary>
    /// Campo de texto do novo preço na troca de preço dos combustíveis.
    /// </summary>
    public class NumericTextBox : Entry
    {
    }
}
