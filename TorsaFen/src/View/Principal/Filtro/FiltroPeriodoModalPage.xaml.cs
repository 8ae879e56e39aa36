/*
 * Shows a popup where the user picks a start and an end date to filter the home view. Confirming
 * closes every open popup, keeps the picked dates in DataInicio and DataTermino, and hands them to
 * HomeViewModel.CarregarFiltroPeriodo. Tapping the background or the close image only closes the
 * popups. Any error while closing or loading is shown in an alert.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Util;
using TorsaFen.Meta.ViewModel.Principal;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal.Filtro
{
    public partial class FiltroPeriodoModalPage : PopupPage
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataTermino { get; set; }
        public HomeViewModel ViewModel { get; set; }

        /// <summary>
        /// DataInicio and DataTermino are still null while the constructor runs, because an object
        /// initializer would set them only afterwards, so both pickers start at today's date.
        /// </summary>
        public FiltroPeriodoModalPage(HomeViewModel viewModel)
        {
            this.ViewModel = viewModel;
            InitializeComponent();
            this.dpDataFinal.Date = DataTermino ?? DateTime.Today;
            this.dpDataInicial.Date = DataInicio ?? DateTime.Today;
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            // Returning false stops the plugin's own dismissal; the close itself goes
            // through CloseAllPopup so every stacked popup is removed.
            return false;
        }

        private async void CloseAllPopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            catch (Exception ex)
            {

                await DisplayAlert("ERRO", "Ocorreu um erro ao fechar o formulário. \n\nMotivo: " + ex.Message, "ENTENDI");
            }
        }

        private void CloseImage_Clicked(object sender, EventArgs e)
        {
            CloseAllPopup();
        }

        /// <summary>
        /// The popups are closed first, then the dates are stored and loaded. The range is passed
        /// exactly as picked, with no check that the start comes before the end.
        /// </summary>
        private async void EventoFiltrarPeriodo(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync(true);

                this.DataInicio = this.dpDataInicial.Date;
                this.DataTermino = this.dpDataFinal.Date;

                await this.ViewModel.CarregarFiltroPeriodo(this.dpDataInicial.Date, this.dpDataFinal.Date);
            }
            catch (Exception ex)
            {
                
                await DisplayAlert("ERRO", "Ocorreu um erro ao selecionar o período. \n\nMotivo: "+ex.Message, "ENTENDI");
            }
          
        }
    }
}
