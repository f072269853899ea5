/*
 * Adapts a Unity AssetBundle to IAssetBundle by forwarding each call to it.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAssetBundle : IAssetBundle
    {
        private readonly AssetBundle _assetBundle;

        public UnityAssetBundle(AssetBundle assetBundle)
        {
            _assetBundle = assetBundle;
        }

        #region IAssetBundle Members

        public bool Contains(string name)
        {
            return _assetBundle.Contains(name);
        }

        public UnityEngine.Object Load(string name, Type type)
        {
            return _assetBundle.LoadAsset(name, type);
        }

        public UnityEngine.Object[] LoadAll()
        {
            return _assetBundle.LoadAllAssets();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // After this the bundle object itself is destroyed, so the wrapper cannot be used
            // again.
            _assetBundle.Unload(unloadAllLoadedObjects);
            UnityEngine.Object.DestroyImmediate(_assetBundle);//need to do this as the "unloadAllLoadedObjects" is ignored
        }

        #endregion
    }
}
