/*
 * A selectable title type with id, description, enum kind and a nested child list. Only the
 * selection flag raises PropertyChanged, so bound views refresh when the selection changes but not
 * when the other properties are edited.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TorsaFen.Meta.Modelo.Enumerable;

namespace TorsaFen.Meta.Modelo
{
    public class TipoTitulo : INotifyPropertyChanged
    {
        public int Id { get; set; }

        public string Descricao { get; set; }

        public ETipoTitulo Tipo { get; set; }

        public IList<TipoTitulo> ListaTitulo { get; set; }

        private bool _isSelected;

        public bool Selecionado
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // No comparison comes before this call, so the event fires even when the same
                // value is assigned again.
                NotifyPropertyChanged("Selecionado");
            }
        }

        /// <summary>
        /// The setter passes the name explicitly, which overrides CallerMemberName; a call with no
        /// argument reports the calling member's name instead.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
