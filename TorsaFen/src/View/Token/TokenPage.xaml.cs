/*
 * Xamarin.Forms content page whose controls come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Token
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TokenPage : ContentPage
	{
		public TokenPage ()
		{
			// Must run first so that elements named in the XAML exist.
			InitializeComponent ();
		}
	}
}
