/*
 * Exception carrying only the message supplied where it is thrown.
 */
using System;

namespace TorsaFen.Meta.Excecao
{
    public class LicencaInvalidaMetaException : Exception
    {
        public LicencaInvalidaMetaException(String mensagem) : base(mensagem)
        {
        }
    }
}
