using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace TorsaFen.Meta.Utilitarios.Extensions
{
    using Enum = System.Enum;

    public static class ExtensionsEnum
    {
        /// <summary>
        /// Obtém a Descrição do valor do Atributo 'Description' do Enumerador. Caso não exista, retorna o nome do valor do Enumerador.
        /// </summary>
        /// <param name="en">(THIS) Enumerador.</param>
        /// <example> 
        /// string nomeEnumeradorComDescricao = ((Computador)Computador.Intel).GetDescription();
        /// </example>
        public static string GetDescription(this Enum en)
        {
            // Returns null only for a null enum, or a value with no named field, such as an
            // undefined number or a combination of flags.
            FieldInfo fieldInfo = en?.GetType()?.GetField(en.ToString());
            if (fieldInfo != null)
            {
                var attrs = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attrs != null && attrs.Length > 0 ? ((DescriptionAttribute)attrs[0]).Description : en.ToString();
            }
            return null;
        }

        /// <summary>
        /// Obtém a Categoria do valor do Atributo 'Category' do Enumerador. Caso não exista, retorna o nome do valor do Enumerador.
        /// </summary>
        /// <param name="en">(THIS) Enumerador.</param>
        /// <example> 
        /// string categoriaDoEnunmerador = ((Computador)Computador.AMD).GetCategory();
        /// </example>
        public static string GetCategory(this Enum en)
        {
            FieldInfo fieldInfo = en?.GetType()?.GetField(en.ToString());
            if (fieldInfo != null)
            {
                var attrs = fieldInfo.GetCustomAttributes(typeof(CategoryAttribute), false);
                return attrs != null && attrs.Length > 0 ? ((CategoryAttribute)attrs[0]).Category : en.ToString();
            }
            return null;
        }

        /// <summary>
        /// Identifica se um flag de enumerado está contido em outro.        
        /// </summary>
        /// <param name="contendo">Enumerado que pode conter o "contido"</param>
        /// <param name="contido">Enumerador que pode estar contido no "contendo"</param>
        public static bool Contem(this Enum contendo, Enum contido)
        {
            if (contendo == null || contido == null)
                return false;
            // Values of different enum types never count as contained, even when their numbers
            // match.
            if (!contendo.GetType().Equals(contido.GetType()))
                return false;
            var valorContendo = Convert.ToInt64(contendo);
            var valorContido = Convert.ToInt64(contido);
            // Bitwise check, e.g. 0b0110 contains 0b0100 but not 0b0101. A zero flag is contained
            // in every value.
            return ((valorContendo & valorContido) == valorContido);
        }

        /// <summary>
        /// Converte um enumerador flag em uma lista de enumeradores não flag.
        /// </summary>
        /// <param name="enumerator">Tipo de enumerador flag a ter os itens identificados.</param>
        public static IEnumerable<Enum> ConverterParaListaOpcoesFlags(this Enum enumerator)
        {
            var retorno = new List<Enum>();
            foreach (Enum item in Enum.GetValues(enumerator.GetType()))
                if (enumerator.Contem(item))
                    retorno.Add(item);
            return retorno;
        }
    }
}
