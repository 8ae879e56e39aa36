/*
 * Turns a notification's JSON text into the detail type for its kind and passes it to that kind's
 * repository in ArquivosSistema.Instancia.Banco.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios.Enum;
using Newtonsoft.Json;

namespace TorsaFen.Meta.Controller
{
    public class ControllerNotificacaoDetalhe
    {
        /// <summary>
        /// Only Afericoes, ContasPagar and EstoqueMinimo are handled; any other type is ignored
        /// without error.
        /// </summary>
        public static void ArmazenarNotificacao(ETipoNotificacaoMobile tipoNotificacao, string entidade)
        {
            switch (tipoNotificacao)
            {
                case ETipoNotificacaoMobile.Afericoes:
                    CriarDetalheAfericoes(entidade);
                    break;
                case ETipoNotificacaoMobile.ContasPagar:
                    CriarDetalheContasPagar(entidade);
                    break;
                case ETipoNotificacaoMobile.EstoqueMinimo:
                    CriarDetalheEstoqueMinimo(entidade);
                    break;
            }
        }

        /// <summary>
        /// Because this is async void, ArmazenarNotificacao returns before the save completes, and
        /// an exception here is not delivered to its caller.
        /// </summary>
        private static async void CriarDetalheAfericoes(string entidade)
        {
            AfericaoDetalhe detalhe = JsonConvert.DeserializeObject<AfericaoDetalhe>(entidade);
            await ArquivosSistema.Instancia.Banco.RepositorioAfericao.SalvaNotificacao(detalhe);
        }

        /// <summary>
        /// Synchronous; the repository call is made without await.
        /// </summary>
        private static void CriarDetalheContasPagar(string entidade)
        {
            ContasPagarDetalhe detalhe = JsonConvert.DeserializeObject<ContasPagarDetalhe>(entidade);
            ArquivosSistema.Instancia.Banco.RepositorioContasPagar.SalvaNotificacao(detalhe);
        }

        /// <summary>
        /// Same pattern as CriarDetalheAfericoes, applied to minimum-stock details.
        /// </summary>
        private static async void CriarDetalheEstoqueMinimo(string entidade)
        {
            EstoqueMinimoDetalhe detalhe = JsonConvert.DeserializeObject<EstoqueMinimoDetalhe>(entidade);
            await ArquivosSistema.Instancia.Banco.RepositorioEstoqueMinimo.SalvaNotificacao(detalhe);
        }
    }
}
