// Stand-in for Unity Standard Assets' image effect UnityStandardAssets.ImageEffects.ColorCorrectionCurves
// (colour grading of a camera's picture). There is no rendering here: it keeps the saturation that
// CameraController sets and lowers.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
		public float saturation = 1.0f;
	}
}
