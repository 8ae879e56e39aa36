// Stand-in for Com.OneSignal OneSignal: the push-notification service of the device.
using System;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new ServicoNotificacao();
    }

    /// <summary>
    /// Keeps what StartInit…EndInit set; registering gives the device a player id and a push token
    /// once. Notifications come from the device through EntregarNotificacao/AbrirNotificacao.
    /// </summary>
    internal sealed class ServicoNotificacao : IOneSignal
    {
        private readonly object trava = new object();
        private readonly List<IdsAvailableCallback> aguardandoIds = new List<IdsAvailableCallback>();
        private ConstrutorOneSignal configuracao;

        public string AppId => configuracao?.AppId;

        public string PlayerId { get; private set; }

        public string PushToken { get; private set; }

        public ConstrutorOneSignal StartInit(string appId)
        {
            return new ConstrutorOneSignal(appId, c => configuracao = c);
        }

        public void RegisterForPushNotifications()
        {
            List<IdsAvailableCallback> chamadas;

            lock (trava)
            {
                if (PlayerId != null)
                {
                    return;
                }

                // These ids are random GUIDs made locally on the first registration, unlike
                // OneSignal, whose player id is assigned by its server.
                PlayerId = Guid.NewGuid().ToString();
                PushToken = Guid.NewGuid().ToString("N");
                chamadas = new List<IdsAvailableCallback>(aguardandoIds);
                aguardandoIds.Clear();
            }

            foreach (var chamada in chamadas)
            {
                chamada(PlayerId, PushToken);
            }
        }

        public void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
        {
            lock (trava)
            {
                if (PlayerId == null)
                {
                    // Called back once the device registers.
                    aguardandoIds.Add(inIdsAvailableDelegate);
                    return;
                }
            }

            inIdsAvailableDelegate(PlayerId, PushToken);
        }

        public void EntregarNotificacao(OSNotificationPayload payload)
        {
            configuracao?.Recebida?.Invoke(new OSNotification { payload = payload });
        }

        public void AbrirNotificacao(OSNotificationPayload payload)
        {
            configuracao?.Aberta?.Invoke(new OSNotificationOpenedResult { notification = new OSNotification { payload = payload } });
        }
    }
}
