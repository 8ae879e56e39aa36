/*
 * Stores small device settings as named text files through App.InformacoesPlataforma.Arquivo: the
 * global CNPJ, the CNPJ list, the last typed login, an app identification, the logged-in user as
 * JSON and a generated application key. All access goes through the lazily created Instancia.
 * Static fields cache the single CNPJ and the CNPJ list, and their files are read only while those
 * caches are empty. The two CNPJ stores are linked: saving a list clears the single value, and
 * loading the list puts any single value first. The logged-in user is shared with
 * FactoryClienteRest.Instancia.Usuario, which GerarUsuarioLogado sets and ObterUsuarioLogado
 * checks before it reads the file.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Configuracoes;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Login;
using TorsaFen.Meta.Repositorio;
using TorsaFen.Meta.Utilitarios;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.Arquivo
{
    public class ArquivosSistema
    {
        private static ArquivosSistema instancia;
        /// <summary>
        /// Cache of the single global CNPJ. Both null and "" mean it is not loaded, so PegarCNPJ
        /// goes back to the file.
        /// </summary>
        private static string cnpjConexaoGlobal = null;
        /// <summary>
        /// Cache of the CNPJ list. An empty list means it is not loaded, so PegarListaCNPJ rebuilds
        /// it from the files.
        /// </summary>
        private static IList<ConfiguracaoCNPJ> listaCNPJ;

        private const string NomeArquivoUsuarioLogado = "usuarioLogado.txt";
        private const string NomeArquivoChaveAplicativo = "ChaveAplicativo.txt";
        private const string NomeArquivoConfiguracao = "ConfiguracaoCnpjGlobal.txt";
        private const string NomeArquivoConfiguracaoLista = "ConfiguracaoListaCnpjGlobal.txt";
        private const string NomeArquivoIdentificacaoDispositivo = "IdentificacaoAplicativo.txt";
        private const string NomeArquivoLoginInformado = "LoginInformado.txt";

        public BancoDados Banco { get; set; }

        public static ArquivosSistema Instancia
        {
            get
            {
                // The first access builds the object, and its constructor also resets listaCNPJ to
                // a new empty list.
                if (instancia == null)
                {
                    instancia = new ArquivosSistema();
                }

                return instancia;
            }
        }

        // Evitando a instanciação desta classe fora desta classe.
        private ArquivosSistema()
        {
            Banco = new BancoDados();
            listaCNPJ = new List<ConfiguracaoCNPJ>();
        }

        #region CNPJ

        /// <summary>
        /// Faz a leitura do CNPJ no cache do aparelho.
        /// </summary>
        private string PegarCNPJ
        {
            get
            {
                // Without platform file access, the cached value is returned unchanged, and it is
                // null if nothing was loaded.
                if (App.InformacoesPlataforma != null &&
               App.InformacoesPlataforma.Arquivo != null)
                {
                    if (cnpjConexaoGlobal == null || cnpjConexaoGlobal == "")
                    {
                        var valorArquivo = App.InformacoesPlataforma.Arquivo.Ler(NomeArquivoConfiguracao);

                        // A blank or whitespace-only file leaves the cache as it was, so the next
                        // access reads the file again.
                        if (!string.IsNullOrWhiteSpace(valorArquivo))
                        {
                            cnpjConexaoGlobal = valorArquivo;
                        }
                    }
                }
                return cnpjConexaoGlobal;
            }
        }

        /// <summary>
        /// Faz a captura do valor digitado para login
        /// </summary>
        internal void ArmazenarTextoLoginDigitado(string login)
        {
            try
            {
                // Any failure, including a null platform object, is swallowed, so the typed login
                // may simply not be saved.
                App.InformacoesPlataforma.Arquivo.Gravar(NomeArquivoLoginInformado, login);
            }
            catch { }
        }

        internal string ObterUltimoLoginInformado()
        {
            try
            {
                return App.InformacoesPlataforma.Arquivo.Ler(NomeArquivoLoginInformado);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Faz a leitura da lista de CNPJ no cache do aparelho.
        /// </summary>
        public IList<ConfiguracaoCNPJ> PegarListaCNPJ
        {
            get
            {
                // The files are read only while the list is empty. Once the list is filled, later
                // calls return it as cached even if the files change.
                if (App.InformacoesPlataforma != null &&
                    App.InformacoesPlataforma.Arquivo != null &&
                    listaCNPJ.Count == 0)
                {
                    // The single CNPJ, when present, is added before any entry from the stored
                    // list.
                    string conteudo = PegarCNPJ;

                    if (!string.IsNullOrWhiteSpace(conteudo))
                    {
                        ConfiguracaoCNPJ configuracao = new ConfiguracaoCNPJ();
                        configuracao.CNPJ = conteudo;
                        listaCNPJ.Add(configuracao);
                    }

                    var arquivo = App.InformacoesPlataforma.Arquivo.Ler(NomeArquivoConfiguracaoLista);

                    if (!string.IsNullOrWhiteSpace(arquivo))
                    {
                        // Split keeps empty pieces, so "A||B" gives three entries with an empty
                        // CNPJ in the middle. A CNPJ that contains '|' would be broken into
                        // separate entries.
                        var cnpjs = arquivo.Split('|');

                        foreach (var item in cnpjs)
                        {
                            ConfiguracaoCNPJ configuracao = new ConfiguracaoCNPJ();
                            configuracao.CNPJ = item;
                            listaCNPJ.Add(configuracao);
                        }
                    }
                }
                return listaCNPJ;
            }
        }

        public bool ExisteCnpjGlobalParametrizado()
        {
            var lista = PegarListaCNPJ;
            return (lista != null && lista.Count > 0);
        }

        /// <summary>
        /// Faz a captura do valor digitado para cnpj
        /// </summary>
        private void ArmazenarCNPJ(string cnpj)
        {
            App.InformacoesPlataforma.Arquivo.Gravar(NomeArquivoConfiguracao, cnpj);
            cnpjConexaoGlobal = cnpj;
        }

        /// <summary>
        /// Faz a captura da Lista de CNPJ.
        /// </summary>
        public void ArmazenarListaCNPJ(IList<ConfiguracaoCNPJ> listaCNPJ)
        {
            // Entries X and Y are stored as "X|Y", and an empty list stores "". A null list throws
            // from Select before anything is written.
            string valoresCNPJ = string.Join("|", listaCNPJ.Select(x => x.CNPJ));
            App.InformacoesPlataforma.Arquivo.Gravar(NomeArquivoConfiguracaoLista, valoresCNPJ);
            // The field now refers to the caller's own list, so later changes to that list show
            // through PegarListaCNPJ. The parameter hides the static field, which is why the
            // class-qualified name is used.
            ArquivosSistema.listaCNPJ = listaCNPJ;
            // Clearing the single CNPJ in both the file and the cache stops PegarListaCNPJ from
            // putting it ahead of the stored list on the next load.
            ArmazenarCNPJ(string.Empty);
        }

        #endregion CNPJ

        #region Identificacao do dispositivo

        public void ArmazenarIdentificacaoAplicativo(string id)
        {
            App.InformacoesPlataforma.Arquivo.Gravar(NomeArquivoIdentificacaoDispositivo, id);
        }

        public string PegarIdentificacaoAplicativo
        {
            get
            {
                // The file is read on every access, and nothing is cached.
                return App.InformacoesPlataforma.Arquivo.Ler(NomeArquivoIdentificacaoDispositivo);
            }
        }
        public bool ExisteIdentificacaoAplicativo()
        {
            return !string.IsNullOrWhiteSpace(this.PegarIdentificacaoAplicativo);
        }
        #endregion Identificacao do dispositivo

        #region "Usuario Logado"

        public IUsuario ObterUsuarioLogado()
        {
            return this.ObterUsuarioLogado(false);
        }

        /// <summary>
        /// Faz a leitura do usuário salvo no arquivo usuarioLogado.txt.
        /// </summary>
        public IUsuario ObterUsuarioLogado(bool atualizarCache)
        {
            // This read sits outside the try, so a failure here is not caught.
            var usuarioLogado = FactoryClienteRest.Instancia.Usuario;
            try
            {
                // Passing atualizarCache=true always rereads the file.
                if (usuarioLogado == null || atualizarCache)
                {
                    var conteudo = App.InformacoesPlataforma.Arquivo.Ler(NomeArquivoUsuarioLogado);
                    // A blank file keeps what the factory held. The user read from the file is
                    // returned but not stored back in the factory, so while the factory is empty
                    // every call reads the file again.
                    if (!string.IsNullOrWhiteSpace(conteudo))
                    {
                        usuarioLogado = JsonConvert.DeserializeObject<Usuario>(conteudo
                        , new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                        });
                    }
                }
            }
            catch (Exception)
            {
                // A read or parse failure overwrites the stored user with null, and null is
                // returned.
                GerarUsuarioLogado(null);
                usuarioLogado = null;
            }
            return usuarioLogado;
        }

        /// <summary>
        /// Faz a captura do usuario que foi autenticado.
        /// </summary>
        public void GerarUsuarioLogado(IUsuario usuario)
        {
            // The in-memory user is set before the file write, so the factory is updated even when
            // the write then fails.
            FactoryClienteRest.Instancia.Usuario= usuario;
            // ReferenceLoopHandling.Ignore skips properties that loop back to an object already
            // being written, instead of throwing.
            var userString = JsonConvert.SerializeObject(usuario, Formatting.None,
                new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            App.InformacoesPlataforma.Arquivo.Gravar(NomeArquivoUsuarioLogado, userString);

        }

        #endregion

        public string ObterChaveAplicativo()
        {
            var chave = App.InformacoesPlataforma.Arquivo.Ler(NomeArquivoChaveAplicativo);
            if (string.IsNullOrWhiteSpace(chave))
            {
                // A GUID in its default 36-character form, minus its four hyphens and upper-cased,
                // gives 32 hexadecimal characters.
                chave = Guid.NewGuid().ToString().ToUpper().Replace("-", "");
                // The key is saved at once, so later calls return this same key for as long as the
                // file holds it.
                App.InformacoesPlataforma.Arquivo.Gravar(NomeArquivoChaveAplicativo, chave);
            }
            return chave;
        }
    }
}
