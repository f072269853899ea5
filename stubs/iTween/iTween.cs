// Stand-in for the iTween tweening component (not served by NuGet): each tween is a component on a
// game object, and Stop ends them all.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static void Stop()
    {
        foreach (iTween tween in Object.FindObjectsOfType(typeof(iTween)))
        {
            Object.Destroy(tween);
        }
    }
}
