// Stand-in for Xamarin.Forms.Platform.Android's platform services (what Forms.Init installs on a phone).
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorsaFen.Dispositivo
{
    /// <summary>The 16 members Forms asks of a platform, answered as an Android phone would.</summary>
    internal sealed class ServicosPlataforma : IPlatformServices
    {
        private readonly LinhaPrincipal linha;

        public ServicosPlataforma(LinhaPrincipal linha)
        {
            this.linha = linha;
        }

        public bool IsInvokeRequired => !linha.NaLinha;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, whereas Xamarin.Forms on Android follows the phone's night
        /// mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => linha.Enfileirar(action);

        public Ticker CreateTicker() => new TickerDispositivo(linha);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's sizes in sp for the named font sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Caption => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Title => 24, NamedSize.Header => 96, NamedSize.Body or NamedSize.Subtitle => 16, _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        // Nothing is drawn here, so no image is fetched.
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);

        public IIsolatedStorageFile GetUserStoreForApplication() => new ArmazenamentoAplicativo();

        public void OpenUriAction(Uri uri) => Aparelho.AbrirEndereco(uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => linha.Temporizador(interval, callback);

        public void QuitApplication() => Aparelho.Escrever("== Aplicativo encerrado");

        // No native view measures anything: every view asks for a small fixed size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    /// <summary>The app's private storage (Forms keeps its image cache there): a folder in the app's folder.</summary>
    internal sealed class ArmazenamentoAplicativo : IIsolatedStorageFile
    {
        private static string Caminho(string caminho) => Path.Combine(Aparelho.Pasta ?? Path.GetTempPath(), "armazenamento", caminho);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Caminho(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Caminho(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Caminho(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Caminho(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Caminho(path), mode, access, share));
    }

    /// <summary>A 1080×1920 phone in portrait, density 3.</summary>
    internal sealed class InformacoesAparelho : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed in this stub, while Xamarin.Forms on Android reads them from the
        /// display's metrics and updates them when the phone rotates.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>Device.Styles: the six system styles Android gives.</summary>
    internal sealed class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var recursos = new ResourceDictionary();
            foreach (var chave in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
            {
                recursos[chave] = new Style(typeof(Label));
            }

            return recursos;
        }
    }

    /// <summary>The animation ticker: a 16 ms timer on the main thread while animations run.</summary>
    internal sealed class TickerDispositivo : Ticker
    {
        private readonly LinhaPrincipal linha;
        private int geracao;

        public TickerDispositivo(LinhaPrincipal linha)
        {
            this.linha = linha;
        }

        protected override void EnableTimer()
        {
            var minha = ++geracao;
            linha.Temporizador(TimeSpan.FromMilliseconds(16), () =>
            {
                if (minha != geracao)
                    return false;
                SendSignals();
                return true;
            });
        }

        protected override void DisableTimer() => geracao++;
    }
}
