// Stand-in for Unity UI (UnityEngine.UI): the slider's value, which nothing draws here.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }
}
