/*
 * A component holding a private texture plus width, height and current-frame integers.
 */
using UnityEngine;

public class VideoTexture : MonoBehaviour 
{
	private Texture2D texture;
	public VideoTexture () {}
	int textureWidth;
	int textureHeight;
	int currentFrame;

	
}
