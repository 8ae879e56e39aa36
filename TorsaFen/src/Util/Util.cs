using TorsaFen.Meta.Utilitarios.Extensions;

namespace TorsaFen.Meta.Util
{
    /// <summary>
    /// Utilitários de apresentação usados pelos modelos e pelos gráficos.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Paleta fixa dos gráficos; passado o fim, as cores se repetem.
        /// </summary>
        private static readonly string[] Cores =
        {
            "#008BD7", "#F39C12", "#27AE60", "#C0392B", "#8E44AD",
            "#16A085", "#D35400", "#2C3E50", "#E91E63", "#7F8C8D"
        };

        /// <summary>
        /// Aplica a máscara de CPF (11 dígitos) ou CNPJ (14 dígitos) para exibição.
        /// </summary>
        public static string GeraMascaraCpfOuCnpj(string texto)
        {
            return texto.GeraMascaraCpfOuCnpj();
        }

        /// <summary>
        /// Cor "#RRGGBB" da posição informada no gráfico.
        /// </summary>
        public static string ObterCor(int posicao)
        {
            return Cores[posicao % Cores.Length];
        }
    }
}
