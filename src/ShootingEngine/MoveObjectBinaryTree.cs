/*
 * Stores timeline objects in a tree asset made of MoveObjectBinaryTreeNode bins, each of which
 * holds a plain list of TimeLineBaseObject entries behind the members that the generic base
 * overrides. The Nodes property rebuilds the bin list whenever its size differs from NodeCount, so
 * every access through it sees exactly NodeCount nodes. DestroyInstance takes an object out of the
 * tree, destroys each of its time objects, and then destroys the object itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ShootingEngine 
{
	/// <summary>
	/// ノード（ツリー）
	/// </summary>
	[System.Serializable]
	public class MoveObjectBinaryTreeNode : BinaryTreeNode<TimeLineBaseObject>, IEnumerable
	{
		[SerializeField]
		private List<TimeLineBaseObject> list = new List<TimeLineBaseObject>();

		public MoveObjectBinaryTreeNode()
		{
		}

		/// <summary>
		/// Keeps the list passed in as the node's storage, so later Add and Remove calls change the
		/// caller's list.
		/// </summary>
		public MoveObjectBinaryTreeNode(List<TimeLineBaseObject> list)
		{
			this.list = list;
		}

		public override int Count
		{
			get { return this.list.Count; }
		}
		public override TimeLineBaseObject this[int index]
		{
			get { return this.list[index]; }
		}
		public override void Add(TimeLineBaseObject obj)
		{
			this.list.Add(obj);
		}
		public override bool Remove(TimeLineBaseObject obj)
		{
			return this.list.Remove(obj);
		}
		public IEnumerator<TimeLineBaseObject> GetEnumerator()
		{
			// The list's struct enumerator is boxed to the interface here, and enumeration follows
			// list order.
			return (IEnumerator<TimeLineBaseObject>)this.list.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// ツリー
	/// </summary>
	[CreateAssetMenu(menuName = "ShootingEngineTree")]
	public class MoveObjectBinaryTree : BinaryTree<TimeLineBaseObject, MoveObjectBinaryTreeNode>
	{
		protected override int Bits
		{
			get { return 16; }
		}

		[SerializeField]
		private List<MoveObjectBinaryTreeNode> nodes;
		protected override List<MoveObjectBinaryTreeNode> Nodes
		{
			get
			{
				Init();
				return this.nodes;
			}
		}

		/// <summary>
		/// リストの初期化
		/// </summary>
		private void Init()
		{
			// A list of the right size is kept as it is. Any other size, including an empty list
			// after deserialization, is thrown away with all its entries and replaced by NodeCount
			// fresh empty nodes.
			if (this.nodes != null && this.nodes.Count == NodeCount)
			{
				return;
			}
			// Create a new bins array
			this.nodes = new List<MoveObjectBinaryTreeNode>();
			// Pre-allocate a potentially large number of bins
			this.nodes.Capacity = NodeCount;
			for (int i = 0; i < NodeCount; i++)
			{
				this.nodes.Add(new MoveObjectBinaryTreeNode());
			}
		}

		/// <summary>
		/// オブジェクトの削除
		/// </summary>
		/// <param name="instance"></param>
		public virtual void DestroyInstance(TimeLineBaseObject instance)
		{
			Remove(instance);
			// Always takes the first entry, because RemovePoint drops it from the list; the loop
			// ends once the list is empty.
			while (instance.Points.Count != 0)
			{
				instance.RemovePoint(instance.Points[0]);
			}
            // The instance is destroyed last, after its points, and passing true lets Unity
            // destroy it even when it is an asset.
            GameObject.DestroyImmediate(instance, true);
		}
	}
}
