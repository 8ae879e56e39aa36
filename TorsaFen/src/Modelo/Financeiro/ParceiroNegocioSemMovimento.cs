/*
 * Plain record of a partner's id, name and sequence number, with no logic.
 */
using System;

namespace TorsaFen.Meta.Modelo.Financeiro
{
    public class ParceiroNegocioSemMovimento
    {
        public Int64 Id { get; set; }
        public String NomeRazao { get; set; }
        public Int32 Sequencia { get; set; }
    }
}
