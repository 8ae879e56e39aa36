/*
 * Models a business partner with credit limits, debt balances and price types, and also serves as
 * a selectable list entry. TipoProxy turns the flags value TipoParceiro into a readable,
 * comma-joined text. DescricaoProxy summarizes which entries of the child list Parceiros are
 * selected. Both are computed on every get, so they reflect the current state of TipoParceiro and
 * of each child's Selecionado without any caching.
 */
using TorsaFen.Meta.Utilitarios.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// Business partner; only Selecionado raises PropertyChanged, so changes to other properties do
    /// not refresh the screen.
    /// </summary>
    public class ParceiroNegocio : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field of Selecionado; write it through the property so listeners are told of the
        /// change.
        /// </summary>
        bool _isSelected;

        public long Id { get; set; }
        public long IdEmpresa { get; set; }
        public string NomeRazao { get; set; }
        public decimal? LimiteOnlinePrazo { get; set; }
        public bool? BloquearVendaPrazo { get; set; }
        public decimal? LimiteOnlineCheque { get; set; }
        public bool? BloqueiaDevolvido { get; set; }
        public decimal? SaldoDevedorPrazo { get; set; }
        public decimal? SaldoDevedorCheque { get; set; }
        public bool Bloqueado { get; set; }
        public string Observacao { get; set; }

        public long? IdTipoPrecoPrazo { get; set; }
        public long? IdTipoPrecoCheque { get; set; }
        public string DescricaoTipoPrecoPrazo { get; set; }
        public string DescricaoTipoPrecoCheque { get; set; }
        public ETipoParceiro TipoParceiro { get; set; }
        /// <summary>
        /// Children whose Selecionado flags drive DescricaoProxy; may be null or empty.
        /// </summary>
        public IList<ParceiroNegocio> Parceiros { get; set; }

        public string TipoProxy
        {
            get
            {
                var tipo = string.Empty;
                // TipoParceiro is a flags value; each set flag except None adds its description,
                // joined by commas.
                foreach (Enum item in TipoParceiro.ConverterParaListaOpcoesFlags())
                {
                    // None is skipped, so a value with no other flag set gives an empty string.
                    if (ETipoParceiro.None.Equals(item))
                        continue;

                    tipo = string.IsNullOrWhiteSpace(tipo) ? item.GetDescription() : tipo + ", " + item.GetDescription();
                }

                return tipo;
            }
        }

        public string DescricaoProxy
        {
            get
            {
                string descricao = "TODOS";

                if (Parceiros != null && Parceiros.Count > 0)
                {
                    if (Parceiros.Any(x => x.Selecionado))
                    {
                        // Names keep list order; with children A, B, C and only B and C selected
                        // the result is "B, C".
                        descricao = string.Join(", ", Parceiros.Where(x => x.Selecionado).Select(x => x.NomeRazao));
                    }
                }

                return descricao;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Selecionado
        {
            set
            {
                _isSelected = value;
                // CallerMemberName fills the name "Selecionado" here.
                NotifyPropertyChanged();
            }
            get
            {
                return _isSelected;
            }
        }

        /// <summary>
        /// With no subscribers the null-conditional call raises nothing.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
