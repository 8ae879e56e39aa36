// Stand-in for Plugin.FilePicker CrossFilePicker: the device's file chooser.
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new SeletorArquivo();

        /// <summary>
        /// Path of the file the user picks in the chooser, set by the device; null is a cancel.
        /// It stays set for later picks.
        /// </summary>
        public static string ArquivoEscolhido { get; set; }
    }

    /// <summary>
    /// Returns the file in CrossFilePicker.ArquivoEscolhido. The device chooses the file, so the
    /// allowed types are not checked here.
    /// </summary>
    internal sealed class SeletorArquivo : IFilePicker
    {
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var caminho = CrossFilePicker.ArquivoEscolhido;

            return Task.FromResult(caminho == null ? null : new FileData(caminho));
        }
    }
}
