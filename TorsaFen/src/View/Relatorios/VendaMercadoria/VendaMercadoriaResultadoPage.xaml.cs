/*
 * Stripes list cells by flipping a shared flag each time a cell appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaMercadoriaResultadoPage : ContentPage
    {
        public VendaMercadoriaResultadoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stripes follow appearance order, not item index, so cells shown again by scrolling may
        /// switch colour.
        /// </summary>
        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            ViewCell viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                if (isRowEven)
                {
                    viewCell.View.BackgroundColor = Color.LightGray;

                }
                else
                {
                    viewCell.View.BackgroundColor = corOriginal;
                }
            }

            // Flips even without a view, so such cells still count in the alternation.
            isRowEven = !isRowEven;
        }

        /// <summary>
        /// Starts false, so the first cell to appear gets corOriginal.
        /// </summary>
        private bool isRowEven { get; set; }
        private Color corOriginal { get; set; }
    }
}
