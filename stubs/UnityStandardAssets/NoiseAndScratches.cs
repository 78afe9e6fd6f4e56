// Stand-in for Unity Standard Assets' image effect UnityStandardAssets.ImageEffects.NoiseAndScratches
// (film grain and scratches over a camera's picture). There is no rendering here: it keeps the
// intensities that ScreenIntro fades, and its enabled flag.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class NoiseAndScratches : MonoBehaviour
	{
		public float grainIntensityMin = 0.1f;
		public float grainIntensityMax = 0.3f;
		public float scratchIntensityMin = 0.05f;
		public float scratchIntensityMax = 0.2f;
	}
}
