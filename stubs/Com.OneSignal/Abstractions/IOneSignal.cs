// Stand-in for Com.OneSignal.Abstractions: the push service's contract, settings and notification types.
using System;
using System.Collections.Generic;

namespace Com.OneSignal.Abstractions
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification,
    }

    public static class IosSettings
    {
        public const string kOSSettingsKeyAutoPrompt = "kOSSettingsKeyAutoPrompt";
        public const string kOSSettingsKeyInAppLaunchURL = "kOSSettingsKeyInAppLaunchURL";
    }

    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }

    public interface IOneSignal
    {
        /// <summary>
        /// The app id given to StartInit, once EndInit ran.
        /// </summary>
        string AppId { get; }

        /// <summary>
        /// The device's ids; null until RegisterForPushNotifications.
        /// </summary>
        string PlayerId { get; }

        string PushToken { get; }

        ConstrutorOneSignal StartInit(string appId);

        void RegisterForPushNotifications();

        /// <summary>
        /// Calls back once with the device's ids: at once when registered, else on registration.
        /// </summary>
        void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate);

        /// <summary>
        /// A notification arrives (sent by the device): calls the received handler.
        /// </summary>
        void EntregarNotificacao(OSNotificationPayload payload);

        /// <summary>
        /// The user taps a notification (sent by the device): calls the opened handler.
        /// </summary>
        void AbrirNotificacao(OSNotificationPayload payload);
    }

    /// <summary>
    /// Collects the settings of StartInit; EndInit hands them to the service.
    /// </summary>
    public class ConstrutorOneSignal
    {
        private readonly Action<ConstrutorOneSignal> aoFinalizar;

        public ConstrutorOneSignal(string appId, Action<ConstrutorOneSignal> aoFinalizar)
        {
            AppId = appId;
            this.aoFinalizar = aoFinalizar;
        }

        public string AppId { get; }

        public Dictionary<string, bool> Configuracoes { get; private set; } = new Dictionary<string, bool>();

        public OSInFocusDisplayOption ModoEmFoco { get; private set; } = OSInFocusDisplayOption.InAppAlert;

        public NotificationReceived Recebida { get; private set; }

        public NotificationOpened Aberta { get; private set; }

        public ConstrutorOneSignal Settings(Dictionary<string, bool> settings)
        {
            Configuracoes = settings;
            return this;
        }

        public ConstrutorOneSignal InFocusDisplaying(OSInFocusDisplayOption display)
        {
            ModoEmFoco = display;
            return this;
        }

        public ConstrutorOneSignal HandleNotificationReceived(NotificationReceived handler)
        {
            Recebida = handler;
            return this;
        }

        public ConstrutorOneSignal HandleNotificationOpened(NotificationOpened handler)
        {
            Aberta = handler;
            return this;
        }

        public void EndInit()
        {
            aoFinalizar(this);
        }
    }
}
