/*
 * Stand-in for the Unity engine's UI and TextMeshPro components, which are not here: the members
 * that the trainer's scripts and the example call.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Only a press through the screen checks it; onClick.Invoke runs the listeners regardless.
        /// </summary>
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        /// <summary>
        /// A copy made by Instantiate starts without the listeners that were added to the original.
        /// </summary>
        protected internal override Component Copy()
        {
            Button copy = (Button)base.Copy();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
