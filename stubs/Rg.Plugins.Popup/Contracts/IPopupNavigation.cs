// Stand-in for Rg.Plugins.Popup IPopupNavigation: the stack of popups shown above the screen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        /// <summary>
        /// Raised after a page is put on top of the stack.
        /// </summary>
        event EventHandler<PopupNavigationEventArgs> Pushed;

        /// <summary>
        /// Raised after a page is taken off the stack, once per page.
        /// </summary>
        event EventHandler<PopupNavigationEventArgs> Popped;

        /// <summary>
        /// The popups, bottom first.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}
