using System.Collections.Generic;
using Assets.Plugins;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject;
using UnityEngine;
using Xunit;
using Zenject;

// The engine stand-in is one static world, as the engine is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Uniject.Tests
{
    /// <summary>
    /// Starts each test from a clean engine world, with the container joined as the game joins it:
    /// the project's two modules, and the game's own services as small fakes.
    /// </summary>
    public abstract class EngineTest
    {
        protected readonly Logger Logger = new Logger();
        protected readonly Dictionary<string, string> Preferences = new Dictionary<string, string>();
        protected DiContainer Container;

        protected EngineTest()
        {
            EngineHost.Reset();
            Container = BuildContainer();
        }

        protected DiContainer BuildContainer()
        {
            var container = new DiContainer();
            container.Install(new ClassesToSelfModule());
            container.Install(new UnityModule());
            container.Bind<ILogger>().ToInstance(Logger);
            container.Bind<IPreferences>().ToInstance(new StoredPreferences(Preferences));
            container.Bind<ILayerMask>().ToInstance(new Layers());
            return container;
        }
    }

    public class Logger : ILogger
    {
        public readonly List<string> Lines = new List<string>();

        public void Debug(string message)
        {
            Lines.Add(message);
        }

        public void DebugFormat(string format, params object[] args)
        {
            Lines.Add(string.Format(format, args));
        }
    }

    public class StoredPreferences : IPreferences
    {
        private readonly Dictionary<string, string> _values;

        public StoredPreferences(Dictionary<string, string> values)
        {
            _values = values;
        }

        public string GetString(string key)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : null;
        }
    }

    public class Layers : ILayerMask
    {
        public int NameToLayer(string layerName)
        {
            return layerName == "Ignore Raycast" ? 2 : -1;
        }
    }
}
