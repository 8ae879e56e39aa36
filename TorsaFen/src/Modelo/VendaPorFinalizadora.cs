using System.Globalization;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Utilitarios.Extensions;

namespace TorsaFen.Meta.Modelo
{
    public class VendaPorFinalizadora
    {
        public decimal Total { get; set; }

        public decimal Quantidade { get; set; }

        public ETipoTitulo TipoTitulo { get; set; }

        public float Porcentagem { get; set; }

        public string TotalProxy
        {
            // The currency prefix goes before the formatted number, so 1234.5 shows as "R$
            // 1.234,50" under pt-BR.
            get { return "R$ " + this.Total.ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string TipoTituloProxy
        {
            get
            {
                return ETipoTitulo.Todos.Equals(this.TipoTitulo)
                    ? "Ops, não existem vendas" : this.TipoTitulo.GetDescription();
            }
        }

        public string CorTipoPrecoProxy
        {
            // Colour comes from the category attribute on the enum value.
            get { return this.TipoTitulo.GetCategory(); }
        }

        public string PorcentagemProxy
        {
            // Porcentagem is a float, so small rounding can show in the last decimal.
            get { return this.Porcentagem.ToString("N2", CultureInfo.CurrentCulture) + "%"; }
        }

        public string ImagemProxy
        {
            get
            {
                // Several payment types share an icon; any type not listed, including new ones,
                // gets the cash icon.
                switch (this.TipoTitulo)
                {
                    case ETipoTitulo.Todos:
                        return "informacao.png";
                    case ETipoTitulo.Prazo:
                        return "finalizadora_prazo.png";
                    case ETipoTitulo.RecebimentoDinheiro:
                    case ETipoTitulo.Cortesia:
                        return "finalizadora_dinheiro.png";
                    case ETipoTitulo.ChequeParceiroRecebido:
                    case ETipoTitulo.ChequeParceiroBaixado:
                    case ETipoTitulo.ChequeTerceiroTroco:
                        return "finalizadora_cheque.png";
                    case ETipoTitulo.Cartao:
                        return "finalizadora_cartao.png";
                    default:
                        return "finalizadora_dinheiro.png";
                }
            }
        }
    }
}
