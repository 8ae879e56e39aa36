/*
 * Passes the MonitoramentoPage type to the AViewModel base and adds no state or commands of its
 * own.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Monitoramento;

namespace TorsaFen.Meta.ViewModel.Monitoramento
{
    public class MonitoramentoViewModel : AViewModel
    {
        public MonitoramentoViewModel() : base(typeof(MonitoramentoPage))
        {
        }
    }
}
