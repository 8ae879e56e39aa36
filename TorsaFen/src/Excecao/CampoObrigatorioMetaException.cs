/*
 * Exception whose only state is the message given by the thrower.
 */
using System;

namespace TorsaFen.Meta.Excecao
{
    public class CampoObrigatorioMetaException : Exception
    {
        public CampoObrigatorioMetaException(String mensagem) : base(mensagem)
        {
        }
    }
}
