// Stand-in for the sprite add-on's PackedSprite component: it keeps its colour and the animation and frame
// it was last told to play, and draws nothing.
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
	public Color color = Color.white;

	public int anim { get; private set; }
	public int frame { get; private set; }

	public Color Color { get { return color; } set { color = value; } }

	public void SetColor(Color c) { color = c; }

	public void PlayAnim(int anim, int frame)
	{
		this.anim = anim;
		this.frame = frame;
	}
}
