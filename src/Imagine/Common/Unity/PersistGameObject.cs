using UnityEngine;

namespace Imagine.Common.Unity
{
    /// <summary>
    /// Marks an object, and every object below it, whose materials survive a scene reset.
    /// </summary>
    public class PersistGameObject : MonoBehaviour
    {
    }
}
