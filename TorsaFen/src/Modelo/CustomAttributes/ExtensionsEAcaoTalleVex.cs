/*
 * Maps EAcaoTalleVex members to and from the Type named in their TypeAttribute, using reflection.
 * The forward lookup reads the attribute from the member's field. The reverse lookup walks every
 * member except None, returns the first whose attribute type equals the given one, and falls back
 * to None. Nothing is cached, so each reverse call repeats the reflection for every member.
 */
using TorsaFen.Meta.Modelo.Enumeradores;
using System;
using System.Collections.Generic;

namespace TorsaFen.Meta.Modelo.CustomAttributes
{
    public static class ExtensionsEAcaoTalleVex
    {
        public static Type GetTypeAcao(this EAcaoTalleVex enumerator)
        {
            Type tipo = null;
            // A value that matches no named member, such as an undefined number, finds no field,
            // so null is returned.
            System.Reflection.FieldInfo fi = enumerator.GetType().GetField(enumerator.ToString());
            if (fi != null)
            {
                object[] atributos = fi.GetCustomAttributes(typeof(TypeAttribute), false);

                if (atributos.Length > 0)
                {
                    tipo = ((TypeAttribute)atributos[0]).Tipo;
                }

                return tipo;
            }

            return null;
        }

        public static EAcaoTalleVex GetTypeAcao(this Type tipoAcao)
        {
            foreach (EAcaoTalleVex acao in ObterTodasAcoes())
            {
                Type tipo = GetTypeAcao(acao);
                if (tipo != null && tipo == tipoAcao)
                    return acao;
            }

            return EAcaoTalleVex.None;
        }

        private static IList<EAcaoTalleVex> ObterTodasAcoes()
        {
            IList<EAcaoTalleVex> acoes = new List<EAcaoTalleVex>();

            var values = typeof(EAcaoTalleVex).GetFields();
            EAcaoTalleVex tipo = EAcaoTalleVex.None;

            foreach (var val in values)
            {
                // GetFields also returns the enum's instance field value__, which needs a target.
                // Reading it from None yields None, so it is filtered out together with the real
                // None member.
                var tipoEnumerado = (EAcaoTalleVex)val.GetValue(tipo);

                if (!EAcaoTalleVex.None.Equals(tipoEnumerado))
                    acoes.Add(tipoEnumerado);
            }

            return acoes;
        }
    }

    public sealed class TypeAttribute : Attribute
    {
        public Type Tipo { get; set; }

        public TypeAttribute()
        {
        }
    }
}
