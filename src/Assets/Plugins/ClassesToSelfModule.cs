/*
 * Installs a fallback provider on the Zenject container, so a class type with no explicit binding
 * is built through its one public constructor. Each constructor parameter is resolved through the
 * same container, and that can reach this provider again for other unbound classes. Types that are
 * not classes throw ZenjectResolveException, as do classes whose public constructor count is not
 * exactly one. Validation reports no errors for bindings served this way.
 */
using System;
using System.Collections.Generic;
using Zenject;
using System.Linq;
using System.Reflection;
using ModestTree;
using Assets.Plugins;
using Imagine.Common;

namespace Assets.Plugins
{
    public class ClassesToSelfModule : Installer
    {
        public override void InstallBindings()
        {
            // Replaces any fallback provider already set on this container.
            Container.FallbackProvider = new ClassesToSelfProvider(Container);
        }

        public class ClassesToSelfProvider : ProviderBase
        {
            private DiContainer _container;
    
            public ClassesToSelfProvider(DiContainer container)
            {
                _container = container;
            }
    
            /// <summary>
            /// No fixed type is reported, because the type built depends on each request's context.
            /// </summary>
            public override Type GetInstanceType()
            {
                return null;
            }
    
            public override object GetInstance(InjectContext context)
            {
                var type = context.MemberType;

                // Interfaces, structs and enums stop here; for example, an unbound interface
                // request throws rather than being constructed.
                if (!type.IsClass)
                {
                    throw new ZenjectResolveException(
                        "Unable to resolve type '{0}' for {1}{2}. \nObject graph:\n{3}".Fmt(
                            context.MemberType.Name() + (context.Identifier == null ? string.Empty : " with ID '" + context.Identifier.ToString() + "'"),
                            string.Join(" => ", context.AllObjectTypes.Select(x => x.Name).ToArray()) + "." + context.MemberName,
                            context.ObjectType == null ? string.Empty : " while building object with type '{0}'".Fmt(context.ObjectType.Name()),
                            context.GetObjectGraphString()));
                }
    
                var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
    
                ConstructorInfo constructor;
                // A class with zero public constructors also falls into the else branch and
                // throws.
                if (constructors.Length == 1)
                {
                    constructor = constructors[0];
                }
                else
                {
                    throw new ZenjectResolveException(
                        "Multiple constructors for type '{0}' for {1}{2}. Bind this object with explicitly for correct ctor resolution.\nObject graph:\n{3}".Fmt(
                            context.MemberType.Name() + (context.Identifier == null ? string.Empty : " with ID '" + context.Identifier.ToString() + "'"),
                            string.Join(" => ", context.AllObjectTypes.Select(x => x.Name).ToArray()) + "." + context.MemberName,
                            context.ObjectType == null ? string.Empty : " while building object with type '{0}'".Fmt(context.ObjectType.Name()),
                            context.GetObjectGraphString()));
                }
    
                var args = constructor.GetParameters();
                var argValues = new object[args.Length];
    
                int i = 0;
                foreach (var arg in args)
                {
                    // The child context records the class being built and the parameter name, with
                    // the current context as parent, so error messages show the whole object graph
                    // chain.
                    var subContext = new InjectContext(_container, arg.ParameterType, null, false, type, null, arg.Name, context);
    
                    argValues[i] = _container.Resolve(subContext);
    
                    i++;
                }
    
                // Nothing is cached, so every resolution of an unbound class constructs a fresh
                // instance.
                return constructor.Invoke(argValues);
            }
    
            public override IEnumerable<ZenjectResolveException> ValidateBinding(InjectContext context)
            {
                // Always empty, so container validation never flags requests that this provider
                // serves.
                return Enumerable.Empty<ZenjectResolveException>();
            }
        }
    }
}
