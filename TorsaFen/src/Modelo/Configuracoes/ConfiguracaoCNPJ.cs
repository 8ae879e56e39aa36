/*
 * CNPJProxy is recomputed from CNPJ through Util.Util.GeraMascaraCpfOuCnpj on every read and is
 * never stored.
 */
using TorsaFen.Meta.Util;
using System;

namespace TorsaFen.Meta.Modelo.Configuracoes
{
    public class ConfiguracaoCNPJ
    {
        public String CNPJ { get; set; }
        public String CNPJProxy
        {
            get
            {
                return Util.Util.GeraMascaraCpfOuCnpj(this.CNPJ);
            }
        }
    }
}
