/*
 * Binds a view event to an ICommand at runtime. Attaching looks up the event named by EventName
 * through reflection and subscribes the private OnEvent method to it. Each firing converts the
 * arguments when Converter is set, then executes Command if it allows. Detaching unsubscribes the
 * same stored delegate.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorraNex.Behaviors
{
    /// <summary>
    /// Runs Command when the named event of the attached view fires, passing the event
    /// arguments through Converter when one is set.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty ConverterProperty = BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        Delegate eventHandler;
        EventInfo eventInfo;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter Converter
        {
            get => (IValueConverter)GetValue(ConverterProperty);
            set => SetValue(ConverterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // The lookup uses the attached object's runtime type, so events declared on subclasses
            // or inherited are found. An unknown name throws here, at attach time, not when the
            // event fires.
            eventInfo = AssociatedObject.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: Can't register the '{EventName}' event.");
            var methodInfo = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // OnEvent's (object, object) signature can be bound to any handler type whose two
            // parameters are reference types, such as EventHandler<TextChangedEventArgs>.
            eventHandler = methodInfo.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(AssociatedObject, eventHandler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removing the stored delegate unhooks exactly what OnAttachedTo added.
            eventInfo?.RemoveEventHandler(AssociatedObject, eventHandler);
            eventHandler = null;
            base.OnDetachingFrom(bindable);
        }

        void OnEvent(object sender, object eventArgs)
        {
            if (Command == null)
            {
                return;
            }

            // Converter gets target type object and a null parameter and culture, and its result
            // replaces the raw event arguments.
            var parameter = Converter != null ? Converter.Convert(eventArgs, typeof(object), null, null) : eventArgs;
            if (Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
