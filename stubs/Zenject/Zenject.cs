// Stand-in for Zenject's installer, provider and injection-context types (NuGet does not serve
// Zenject).
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;

namespace Zenject
{
    public abstract class Installer
    {
        public DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public abstract class ProviderBase
    {
        public abstract Type GetInstanceType();

        public abstract object GetInstance(InjectContext context);

        public abstract IEnumerable<ZenjectResolveException> ValidateBinding(InjectContext context);
    }

    /// <summary>
    /// One request: the type wanted, and, for a constructor parameter, the object being built, the
    /// parameter's name and the request that led to it.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType, string identifier, bool optional,
            Type objectType, object objectInstance, string memberName, InjectContext parentContext)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
            MemberName = memberName;
            ParentContext = parentContext;
        }

        public DiContainer Container { get; private set; }
        public Type MemberType { get; private set; }
        public string Identifier { get; private set; }
        public bool Optional { get; private set; }
        public Type ObjectType { get; private set; }
        public object ObjectInstance { get; private set; }
        public string MemberName { get; private set; }
        public InjectContext ParentContext { get; private set; }

        /// <summary>
        /// The types being built along the chain of requests, the outermost first.
        /// </summary>
        public IEnumerable<Type> AllObjectTypes
        {
            get
            {
                var types = new List<Type>();
                for (var context = this; context != null; context = context.ParentContext)
                {
                    if (context.ObjectType != null)
                        types.Insert(0, context.ObjectType);
                }
                return types;
            }
        }

        public string GetObjectGraphString()
        {
            return string.Join("\n", AllObjectTypes.Select(type => type.Name()));
        }
    }

    public class ZenjectResolveException : Exception
    {
        public ZenjectResolveException(string message) : base(message)
        {
        }
    }
}
