// Stand-in for the phone's main (UI) thread: the looper that Android gives Xamarin.Forms.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace TorsaFen.Dispositivo
{
    /// <summary>
    /// One dedicated thread with a queue. It is also the thread's SynchronizationContext, as on
    /// Android: an await started here comes back here. Nothing blocks on it from inside, so code
    /// that waits on Task.Run (App's constructor) does not lock it.
    /// </summary>
    public sealed class LinhaPrincipal : SynchronizationContext
    {
        private readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        private readonly Thread thread;
        private readonly Stopwatch relogio = Stopwatch.StartNew();
        private long ultimaAtividade;
        private int executando;
        private int operacoesPendentes;

        public LinhaPrincipal()
        {
            thread = new Thread(Laco) { IsBackground = true, Name = "linha-principal" };
            thread.Start();
        }

        /// <summary>Raised with every exception that reaches the loop (an async void that threw).</summary>
        public event Action<Exception> Excecao;

        public bool NaLinha => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => Enfileirar(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Executar(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        // Called by async void methods begun here: they count as pending work until they end.
        public override void OperationStarted() => Interlocked.Increment(ref operacoesPendentes);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operacoesPendentes);
            Marcar();
        }

        public void Enfileirar(Action acao)
        {
            Marcar();
            fila.Add(acao);
        }

        /// <summary>Runs the function on this thread and waits for its result.</summary>
        public T Executar<T>(Func<T> funcao)
        {
            if (NaLinha)
            {
                return funcao();
            }

            var conclusao = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enfileirar(() =>
            {
                try { conclusao.SetResult(funcao()); }
                catch (Exception ex) { conclusao.SetException(ex); }
            });
            return conclusao.Task.GetAwaiter().GetResult();
        }

        /// <summary>Starts the asynchronous function on this thread; the task ends when it ends.</summary>
        public Task Executar(Func<Task> funcao)
        {
            var conclusao = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enfileirar(async () =>
            {
                try { await funcao(); conclusao.SetResult(true); }
                catch (Exception ex) { conclusao.SetException(ex); }
            });
            return conclusao.Task;
        }

        /// <summary>Device.StartTimer: the callback runs on this thread until it returns false.</summary>
        public void Temporizador(TimeSpan intervalo, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Enfileirar(() =>
            {
                if (callback())
                    timer.Change(intervalo, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, intervalo, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Waits until the queue is empty, no async void begun here is pending, and nothing was
        /// posted for the settle time. False when the limit passed first.
        /// </summary>
        public bool AguardarOcioso(int assentarMs = 150, int limiteMs = 20000)
        {
            var inicio = relogio.ElapsedMilliseconds;
            while (relogio.ElapsedMilliseconds - inicio < limiteMs)
            {
                if (fila.Count == 0 && Volatile.Read(ref executando) == 0 && Volatile.Read(ref operacoesPendentes) <= 0
                    && relogio.ElapsedMilliseconds - Interlocked.Read(ref ultimaAtividade) >= assentarMs)
                {
                    return true;
                }

                Thread.Sleep(10);
            }

            return false;
        }

        private void Marcar() => Interlocked.Exchange(ref ultimaAtividade, relogio.ElapsedMilliseconds);

        private void Laco()
        {
            SetSynchronizationContext(this);
            foreach (var acao in fila.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref executando);
                try
                {
                    acao();
                }
                catch (Exception ex)
                {
                    Excecao?.Invoke(ex);
                }
                finally
                {
                    Marcar();
                    Interlocked.Decrement(ref executando);
                }
            }
        }
    }
}
