 /*
  * Exposes Unity's static Time values through the ITime interface, so code can read and set them
  * via an instance.
  */
 using UnityEngine;

namespace Uniject.Impl
{
    public class UnityTime : Imagine.Interface.Primitives.ITime
    {
        public UnityTime ()
        {

        }

        public float DeltaTime {
            get { return Time.deltaTime; }
        }

        public float RealtimeSinceStartup {
            get { return Time.realtimeSinceStartup; }
        }
        
        public float TimeScale {
            // Writes Unity's global time scale, so the change is shared by every instance.
            set { Time.timeScale = value; }
            get { return Time.timeScale; }
        }
    }
}
