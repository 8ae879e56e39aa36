/*
 * Keeps one shared set of REST client objects, one per server area (login, token, companies,
 * groups, fuel, devices, business partners, and sales, stock, finance, goods and shift reports),
 * so callers reach them through Instancia instead of creating their own. The private constructor
 * builds every client once, and the getters expose them read-only. Usuario is a separate settable
 * slot that the constructor leaves null.
 */
using TorsaFen.Meta.Cliente.Implementacao;
using TorsaFen.Meta.Cliente.Implementacao.Relatorios;
using TorsaFen.Meta.Cliente.Interface.Login;
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Cliente.Interface.Relatorios.Turnos;
using TorsaFen.Meta.Modelo;

namespace TorsaFen.Meta.Cliente
{
    public class FactoryClienteRest
    {
        /// <summary>
        /// Backing field for Instancia; it stays null until that property is first read.
        /// </summary>
        private static FactoryClienteRest instancia;

        /// <summary>
        /// Not set here, so it is null until a caller assigns it.
        /// </summary>
        public IUsuario Usuario { get; set; }

        /// <summary>
        /// Private, so Instancia is the only way to get an instance; every client is created here,
        /// so no client property below is null once the object exists.
        /// </summary>
        private FactoryClienteRest()
        {
            Login = new ClienteLogin();
            Grupo = new ClienteGrupo();
            Token = new ClienteToken();
            Empresa = new ClienteEmpresa();
            SubGrupo = new ClienteSubGrupo();
            TipoPreco = new ClienteTipoPreco();
            Combustivel = new ClienteCombustivel();
            Dispositivo = new ClienteDispositivo();
            RelatoriosVenda = new ClienteRelatoriosVenda();
            ParceiroNegocio = new ClienteParceiroNegocio();
            RelatoriosEstoque = new ClienteRelatoriosEstoque();
            RelatoriosFinanceiro = new ClienteRelatoriosFinanceiro();
            RelatoriosMercadoria = new ClienteRelatoriosMercadoria();
            RelatoriosTurno = new ClienteRelatoriosTurno();
        }

        public static FactoryClienteRest Instancia 
        {
            get
            {
                // The first read builds the object, and every later read returns that same one.
                if (instancia == null)
                    instancia = new FactoryClienteRest();
                return instancia;
            }
        }

        #region Atributos

        public IClienteToken Token { get; private set; }

        public IClienteLogin Login { get; private set; }

        public IClienteGrupo Grupo { get; private set; }

        public IClienteEmpresa Empresa { get; private set; }

        public IClienteSubGrupo SubGrupo { get; private set; }

        public IClienteTipoPreco TipoPreco { get; private set; }

        public IClienteCombustivel Combustivel { get; private set; }

        public IClienteRelatoriosVenda RelatoriosVenda { get; private set; }

        public IClienteRelatoriosFinanceiro RelatoriosFinanceiro { get; private set; }

        public IClienteRelatoriosEstoque RelatoriosEstoque { get; private set; }

        public IClienteRelatoriosMercadoria RelatoriosMercadoria { get; private set; }

        public IClienteParceiroNegocio ParceiroNegocio { get; private set; }

        public IClienteDispositivo Dispositivo { get; private set; }

        public IClienteRelatoriosTurno RelatoriosTurno { get; private set; }

        #endregion
    }
}
