// Stand-ins for two image effects: keijiro's KinoGlitch AnalogGlitch and the Standard Assets'
// Grayscale. Nothing is drawn here, so each is a behaviour with nothing but `enabled`.
using UnityEngine;

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour { }
}
