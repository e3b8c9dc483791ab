// Stand-in for Standard Assets' CrossPlatformInputManager, not the package itself: as on a desktop, it answers
// from the stand-in's Input (the arrow keys' axes, and the "Fire" button when the example holds it).
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);

        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
    }
}
