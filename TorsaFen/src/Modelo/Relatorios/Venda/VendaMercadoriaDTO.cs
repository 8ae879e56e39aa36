/*
 * A serializable sales row for a product, group or subgroup within a company. It holds quantity,
 * value, cost, profit and share figures, a ranking position and colour, and an optional nested
 * list of rows of the same type. The proxies show null numbers as zero through GetValueOrDefault.
 * Several proxies change their text when the merchandise type is fuel: the quantity label becomes
 * LITROS, and the description comes from Descricao instead of the subgroup name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Utilitarios.Extensions;

namespace TorsaFen.Meta.Modelo.Relatorios.Venda
{
    [Serializable]
    public class VendaMercadoriaDTO
    {
        public long? IdEmpresa { get; set; }

        public string NomeEmpresa { get; set; }

        public long? IdGrupo { get; set; }

        public long? IdSubGrupo { get; set; }

        public long? IdMercadoria { get; set; }

        public string NomeGrupo { get; set; }

        public string NomeSubGrupo { get; set; }

        public DateTime? DataMovimentacao { get; set; }

        public string Descricao { get; set; }

        public decimal? Participacao { get; set; }

        public decimal? Quantidade { get; set; }

        public decimal? Valor { get; set; }

        public decimal? LucroBruto { get; set; }

        public ETipoMercadoria? TipoMercadoria { get; set; }

        public decimal? TotalCustoMedio { get; set; }

        public decimal? LucroPercentual { get; set; }

        public int Posicao { get; set; }

        public string Cor { get; set; }

        public int? QuantidadeAbastecimentos { get; set; }

        public long IdDocumento { get; set; }

        public IList<VendaMercadoriaDTO> ListaVendas { get; set; }

        public string ValorProxy
        {
            get { return "TOTAL: R$ " + this.Valor.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string LucroBrutoProxy
        {
            // Unlike ValorProxy there is no space after R$, giving text such as LUCRO: R$1.234,50.
            get { return "LUCRO: R$" + this.LucroBruto.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string LucroPercentualProxy
        {
            get { return "LUCRO: " + this.LucroPercentual.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture) + "%"; }
        }

        public string DescricaoProxy
        {
            // The nullable type is boxed for Equals. A null type is never equal to Combustivel, so
            // rows with no type show NomeSubGrupo.
            get { return ETipoMercadoria.Combustivel.Equals(this.TipoMercadoria) ? this.Descricao : this.NomeSubGrupo; }
        }

        public string QuantidadeProxy
        {
            get
            {
                // The label depends on the same fuel test as DescricaoProxy. A null quantity
                // prints as 0,000 under pt-BR.
                return (ETipoMercadoria.Combustivel.Equals(this.TipoMercadoria) ? "LITROS: " : "QUANTIDADE: ") +
                    this.Quantidade.GetValueOrDefault().ToString("N3", CultureInfo.CurrentCulture);
            }
        }

        public string ParticipacaoProxy
        {
            get { return "PARTICIPAÇÃO: " + this.Participacao.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture) + "%"; }
        }

        public string TotalCustoMedioProxy
        {
            get { return "CUSTO: R$" + this.TotalCustoMedio.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string DescricaoDashboardProxy
        {
            // A null, empty or whitespace-only Descricao is read as having no entries. The same
            // test switches ImagemProxy to the information icon.
            get { return !string.IsNullOrWhiteSpace(this.Descricao) ? this.Descricao : "Ops, não existem lançamentos"; }
        }

        public string LitrosDashboardProxy
        {
            get { return this.Quantidade.GetValueOrDefault().ToString("N3", CultureInfo.CurrentCulture) + " LTs"; }
        }

        public string ValorDashboardProxy
        {
            get { return "R$ " + this.Valor.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string ImagemProxy
        {
            get { return !string.IsNullOrWhiteSpace(this.Descricao) ? "finalizadora_dinheiro.png" : "informacao.png"; }
        }

        public string ProsicaoProxy
        {
            // Position 4 gets a trailing ellipsis; for example, 3 gives 3º and 4 gives 4º...
            get { return this.Posicao + (this.Posicao == 4 ? "º..." : "º"); }
        }
    }
}
