// Stand-in for TextMeshPro (TMPro): the text that a label would show, which nothing draws here.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
    }
}
