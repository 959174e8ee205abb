/*
 * Queues WordMasterRecord messages through Call and plays them in order as an animated call window
 * with a caller name, message text and optional voice. The Start coroutine loops forever: it waits
 * for a message, opens the window, keeps it up for each record's DisplayTime, chains further
 * messages from the same caller through a change animation, then closes. The state field tracks
 * the animation phase so ClearCalling knows whether a close is needed before it empties the queue
 * and restarts the coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// 通信待機の処理
public class CallController : SingletonMonoBehaviour<CallController>
{
	[SerializeField]
	Text message;
	[SerializeField]
	Text callerName;
	[SerializeField]
	Image face;
	[SerializeField]
	Sprite[] faceImages;

	private Animation anim;

	private List<WordMasterRecord> words= new List<WordMasterRecord>();

	/// <summary>
	/// Current phase of the call window; ClearCalling reads it to decide whether to play
	/// "CloseCall".
	/// </summary>
	State state;
	enum State
	{
		none,
		open,
		show,
		change,
		close,
	}

	IEnumerator Start ()
	{
		state = State.none;
		anim = GetComponent<Animation>();
		while (true)
		{
			// メッセージが空の間、待ちます
			yield return new WaitWhile(() =>
			{
				return words.Count == 0;
			});

			// メッセージを入力
			this.UpdateCall();

			// アニメーション演出
			state = State.open;
			yield return new WaitWhile(()=> anim.IsPlaying("OpenCall")==true);
			// Subtracting the clip length makes DisplayTime count from the start of the open
			// animation; e.g. DisplayTime 3 with a 0.5 s clip waits 2.5 s more.
			yield return new WaitForSeconds(this.words[0].DisplayTime - this.anim["OpenCall"].clip.length);
			this.words.RemoveAt(0);

			// 通信メッセージを切り替えチェック
			// 通信中のみ切り替え演出
			state = State.show;
			// Only consecutive messages whose Name matches the shown caller stay in the open
			// window; a different caller closes it and reopens on the next loop pass.
			while (words.Count != 0 && words[0].Name == callerName.text)
			{
				this.anim.Play("ChangeCall");
				state = State.change;
				yield return new WaitWhile(() => anim.IsPlaying("ChangeCall")==true);

				// words[0] is now the next message, since the previous one was removed.
				yield return new WaitForSeconds(this.words[0].DisplayTime - this.anim["ChangeCall"].clip.length);
				this.words.RemoveAt(0);
				state = State.show;
			}

			anim.Play("CloseCall");
			state = State.close;
			yield return new WaitWhile(()=> anim.IsPlaying("CloseCall")==true);
			state = State.none;
		}
	}


	/// <summary>
	/// Shows the head message and plays its voice, like UpdateCall but without touching the caller
	/// name or the open clip.
	/// </summary>
	void OnChangeMessage()
	{
		this.message.text = this.words[0].Word;

		// 音声再生
		if (words[0].SoundID != 0)
		{
			SoundManager.Instance.Play(words[0].SoundID);
		}
	}

	/// <summary>
	/// Requires a non-empty queue; the coroutine only calls it after waiting for one.
	/// </summary>
	void UpdateCall()
	{
		this.message.text = this.words[0].Word;
		this.callerName.text = this.words[0].Name;
		anim.Play("OpenCall");

		// 音声再生
		if (words[0].SoundID != 0)
		{
			SoundManager.Instance.Play(words[0].SoundID);
		}
	}

	/// <summary>
	/// 通信メッセージの登録
	/// </summary>
	/// <param name="word"></param>
	public void Call(WordMasterRecord word)
	{
		this.words.Add(word);
	}

	/// <summary>
	/// 通信終了 
	/// </summary>
	public void ClearCalling()
	{
		
		// メッセージメディアの表示中
		if (this.state == State.open
			|| this.state == State.change
			|| this.state == State.show)
		{
			anim.Play("CloseCall");
		}

		words.Clear();
		// 再生中の音声を終了
		SoundManager.Instance.StopVoice();
		
		// Stopping and restarting the coroutine abandons any pending wait so the loop starts again
		// from the empty-queue wait.
		StopAllCoroutines();

		StartCoroutine(Start());
	}

	public bool IsEmpty()
	{
		return words.Count == 0;
	}
}
