// Stand-in for Plugin.FilePicker IFilePicker and FileData: a file chooser and the file it gave.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        /// <summary>
        /// The chosen file, or null when the user cancels.
        /// </summary>
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
        }

        public string FilePath { get; }

        public string FileName { get; }

        /// <summary>
        /// A new stream over the file's content on each call.
        /// </summary>
        public Stream GetStream()
        {
            return File.OpenRead(FilePath);
        }
    }
}
