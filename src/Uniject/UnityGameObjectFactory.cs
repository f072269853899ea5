/*
 * Creates Unity GameObjects, finds them by name, or finds them and creates one when none is found,
 * and wraps each one in a UnityGameObject. Every wrap resolves a UnityComponentProvider from the
 * DI container and passes along the guiEnabled flag.
 */
using Uniject.Impl;
using Zenject;
using GameObject = UnityEngine.GameObject;

namespace Uniject
{
	public class UnityGameObjectFactory : IGameObjectFactory
	{
		private readonly DiContainer _container;
		
		public UnityGameObjectFactory(DiContainer container)
		{
			_container = container;
		}

		public Imagine.Interface.Primitives.GameObjectBase Create(bool guiEnabled = false)
		{
			return WrapGameObject(new GameObject(), guiEnabled);
		}

		public Imagine.Interface.Primitives.GameObjectBase FindOrCreate(string gameObjectName, bool guiEnabled = false)
		{
			var foundObject = GameObject.Find(gameObjectName);

			// A new object with the requested name is created only when GameObject.Find returns
			// null.
			if (foundObject == null)
			{
				foundObject = new GameObject(gameObjectName);
			}

			return WrapGameObject(foundObject, guiEnabled);
		}

		public Imagine.Interface.Primitives.GameObjectBase Find(string gameObjectName)
		{
			var foundObject = GameObject.Find(gameObjectName);
			// The result of GameObject.Find is wrapped as it is, even when it is null, and GUI is
			// always off.
			return WrapGameObject(foundObject, false);
		}

		private UnityGameObject WrapGameObject(GameObject gameObject, bool guiEnabled)
		{
			return new UnityGameObject(gameObject, _container.Resolve<UnityComponentProvider>(), guiEnabled);
		}
	}

}
