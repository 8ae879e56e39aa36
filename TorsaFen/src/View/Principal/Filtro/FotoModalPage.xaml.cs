/*
 * Lets the user view, rotate, replace or remove the profile photo in a popup. The constructor
 * copies the photo and rotation from HomeViewModel into a LogoViewModel that becomes the
 * BindingContext, and every handler reads and edits that object. A new photo comes from a
 * platform-specific picker, which is an Android dependency service or the iOS file picker. It is
 * resized to 300 by 300 through the platform media service and then replaces the bytes, image and
 * rotation. Saving and removing both update HomeViewModel at once and upload through the REST
 * client, with the carregar indicator shown in place of SelecionarFoto while they run.
 */
using FFImageLoading.Forms;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.ViewModel;
using TorsaFen.Meta.ViewModel.Principal;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal.Filtro
{
    public partial class FotoModalPage : PopupPage
    {
        public HomeViewModel ViewModel { get; set; }

        public FotoModalPage(HomeViewModel viewModel)
        {
            this.ViewModel = viewModel;
            InitializeComponent();
            var viewModelLogo = new LogoViewModel();
            viewModelLogo.Imagem = viewModel.Foto;
            viewModelLogo.Rotacao = viewModel.Rotacao;
            // Bytes are taken only when the current photo is a StreamImageSource. Otherwise
            // ImageByte stays null, and saving uploads nothing until a new photo is picked.
            viewModelLogo.ImageByte = ConverterImagemParaArrayByte(viewModelLogo.Imagem);
            this.BindingContext = viewModelLogo;
   
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            return false;
        }

        private async void EventoGravarFoto(object sender, EventArgs e)
        {
            try
            {
                var viewModelLogo = this.BindingContext as LogoViewModel;
                this.carregar.IsVisible = true;
                this.SelecionarFoto.IsVisible = false;
              
                // With no bytes, meaning no photo was picked and the current one is not
                // stream-based, nothing is stored and the popup just closes.
                if (viewModelLogo.ImageByte != null && viewModelLogo.ImageByte.Length > 0)
                {
                    IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();
                    // The home page's photo is updated before the upload, so it already shows the
                    // new image even if the upload then fails.
                    this.ViewModel.CarregarFotoPerfil(viewModelLogo.Imagem, viewModelLogo.Rotacao);
                     // The upload is awaited, so its errors reach this catch and the popup closes
                     // only once it ends.
                     await FactoryClienteRest.Instancia.ParceiroNegocio.ArmazenarFoto(usuario, viewModelLogo.ImageByte, viewModelLogo.Rotacao);
                }
                _ = PopupNavigation.Instance.PopAllAsync(true);
            }
            catch (Exception ex)
            {

                this.DisplayAlert("ERRO", "Ocorreu um erro ao armazenar a foto. \n\nMotivo: " + ex.Message, "ENTENDI");
            }
            finally
            {
                // The loading indicator stays until the upload ends.
                this.carregar.IsVisible = false;
                this.SelecionarFoto.IsVisible = true;
             
            }
        }

        private void EventoGirarImagem(object sender, EventArgs e)
        {
            try
            {
                var viewModelLogo = this.BindingContext as LogoViewModel;
                // Each tap adds 90 with no wrap-around, so four taps from 0 give 360 rather than
                // 0. The binding sees the new value only through the explicit OnPropertyChanged
                // call.
                viewModelLogo.Rotacao = viewModelLogo.Rotacao + 90;
                viewModelLogo.OnPropertyChanged(nameof(LogoViewModel.Rotacao));
            }
            catch
            {

            }

        }

        /// <summary>
        /// After the user confirms, the photo is reset locally to the sem_foto.jpg placeholder with
        /// rotation 0. The logged-in user's Rotacao is set to 0, and null bytes are uploaded with
        /// that rotation before all popups close. If the user cancels, the finally block only
        /// restores the controls' visibility.
        /// </summary>
        private async void EventoRemoverImagem(object sender, EventArgs e)
        {
            try
            {
                bool result = await App.Current.MainPage.DisplayAlert("Remover", "Deseja remover a imagem?", "OK", "Cancelar");
                if (result)
                {
                    const int rotacao = 0;
                    this.carregar.IsVisible = true;
                    this.SelecionarFoto.IsVisible = false;

                    IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();
                    usuario.Rotacao = rotacao;
                    this.ViewModel.CarregarFotoPerfil(ImageSource.FromFile("sem_foto.jpg"), rotacao);
                    await FactoryClienteRest.Instancia.ParceiroNegocio.ArmazenarFoto(usuario, null, rotacao);
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("ERRO", "Ocorreu um erro ao remover a foto. \n\nMotivo: " + ex.Message, "ENTENDI");
            }
            finally
            {
                this.carregar.IsVisible = false;
                this.SelecionarFoto.IsVisible = true;
            }
        }

        private async void EventoAbrirTelaSelecaoFoto(object sender, EventArgs e)
        {
            await this.AbrirSelecaoImagem();
        }
        private async void CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAllAsync(true);

        }

        /// <summary>
        /// Chooses the picker by platform, and on any other platform neither branch runs. On
        /// failure the bytes are cleared, so a later save uploads nothing.
        /// </summary>
        private async Task AbrirSelecaoImagem()
        {
            var viewModelLogo = this.BindingContext as LogoViewModel;

            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Awaited, so the picker's and the resize's exceptions reach this catch.
                    await this.CarregarImagemAndroid(viewModelLogo);
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    string[] fileTypes = { "public.image" };
                    await this.CarregarImagemIOS(viewModelLogo, fileTypes);
                }
            }
            catch (Exception ex)
            {
                viewModelLogo.ImageByte = null;
                await Application.Current.MainPage.DisplayAlert("Seleção de foto", "Desculpe, ocorreu um erro ao selecionar a foto. Por favor, tente novamente!\n\nMotivo: "+ex.Message, "Entendi");
            }
        }

        private async Task CarregarImagemIOS(LogoViewModel viewModelLogo, string[] fileTypes)
        {
            FileData fileData = await CrossFilePicker.Current.PickFile(fileTypes);

            if (fileData != null)
            {
                // Only names ending in jpg, jpeg or png are taken; any other pick is silently ignored.
                // The check is on the file name alone.
                if (fileData.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || fileData.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase) || fileData.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                {
                    var bytearr = ConverterImagemParaArrayByte(fileData.GetStream());
                    viewModelLogo.Rotacao = 0;
                    // The new image starts at rotation 0, and its bytes are resized to 300 by 300
                    // before they are stored.
                    viewModelLogo.ImageByte = this.RedimencionarImagem(bytearr, 300f, 300f);
                    // The factory lambda opens a fresh MemoryStream over ImageByte on each call,
                    // so the view can load the image more than once.
                    viewModelLogo.Imagem = ImageSource.FromStream(() => new MemoryStream(viewModelLogo.ImageByte));
                    viewModelLogo.OnPropertyChanged(nameof(LogoViewModel.Imagem));
                    viewModelLogo.OnPropertyChanged(nameof(LogoViewModel.Rotacao));
                }
            }
        }

        private async Task CarregarImagemAndroid(LogoViewModel viewModelLogo)
        {
            var photoPickerService = DependencyService.Get<IPhotoPickerService>();
            var stream = await photoPickerService.GetImageStreamAsync();

            // A null stream leaves the current photo and rotation unchanged.
            if (stream != null)
            {
                var bytearr = ConverterImagemParaArrayByte(stream);
                viewModelLogo.Rotacao = 0;
                viewModelLogo.ImageByte = this.RedimencionarImagem(bytearr, 300f, 300f);
                viewModelLogo.Imagem = ImageSource.FromStream(() => new MemoryStream(viewModelLogo.ImageByte));
                viewModelLogo.OnPropertyChanged(nameof(LogoViewModel.Imagem));
                viewModelLogo.OnPropertyChanged(nameof(LogoViewModel.Rotacao));
            }
        }

        /// <summary>
        /// Reads whatever remains of the stream into a new byte array.
        /// </summary>
        private static byte[] ConverterImagemParaArrayByte(Stream stream)
        {
            using (stream)
            using (var streamfoto = new MemoryStream())
            {
                // Copies from the stream's current position; the source stream is disposed here.
                stream.CopyTo(streamfoto);
                return streamfoto.ToArray();
            }
        }

        /// <summary>
        /// Works only for a StreamImageSource, whose stream it obtains through the task's Result
        /// and reads in full. For null or any other kind of source it returns null.
        /// </summary>
        private static byte[] ConverterImagemParaArrayByte(ImageSource imagem)
        {
            if (imagem != null && imagem is StreamImageSource streamImagem)
            {
                var token = System.Threading.CancellationToken.None;
                var task = streamImagem.Stream(token);
                var stream = task.Result;
                return ConverterImagemParaArrayByte(stream);
            }

            return null;
        }

        /// <summary>
        /// altura and largura go straight to the platform's ResizeImage, and every call in this
        /// page passes 300 for both.
        /// </summary>
        private byte[] RedimencionarImagem(byte[] originalImageBytes, float altura, float largura)
        {
            return App.InformacoesPlataforma.MediaService.ResizeImage(originalImageBytes, altura, largura);
        }
    }
}
