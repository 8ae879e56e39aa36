/*
 * Declares menu commands and an option collection, but its constructor only passes MainPage's type
 * to the base and assigns none of them.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Principal;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Principal
{
    public class MenuViewModel : AViewModel, INotifyPropertyChanged
    {
        #region Propriedades
        public Command ComandoSair { get; }
        public Command ComandoTrocarEmpresa { get; }
        public Command ComandoMostraSobre { get; }
        public Command<OpcaoMenuPrincipal> ComandoSelecionarMenu { get; set; }
        public ObservableCollection<OpcaoMenuPrincipal> OpcoesMenuPrincipal { get; set; }
        #endregion

        #region Construtor

        /// <summary>
        /// No command or collection is created here, so each of these properties is null after
        /// construction.
        /// </summary>
        public MenuViewModel() : base(typeof(MainPage))
        {
        }
        #endregion
    }
}
