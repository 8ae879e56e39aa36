/*
 * Keeps the device's identification and push token in a local table, reading only its first row,
 * and sends them to a server on a repeating timer. RegistrarDispositivoLocal stores the token.
 * RegistrarDispositivoServidor starts the timer, whose callback reads the token and identification
 * cached in fields by Iniciar and stops the timer once the server call returns true. Database
 * calls here block on Result or Wait.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Repositorio.Tabelas;
using SQLite;
using System;
using System.Linq;
using System.Threading;

namespace TorsaFen.Meta.Repositorio
{
    public class RepositorioDispositivo : IRepositorioDispositivo
    {
        private string TokenDispositivo { get; set; }

        private SQLiteAsyncConnection Conexao { get; set; }

        private string IdentificacaoDispositivo { get; set; }

        /// <summary>
        /// Held so the callback can dispose it once registration succeeds.
        /// </summary>
        private Timer TimerRegistrarDispositivoServidor { get; set; }

        public RepositorioDispositivo(SQLiteAsyncConnection conexao)
        {
            this.Conexao = conexao;
        }

        /// <summary>
        /// Returns the token of the first stored row, or an empty string when the table is empty.
        /// </summary>
        public string PegarTokenDispositivo()
        {
            string retorno = string.Empty;
            var identificacaoDispositivo = this.Conexao.Table<IdentificacaoDispositivo>()
                .ToListAsync().Result
                .FirstOrDefault();

            if (identificacaoDispositivo != null)
            {
                retorno = identificacaoDispositivo.Token;
            }

            return retorno;
        }

        public string PegarTokenIdentificacaoDispositivo()
        {
            string texto = string.Empty;
            var identificacaoDispositivo = this.Conexao.Table<IdentificacaoDispositivo>()
                .ToListAsync().Result
                .FirstOrDefault();

            if (identificacaoDispositivo != null)
            {
                // Puts the identification on one line and the token on the next. The result stays
                // empty when no row exists.
                texto = "identificação: " + identificacaoDispositivo.Identificacao;
                texto += "\n *TOKEN* " + "Token: " + identificacaoDispositivo.Token;
            }

            return texto;
        }

        public void RegistrarDispositivoLocal(string tokenDisp)
        {
            // On first use no row exists, so this is empty and InsertOrUpdate assigns a new GUID.
            // Afterwards the stored identification is reused, so the same row is updated.
            this.IdentificacaoDispositivo = this.PegarIdentificacaoDispositivo();
            var identificacaoDispositivo = new IdentificacaoDispositivo()
            {
                Identificacao = this.IdentificacaoDispositivo,
                Token = tokenDisp
            };

            this.InsertOrUpdate(identificacaoDispositivo);
        }

        public void RegistrarDispositivoServidor(string tokenDisp)
        {
            try
            {
                this.Iniciar(tokenDisp);
            }
            catch (Exception ex)
            {
                // Only failures while starting the timer land here. Failures of each registration
                // attempt are logged inside the callback.
                App.InformacoesPlataforma.Arquivo.GravarLog(ex.Message);
            }
        }

        private void Iniciar(string token)
        {
            this.TokenDispositivo = token;
            this.IdentificacaoDispositivo = this.PegarIdentificacaoDispositivo();

            // A zero due time makes the first attempt run at once. It then repeats every 30
            // seconds until disposed.
            this.TimerRegistrarDispositivoServidor = new Timer(ExecutarRegistrarDispositivo, null, new TimeSpan(0, 0, 0), new TimeSpan(0, 0, 30));//30s

        }

        private bool FoiRegistrado(string token)
        {
            var identificacaoDispositivo = this.Conexao.QueryAsync<IdentificacaoDispositivo>("SELECT * FROM [IdentificacaoDispositivo] WHERE Token = @token", token)
                .Result;

            return identificacaoDispositivo.Count > 0;
        }

        private string PegarIdentificacaoDispositivo()
        {
            string retorno = string.Empty;
            var identificacaoDispositivo = this.Conexao.Table<IdentificacaoDispositivo>()
                .ToListAsync().Result
                .FirstOrDefault();

            if (identificacaoDispositivo != null)
            {
                retorno = identificacaoDispositivo.Identificacao;
            }

            return retorno;
        }

        /// <summary>
        /// Timer callback. If the server call throws, pararTarefa stays false and the timer keeps
        /// retrying. Only a true result from the server disposes it.
        /// </summary>
        private async void ExecutarRegistrarDispositivo(Object state)
        {
            var pararTarefa = false;

            try
            {
                pararTarefa = await FactoryClienteRest.Instancia.Dispositivo.RegistrarTokenServidor(this.IdentificacaoDispositivo, this.TokenDispositivo);
            }
            catch (Exception ex)
            {
                App.InformacoesPlataforma.Arquivo.GravarLog(ex.Message);
            }
            finally
            {
                try
                {
                    if (pararTarefa)
                    {
                        this.TimerRegistrarDispositivoServidor.Dispose();
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Example: on the first run there is no row and the identification is empty, so a GUID is
        /// generated and inserted. A later call with a new token finds the stored identification
        /// non-empty and updates instead.
        /// </summary>
        private void InsertOrUpdate(IdentificacaoDispositivo dispositivo)
        {
            // O aparelho guarda uma só linha: um token novo atualiza a identificação já guardada.
            if (FoiRegistrado(dispositivo.Token) || !string.IsNullOrEmpty(dispositivo.Identificacao))
            {
                this.Conexao.UpdateAsync(dispositivo).Wait();
            }
            else
            {
                dispositivo.Identificacao = System.Guid.NewGuid().ToString();
                this.Conexao.InsertAsync(dispositivo).Wait();
            }
        }
    }
}
