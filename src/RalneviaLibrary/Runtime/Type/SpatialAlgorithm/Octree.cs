/*
 * Stores items in an octree by their bounding boxes. Add records each item's box and inserts it
 * from the root. A leaf takes items until it holds more than capacity, then splits into eight
 * octants and reinserts its items. In a node with children, an item sinks into the single child
 * that wholly contains its box or else stays in that node. Split reads boxes back from itemBounds,
 * so every item must enter through Add, not through the public Insert alone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalneviaLibrary.Runtime.Type.SpatialAlgorithm
{
    /// <summary>
    /// 八叉树：按包围盒插入，超出容量后分裂
    /// </summary>
    public class Octree<T>
    {
        public class Node
        {
            public Bounds boundary;
            public List<T> objects = new List<T>();
            public Node[] children;

            public Node(Bounds b)
            {
                boundary = b;
            }
        }

        internal Node root;
        readonly int capacity;
        readonly Dictionary<T, Bounds> itemBounds = new Dictionary<T, Bounds>();

        public Octree(Bounds boundary, int capacity = 4)
        {
            root = new Node(boundary);
            this.capacity = capacity;
        }

        public bool Insert(T item, Bounds bounds) => Insert(root, item, bounds);

        bool Insert(Node node, T item, Bounds bounds)
        {
            // A box that misses this node is refused; at the root, Add then returns false even
            // though the box stays recorded.
            if (!node.boundary.Intersects(bounds))
            {
                return false;
            }
            if (node.children == null)
            {
                node.objects.Add(item);
                // Splitting stops once a node is 0.001 or less wide on x, so many items at one
                // spot cannot split without end.
                if (node.objects.Count > capacity && node.boundary.size.x > 0.001f)
                {
                    Split(node);
                }
                return true;
            }
            foreach (var c in node.children)
            {
                // The child is axis-aligned, so having both corners inside means the whole box is
                // inside.
                if (c.boundary.Contains(bounds.min) && c.boundary.Contains(bounds.max))
                {
                    return Insert(c, item, bounds);
                }
            }
            node.objects.Add(item);
            return true;
        }

        void Split(Node node)
        {
            // Octants: with centre 0 and extents 4, q is 2. Child i moves by ±2 on x by bit 0, on
            // y by bit 1 and on z by bit 2, and gets size 4, half the parent's.
            Vector3 q = node.boundary.extents * 0.5f;
            Vector3 c = node.boundary.center;
            node.children = new Node[8];
            for (int i = 0; i < 8; i++)
            {
                var offset = new Vector3((i & 1) == 0 ? -q.x : q.x, (i & 2) == 0 ? -q.y : q.y, (i & 4) == 0 ? -q.z : q.z);
                node.children[i] = new Node(new Bounds(c + offset, node.boundary.extents));
            }
            var old = node.objects;
            node.objects = new List<T>();
            foreach (var o in old)
            {
                // Reinserting through this node sends each item to the child that holds its box or
                // keeps it here; a child that then overflows splits in turn.
                Insert(node, o, itemBounds[o]);
            }
        }

        public bool Add(T item, Bounds bounds)
        {
            // The box is recorded first because a split caused by this insert reads it; adding the
            // same item again overwrites its box and inserts a second copy.
            itemBounds[item] = bounds;
            return Insert(item, bounds);
        }
    }
}
