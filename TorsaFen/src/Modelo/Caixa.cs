namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// CaixaCentral Associadas ao Usuário Logado no Smart Meta Integration.
    /// Ultilizado para Filtros na Tela de Aferição de Mangueiras
    /// </summary>
    public class Caixa
    {
        /// <summary>
        /// Identificador do Registro 
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Número do Caixa Central 
        /// </summary>
        public string NumeroCaixa { get; set; }

        /// <summary>
        ///  Numero do Equipamento Responsável pela alimentação da Caixa Central 
        /// </summary>
        public string NumeroEquipamento { get; set; }

        /// <summary>
        /// Indica se o Caixa Central Será considerado na Filtragem das Aferições.
        /// </summary>
        public bool Selecionado { get; set; }

        /// <summary>
        /// Descrição que identifica o Caixa Central. [Caixa Nº + NumeroCaixa + - Equip. Nº + NumeroEquipamento]
        /// </summary>
        public string CaixaProxy => "Caixa Nº " + NumeroCaixa + " - Equip. Nº " + NumeroEquipamento;
    }
}
