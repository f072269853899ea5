// Stand-in for the Zenject dependency-injection container (NuGet does not serve Zenject): bindings
// by contract type, the newest first, a fallback provider for what is unbound, and scopes whose
// bindings last until the scope is disposed.
using System;
using System.Collections.Generic;
using ModestTree;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        public DiContainer()
        {
            Bind<DiContainer>().ToInstance(this);
        }

        /// <summary>
        /// Asked for whatever no binding answers.
        /// </summary>
        public ProviderBase FallbackProvider { get; set; }

        public BinderGeneric<TContract> Bind<TContract>()
        {
            return new BinderGeneric<TContract>(this, AddBinding);
        }

        public void Install(Installer installer)
        {
            installer.Container = this;
            installer.InstallBindings();
        }

        public BindScope CreateScope()
        {
            return new BindScope(this);
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(new InjectContext(this, typeof(TContract), null, false, null, null, null, null));
        }

        public object Resolve(InjectContext context)
        {
            // The newest matching binding wins, where Zenject throws when more than one binding
            // matches a single Resolve.
            for (int i = _bindings.Count - 1; i >= 0; i--)
            {
                if (_bindings[i].Answers(context))
                    return _bindings[i].GetInstance(context);
            }
            if (FallbackProvider != null)
                return FallbackProvider.GetInstance(context);
            if (context.Optional)
                return null;
            throw new ZenjectResolveException("Unable to resolve type '{0}'.\nObject graph:\n{1}".Fmt(context.MemberType.Name(), context.GetObjectGraphString()));
        }

        internal void AddBinding(Binding binding)
        {
            _bindings.Add(binding);
        }

        internal void RemoveBinding(Binding binding)
        {
            _bindings.Remove(binding);
        }
    }

    public class Binding
    {
        public Binding(Type contract, Func<InjectContext, object> getInstance)
        {
            Contract = contract;
            GetInstance = getInstance;
        }

        public Type Contract { get; private set; }

        public Func<InjectContext, object> GetInstance { get; private set; }

        /// <summary>
        /// When set, the binding answers only a constructor parameter of this name.
        /// </summary>
        public string ArgumentName { get; set; }

        public bool Answers(InjectContext context)
        {
            // The request's identifier is not compared, so, unlike in Zenject, a binding answers
            // whatever identifier is asked.
            return Contract == context.MemberType && (ArgumentName == null || ArgumentName == context.MemberName);
        }
    }

    public class BinderGeneric<TContract>
    {
        private readonly DiContainer _container;
        private readonly Action<Binding> _add;

        public BinderGeneric(DiContainer container, Action<Binding> add)
        {
            _container = container;
            _add = add;
        }

        public BindingConditionSetter ToInstance(TContract instance)
        {
            return Add(context => instance);
        }

        /// <summary>
        /// Each request resolves TConcrete anew through the container.
        /// </summary>
        public BindingConditionSetter ToTransient<TConcrete>() where TConcrete : TContract
        {
            // Zenject builds a new TConcrete and injects its constructor; here TConcrete is only
            // resolved again, so without a binding or fallback for it this throws.
            return Add(context => _container.Resolve(new InjectContext(_container, typeof(TConcrete), context.Identifier, context.Optional,
                context.ObjectType, context.ObjectInstance, context.MemberName, context.ParentContext)));
        }

        private BindingConditionSetter Add(Func<InjectContext, object> getInstance)
        {
            var binding = new Binding(typeof(TContract), getInstance);
            _add(binding);
            return new BindingConditionSetter(binding);
        }
    }

    public class BindingConditionSetter
    {
        private readonly Binding _binding;

        public BindingConditionSetter(Binding binding)
        {
            _binding = binding;
        }

        public void WhenConstructorArgument(string argumentName)
        {
            _binding.ArgumentName = argumentName;
        }
    }

    /// <summary>
    /// Its bindings go into the container that made it and leave it when it is disposed.
    /// </summary>
    public class BindScope : IDisposable
    {
        private readonly DiContainer _container;
        private readonly List<Binding> _bindings = new List<Binding>();

        public BindScope(DiContainer container)
        {
            _container = container;
        }

        public BinderGeneric<TContract> Bind<TContract>()
        {
            return new BinderGeneric<TContract>(_container, binding =>
            {
                _container.AddBinding(binding);
                _bindings.Add(binding);
            });
        }

        public void Dispose()
        {
            foreach (var binding in _bindings)
            {
                _container.RemoveBinding(binding);
            }
        }
    }
}
