// Stand-in for Unity's standard image effects and the SE Natural Bloom asset. Nothing is drawn:
// the effects keep their enabled state and values, so the game can read them back.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : MonoBehaviour { }

    public class VignetteAndChromaticAberration : MonoBehaviour { }

    public class SunShafts : MonoBehaviour
    {
        public Color sunColor = Color.white;
    }
}

public class SENaturalBloomAndDirtyLens : MonoBehaviour
{
    public float bloomIntensity = 0.05f;
}
