/*
 * Holds shift data with display strings. A DataSaida equal to DateTime.MinValue means the shift is
 * still open and is shown as "ABERTO". Dates use the "dd/MM/yyyy HH:mm" pattern.
 */
using System;

namespace TorsaFen.Meta.ViewModel.Relatorios.Turno
{
    public class TurnoDTO
    {
        public String NomeUsuario { get; set; }
        public long? IdTurno { get; set; }
        public long? IdFechamentoTurno { get; set; }
        public DateTime DataEntrada { get; set; }
        public DateTime DataSaida { get; set; }
        public long? IdEmpresa { get; set; }
        public bool Selecionado { get; set; }

        public String PegarDescricaoCompleta
        {
            get
            {
                // Name, entry time and exit time joined with " - " and " a ", using "ABERTO" when
                // there is no exit.
                return NomeUsuario + " - " + DataEntrada.ToString("dd/MM/yyyy HH:mm") + " a " + (DataSaida.Equals(DateTime.MinValue) ? "ABERTO" : DataSaida.ToString("dd/MM/yyyy HH:mm"));
            }
        }

        public String EntradaProxy
        {
            get
            {
                return DataEntrada.ToString("dd/MM/yyyy HH:mm");
            }
        }

        public String SaidaProxy
        {
            get
            {
                return (DataSaida.Equals(DateTime.MinValue) ? "ABERTO" : DataSaida.ToString("dd/MM/yyyy HH:mm"));
            }
        }
    }
}
