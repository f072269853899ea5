/*
 * Creates sound channels, each on a fresh game object from the injected factory, passing on the
 * shared layer mask and the channel name.
 */
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnitySoundChannelFactory : ISoundChannelFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly ILayerMask _layerMask;

        public UnitySoundChannelFactory(IGameObjectFactory gameObjectFactory, ILayerMask layerMask)
        {
            _gameObjectFactory = gameObjectFactory;
            _layerMask = layerMask;
        }

        public ISoundChannel Create(string name)
        {
            return new UnitySoundChannel(_gameObjectFactory.Create(false), _layerMask, name);
        }
    }
}
