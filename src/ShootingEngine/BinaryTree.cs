/*
 * Stores time-ranged objects in an interval tree whose nodes are flattened into one list in
 * pre-order. Depth d splits the key space by the d-th highest of Bits bits, and each object lives
 * in the deepest node whose key range holds its whole span from StartTime to WholeEndTime.
 * Subclasses supply Bits and the Nodes list. BinaryTreeNode<OBJECTT, NODET> is a small value that
 * turns a key and depth into a list index and range, and steps to Parent, Zero or One. Lookups
 * combine a start node's ancestors with its pruned descendants, and CheckTree re-files misplaced
 * entries through Add.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ShootingEngine
{
	/// <summary>
	/// 二分木ノードクラス
	/// </summary>
	/// <typeparam name="OBJECTT">扱うオブジェクトの型</typeparam>
	public abstract class BinaryTreeNode<OBJECTT> where OBJECTT : ShootingEngine.BinaryTreeObject
	{
		/// <summary>
		/// 二分木に登録されているオブジェクトの数
		/// </summary>
		public abstract int Count { get; }

		/// <summary>
		/// 二分木に登録されているオブジェクトへ直接アクセス
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <returns>登録済みオブジェクト</returns>
		public abstract OBJECTT this[int index] { get; }

		/// <summary>
		/// オブジェクトを二分木に登録
		/// </summary>
		/// <param name="obj">二分木に登録するオブジェクト</param>
		public abstract void Add(OBJECTT obj);

		/// <summary>
		/// オブジェクトを二分木から削除
		/// </summary>
		/// <param name="obj">二分木から削除するオブジェクト</param>
		/// <returns>登録済みオブジェクト発見成功失敗</returns>
		public abstract bool Remove(OBJECTT obj);
	}

	/// <summary>
	/// 【部分テンプレート】二分木クラス
	/// </summary>
	/// <typeparam name="OBJECTT">扱うオブジェクトの型</typeparam>
	/// <typeparam name="NODET">ノードの値クラスの型</typeparam>
	public abstract class BinaryTree<OBJECTT, NODET> : ScriptableObject
		where OBJECTT : ShootingEngine.BinaryTreeObject
		where NODET : BinaryTreeNode<OBJECTT>, System.Collections.IEnumerable
	{
		#region 必要なプロパティ
		/// <summary>
		/// 必要なビット数
		/// </summary>
		protected abstract int Bits { get; }

		/// <summary>
		/// 二分木のノードリスト
		/// </summary>
		protected abstract List<NODET> Nodes { get; }
		#endregion

		#region BinaryTree共通処理
		/// <summary>
		/// ノード数
		/// </summary>
		protected int NodeCount { get { return 1 << (Bits + 1); } }

		#region 列挙用
		/// <summary>
		/// 二分木のルートノードを取得
		/// </summary>
		public BinaryTreeNode<OBJECTT, NODET> Root { get { return new BinaryTreeNode<OBJECTT, NODET>(Nodes, 0, 0, Bits); } }

		/// <summary>
		/// 指定したキーに対応したノードを取得
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>最深部のノード</returns>
		public BinaryTreeNode<OBJECTT, NODET> this[int key]
		{
			get
			{
				// Keys run from 0 to 2^Bits - 1, and anything else yields Null. Depth Bits gives
				// the leaf node that covers just this key.
				if (key < 0 || key >= 1 << Bits) { return BinaryTreeNode<OBJECTT, NODET>.Null; }
				return new BinaryTreeNode<OBJECTT, NODET>(Nodes, key, Bits, Bits);
			}
		}

		/// <summary>
		/// 指定した範囲を含むノードを取得
		/// </summary>
		/// <param name="minKey">範囲の最小キー</param>
		/// <param name="maxKey">範囲の最大キー</param>
		/// <returns>範囲を含むノード</returns>
		public BinaryTreeNode<OBJECTT, NODET> this[int minKey, int maxKey]
		{
			get
			{
				// Either end outside 0 .. 2^Bits - 1 yields Null.
				if (minKey < 0 || minKey >= 1 << Bits || maxKey < 0 || maxKey >= 1 << Bits) { return BinaryTreeNode<OBJECTT, NODET>.Null; }

				// 範囲を含むノードを取得する場合、まず、先祖へ遡って探す方法を取らず、ルートから木を作っていき、
				// 範囲の外の子ノードを作ろうとしたタイミングで発見したいと考える
				
				// 木が枝分かれするタイミングが分かれば、自然と絞れるハズ
				// 分かれるのは、上位ビットから順に、最小値と最大値が異なった瞬間なので、
				// 最小値と最大値のＸＯＲを取れば、最小値と最大値が各ビットで異なっているかわかる
				int diff = minKey ^ maxKey;

				// 分岐しないビットが何ビット続いているか判定したいので、上位ビットから順に調べていく
				int bit = 0;	// 不一致ビットがひとつも無い（最小値＝最大値）場合は、最深部のノードを返す
				// Counts the equal leading bits to find the depth where minKey and maxKey part.
				// E.g. Bits 4, minKey 5 (0101), maxKey 7 (0111): diff is 0010, two bits match, so
				// depth 2 is chosen, the node covering 4..7.
				for (int i = Bits - 1; i >= 0; i--)
				{
					if ((diff & (1 << i)) != 0) { break; }
					bit++;
				}

				// minKey supplies the path bits; its bits below the chosen depth do not affect the
				// node's index or range.
				return new BinaryTreeNode<OBJECTT, NODET>(Nodes, minKey, bit, Bits);
			}
		}
		#endregion

		#region Objectベース
		/// <summary>
		/// オブジェクトを二分木に登録
		/// </summary>
		/// <param name="value">二分木に登録するオブジェクト</param>
		public void Add(OBJECTT value)
		{
			// The object is filed under the node holding its whole span StartTime..WholeEndTime,
			// so it sits in an ancestor of every leaf it covers.
			this[value.StartTime, value.WholeEndTime].Values.Add(value);
		}

		/// <summary>
		/// オブジェクトを二分木から削除
		/// </summary>
		/// <param name="value">二分木から削除するオブジェクト</param>
		public void Remove(OBJECTT value)
		{
			// Looks the node up by the same span as Add, so the object must still have the
			// StartTime and length it had when added to be found.
			var node = this[value.StartTime, value.WholeEndTime];
			if (node.IsNull == false)
			{
				node.Values.Remove(value);
			}
		}

		/// <summary>
		/// 特定の時刻のユーザーオブジェクトを取得
		/// </summary>
		/// <param name="objectgs">発見したユーザーオブジェクトを格納するリスト</param>
		/// <param name="time">時刻</param>
		public void GetTimeObjects(ref List<OBJECTT> objectgs, int time)
		{
			// 初期化
			objectgs.Clear();

			// 該当するノードの値を取得
			for (BinaryTreeNode<OBJECTT, NODET> current = this[time]; current.IsNull == false; current = current.Parent)
			{
				// Every object covering time is stored in the leaf for time or in one of its
				// ancestors, so walking Parent up to the root finds them all. Entries are still
				// filtered, because an ancestor also holds objects that miss time. An out-of-range
				// time starts at Null and leaves the list empty.
				int n = 0;
				while (n < current.Values.Count)
				{
					OBJECTT obj = current.Values[n];
					// Null entries are skipped; st and et fall back to 0 only so that no member is
					// read through a null reference.
					int st = (obj == null ? 0 : obj.StartTime);
					int et = (obj == null ? 0 : obj.WholeEndTime);
					if (obj != null && time >= st && time <= et)
					{
						objectgs.Add(obj);
					}
					n++;
				}
			}
		}

		/// <summary>
		/// 特定の時刻のユーザーオブジェクトを取得
		/// </summary>
		/// <param name="time">時刻</param>
		/// <returns>発見したユーザーオブジェクト群</returns>
		public List<OBJECTT> GetTimeObjects(int time)
		{
			var ret = new List<OBJECTT>();
			GetTimeObjects(ref ret, time);
			return ret;
		}

		/// <summary>
		/// 特定の時刻範囲にかかるユーザーオブジェクトを取得
		/// </summary>
		/// <param name="list">ユーザーオブジェクトが格納されたリスト</param>
		/// <param name="startTime">範囲の開始</param>
		/// <param name="endTime">範囲の終了</param>
		/// <param name="wholeLength">一部影響を含むか</param>
		public void GetRangeObjects(ref List<OBJECTT> list, int startTime, int endTime, bool wholeLength = true)
		{
			// 初期化
			list.Clear();

			//範囲を含むノードを取得
			BinaryTreeNode<OBJECTT, NODET> node = this[startTime, endTime];

			// Either bound outside the key range gives Null, and the list then stays empty.
			if (node.IsNull)
			{
				return;
			}
			// 自分・配下にあるユーザーオブジェクトをチェック
			GetRangeObjectsTree(ref list, node.Zero, startTime, endTime, wholeLength);
			// Only the two child subtrees are walked here. The range node itself is checked as the
			// first step of the ancestor loop below, so it is not added twice. Objects in other
			// branches have spans disjoint from the range node's keys and cannot overlap.
			GetRangeObjectsTree(ref list, node.One, startTime, endTime, wholeLength);

			// 先祖にあるユーザーオブジェクトをチェック
			for (; node.IsNull == false; node = node.Parent)
			{
				// wholeLength picks WholeEndTime over EndTime for ancestors, as for the children
				// above.
				if (wholeLength)
				{
					GetRangeObjectsWholeLength(ref list, node, startTime, endTime);
				}
				else
				{
					GetRangeObjects(ref list, node, startTime, endTime);
				}
			}
		}

		/// <summary>
		/// 特定の時刻範囲にかかるユーザーオブジェクトを取得
		/// </summary>
		/// <param name="startTime">範囲の開始</param>
		/// <param name="endTime">範囲の終了</param>
		/// <param name="wholeLength">一部影響を含むか</param>
		/// <returns>ユーザーオブジェクトが格納されたリスト</returns>
		public List<OBJECTT> GetRangeObjects(int startTime, int endTime, bool wholeLength = true)
		{
			var list = new List<OBJECTT>();
			GetRangeObjects(ref list, startTime, endTime, wholeLength);
			return list;
		}

		/// <summary>
		/// 指定したノードのユーザーオブジェクトをリストに格納
		/// </summary>
		/// <param name="list">ユーザーオブジェクトを格納するリスト</param>
		/// <param name="node">ノード</param>
		/// <param name="startTime">範囲の開始</param>
		/// <param name="endTime">範囲の終了</param>
		private void GetRangeObjectsWholeLength(ref List<OBJECTT> list, BinaryTreeNode<OBJECTT, NODET> node, int startTime, int endTime)
		{
			foreach (OBJECTT obj in node.Values)
			{
				// Together the three tests catch every overlap of the inclusive ranges: start
				// inside, end inside, or the object spanning the whole query. E.g. for query
				// 10..20, span 5..12 matches by its end, 15..30 by its start, and 0..40 by the
				// third test.
				if (obj != null && (
					(obj.StartTime >= startTime && obj.StartTime <= endTime) ||
					(obj.WholeEndTime >= startTime && obj.WholeEndTime <= endTime) ||
					(startTime >= obj.StartTime && endTime <= obj.WholeEndTime)))
				{
					list.Add(obj);
				}
			}
		}

		/// <summary>
		/// 指定したノードのユーザーオブジェクトをリストに格納
		/// </summary>
		/// <param name="list">ユーザーオブジェクトを格納するリスト</param>
		/// <param name="node">ノード</param>
		/// <param name="startTime">範囲の開始</param>
		/// <param name="endTime">範囲の終了</param>
		private void GetRangeObjects(ref List<OBJECTT> list, BinaryTreeNode<OBJECTT, NODET> node, int startTime, int endTime)
		{
			foreach (OBJECTT obj in node.Values)
			{
				// Same test as GetRangeObjectsWholeLength, but against EndTime, so time counted
				// only by WholeTimeLength is left out.
				if (obj != null && (
					(obj.StartTime >= startTime && obj.StartTime <= endTime) ||
					(obj.EndTime >= startTime && obj.EndTime <= endTime) ||
					(startTime >= obj.StartTime && endTime <= obj.EndTime)))
				{
					list.Add(obj);
				}
			}
		}

		/// <summary>
		/// 指定したノードのユーザーオブジェクトをリストに格納
		/// </summary>
		/// <param name="list">ユーザーオブジェクトを格納するリスト</param>
		/// <param name="node">ノード</param>
		/// <param name="startTime">範囲の開始</param>
		/// <param name="endTime">範囲の終了</param>
		/// <param name="wholeLength">一部影響を含むか</param>
		private void GetRangeObjectsTree(ref List<OBJECTT> list, BinaryTreeNode<OBJECTT, NODET> node, int startTime, int endTime, bool wholeLength)
		{
			//存在チェック
			if (node.IsNull)
			{
				return;
			}

			int min, max;
			// GetRange gives inclusive bounds. A subtree whose keys miss startTime..endTime cannot
			// hold an overlapping object, so it is pruned.
			node.GetRange(out min, out max);

			//重なっていない時は終了
			if (endTime < min || startTime > max)
			{
				return;
			}

			if (wholeLength)
			{
				GetRangeObjectsWholeLength(ref list, node, startTime, endTime);
			}
			else
			{
				GetRangeObjects(ref list, node, startTime, endTime);
			}
			// Children are walked after the node itself, Zero before One.
			GetRangeObjectsTree(ref list, node.Zero, startTime, endTime, wholeLength);
			GetRangeObjectsTree(ref list, node.One, startTime, endTime, wholeLength);
		}

		/// <summary>
		/// ノードの内容に従って木を整理
		/// </summary>
		public void CheckTree()
		{
			// Runs in three passes. First each node is cleaned. Then anything still stored
			// somewhere in the tree is dropped from removedItems. Finally the rest is re-added so
			// Add files it under its proper node.
			var removedItems = new List<OBJECTT>();

			//オブジェクトを集める準備
			//重複を削除
			TraverseTree(Root, node =>
			{
				// nullを削除
				while (node.Values.Remove(null))
				{
					// Loops because each Remove call takes out one null.
					Debug.LogWarningFormat("CheckTree: Remove null value at {0}", node);
				}

				int min, max;
				node.GetRange(out min, out max);

				//木に合っていない物を削除
				for (int i = node.Values.Count - 1; i >= 0; i--)
				{
					//範囲から外れている物を削除
					if (node.Values[i].StartTime < min || node.Values[i].WholeEndTime > max)
					{
						// Entries whose span leaves the node's range are pulled out for
						// re-insertion. The loop runs backwards so that removals do not shift the
						// indexes still to be visited.
						Debug.LogWarningFormat("CheckTree: Remove value {0} at {1}", node.Values[i], node);
						removedItems.Add(node.Values[i]);
						node.Values.Remove(node.Values[i]);
					}
					else if (min < max && (node.Values[i].StartTime >= (min + max + 1) / 2 ||
						node.Values[i].WholeEndTime < (min + max + 1) / 2))
					{
						// In a non-leaf node, an entry lying fully on one side of the midpoint
						// belongs to a child. E.g. node 4..7 has midpoint 6, so spans 6..7 and
						// 4..5 are moved, while 5..6 stays.
						Debug.LogWarningFormat("CheckTree: Remove value {0} at {1}", node.Values[i], node);
						removedItems.Add(node.Values[i]);
						node.Values.Remove(node.Values[i]);
					}
				}

				//重複を削除
				for (int i = node.Values.Count - 1; i >= 0; i--)
				{
					// Entries equal under == are thinned until one copy stays in the node. They
					// are not queued for re-adding, since a copy remains.
					bool find = false;
					for (int j = node.Values.Count - 1; j >= 0; j--)
					{
						if (i == j)
						{
							continue;
						}
						if (node.Values[i] == node.Values[j])
						{
							find = true;
							break;
						}
					}
					if (find)
					{
						Debug.LogWarningFormat("CheckTree: Remove value {0} at {1}", node.Values[i], node);
						node.Values.Remove(node.Values[i]);
					}
				}
			});

			//オブジェクトを集める
			TraverseTree(Root, node =>
			{
				// An entry taken from one node but still held by another is not added a second
				// time.
				for (int i = 0; i < node.Values.Count; i++)
				{
					removedItems.Remove(node.Values[i]);
				}
			});

			//オブジェクトを木に戻す
			foreach (var item in removedItems)
			{
				Debug.LogWarningFormat("CheckTree: Add value {0}", item);
				// Add places the item by its current span.
				Add(item);
			}
		}

		/// <summary>
		/// ノードを巡回
		/// </summary>
		/// <param name="node">巡回を始めるノード</param>
		/// <param name="callback">各ノードで呼び出す処理</param>
		private void TraverseTree(BinaryTreeNode<OBJECTT, NODET> node, Action<BinaryTreeNode<OBJECTT, NODET>> callback)
		{
			// Pre-order walk: the node, then its Zero subtree, then its One subtree. Recursion
			// stops at leaves because their children are Null.
			if (node.IsNull)
			{
				return;
			}
			callback(node);
			TraverseTree(node.Zero, callback);
			TraverseTree(node.One, callback);
		}

		/// <summary>
		/// デバッグ情報を出力
		/// </summary>
		/// <param name="index">ノードインデックス</param>
		/// <param name="bit">残りのビット数</param>
		/// <param name="indent">インデント</param>
		/// <returns>デバッグ情報の文字列</returns>
		public string Dump(int index = 0, int bit = 16, string indent = "", int min = 0, int max = 65536)
		{
			// Reads Nodes directly by index: the Zero child is index + 1 and the One child is
			// index + 2^bit, as in KeyToIndex. The defaults (bit 16, range 0..65536) match the
			// root only when Bits is 16. Empty nodes print nothing, but their children are still
			// visited.
			string dump = string.Empty;
			if (Nodes[index].Count != 0)
			{
				dump += string.Format("{0}{1} ({2}~{3})({2}~{3})\n", indent, index, min, max - 1);
				for (int i = 0; i < Nodes[index].Count; i++)
				{
					// Unity's bool conversion is false for a missing or destroyed object, so such
					// entries print as null.
					if (Nodes[index][i])
					{
						dump += string.Format("{0}{1}) {2}\n", indent, i, Nodes[index][i]);
					}
					else
					{
						dump += string.Format("{0}{1}) null\n", indent, i);
					}
				}
			}
			// bit reaches 0 at a leaf.
			if (bit == 0) { return dump; }
			dump += Dump(index + 1, bit - 1, indent + "  ", min, (max + min) / 2);
			dump += Dump(index + (1 << bit), bit - 1, indent + "  ", (max + min) / 2, max);
			return dump;
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// 二分木の指定ノード
	/// 
	/// ノード用の配列要素をプロパティでラップし、任意の配列要素を読み書きしやすくするクラス。
	/// </summary>
	/// <typeparam name="OBJECTT">扱うオブジェクトの型</typeparam>
	/// <typeparam name="NODET">ノードの値クラスの型</typeparam>
	public struct BinaryTreeNode<OBJECTT, NODET> : System.Collections.Generic.IEnumerable<OBJECTT>, System.Collections.IEnumerable
		where OBJECTT : ShootingEngine.BinaryTreeObject
		where NODET : BinaryTreeNode<OBJECTT>, System.Collections.IEnumerable
	{
		/// <summary>
		/// ノードリスト
		/// </summary>
		private List<NODET> nodes;		// list[index]のlistへの参照

		/// <summary>
		/// ハッシュキー
		/// </summary>
		private int key;
		/// <summary>
		/// bit is this node's depth, 0 at the root and bits at a leaf; bits is the tree's total bit
		/// count.
		/// </summary>
		private int bit;
		private int bits;

		/// <summary>
		/// 現在のノードへのインデックス
		/// </summary>
		private int index;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="nodes">ノードリスト</param>
		/// <param name="key">ハッシュキー</param>
		/// <param name="bit">ビットの深さ</param>
		/// <param name="bits">全体のビット数</param>
		public BinaryTreeNode(List<NODET> nodes, int key, int bit, int bits)
		{
			this.nodes = nodes;
			this.key = key;
			this.bit = bit;
			this.bits = bits;
			// index is computed once from key, bit and bits; Set recomputes it the same way.
			this.index = KeyToIndex(this.key, this.bit, this.bits);
		}

		/// <summary>
		/// 値の再設定
		/// </summary>
		/// <param name="nodes">ノードリスト</param>
		/// <param name="key">ハッシュキー</param>
		/// <param name="bit">ビットの深さ</param>
		/// <param name="bits">全体のビット数</param>
		public void Set(List<NODET> nodes, int key, int bit, int bits)
		{
			this.nodes = nodes;
			this.key = key;
			this.bit = bit;
			this.bits = bits;
			this.index = KeyToIndex(this.key, this.bit, this.bits);
		}

		/// <summary>
		/// 【親】 このノードのビット深度を１つ浅くしたノード
		/// </summary>
		public BinaryTreeNode<OBJECTT, NODET> Parent
		{
			// Keeps the key and goes up one level. Key bits below the new depth are ignored by
			// KeyToIndex and KeyToRange, so they need no clearing. The root's Parent is Null.
			get { return bit == 0 ? Null : new BinaryTreeNode<OBJECTT, NODET>(nodes, key, bit - 1, bits); }
		}

		/// <summary>
		/// 【1が付く】次のビットを1にして、このノードのビット深度を１つ深くしたノード
		/// </summary>
		public BinaryTreeNode<OBJECTT, NODET> One
		{
			// Sets bit (bits - bit - 1), the next one below the bits already fixed by the path; a
			// leaf (bit == bits) has no children.
			get { return bit >= bits ? Null : new BinaryTreeNode<OBJECTT, NODET>(nodes, key | (1 << (bits - bit - 1)), bit + 1, bits); }
		}

		/// <summary>
		/// 【0が付く】次のビットを0にして、このノードのビット深度を１つ深くしたノード
		/// </summary>
		public BinaryTreeNode<OBJECTT, NODET> Zero
		{
			// Clears the same bit that One sets.
			get { return bit >= bits ? Null : new BinaryTreeNode<OBJECTT, NODET>(nodes, key & ~(1 << (bits - bit - 1)), bit + 1, bits); }
		}

		/// <summary>
		/// 現在のノードが持つ値
		/// </summary>
		public NODET Values
		{
			// Values is the list entry itself, so adding to or removing from it changes the tree.
			get { return nodes[index]; }
		}

		/// <summary>
		/// 現在のノードは存在するのか
		/// </summary>
		public bool IsNull { get { return (nodes == null); } }

		/// <summary>
		/// Inclusive key range of this node, taken from KeyToRange.
		/// </summary>
		public void GetRange(out int min, out int max)
		{
			KeyToRange(key, bit, bits, out min, out max);
		}

		/// <summary>
		/// ハッシュキー（上位ビットから各桁が0, 1, 0, 1, ...）と、
		/// ビットの深さ（上位ビットから適用）からノードインデックスを返す
		/// </summary>
		/// <param name="key">ハッシュキー</param>
		/// <param name="bit">ビットの深さ</param>
		/// <param name="bits">全体のビット数</param>
		/// <returns>ノードインデックス</returns>
		public static int KeyToIndex(int key, int bit, int bits)
		{
			// Builds a pre-order index: a 0 bit steps to the next slot, while a 1 bit at position
			// i jumps 2^(i+1) slots, past the node's whole Zero subtree. E.g. with bits 2 the root
			// is 0, the halves are 1 and 4, and keys 0..3 at depth 2 map to 2, 3, 5 and 6.
			int index = 0;
			for (int i = bits - 1, j = 0; i >= 0 && j < bit; i--, j++)
			{
				if ((key & (1 << i)) == 0)
				{
					index++;
				}
				else
				{
					index += (1 << (i + 1));
				}
			}
			return index;
		}

		public static void KeyToRange(int key, int bit, int bits, out int min, out int max)
		{
			// 普通に2^nで求められれば良かったが、深度が0ならばMinは0を、Maxは2^nを返す等の考慮が必要。
			// そのためタイミングに応じて、minとmaxの値を調整する計算方法を取る
			min = 0;
			// Starts from the half-open range 0 .. 2^bits and halves it once per depth level; the
			// final -1 makes max inclusive. E.g. key 3, depth 1, bits 2: bit 1 is set, so min
			// becomes 2 and max stays 4, giving 2..3.
			max = 1 << bits;
			for (int i = bits - 1, j = 0; i >= 0 && j < bit; i--, j++)
			{
				if ((key & (1 << i)) == 0)
				{
					max = (min + max) / 2;
				}
				else
				{
					min = (min + max) / 2;
				}
			}
			max = max - 1;
		}

		/// <summary>
		/// 列挙用
		/// </summary>
		/// <returns>このノードと配下のノードのオブジェクトの列挙子</returns>
		public System.Collections.Generic.IEnumerator<OBJECTT> GetEnumerator()
		{
			// Yields this node's non-null entries, then the Zero subtree and the One subtree
			// recursively.
			if (IsNull) { yield break; }

			foreach (OBJECTT i in Values)
			{
				if (i != null)
				{
					yield return i;
				}
			}
			if (Zero.IsNull == false)
			{
				foreach (OBJECTT i in Zero)
				{
					yield return i;
				}
			}
			if (One.IsNull == false)
			{
				foreach (OBJECTT i in One)
				{
					yield return i;
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Equalsのオーバーライド
		/// </summary>
		/// <param name="obj">比較するオブジェクト</param>
		/// <returns>同じか</returns>
		public override bool Equals(object obj)
		{
			if ((obj == null) || (GetType() != obj.GetType()))
			{
				return false;
			}
			BinaryTreeNode<OBJECTT, NODET> hee = (BinaryTreeNode<OBJECTT, NODET>)obj;
			// Two nodes are equal when they view the same list at the same index; key bits below
			// the depth do not matter.
			return this.nodes == hee.nodes && index == hee.index;
		}

		/// <summary>
		/// GetHashCodeのオーバーライド
		/// </summary>
		/// <returns>ハッシュコード</returns>
		public override int GetHashCode()
		{
			return nodes.GetHashCode() + index * index;
		}

		/// <summary>
		/// デバッグ用文字列化
		/// </summary>
		/// <returns>インデックスと範囲を表す文字列</returns>
		public override string ToString()
		{
			int min, max;
			GetRange(out min, out max);
			return string.Format("BinaryTreeNode index={0} ({1}~{2})", index, min, max);
		}

		/// <summary>
		/// ルートノードは親に甘んじるnull
		/// </summary>
		public static BinaryTreeNode<OBJECTT, NODET> Null = new BinaryTreeNode<OBJECTT, NODET>(null, 0, 0, 0);
	}
}
