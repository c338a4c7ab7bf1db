/*
 * Generic Xamarin.Forms behavior base that remembers the element it is attached to and keeps its
 * own BindingContext equal to that element's, so bindings on the behavior resolve against the same
 * object. Attaching subscribes to the element's BindingContextChanged, and detaching unsubscribes
 * and clears AssociatedObject.
 */
using System;
using Xamarin.Forms;

namespace NorraNex.Behaviors
{
    /// <summary>
    /// Base class for all behaviors
    /// </summary>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;

            // Skipped when null so that a context the behavior already has is not overwritten
            // before the element gets one.
            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
