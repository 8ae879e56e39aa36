/*
 * Pairs a mobile notification type with an untyped entity object carried alongside it.
 */
using System;
using TorsaFen.Meta.Utilitarios.Enum;

namespace TorsaFen.Meta.Modelo.Notificacoes
{
    public class InformacoesNotificacao
    {
        public ETipoNotificacaoMobile Tipo { get; set; }

        public Object Entidade { get; set; }
    }
}
