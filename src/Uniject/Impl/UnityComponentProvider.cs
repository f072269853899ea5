using System;
using Imagine.Interface.Primitives;
using UnityEngine;
using Zenject;

namespace Uniject.Impl
{
	/// <summary>
	/// Used to create unity components with constructor injection support.
	///  Normally with unity components you have five options for behaviours,
	///  they are gameobject or object constructors (like Instantiate or AddComponent),  
	///  or awake, start or update.  Now we support constructor injection.
	/// </summary>
	public class UnityComponentProvider : IDisposable
	{
		private DiContainer _container;

		public UnityComponentProvider(DiContainer container)
		{
			_container = container;
		}

		public T CreateComponent<T>(GameObjectBase parent, GameObject gameObject)
		{
			// After Dispose the provider returns the default value instead of resolving.
			if(_container == null)
			{
				return default(T);
			}

			using (var scope = _container.CreateScope())
			{
				// Parent and game object are bound only for constructor parameters with exactly
				// these names.
				scope.Bind<GameObjectBase>().ToInstance(parent).WhenConstructorArgument("parent");
				scope.Bind<GameObject>().ToInstance(gameObject).WhenConstructorArgument("gameObject");
				// Resolves from the outer container, not the scope holding the bindings above.
				return _container.Resolve<T>();
			}
		}

		public void Dispose()
		{
			_container = null;
		}
	}
}
