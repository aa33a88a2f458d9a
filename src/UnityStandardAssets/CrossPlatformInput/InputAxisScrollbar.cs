/*
 * Forwards a UI control's value into CrossPlatformInputManager as a named axis, rescaled on each
 * HandleInput call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class InputAxisScrollbar : MonoBehaviour
    {
        /// <summary>
        /// Axis name that HandleInput writes to through CrossPlatformInputManager.SetAxis.
        /// </summary>
        public string axis;

        private void Update()
        {
        }

        /// <summary>
        /// Maps the slider's 0..1 to -1..1, so 0.5 gives 0.
        /// </summary>
        public void HandleInput( float value )
        {
			CrossPlatformInputManager.SetAxis( axis, (value * 2f) - 1f);
        }
    }
}
