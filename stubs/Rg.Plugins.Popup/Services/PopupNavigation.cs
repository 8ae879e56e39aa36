// Stand-in for Rg.Plugins.Popup PopupNavigation: the single popup stack of the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PilhaPopup();
    }

    /// <summary>
    /// The stack itself. It only keeps the pages and raises Pushed/Popped; showing them and their
    /// Appearing/Disappearing belong to the device, which listens to those events. Popping an
    /// empty stack does nothing.
    /// </summary>
    internal sealed class PilhaPopup : IPopupNavigation
    {
        private readonly object trava = new object();
        private readonly List<PopupPage> pilha = new List<PopupPage>();

        public event EventHandler<PopupNavigationEventArgs> Pushed;

        public event EventHandler<PopupNavigationEventArgs> Popped;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (trava) { return pilha.ToList(); } }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (trava)
            {
                pilha.Add(page);
            }

            Pushed?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage topo;

            lock (trava)
            {
                topo = pilha.LastOrDefault();
            }

            if (topo != null)
            {
                Remover(topo, animate);
            }

            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            List<PopupPage> paginas;

            lock (trava)
            {
                paginas = pilha.ToList();
                pilha.Clear();
            }

            // Top first, as they would close one by one.
            for (int i = paginas.Count - 1; i >= 0; i--)
            {
                Popped?.Invoke(this, new PopupNavigationEventArgs(paginas[i], animate));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes one page off the stack, wherever it is; a page not on the stack is ignored.
        /// </summary>
        internal void Remover(PopupPage page, bool animate)
        {
            bool removida;

            lock (trava)
            {
                removida = pilha.Remove(page);
            }

            if (removida)
            {
                Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            }
        }
    }
}
