/*
 * Declares asynchronous shift reports for one company: a check by turnos, and a TurnoDTO listing
 * over a date range.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Relatorios.Turno;
using TorsaFen.Meta.ViewModel.Relatorios.Turno;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios.Turnos
{
    public interface IClienteRelatoriosTurno
    {
        /// <summary>
        /// turnos arrives as a single string, not as a collection of ids.
        /// </summary>
        Task<IList<ConferenciaTurnoDTO>> ObterConferenciaTurno(long idEmpresa, string turnos);
        Task<IList<TurnoDTO>> ObterTurnoPorPeriodo(long idEmpresa, DateTime dataInicio, DateTime dataTermino);
    }
}
