/*
 * Holds one AprovacaoLancamento for the details modal: the constructor hands the modal page type
 * to the AViewModel base, and the caller fills Lancamento after creating it.
 */
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Financeiro;

namespace TorsaFen.Meta.ViewModel.Financeiro
{
    public class AprovacaoLancamentoDetalhesModalViewModel : AViewModel
    {

        #region :: Constructor
        public AprovacaoLancamentoDetalhesModalViewModel() : base(typeof(AprovacaoLancamentoDetalhesModalPage))
        {

        }
        #endregion :: Constructor

        #region :: Loads Targets 
        public AprovacaoLancamento Lancamento { get; set; }

        #endregion :: Loads Targets 
    }
}
