/*
 * Static string helpers: an eight-character day token and a thirteen-character activation key,
 * both closed by GetChecksum's two-hex-digit additive checksum; CNPJ check-digit validation; phone
 * and CPF/CNPJ masks built on RemoveMascara; and joining id lists into comma-separated text. Each
 * generator pairs with a validator that reads the same fixed positions back and compares them with
 * today's date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorsaFen.Meta.Utilitarios.Extensions
{
    public static class ExtensionsString
    {
        /// <summary>
        /// Built anew on every access. Keys 1 to 31 cover days and 1 to 12 cover months, so each
        /// date part becomes one character. ValidarToken reverses the lookup by value.
        /// </summary>
        private static IDictionary<int, char> ChaveToken
        {
            get
            {
                return new Dictionary<int, char>()
                {
                    { 0, 'A'},
                    { 1, 'B'},
                    { 2, 'C'},
                    { 3, 'D'},
                    { 4, 'E'},
                    { 5, 'F'},
                    { 6, 'G'},
                    { 7, 'H'},
                    { 8, 'I'},
                    { 9, 'J'},
                    { 10, 'K'},
                    { 11, 'L'},
                    { 12, 'M'},
                    { 13, 'N'},
                    { 14, 'O'},
                    { 15, 'P'},
                    { 16, 'Q'},
                    { 17, 'R'},
                    { 18, 'T'},
                    { 19, 'U'},
                    { 20, 'V'},
                    { 21, 'X'},
                    { 22, 'W'},
                    { 23, 'Y'},
                    { 24, 'Z'},
                    { 25, '1'},
                    { 26, '2'},
                    { 27, '3'},
                    { 28, '4'},
                    { 29, '5'},
                    { 30, '6'},
                    { 31, '7'}
                };
            }
        }

        public static string GerarToken()
        {
            var dia = ChaveToken[DateTime.Now.Day];
            var mes = ChaveToken[DateTime.Now.Month];
            // Next(0, 9999) yields 0 to 9998. Padding to four digits keeps the content at exactly
            // six characters.
            var aleatorio = new Random().Next(0, 9999);

            var conteudo = aleatorio.ToString().PadLeft(4, '0') + dia + mes;

            // Example: random 42 on day 5 of month 3 gives content 0042FD. Its bytes
            // 48+48+52+50+70+68 = 336 wrap to 80, which is hex 50, so the token is 0042FD50.
            var checksum = GetChecksum(conteudo);
            return conteudo + checksum;
        }

        public static string GetChecksum(this string dados)
        {
            var chars = dados.ToCharArray();
            byte result = 0;
            for (var i = 0; i < chars.Length; i++)
            {
                // Adds the first UTF-8 byte of each character into a byte, which wraps modulo 256
                // in the default unchecked context. The hex result is therefore at most FF, and
                // PadLeft keeps it at two digits.
                result += Encoding.UTF8.GetBytes(chars[i].ToString())[0];
            }

            return result.ToString("X").PadLeft(2, '0');
        }

        public static bool ValidarToken(this string token)
        {
            var conteudo = token.Substring(0, 6);
            var camposChecksum = GetChecksum(conteudo);

            var checksum = token.Substring(6, 2);

            // A character not among the values gives key 0, and the DateTime constructor then
            // throws for day or month 0.
            var dia = ChaveToken.FirstOrDefault(x => x.Value.Equals(Convert.ToChar(conteudo.Substring(4, 1)))).Key;
            var mes = ChaveToken.FirstOrDefault(x => x.Value.Equals(Convert.ToChar(conteudo.Substring(5, 1)))).Key;

            // Uses the current year, so a token validates only on the same day and month it was
            // generated.
            var dataProxima = new DateTime(DateTime.Now.Year, mes, dia);

            return camposChecksum == checksum && DateTime.Today == dataProxima;
        }

        /// <summary>
        /// Any exception is turned into false by the catch, for example a non-digit left after
        /// RemoveMascara that makes int.Parse throw.
        /// </summary>
        public static bool ValidaCnpj(this string cnpj)
        {
            try
            {
                if (string.IsNullOrEmpty(cnpj))
                {
                    return false;
                }

                cnpj = RemoveMascara(cnpj);

                if (cnpj.Length != 14 || cnpj.Equals("00000000000000"))
                {
                    return false;
                }

                // Example with base 123456780001: the first weighted sum is 222, 222 % 11 = 2, so
                // the first digit is 11 - 2 = 9. With 9 appended, the second sum is 237 with
                // remainder 6, giving digit 5, so only a number ending in 95 passes.
                int[] digito1 = new int[12] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
                int[] digito2 = new int[13] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
                int soma, resto;
                string digito;
                string tempCnpj = cnpj.Substring(0, 12);
                soma = 0;
                for (int i = 0; i < 12; i++)
                {
                    soma += int.Parse(tempCnpj[i].ToString()) * digito1[i];
                }

                resto = (soma % 11);
                // A remainder of 0 or 1 gives check digit 0. Otherwise the digit is 11 minus the
                // remainder, from 1 to 9.
                if (resto < 2)
                    resto = 0;
                else
                    resto = 11 - resto;

                digito = resto.ToString();
                tempCnpj = tempCnpj + digito;
                soma = 0;
                for (int i = 0; i < 13; i++)
                {
                    soma += int.Parse(tempCnpj[i].ToString()) * digito2[i];
                }

                resto = (soma % 11);
                if (resto < 2)
                {
                    resto = 0;
                }
                else
                {
                    resto = 11 - resto;
                }


                digito = digito + resto;

                return cnpj.EndsWith(digito, StringComparison.Ordinal);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static string GerarAtivacao()
        {
            var dataAtual = DateTime.Today;

            // Layout: two hex digits of day, a random digit 0 to 8, two hex digits of month, a
            // random digit, four hex digits of year, a random digit, then the checksum, thirteen
            // characters in all. For example, day 15 and month 12 start the key as 0F, a random
            // digit, then 0C.
            var diaConteudo = dataAtual.Day.ToString("X").PadLeft(2, '0');
            var dia = new Random().Next(9);

            var mesConteudo = dataAtual.Month.ToString("X").PadLeft(2, '0');
            var mes = new Random().Next(9);

            var anoConteudo = dataAtual.Year.ToString("X").PadLeft(4, '0');
            var ano = new Random().Next(9);

            var conteudoBase = diaConteudo + dia + mesConteudo + mes + anoConteudo + ano;

            var checksum = GetChecksum(conteudoBase);

            return conteudoBase + checksum;
        }

        public static bool ValidarAtivacao(this string chave, bool ativacao)
        {
            try
            {
                // The checksum covers everything but the last two characters. A key shorter than
                // two characters throws here and returns false through the catch.
                var conteudo = chave.Substring(0, chave.Length - 2);
                var checksum = chave.Substring(chave.Length - 2, 2);

                var checksumCalc = GetChecksum(conteudo);

                if (checksumCalc == checksum)
                {
                    // Positions 2 and 5 hold the random digits and are skipped. Day, month and
                    // year are read back from the hex fields starting at 0, 3 and 6.
                    var dia = int.Parse(chave.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                    var mes = int.Parse(chave.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                    var ano = int.Parse(chave.Substring(6, 4), System.Globalization.NumberStyles.HexNumber);


                    var dataAtivacao = new DateTime(ano, mes, dia);

                    // On activation, only a key made today is accepted. Otherwise the key stays
                    // valid up to and including two months after its date.
                    if (ativacao)
                    {
                        if (dataAtivacao != DateTime.Today)
                        {
                            return false;
                        }

                    }
                    else
                    {
                        if (dataAtivacao.AddMonths(2) < DateTime.Today)
                        {
                            return false;
                        }
                    }

                    return true;

                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsNull(this object objeto)
        {
            return objeto == null;
        }

        public static bool IsNotNull(this object objeto)
        {
            return !objeto.IsNull();
        }

        public static string GerarTextoComOsIdentificadoresDivididosPorVirgula(this IEnumerable<long> identificadores)
        {
            // Null or empty input gives an empty string. Otherwise the numbers become text and the
            // string overload joins them with a comma and a space.
            if (identificadores.IsNotNull() && identificadores.Count() > 0)
            {
                return identificadores.Select(x => x.ToString()).GerarTextoComOsIdentificadoresDivididosPorVirgula();
            }

            return string.Empty;
        }

        public static string GerarTextoComOsIdentificadoresDivididosPorVirgula(this IEnumerable<int> identificadores)
        {
            if (identificadores.IsNotNull() && identificadores.Count() > 0)
            {
                return identificadores.Select(x => x.ToString()).GerarTextoComOsIdentificadoresDivididosPorVirgula();
            }

            return string.Empty;
        }

        public static string GerarTextoComOsIdentificadoresDivididosPorVirgulaNativo(this IEnumerable<long?> identificadores)
        {
            if (identificadores.IsNotNull() && identificadores.Count() > 0)
            {
                // Joins with a bare comma and no space. string.Join writes null elements as empty
                // text, so {1, null, 3} becomes 1,,3.
                return string.Join(",", identificadores);
            }

            return string.Empty;
        }

        public static string GerarTextoComOsIdentificadoresDivididosPorVirgula(this IEnumerable<long?> identificadores)
        {
            if (identificadores.IsNotNull() && identificadores.Count() > 0)
            {
                // Null elements become 0 here, so {1, null} gives "1, 0".
                return identificadores.Select(x => x.GetValueOrDefault().ToString()).GerarTextoComOsIdentificadoresDivididosPorVirgula();
            }

            return string.Empty;
        }

        public static string GerarTextoComOsIdentificadoresDivididosPorVirgula(this IEnumerable<string> identificadores)
        {
            if (identificadores.IsNotNull() && identificadores.Count() > 0)
            {
                return string.Join(", ", identificadores);
            }

            return string.Empty;
        }

        public static string GerarTextoComOsIdentificadoresStringDivididosPorVirgula(this IEnumerable<string> identificadores)
        {
            return identificadores.GerarTextoComOsIdentificadoresDivididosPorVirgula();
        }

        public static string GerarTextoComOsIdentificadoresStringDivididosPorVirgulaComandoBancoDados(this IEnumerable<string> identificadores)
        {
            string dados = string.Empty;

            if (identificadores.IsNotNull() && identificadores.Count() > 0)
            {
                // Wraps each value in single quotes and doubles any quote inside it, so {a, O'B}
                // becomes 'a', 'O''B'. A null element makes Replace throw.
                dados = identificadores
                    .Select(x => "'" + x.Replace("'", "''") + "'")
                    .Aggregate((identificador, valorString) => identificador + ", " + valorString);
            }

            return dados;
        }

        public static string GeraMascaraTelefone(this string texto)
        {
            texto = texto.RemoveMascara();

            if (!string.IsNullOrEmpty(texto))
            {
                // Example: 11987654321 becomes (11) 98765-4321, and 1133334444 becomes (11)
                // 3333-4444. Inputs of five characters or fewer come back unmasked.
                if (texto.Length > 10)
                    return texto.Insert(0, "(").Insert(3, ")").Insert(4, " ").Insert(10, "-");
                else if (texto.Length > 5)
                    return texto.Insert(0, "(").Insert(3, ")").Insert(4, " ").Insert(9, "-");
            }

            return texto;
        }

        public static string GeraMascaraCpfOuCnpj(this string texto)
        {
            texto = texto.RemoveMascara();

            // Eleven characters get the CPF pattern, so 12345678901 becomes 123.456.789-01.
            // Fourteen get the CNPJ pattern, so 12345678000195 becomes 12.345.678/0001-95. Other
            // lengths come back stripped only.
            if (texto.Length.Equals(11))
            {
                texto = texto.Insert(3, ".").Insert(7, ".").Insert(11, "-");
            }
            else if (texto.Length.Equals(14))
            {
                texto = texto.Replace(".", "").Insert(2, ".").Insert(6, ".").Insert(10, "/").Insert(15, "-");
            }

            return texto;
        }

        public static string RemoveMascara(this string texto)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return string.Empty;
            }

            // Trims the ends and deletes . , - / ( ) and backslash. Inner spaces stay, so they
            // count in the mask helpers' length checks. Null or empty input returns an empty
            // string.
            return texto.Trim().Replace(".", "").Replace(",", "").Replace("-", "").Replace("/", "").Replace("(", "").Replace(")", "").Replace("\\", "");
        }
    }
}
