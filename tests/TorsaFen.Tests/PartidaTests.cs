/*
 * Startup tests. Each one calls Ambiente.Ligar with zero or more CNPJs, may change files under
 * Ambiente.Pasta and restart, then checks the page that Ambiente.Topo reports.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Login;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using Xamarin.Forms;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>Trabalho 1: a partida escolhe a primeira tela.</summary>
    public class PartidaTests
    {
        [Fact]
        public void PastaNovaAbreAConfiguracao()
        {
            // With no CNPJ, startup must land on ConfiguracaoPage.
            Ambiente.Ligar();

            Assert.IsType<ConfiguracaoPage>(Ambiente.Topo());
            Assert.Contains("ATUALIZAR TOKEN", Aparelho.Tela());
        }

        [Fact]
        public void CnpjGuardadoSemUsuarioAbreOLogin()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);

            Assert.IsType<LoginPage>(Ambiente.Topo());
        }

        [Fact]
        public void UltimoLoginHaMaisDeTrintaDiasVoltaAoLoginELimpaOUsuario()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // The date is 31 days back in yyyy-MM-dd form, one day past a thirty-day limit.
            var usuario = new Usuario
            {
                Id = 1,
                Login = "admin",
                Empresa = new Empresa { IdEmpresa = 1, CNPJEmpresa = Ambiente.CnpjCentral },
                DataUltimoLogin = DateTime.Today.AddDays(-31).ToString("yyyy-MM-dd")
            };
            File.WriteAllText(Path.Combine(Ambiente.Pasta, "usuarioLogado.txt"), JsonConvert.SerializeObject(usuario));

            Ambiente.Reiniciar();

            Assert.IsType<LoginPage>(Ambiente.Topo());
            // JsonConvert writes a null object as the text "null", so this shows the stored user
            // was cleared.
            Assert.Equal("null", File.ReadAllText(Path.Combine(Ambiente.Pasta, "usuarioLogado.txt")));
        }

        [Fact]
        public void TodasAsPaginasSeCriamSemErroDeXaml()
        {
            // A HomePage (e a MainPage) pede um usuário guardado.
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // GetConstructor(Type.EmptyTypes) matches only public parameterless constructors, so
            // pages that need arguments are left out instead of making Activator fail.
            var paginas = typeof(App).Assembly.GetTypes()
                .Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();

            Assert.True(paginas.Count > 60);
            foreach (var tipo in paginas)
            {
                var erro = Record.Exception(() => Aparelho.Executar(() => Activator.CreateInstance(tipo)));
                // GetBaseException unwraps the TargetInvocationException that Activator adds, so
                // the message shows the real constructor or XAML error.
                Assert.True(erro == null, tipo.Name + ": " + erro?.GetBaseException());
            }
        }
    }
}
