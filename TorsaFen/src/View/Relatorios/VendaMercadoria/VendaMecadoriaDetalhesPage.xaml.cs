/*
 * Sales report detail page whose list cells get alternating backgrounds: each cell's appearing
 * event paints it light gray or the stored original color, depending on a shared parity flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaMecadoriaDetalhesPage : ContentPage
    {
        public VendaMecadoriaDetalhesPage()
        {
            InitializeComponent();
        }
        bool isRowEven { get; set; }
        Color corOriginal { get; set; }
        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                if (corOriginal != null)
                {
                    if (isRowEven)
                        viewCell.View.BackgroundColor = Color.LightGray;
                    else
                        viewCell.View.BackgroundColor = corOriginal;
                }
            }
            // Flipped on every appearance, even without a view, so stripes follow the order cells
            // appear rather than their list position.
            isRowEven = !isRowEven;
        }
    }
}
