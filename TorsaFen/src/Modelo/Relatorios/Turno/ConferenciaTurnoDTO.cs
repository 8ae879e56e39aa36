/*
 * A row of a shift cash-check report. It can also act as a parent that holds two child lists of
 * the same type, ListaMovimentacao and ListaFinalizadora. It carries shift, user and date data,
 * plain, grouped and overall totals, informed amounts, differences, and an optional exchange rate.
 * Its money proxies prefix "R$ " and use two decimals.
 */
using TorsaFen.Meta.Modelo.Relatorios.Venda;
using System;
using System.Collections.Generic;

namespace TorsaFen.Meta.Modelo.Relatorios.Turno
{
    public class ConferenciaTurnoDTO
    {
        public string Turnos { set; get; }

        public List<long?> IdentificadoresTurnos { set; get; }

        public DateTime DataInicio { set; get; }

        public DateTime DataFinal { set; get; }

        public string Grupo { set; get; }

        public string Finalizadora { set; get; }

        public decimal Total { set; get; }

        public decimal TotalGrupo { set; get; }

        public decimal TotalGeral { set; get; }

        public decimal Diferenca { set; get; }

        public decimal TotalDiferenca { set; get; }

        public decimal Informado { set; get; }

        public decimal InformadoAgrupado { set; get; }

        public decimal TotalInformado { set; get; }

        public string UsuarioConferencia { set; get; }

        public DateTime DataConferencia { set; get; }

        public ETipoRelatorioGavetaDTO Relatorio { set; get; }

        public string VariavelPorTipo { get; set; }

        public string Observacoes { get; set; }

        public long? IdTurno { get; set; }

        public DateTime Entrada { get; set; }

        public DateTime Saida { get; set; }

        public long? CodigoUsuario { get; set; }

        public string Usuario { get; set; }

        public long? IdFechamento { get; set; }

        public string Resultado { get; set; }

        public List<ConferenciaTurnoDTO> ListaMovimentacao { get; set; }

        public List<ConferenciaTurnoDTO> ListaFinalizadora { get; set; }

        public decimal? ValorCotacao { get; set; }

        public string DiaDaSemana
        {
            // Always returns the fixed label PERÍODO, whatever dates are stored.
            get
            {
                return "PERÍODO";
            }
        }

        public string TotalProxy
        {
            // No culture is passed, so ToString falls back to the thread's current culture; for
            // example, Total 1500 gives R$ 1.500,00 under pt-BR.
            get { return "R$ " + this.Total.ToString("N2"); }
        }

        public string TotalGrupoProxy
        {
            get { return "R$ " + this.TotalGrupo.ToString("N2"); }
        }

        public string TotalInformadoProxy
        {
            get { return "R$ " + this.TotalInformado.ToString("N2"); }
        }

        public string TotalDiferencaProxy
        {
            get { return "R$ " + this.TotalDiferenca.ToString("N2"); }
        }
    }
}
