/*
 * Turns ListView's ItemSelected and ItemTapped events into bindable commands. Both constructors
 * end in Inicializar, which subscribes the two handlers. Each handler passes the event's item to
 * the matching command, and calls Execute only when a command is bound and its CanExecute accepts
 * that same item.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.Controls
{
    public class ListViewPersonalizado : ListView
    {
        public ListViewPersonalizado(ListViewCachingStrategy strategy)
            : base(strategy)
        {
            Inicializar();
        }

        /// <summary>
        /// Defaults to RecycleElement caching and still subscribes the handlers through the chained
        /// constructor.
        /// </summary>
        public ListViewPersonalizado()
            : this(strategy: ListViewCachingStrategy.RecycleElement)
        {
        }

        #region Atributos
        public static readonly BindableProperty ItemTappedCommandProperty =
           BindableProperty.Create("ItemTappedCommand", typeof(ICommand),
               typeof(ListViewPersonalizado), null);

        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        /// <summary>
        /// Plain CLR wrapper around HasUnevenRows, not a bindable property of its own.
        /// </summary>
        public Boolean HasUnevenRowsPersonalizado
        {
            get
            {
                return this.HasUnevenRows;
            }

            set
            {
                this.HasUnevenRows = value;
            }
        }
        #endregion

        #region Métodos

        public static readonly BindableProperty ItemSelectedCommandProperty =
          BindableProperty.Create("ItemSelectedCommand", typeof(ICommand),
               typeof(ListViewPersonalizado), null);

        public ICommand ItemSelectedCommand
        {
            get => (ICommand)GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        /// <summary>
        /// Handlers are attached once per instance and never detached.
        /// </summary>
        private void Inicializar()
        {
            ItemSelected += this.ItemSelecionado;
            ItemTapped += this.ItemTocado;
        }

        /// <summary>
        /// e.SelectedItem can be null when the selection is cleared, and it is passed on unchanged.
        /// </summary>
        private void ItemSelecionado(object sender, SelectedItemChangedEventArgs e)
        {
            if (ItemSelectedCommand != null && ItemSelectedCommand.CanExecute(e.SelectedItem))
            {
                ItemSelectedCommand.Execute(e.SelectedItem);
            }
        }

        private void ItemTocado(object sender, ItemTappedEventArgs e)
        {
            if (ItemTappedCommand != null && ItemTappedCommand.CanExecute(e.Item))
            {
                ItemTappedCommand.Execute(e.Item);
            }
        }
        #endregion
    }
}
