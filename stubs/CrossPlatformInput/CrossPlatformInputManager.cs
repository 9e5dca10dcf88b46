// Stand-in for the Standard Assets cross-platform input (not the real package): axes come from UnityEngine.Input.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
    }
}
