// Stand-in for Matcha.BackgroundService: runs periodic jobs while the app is awake.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Matcha.BackgroundService
{
    public interface IPeriodicTask
    {
        TimeSpan Interval { get; set; }

        /// <summary>
        /// One run of the job; false stops it for good.
        /// </summary>
        Task<bool> StartJob();
    }

    /// <summary>
    /// Keeps one task per type. While started, each task runs its StartJob every Interval (the
    /// first run one Interval after the start) until it returns false, when it is dropped, or
    /// throws, when its loop ends until the next start. Stop ends every loop; a later start runs
    /// the same tasks again, one loop each.
    /// </summary>
    public static class BackgroundAggregatorService
    {
        private static readonly object trava = new object();
        private static readonly Dictionary<Type, IPeriodicTask> tarefas = new Dictionary<Type, IPeriodicTask>();
        private static CancellationTokenSource cancelamento;

        /// <summary>
        /// Registers the task that schedule makes; a type already registered is kept and schedule
        /// is not called. Added while started, the task starts at once.
        /// </summary>
        public static void Add<T>(Func<T> schedule) where T : IPeriodicTask
        {
            lock (trava)
            {
                if (tarefas.ContainsKey(typeof(T)))
                {
                    return;
                }

                var tarefa = schedule();
                tarefas[typeof(T)] = tarefa;

                if (cancelamento != null)
                {
                    Executar(typeof(T), tarefa, cancelamento.Token);
                }
            }
        }

        public static void StartBackgroundService()
        {
            lock (trava)
            {
                if (cancelamento != null)
                {
                    return;
                }

                cancelamento = new CancellationTokenSource();

                foreach (var par in tarefas)
                {
                    Executar(par.Key, par.Value, cancelamento.Token);
                }
            }
        }

        public static void StopBackgroundService()
        {
            lock (trava)
            {
                cancelamento?.Cancel();
                cancelamento = null;
            }
        }

        private static void Executar(Type tipo, IPeriodicTask tarefa, CancellationToken token)
        {
            Task.Run(async () =>
            {
                try
                {
                    while (true)
                    {
                        await Task.Delay(tarefa.Interval, token);

                        if (!await tarefa.StartJob())
                        {
                            lock (trava)
                            {
                                tarefas.Remove(tipo);
                            }

                            return;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
            });
        }
    }
}
