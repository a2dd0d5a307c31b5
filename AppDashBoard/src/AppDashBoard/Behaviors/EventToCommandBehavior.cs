/*
 * Turns an event on a Xamarin.Forms element into an ICommand call. OnAttachedTo finds the event
 * named EventName by reflection, binds the private OnEventRaised method to it as a delegate, and
 * keeps the element's BindingContext copied onto the behavior so that bindings on Command and
 * CommandParameter resolve against the element's context. Each time the event fires, OnEventRaised
 * picks a parameter and runs Command if CanExecute allows it. OnDetachingFrom removes the handler
 * and the context subscription. EventName must be set before the behavior is attached.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Behaviors
{
    /// <summary>
    /// Runs Command when the element raises the event named EventName. The parameter is
    /// CommandParameter if set, else the event args' property at EventArgsParameterPath (e.g.
    /// "Item" of ItemTapped), else the event args.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsParameterPathProperty =
            BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public string EventArgsParameterPath { get => (string)GetValue(EventArgsParameterPathProperty); set => SetValue(EventArgsParameterPathProperty, value); }

        private VisualElement associatedObject;
        private EventInfo eventInfo;
        private Delegate handler;

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            // The binding context is copied now and again on every change (see
            // OnBindingContextChanged), so the behavior's bindings follow the element's context.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // GetRuntimeEvent looks at the public events of the element's runtime type and its
            // base types; an unknown or null EventName ends in the ArgumentException.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: no event '{EventName}' on {bindable.GetType().Name}");
            MethodInfo method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEventRaised));
            // The event's handler type must accept (object, EventArgs), for example
            // EventHandler<ItemTappedEventArgs>, or CreateDelegate throws. GetDeclaredMethod also
            // finds private methods, which is how OnEventRaised is found.
            handler = method.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            // Both fields are checked because OnAttachedTo can throw before the handler is
            // created.
            if (eventInfo != null && handler != null)
                eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            // Once the element is cleared, a late context change sets the behavior's
            // BindingContext to null rather than read the old element.
            associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject?.BindingContext;
        }

        private void OnEventRaised(object sender, EventArgs eventArgs)
        {
            if (Command == null)
                return;
            object parameter = CommandParameter;
            // An explicit CommandParameter wins. Otherwise the path is walked one dotted step at a
            // time: "Item" gives args.Item, and "Item.Name" gives args.Item.Name. A missing
            // property or null value turns the result into null, and the ?. keeps it null for the
            // rest of the path.
            if (parameter == null && !string.IsNullOrEmpty(EventArgsParameterPath))
            {
                parameter = eventArgs;
                foreach (string name in EventArgsParameterPath.Split('.'))
                    parameter = parameter?.GetType().GetRuntimeProperty(name)?.GetValue(parameter);
            }
            else if (parameter == null)
            {
                parameter = eventArgs;
            }
            // CanExecute and Execute both receive the same resolved parameter.
            if (Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
