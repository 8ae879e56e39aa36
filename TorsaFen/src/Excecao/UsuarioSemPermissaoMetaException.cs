/*
 * Exception with no message or data; the base default message applies.
 */
using System;

namespace TorsaFen.Meta.Excecao
{
    public class UsuarioSemPermissaoMetaException : Exception
    {
        public UsuarioSemPermissaoMetaException()
        {
        }
    }
}
