/*
 * Holds one message and raises PropertyChanged on every assignment so bound views update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorsaFen.Meta.Excecao
{
    public class DadosExcecao : INotifyPropertyChanged
    {
        private string mensagem;
        public string Mensagem
        {
            get
            {
                return mensagem;
            }
            set
            {
                // The event fires even when the new value equals the old one.
                mensagem = value;
                OnPropertyChanged(nameof(Mensagem));
            }
        }

        /// <summary>
        /// Mensagem passes its name explicitly, so CallerMemberName only matters for callers that
        /// omit the argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string property = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
