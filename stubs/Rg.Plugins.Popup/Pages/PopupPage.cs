// Stand-in for Rg.Plugins.Popup PopupPage: a page shown above the screen, outside the navigation stack.
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// Called on a tap outside the content; returning true closes this popup.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }

        /// <summary>
        /// A tap outside the content (sent by the device): closes this popup when
        /// OnBackgroundClicked allows.
        /// </summary>
        public void SendBackgroundClick()
        {
            if (OnBackgroundClicked())
            {
                ((PilhaPopup)PopupNavigation.Instance).Remover(this, true);
            }
        }
    }
}
