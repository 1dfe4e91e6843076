/*
 * Generic base behavior that remembers the element it is attached to and keeps its own
 * BindingContext equal to that element's, so bindings declared on the behavior resolve against the
 * same view model as the element.
 */
using System;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);

            AssociatedObject = bindable;

            if (bindable.BindingContext != null)
                BindingContext = bindable.BindingContext;

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Reads AssociatedObject, so this relies on OnAttachedTo having already stored the
            // element.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
