/*
 * Fadeout turns off raycast blocking and calls FadeIn. In its callback it swaps the image colour,
 * then calls FadeOut, whose callback restores raycasts. Repeated calls alternate color2, then
 * color1.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeTest : MonoBehaviour
{


	private bool isMainColor = false;

	[SerializeField]
	private Image image;

	[SerializeField]
	private CanvasGroup group;

	[SerializeField]
	private Fade fade;

	[SerializeField]
	private Color color1 = Color.white;

	[SerializeField]
	private Color color2 = Color.white;

	public void Fadeout ()
	{
		group.blocksRaycasts = false;
		fade.FadeIn (1f,()=>{

			image.color = isMainColor?color1:color2;
			isMainColor = !isMainColor;

			fade.FadeOut(1f,()=>{

				group.blocksRaycasts=true;

			});

		});


	}


}
