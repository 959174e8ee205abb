using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ShootingEngine
{
	/// <summary>
	/// 時間管理
	/// Plays a tree of timelines on its children: the timeline's ObjectIndex names the child whose
	/// MoveObject plays it. Time counts frames, Fps of them per second of scaled game time at
	/// PlaySpeed 1. Each frame passed fires the commands of that frame (MoveObject.EmitObjects),
	/// then every timeline spanning the current time updates its object (MoveObject.UpdateObject).
	/// A child named by some timeline is switched on when one of its timelines starts and off
	/// when the last one ends; in between the object manages its own visibility (a killed enemy
	/// stays off). A camera is never switched off, as the field and the player hang under it.
	/// </summary>
	[DisallowMultipleComponent]
	public class TimeManager : MonoBehaviour, IFieldMatrix
	{
		/// <summary>タイムラインのフレームレート</summary>
		public const int Fps = 60;

		/// <summary>Keys of MoveObjectBinaryTree run from 0 to 2^16 - 1.</summary>
		private const int MaxTime = (1 << 16) - 1;

		[SerializeField]
		private MoveObjectBinaryTree tree;

		/// <summary>現在の時刻 (フレーム)</summary>
		[SerializeField]
		private int time;

		[SerializeField]
		private float playSpeed = 1f;

		/// <summary>Last frame whose commands have fired (or been skipped).</summary>
		private int emittedTime = -1;
		/// <summary>Where Init restarts: the last time given through the Time setter.</summary>
		private int restartTime;
		private float initialPlaySpeed = 1f;
		private float frameRemainder;
		/// <summary>Counts jumps, so a loop that fires commands notices one made by a command.</summary>
		private int jumpCount;
		private int notifiedTime = int.MinValue;
		/// <summary>False until the children have been switched to match the time once.</summary>
		private bool shown;

		private Dictionary<string, int> labels;
		private HashSet<int> timelineChildren;
		private List<TimeLineObject> fieldTimelines;
		private HashSet<TimeLineBaseObject> playing = new HashSet<TimeLineBaseObject>();
		private HashSet<int> playingChildren = new HashSet<int>();
		private Dictionary<int, Matrix4x4> fieldCache = new Dictionary<int, Matrix4x4>();

		#region プロパティ
		/// <summary>再生するタイムライン群</summary>
		public MoveObjectBinaryTree Tree
		{
			get { return this.tree; }
			set
			{
				this.tree = value;
				this.labels = null;
				this.fieldCache.Clear();
			}
		}

		/// <summary>
		/// 現在の時刻. Setting it moves the play head without firing or skipping the commands in
		/// between (SetTime skips them); Init restarts from here.
		/// </summary>
		public int Time
		{
			get { return this.time; }
			set
			{
				this.time = value;
				this.restartTime = value;
				if (this.emittedTime >= value)
				{
					this.emittedTime = value - 1;
				}
			}
		}

		/// <summary>再生速度 (1 = Fps frames per second)</summary>
		public float PlaySpeed
		{
			get { return this.playSpeed; }
			set { SetPlaySpeed(value); }
		}

		/// <summary>フィールド行列 (the pose of the field under the camera at a given time)</summary>
		public IFieldMatrix FieldMatrix
		{
			get { return this; }
		}
		#endregion

		#region Unity
		void Awake()
		{
			this.restartTime = this.time;
			this.emittedTime = this.time - 1;
			this.initialPlaySpeed = this.playSpeed;
		}

		void Start()
		{
			if (!this.shown)
			{
				Refresh();
				Notify();
			}
		}

		void Update()
		{
			// The game's pause stops the timeline without stopping engine time.
			if (Pauser.IsPausing)
			{
				return;
			}
			this.frameRemainder += UnityEngine.Time.deltaTime * Fps * this.playSpeed;
			// The small margin keeps 1/60 s * 60 from rounding down to no frame.
			int frames = (int)(this.frameRemainder + 0.001f);
			this.frameRemainder = Mathf.Max(0f, this.frameRemainder - frames);
			Advance(frames);
		}
		#endregion

		#region 再生
		/// <summary>
		/// Moves on by frames; each frame passed fires its commands, in order. A command that
		/// jumps ends the frames of this call at its jump.
		/// </summary>
		private void Advance(int frames)
		{
			int target = this.time + frames;
			int jumps = this.jumpCount;
			// After a jump, emittedTime is one before the new time, so the commands placed at the
			// destination fire next, even at speed 0.
			for (int f = Mathf.Max(this.emittedTime + 1, this.time); f <= target; f++)
			{
				this.time = f;
				this.emittedTime = f;
				EmitFrame(f);
				if (jumps != this.jumpCount)
				{
					break;
				}
			}
			if (jumps == this.jumpCount)
			{
				this.time = target;
				Refresh();
			}
			Notify();
		}

		private void EmitFrame(int frame)
		{
			if (this.tree == null || frame < 0 || frame > MaxTime)
			{
				return;
			}
			var list = this.tree.GetRangeObjects(frame, frame, true);
			list.Sort(CompareTimelines);
			int jumps = this.jumpCount;
			foreach (var tlo in list)
			{
				var mo = GetMoveObject(tlo.ObjectIndex);
				if (mo == null)
				{
					continue;
				}
				mo.EmitObjects(tlo, frame, frame);
				if (jumps != this.jumpCount)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Switches the children to the timelines spanning the current time and updates them.
		/// </summary>
		private void Refresh()
		{
			EnsureIndex();
			var now = ActiveTimelines(this.time);
			var children = new HashSet<int>();
			var started = new HashSet<int>();
			foreach (var tlo in now)
			{
				children.Add(tlo.ObjectIndex);
				if (!this.playing.Contains(tlo))
				{
					started.Add(tlo.ObjectIndex);
				}
			}

			foreach (int index in this.timelineChildren)
			{
				if (index < 0 || index >= transform.childCount)
				{
					continue;
				}
				var go = transform.GetChild(index).gameObject;
				if (children.Contains(index))
				{
					if (!this.shown || started.Contains(index))
					{
						go.SetActive(true);
					}
				}
				else if ((!this.shown || this.playingChildren.Contains(index)) && go.GetComponent<CameraObject>() == null)
				{
					go.SetActive(false);
				}
			}
			this.shown = true;
			this.playing = new HashSet<TimeLineBaseObject>(now);
			this.playingChildren = children;

			foreach (var tlo in now)
			{
				var mo = GetMoveObject(tlo.ObjectIndex);
				if (mo != null)
				{
					mo.UpdateObject(tlo, this.time, this);
				}
			}
		}

		private void Notify()
		{
			if (this.notifiedTime == this.time)
			{
				return;
			}
			this.notifiedTime = this.time;
			int t = this.time;
			Execute<ITimeManagerTimeChangedEvent>((target, e) => target.OnTimeChanged(t));
		}

		/// <summary>
		/// Timelines whose movement spans time (StartTime to EndTime, both included), in start
		/// order, so a later timeline of the same child updates it last.
		/// </summary>
		private List<TimeLineBaseObject> ActiveTimelines(int atTime)
		{
			var ret = new List<TimeLineBaseObject>();
			if (this.tree == null || atTime < 0 || atTime > MaxTime)
			{
				return ret;
			}
			foreach (var tlo in this.tree.GetTimeObjects(atTime))
			{
				if (atTime <= tlo.EndTime)
				{
					ret.Add(tlo);
				}
			}
			ret.Sort(CompareTimelines);
			return ret;
		}

		private static int CompareTimelines(TimeLineBaseObject a, TimeLineBaseObject b)
		{
			int c = a.StartTime.CompareTo(b.StartTime);
			return c != 0 ? c : a.ObjectIndex.CompareTo(b.ObjectIndex);
		}

		private MoveObject GetMoveObject(int index)
		{
			if (index < 0 || index >= transform.childCount)
			{
				return null;
			}
			return transform.GetChild(index).GetComponent<MoveObject>();
		}
		#endregion

		#region 時間移動
		/// <summary>
		/// 再生時刻の取得 (the frame being played; it changes when a command jumps)
		/// </summary>
		public int GetPlayingTime()
		{
			return this.time;
		}

		/// <summary>
		/// 時刻の変更. A jump forward skips (ISkippable.Skip) the commands it passes over; the
		/// commands at the new time fire on the next update. Raises OnSkip.
		/// </summary>
		public void SetTime(int newTime)
		{
			Jump(Mathf.Max(0, newTime), null);
		}

		/// <summary>
		/// ラベルへ移動. x frames after the label; an unknown label does nothing. Raises
		/// OnJumpToLabel.
		/// </summary>
		public void GoToLabel(string label, int x = 0)
		{
			int labelTime = GetLabelTime(label);
			if (labelTime < 0)
			{
				Debug.LogWarningFormat("TimeManager {0}: no label \"{1}\"", name, label);
				return;
			}
			Jump(Mathf.Max(0, labelTime + x), label);
		}

		/// <summary>
		/// ラベルの時刻 (the earliest one of that name), or -1 when there is none.
		/// </summary>
		public int GetLabelTime(string label)
		{
			EnsureIndex();
			int t;
			return label != null && this.labels.TryGetValue(label, out t) ? t : -1;
		}

		private void Jump(int newTime, string label)
		{
			EnsureIndex();
			int jumps = ++this.jumpCount;
			if (newTime > this.emittedTime + 1)
			{
				SkipCommands(this.emittedTime + 1, newTime - 1, jumps);
				if (jumps != this.jumpCount)
				{
					// A skipped command jumped on its own; that jump stands.
					return;
				}
			}
			this.time = newTime;
			this.emittedTime = newTime - 1;
			this.frameRemainder = 0f;
			Refresh();
			if (label == null)
			{
				Execute<ITimeManagerTimeChangedEvent>((target, e) => target.OnSkip(newTime));
			}
			else
			{
				Execute<ITimeManagerTimeChangedEvent>((target, e) => target.OnJumpToLabel(label, newTime));
			}
			Notify();
		}

		/// <summary>
		/// Calls Skip, in time order, on the skippable commands firing from fromTime to toTime, so
		/// the state they set is in place as if they had been played.
		/// </summary>
		private void SkipCommands(int fromTime, int toTime, int jumps)
		{
			fromTime = Mathf.Max(0, fromTime);
			toTime = Mathf.Min(MaxTime, toTime);
			if (this.tree == null || fromTime > toTime)
			{
				return;
			}
			var commands = new List<KeyValuePair<int, KeyValuePair<TimeLineObject, CommandObject>>>();
			foreach (var tloBase in this.tree.GetRangeObjects(fromTime, toTime, true))
			{
				var tlo = tloBase as TimeLineObject;
				if (tlo == null || GetMoveObject(tlo.ObjectIndex) == null)
				{
					continue;
				}
				foreach (var point in tlo.Points)
				{
					var command = point as CommandObject;
					if (command == null || !(command is ISkippable))
					{
						continue;
					}
					int emitTime = EmitTimeOf(tlo, command);
					if (emitTime >= fromTime && emitTime <= toTime)
					{
						commands.Add(new KeyValuePair<int, KeyValuePair<TimeLineObject, CommandObject>>(emitTime, new KeyValuePair<TimeLineObject, CommandObject>(tlo, command)));
					}
				}
			}
			// Stable by time: List.Sort is not stable, so the order found breaks ties.
			var order = new List<int>();
			for (int i = 0; i < commands.Count; i++)
			{
				order.Add(i);
			}
			order.Sort((a, b) => commands[a].Key != commands[b].Key ? commands[a].Key.CompareTo(commands[b].Key) : a.CompareTo(b));
			foreach (int i in order)
			{
				var c = commands[i];
				((ISkippable)c.Value.Value).Skip(this, c.Value.Key, c.Key);
				if (jumps != this.jumpCount)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Absolute frame at which a command fires, as MoveObject.EmitObjects counts it.
		/// </summary>
		private static int EmitTimeOf(TimeLineBaseObject tlo, TimeObject point)
		{
			return tlo.StartTime + point.StartTime + Mathf.Max(0, point.EmitTime);
		}

		/// <summary>
		/// The first frame at or after fromTime at which a command of type T matching match fires,
		/// or -1.
		/// </summary>
		public int FindCommandTime<T>(int fromTime, System.Func<T, bool> match) where T : CommandObject
		{
			fromTime = Mathf.Max(0, fromTime);
			int found = -1;
			if (this.tree == null || fromTime > MaxTime)
			{
				return found;
			}
			foreach (var tlo in this.tree.GetRangeObjects(fromTime, MaxTime, true))
			{
				if (tlo.Points == null || GetMoveObject(tlo.ObjectIndex) == null)
				{
					continue;
				}
				foreach (var point in tlo.Points)
				{
					var command = point as T;
					if (command == null || (match != null && !match(command)))
					{
						continue;
					}
					int t = EmitTimeOf(tlo, command);
					if (t >= fromTime && (found < 0 || t < found))
					{
						found = t;
					}
				}
			}
			return found;
		}
		#endregion

		#region 速度
		/// <summary>
		/// 再生速度の変更 (negative counts as 0). Raises OnPlaySpeedChaged when it changes.
		/// </summary>
		public void SetPlaySpeed(float speed)
		{
			speed = Mathf.Max(0f, speed);
			if (speed == this.playSpeed)
			{
				return;
			}
			this.playSpeed = speed;
			Execute<ITimeManagerTimeChangedEvent>((target, e) => target.OnPlaySpeedChaged(speed));
		}
		#endregion

		#region 初期化
		/// <summary>
		/// 再初期化 (restart): back to the last time given through the Time setter, at the first
		/// play speed. Every child named by a timeline is switched off, and those playing at that
		/// time on again, so their OnDisable and OnEnable run. Each timeline enters the tree anew
		/// (a copy), so its object takes it as a new one: an enemy's SetEnemyID gives back its HP.
		/// </summary>
		public void Init()
		{
			if (this.tree != null)
			{
				foreach (var tlo in new List<TimeLineBaseObject>(this.tree.Root))
				{
					var copy = Instantiate(tlo);
					copy.name = tlo.name;
					this.tree.Remove(tlo);
					this.tree.Add(copy);
				}
			}
			this.labels = null;
			EnsureIndex();
			this.jumpCount++;
			this.time = this.restartTime;
			this.emittedTime = this.time - 1;
			this.frameRemainder = 0f;
			this.fieldCache.Clear();
			SetPlaySpeed(this.initialPlaySpeed);
			foreach (int index in this.timelineChildren)
			{
				if (index >= 0 && index < transform.childCount && transform.GetChild(index).GetComponent<CameraObject>() == null)
				{
					transform.GetChild(index).gameObject.SetActive(false);
				}
			}
			this.playing.Clear();
			this.playingChildren.Clear();
			this.shown = false;
			Refresh();
			this.notifiedTime = int.MinValue;
			Notify();
		}

		/// <summary>
		/// Reads the tree once: the children it names, its labels and the timelines of child 0.
		/// </summary>
		private void EnsureIndex()
		{
			if (this.labels != null)
			{
				return;
			}
			this.labels = new Dictionary<string, int>();
			this.timelineChildren = new HashSet<int>();
			this.fieldTimelines = new List<TimeLineObject>();
			if (this.tree == null)
			{
				return;
			}
			foreach (var tlo in this.tree.Root)
			{
				this.timelineChildren.Add(tlo.ObjectIndex);
				if (tlo.ObjectIndex == 0 && tlo is TimeLineObject)
				{
					this.fieldTimelines.Add((TimeLineObject)tlo);
				}
				if (tlo.Points == null)
				{
					continue;
				}
				foreach (var point in tlo.Points)
				{
					var labelObject = point as LabelObject;
					if (labelObject == null || labelObject.Label == null)
					{
						continue;
					}
					int t = tlo.StartTime + labelObject.StartTime;
					int old;
					if (!this.labels.TryGetValue(labelObject.Label, out old) || t < old)
					{
						this.labels[labelObject.Label] = t;
					}
				}
			}
			this.fieldTimelines.Sort(CompareTimelines);
		}
		#endregion

		#region フィールド
		/// <summary>
		/// The field is the "Field" child of the camera at child 0, posed where the camera's
		/// timeline puts it at that time (before its first timeline: at its start; after its last:
		/// at its end). Without a camera there, the field is this object's own space.
		/// </summary>
		public Matrix4x4 GetFieldMatrix(int atTime)
		{
			Transform cam = transform.childCount > 0 ? transform.GetChild(0) : null;
			CameraObject cameraObject = cam != null ? cam.GetComponent<CameraObject>() : null;
			if (cameraObject == null)
			{
				return transform.localToWorldMatrix;
			}
			Transform field = cam.Find("Field");
			EnsureIndex();
			TimeLineObject tlo = null;
			foreach (var candidate in this.fieldTimelines)
			{
				if (tlo == null || candidate.StartTime <= atTime)
				{
					tlo = candidate;
				}
			}
			if (tlo == null)
			{
				return (field != null ? field : cam).localToWorldMatrix;
			}

			Matrix4x4 m;
			if (this.fieldCache.TryGetValue(atTime, out m))
			{
				return m;
			}
			int t = Mathf.Clamp(atTime, tlo.StartTime, tlo.EndTime);
			Vector3 position;
			Quaternion rotation;
			cameraObject.GetPositionAndRotation(tlo, t, null, out position, out rotation);
			m = Matrix4x4.TRS(position, rotation, Vector3.one);
			if (field != null)
			{
				m = m * Matrix4x4.TRS(field.localPosition, field.localRotation, field.localScale);
			}
			this.fieldCache[atTime] = m;
			return m;
		}
		#endregion

		#region イベント
		/// <summary>
		/// Calls functor on every active component implementing T in this object and below it.
		/// </summary>
		public void Execute<T>(ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler
		{
			foreach (var t in GetComponentsInChildren<Transform>())
			{
				ExecuteEvents.Execute<T>(t.gameObject, null, functor);
			}
		}
		#endregion
	}
}
