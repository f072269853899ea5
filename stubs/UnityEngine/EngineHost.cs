// Stand-in only, no engine type: the host part of the engine stand-in, with which tests and the
// example start from a clean world and run frames, as the engine's player loop would.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Destroys every object and sets every engine value back to its start.
        /// </summary>
        public static void Reset()
        {
            foreach (var obj in Object.Live.ToArray())
            {
                Object.DestroyImmediate(obj);
            }
            foreach (var type in new[] { typeof(Application), typeof(Screen), typeof(SystemInfo), typeof(Input), typeof(Network), typeof(TouchScreenKeyboard) })
            {
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(staticField => !staticField.IsInitOnly))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            Time.deltaTime = Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Microphone.devices = new string[0];
            Resources.table.Clear();
            Application.pageRequests.Clear();
            AndroidJavaObject.calls.Clear();
            AndroidJavaObject.answers.Clear();
        }

        /// <summary>
        /// One frame: every live game object is sent Update.
        /// </summary>
        public static void RunFrame()
        {
            foreach (GameObject gameObject in Object.FindObjectsOfType(typeof(GameObject)))
            {
                gameObject.SendMessage("Update");
            }
        }
    }
}
