// Stand-in for Xamarin.Essentials Clipboard: the device clipboard, kept in memory.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials, this stub has no ClipboardContentChanged event.
    /// </summary>
    public static class Clipboard
    {
        private static volatile string texto;

        public static bool HasText => !string.IsNullOrEmpty(texto);

        public static Task SetTextAsync(string text)
        {
            texto = text;
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync()
        {
            return Task.FromResult(texto);
        }
    }
}
