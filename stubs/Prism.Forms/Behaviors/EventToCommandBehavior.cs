// Stand-in for Prism.Forms EventToCommandBehavior: runs a command when an event of the element fires.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    /// <summary>
    /// Subscribes to the event EventName of the element it is attached to and, on each raise,
    /// executes Command when CanExecute allows. It shares the element's BindingContext, so the
    /// Command binding reaches the page's view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private VisualElement elemento;
        private EventInfo evento;
        private Delegate manipulador;

        public string EventName { get; set; }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            elemento = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += ContextoAlterado;

            evento = bindable.GetType().GetRuntimeEvent(EventName);
            if (evento == null)
            {
                throw new ArgumentException($"EventToCommandBehavior: o evento '{EventName}' não existe em {bindable.GetType().Name}.");
            }

            manipulador = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(EventoDisparado)).CreateDelegate(evento.EventHandlerType, this);
            evento.AddEventHandler(bindable, manipulador);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            evento?.RemoveEventHandler(bindable, manipulador);
            bindable.BindingContextChanged -= ContextoAlterado;
            BindingContext = null;
            elemento = null;
            evento = null;
            manipulador = null;
            base.OnDetachingFrom(bindable);
        }

        private void ContextoAlterado(object sender, EventArgs e)
        {
            BindingContext = elemento.BindingContext;
        }

        private void EventoDisparado(object sender, object args)
        {
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }
}
