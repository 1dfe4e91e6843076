/*
 * Wires a control's event, looked up by name when the behavior is attached, to an ICommand.
 * OnAttachedTo finds the event by reflection, builds a delegate over the private OnEvent method
 * and adds it to the control. OnDetachingFrom removes that same delegate using the two fields.
 * Each time the event fires, OnEvent picks a parameter and runs the command only if the command
 * accepts it.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Behaviors
{
    /// <summary>
    /// Runs Command when the named event of the control fires, with CommandParameter or, when
    /// that is unset, the event's arguments passed through EventArgsConverter.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<View>
    {
        /// <summary>
        /// None of these properties has a default, so EventName is null until set; it must be set
        /// before the behavior is attached, because OnAttachedTo reads it only then.
        /// </summary>
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        /// <summary>
        /// The event and delegate from the last attach; detaching needs the very same delegate
        /// instance, which is why it is kept.
        /// </summary>
        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IValueConverter EventArgsConverter
        {
            get { return (IValueConverter)GetValue(EventArgsConverterProperty); }
            set { SetValue(EventArgsConverterProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            // GetRuntimeEvent looks at the control's actual runtime type, so public events it
            // inherits are found too.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: no event named {EventName}");
            // CreateDelegate binds OnEvent to this instance. The event's delegate must return void
            // and take (object, some EventArgs type), e.g. EventHandler<ItemTappedEventArgs>;
            // otherwise this line throws.
            handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The null check covers a detach that follows a failed attach, which left eventInfo
            // unset.
            eventInfo?.RemoveEventHandler(bindable, handler);
            base.OnDetachingFrom(bindable);
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            // An explicit CommandParameter wins, then the converter's result. A null result from
            // the converter also falls through to the raw event arguments.
            var parameter = CommandParameter ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, null) ?? eventArgs;
            // A missing command, or one whose CanExecute returns false for this parameter, is
            // skipped without error.
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
