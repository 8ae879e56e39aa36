using TorsaFen.Meta.Utilitarios.Extensions;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>
    /// Regras de que os trabalhos dependem, sem tela nem servidor.
    /// </summary>
    public class RegrasTests
    {
        [Theory]
        [InlineData("11222333000181", true)]
        [InlineData("11.222.333/0001-81", true)]
        [InlineData("11222333000182", false)]
        [InlineData("11111111111111", false)]
        public void ValidaCnpjConfereOsDigitos(string cnpj, bool valido)
        {
            Assert.Equal(valido, cnpj.ValidaCnpj());
        }
    }
}
