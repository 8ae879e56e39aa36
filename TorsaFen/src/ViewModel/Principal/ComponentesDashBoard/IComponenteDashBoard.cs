/*
 * Contract for a dashboard component. It holds the user, clears its data, and loads asynchronously
 * for a date range, receiving its parent HomeViewModel.
 */
using TorsaFen.Meta.Modelo;
using System;
using System.Threading.Tasks;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    public interface IComponenteDashBoard
    {
        IUsuario Usuario { get; set; }
        void LimparDados();
        Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino);
    }
}
