/*
 * Exception that always carries the same fixed message; callers cannot pass their own.
 */
using System;

namespace TorsaFen.Meta.Excecao
{
    public class SemCnpjConfiguracaoMetaException : Exception
    {
        public SemCnpjConfiguracaoMetaException() : base("Informe ao menos um CNPJ para continuar a operação.")
        {
        }
    }
}
