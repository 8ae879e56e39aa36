/*
 * Client for shift reports. Both methods serialize an anonymous object to JSON and post it by
 * operation name through ExecutaOperacaoServidorPost with a ten-minute timeout.
 * TratarRetornoOperacao deserializes the reply. Each call owns its HttpClient, so nothing is
 * shared between calls.
 */
using TorsaFen.Meta.Cliente.Implementacao;
using TorsaFen.Meta.Cliente.Interface.Relatorios.Turnos;
using TorsaFen.Meta.Modelo.Relatorios.Turno;
using TorsaFen.Meta.ViewModel.Relatorios.Turno;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao.Relatorios
{
    public class ClienteRelatoriosTurno : ClienteBase, IClienteRelatoriosTurno
    {
        /// <summary>
        /// turnos is a single string sent as is; the anonymous object's property names IdEmpresa
        /// and Turnos are the JSON keys.
        /// </summary>
        public async Task<IList<ConferenciaTurnoDTO>> ObterConferenciaTurno(long idEmpresa, string turnos)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                string jsonObject = JsonConvert.SerializeObject(new { IdEmpresa = idEmpresa, Turnos = turnos });

                httpClient.Timeout = TimeSpan.FromMinutes(10);
                var httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterDadosConferenciaTurno", jsonObject);
                return await TratarRetornoOperacao<IList<ConferenciaTurnoDTO>>(httpResponse);
            }
        }
        public async Task<IList<TurnoDTO>> ObterTurnoPorPeriodo(long idEmpresa, DateTime dataInicio, DateTime dataTermino)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                // Dropping the time makes both ends midnight of their days, so a 17:40 input
                // becomes 00:00 of the same day.
                var dataInicioSemHora = new DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dataTerminoSemHora = new DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);
                string jsonObject = JsonConvert.SerializeObject(new { IdEmpresa = idEmpresa, DataInicio = dataInicioSemHora, DataTermino = dataTerminoSemHora });

                httpClient.Timeout = TimeSpan.FromMinutes(10);
                var httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterTurnosPorPeriodo", jsonObject);
                return await TratarRetornoOperacao<IList<TurnoDTO>>(httpResponse);
            }
        }
    }
}
