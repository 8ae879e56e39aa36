/*
 * Main menu entry: a view model type, name, description, an image or image path, and an Action to
 * invoke.
 */
using System;
using Xamarin.Forms;

namespace TorsaFen.Meta.Modelo
{
    public class OpcaoMenuPrincipal
    {
        public Type ViewModel { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public ImageSource Imagem { get; set; }
        public string CaminhoImagem { get; set; }
        public Action Execute { get; set; }
    }
}
