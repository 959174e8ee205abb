/*
 * Runs the ending credits: it sets the text language, plays sound 10002, builds one row per
 * numbered staff-roll text entry, and shapes a waveform line. After a fade-in and a one-second
 * wait it scrolls the roll upward at a fixed speed while two sprites cross-fade through the images
 * in step with the scroll. Update animates the waveform each frame and lets Cancel skip ahead.
 * Scroll completion or Cancel calls End, which fades out BGM and the screen and then loads the
 * MenuManager scene.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// スタッフロール
/// </summary>
public class StaffRollController : MonoBehaviour
{
	[SerializeField]
	TextManager textManager = null;

	[SerializeField]
	float scrollSpeed = 30f;

	[SerializeField]
	SpriteRenderer sp1 = null;

	[SerializeField]
	SpriteRenderer sp2 = null;

	[SerializeField]
	float imageFadeTime = 0.5f;

	[SerializeField]
	Sprite[] images = null;

	/// <summary>
	/// Base waveform samples, one per line point, replayed with an offset by Update.
	/// </summary>
	float[] volumes;

	/// <summary>
	/// Set by End so its fade and scene load start only once.
	/// </summary>
	bool end;

	IEnumerator Start()
	{
		textManager.Language = Singleton<SaveData>.Instance.TextLanguage;
		SoundManager.Instance.Play(10002);

		MakeStaffRoll();

		sp1.sprite = sp2.sprite = images[0];
		sp1.DOFade(0f, 0f);
		sp2.DOFade(0f, 0f);

		var line = UiUtil.FindComponent<LineRenderer>("Ending:GameObject/Image (4)/Line");

		volumes = new float[line.positionCount];

		for (int i = 0; i < line.positionCount; i++)
		{
			Vector3 pos = line.GetPosition(i);
			// The product of three sines keeps each sample within -1..1.
			volumes[i] = pos.y = (Mathf.Sin(i * 0.03f) * Mathf.Sin(i * 0.08f) * Mathf.Sin(i * 0.005f));
			// Spreads points evenly from x = -5; with 100 points, point 50 sits at x = 0.
			pos.x = Mathf.Lerp(-5f, 5f, (float)i / (float)line.positionCount);
			line.SetPosition(i, pos);
		}

		CameraFade.StartAlphaFade(Color.black, true, 2f);

		yield return new WaitForSeconds(1f);

		float size = GetComponent<RectTransform>().rect.height;
		float parentSize = transform.parent.GetComponent<RectTransform>().rect.height;
		// The roll travels its own height plus half the parent's: 3000 and 1080 give 3540 units,
		// which at speed 30 takes 118 s.
		float scrollSize = size + parentSize * 0.5f;
		float scrollTime = scrollSize / scrollSpeed;
		GetComponent<RectTransform>().DOLocalMoveY(scrollSize, scrollTime).SetEase(Ease.Linear).OnComplete(() =>
		{
			End();
		});

		// Each image gets an equal share of the scroll time: a fade-in, a hold of that share minus
		// two fade times, and a fade-out.
		var oneImageTime = scrollTime / images.Length;

		var sq1 = DOTween.Sequence();
		var sq2 = DOTween.Sequence();
		for (int i = 0; i < images.Length; i++)
		{
			// Both sprites show the same image; sp1 fades to full alpha while sp2 only reaches
			// half.
			sq1.Append(sp1.DOFade(1f, imageFadeTime));
			sq1.Append(sp1.DOFade(1f, oneImageTime - imageFadeTime * 2f));
			sq2.Append(sp2.DOFade(0.5f, imageFadeTime));
			sq2.Append(sp2.DOFade(0.5f, oneImageTime - imageFadeTime * 2f));

			if (i < images.Length - 1)
			{
				// Copied per iteration so each OnComplete closure swaps in its own next image once
				// the sprite is fully faded.
				int imageIndex = i + 1;

				sq1.Append(sp1.DOFade(0f, imageFadeTime).OnComplete(() =>
				{
					sp1.sprite = images[imageIndex];
				}));
				sq2.Append(sp2.DOFade(0f, imageFadeTime).OnComplete(() =>
				{
					sp2.sprite = images[imageIndex];
				}));
			}
			else
			{
				sq1.Append(sp1.DOFade(0f, imageFadeTime));
				sq2.Append(sp2.DOFade(0f, imageFadeTime));
			}
		}
	}

	void Update()
	{
		var line = UiUtil.FindComponent<LineRenderer>("Ending:GameObject/Image (4)/Line");
		// Moves through the samples at 100 per second, wrapping at the point count.
		int offset = (int)(Time.realtimeSinceStartup * 100 % line.positionCount);
		// Amplitude swings between 0.25 and 1.25.
		float amp = Mathf.Sin(Time.realtimeSinceStartup * 3f) * Mathf.Sin(Time.realtimeSinceStartup * 10f) * 0.5f + 0.75f;
		for (int i = 0; i < line.positionCount; i++)
		{
			Vector3 pos = line.GetPosition(i);
			pos.y = volumes[((offset + i) % line.positionCount)] * Mathf.Sin((float)i * line.positionCount) * amp;
			line.SetPosition(i, pos);
		}

		if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Cancel))
		{
			End();
		}
	}

	void End()
	{
		if (end) return;
		SoundManager.Instance.FadeoutBGM(5f);
		CameraFade.StartAlphaFade(Color.black, false, 4f, 1f, () =>
		{
			SceneManager.LoadScene("MenuManager");
		});
		end = true;
	}

	[ContextMenu("Make Staff Roll")]
	public void MakeStaffRoll()
	{
		// Deletes rows built earlier, keeping the first two children; child 0 is the row template.
		for (int i = transform.childCount - 1; i >= 2; i--)
		{
			var destroy = transform.GetChild(i);
			DestroyImmediate(destroy.gameObject);
		}

		var prefab = transform.GetChild(0).gameObject;

		// Substring(11) drops the 11-character prefix such as "StaffRoll/P" to sort by number; an
		// ID with a non-numeric suffix makes int.Parse throw.
		TextMasterRecord[] position = textManager.TextMaster.Where(p => p.ID != null && p.ID.StartsWith("StaffRoll/P")).OrderBy(i => int.Parse(i.ID.Substring(11))).ToArray();
		TextMasterRecord[] name = textManager.TextMaster.Where(p => p.ID != null && p.ID.StartsWith("StaffRoll/N")).OrderBy(i => int.Parse(i.ID.Substring(11))).ToArray();
		TextMasterRecord[] image = textManager.TextMaster.Where(p => p.ID != null && p.ID.StartsWith("StaffRoll/I")).OrderBy(i => int.Parse(i.ID.Substring(11))).ToArray();

		for (int i = 0; i < 1000; i++)
		{
			// Numbers are zero-padded to three digits, e.g. "StaffRoll/P007", so only entries 000
			// to 999 are matched.
			var p = position.FirstOrDefault(r => r.ID == $"StaffRoll/P{i:000}");
			var n = name.FirstOrDefault(r => r.ID == $"StaffRoll/N{i:000}");
			var im = image.FirstOrDefault(r => r.ID == $"StaffRoll/I{i:000}");

			if (p != null || n != null || im != null)
			{
				var copy = Instantiate(prefab, transform);

				if (p != null)
				{
					copy.transform.Find("Position").GetComponent<Text>().text = textManager.GetText(p.ID);
				}
				else
				{
					copy.transform.Find("Position").gameObject.SetActive(false);
				}

				if (n != null)
				{
					copy.transform.Find("Name").GetComponent<Text>().text = textManager.GetText(n.ID);
				}
				else
				{
					copy.transform.Find("Name").gameObject.SetActive(false);
				}

				copy.SetActive(true);
			}
		}
	}
}
