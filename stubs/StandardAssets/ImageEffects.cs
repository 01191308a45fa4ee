// Stand-in for Unity's standard assets (image effects): ImageEffectBase with the material its shader makes,
// and the grayscale and motion blur effects. Nothing is drawn; the game only switches them on and off.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;

	Material mMaterial;

	protected Material material
	{
		get
		{
			if (mMaterial == null) mMaterial = new Material(shader);
			return mMaterial;
		}
	}
}

public class GrayscaleEffect : ImageEffectBase
{
}

public class MotionBlur : ImageEffectBase
{
}
