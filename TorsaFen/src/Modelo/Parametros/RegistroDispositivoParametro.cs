using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo.Enumerable;
using System;

namespace TorsaFen.Meta.Modelo.Parametros
{
    /// <summary>
    /// Representa a classe dos Parametros a serem serializados
    /// </summary>
    public class RegistroDispositivoParametro
    {
        /// <summary>
        /// Representa o get e o set da propriedade do Token do Dispositivo
        /// </summary>
        public string TokenDisp { get; set; }

        /// <summary>
        /// Representa o get e o set da propriedade da Guid do Dispositivo
        /// </summary>
        public string GuidDisp { get; set; }
    }
}
