// Stand-in for the person holding the phone: taps, typing, Back, the menu and pushes, read one per line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Plugin.FilePicker;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace TorsaFen.Dispositivo
{
    public static partial class Aparelho
    {
        /// <summary>
        /// Reads commands until the input ends: tocar TEXTO, digitar CAMPO TEXTO (CAMPO: number or part
        /// of the placeholder), data NUMERO DD/MM/AAAA, voltar, menu, tela, responder sim|nao, escolher
        /// BOTAO, notificacao JSON, abrir-notificacao JSON, galeria ARQUIVO, fora.
        /// </summary>
        public static void ExecutarComandos(TextReader entrada)
        {
            string linha;
            while ((linha = entrada.ReadLine()) != null)
            {
                linha = linha.Trim();
                if (linha.Length == 0 || linha.StartsWith("#"))
                    continue;
                var partes = linha.Split(new[] { ' ' }, 2);
                var resto = partes.Length > 1 ? partes[1].Trim() : "";
                Escrever("> " + linha);
                Executar(() => inicioAlertas = Alertas.Count);
                try
                {
                    Comando(partes[0], resto);
                }
                catch (Exception ex)
                {
                    Escrever("!! " + ex.Message + (ex.InnerException != null ? " (" + ex.GetBaseException().Message + ")" : ""));
                }

                AguardarOcioso();
                ImprimirSeMudou();
            }
        }

        private static void Comando(string verbo, string resto)
        {
            switch (verbo)
            {
                case "tela": Escrever(Tela()); break;
                case "tocar": Tocar(resto); break;
                case "digitar":
                    var partes = resto.Split(new[] { ' ' }, 2);
                    Digitar(partes[0], partes.Length > 1 ? partes[1] : "");
                    break;
                case "data":
                    var data = resto.Split(new[] { ' ' }, 2);
                    EscolherData(int.Parse(data[0]), DateTime.ParseExact(data.Length > 1 ? data[1] : "", "dd/MM/yyyy", CultureInfo.InvariantCulture));
                    break;
                case "voltar": Voltar(); break;
                case "menu": AbrirMenu(); break;
                case "responder": ProximaResposta(resto == "sim"); break;
                case "escolher": ProximaEscolha(resto); break;
                case "notificacao": EntregarNotificacao(resto); break;
                case "abrir-notificacao": AbrirNotificacao(resto); break;
                case "galeria": ImagemGaleria = CrossFilePicker.ArquivoEscolhido = resto.Length > 0 ? Path.GetFullPath(resto) : null; break;
                case "fora": TocarFora(); break;
                default: Escrever("?? comandos: tocar, digitar, data, voltar, menu, tela, responder, escolher, notificacao, abrir-notificacao, galeria, fora"); break;
            }
        }

        /// <summary>Taps the button, bar item, list row or tappable view whose text contains the text.</summary>
        public static void Tocar(string texto) => Executar(() =>
        {
            var toques = VisaoTela.Montar(PaginaTopo(), inicioAlertas).Toques;
            var toque = toques.FirstOrDefault(t => string.Equals(t.Key, texto, StringComparison.OrdinalIgnoreCase));
            if (toque.Value == null)
                toque = toques.FirstOrDefault(t => t.Key.IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0);
            if (toque.Value == null)
                throw new InvalidOperationException("Nada a tocar com o texto: " + texto);
            toque.Value();
        });

        /// <summary>Types into a field: by number (1 = first on screen) or by part of its placeholder.</summary>
        public static void Digitar(string campo, string texto) => Executar(() =>
        {
            var entradas = VisaoTela.Montar(PaginaTopo(), inicioAlertas).Entradas;
            var entrada = int.TryParse(campo, out var numero) && numero >= 1 && numero <= entradas.Count
                ? entradas[numero - 1].Value
                : entradas.FirstOrDefault(e => e.Key.IndexOf(campo, StringComparison.OrdinalIgnoreCase) >= 0).Value;
            if (entrada == null)
                throw new InvalidOperationException("Campo não encontrado: " + campo);
            entrada.Text = texto;
        });

        /// <summary>Picks a date in a date picker: by number (1 = first on screen).</summary>
        public static void EscolherData(int numero, DateTime data) => Executar(() =>
        {
            var datas = VisaoTela.Montar(PaginaTopo(), inicioAlertas).Datas;
            if (numero < 1 || numero > datas.Count)
                throw new InvalidOperationException("Data não encontrada: " + numero);
            datas[numero - 1].Date = data;
        });

        /// <summary>Back: closes the top popup, the menu, the top modal, or pops the navigation stack.</summary>
        public static void Voltar() => Executar(async () =>
        {
            var app = Application.Current;
            var modais = app.MainPage.Navigation.ModalStack;
            var raiz = modais.Count > 0 ? modais[modais.Count - 1] : app.MainPage;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
            else if (Menu(raiz) is FlyoutPage flyout && flyout.IsPresented)
                flyout.IsPresented = false;
            else if (!raiz.SendBackButtonPressed() && modais.Count > 0)
                await app.MainPage.Navigation.PopModalAsync();
        }).Wait();

        /// <summary>Opens the side menu of the master-detail page on screen.</summary>
        public static void AbrirMenu() => Executar(() =>
        {
            var app = Application.Current;
            var modais = app.MainPage.Navigation.ModalStack;
            var flyout = Menu(modais.Count > 0 ? modais[modais.Count - 1] : app.MainPage) ?? throw new InvalidOperationException("Sem menu nesta tela.");
            flyout.IsPresented = true;
        });

        /// <summary>A tap outside the top popup.</summary>
        public static void TocarFora() => Executar(() => PopupNavigation.Instance.PopupStack.LastOrDefault()?.SendBackgroundClick());

        /// <summary>A push arrives: JSON of InformacoesNotificacao, sent as the payload's "dados".</summary>
        public static void EntregarNotificacao(string json) => Executar(() => OneSignal.Current.EntregarNotificacao(Carga(json)));

        /// <summary>The user taps a push notification.</summary>
        public static void AbrirNotificacao(string json) => Executar(() => OneSignal.Current.AbrirNotificacao(Carga(json)));

        private static OSNotificationPayload Carga(string json) =>
            new OSNotificationPayload { additionalData = new Dictionary<string, object> { ["dados"] = json } };

        private static FlyoutPage Menu(Page pagina)
        {
            while (pagina != null && !(pagina is FlyoutPage))
                pagina = (pagina as IPageContainer<Page>)?.CurrentPage;
            return (FlyoutPage)pagina;
        }
    }
}
