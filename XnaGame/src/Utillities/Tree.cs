using System;
using System.Collections.Generic;

namespace XnaGame.Utillities
{
    /// <summary>
    /// A node of a tree. Each node has at most one parent, so adding a node that already has a
    /// parent takes it away from that parent first.
    /// </summary>
    public class Tree<T> where T : Tree<T>
    {
        private T _parent;
        private List<T> _children = new List<T>();

        /// <summary>
        /// The node this one hangs under; null for a root or a detached node.
        /// </summary>
        public T Parent
        {
            get { return _parent; }
        }

        public List<T> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Adds the child at the end of the children, detaching it from its old parent first.
        /// </summary>
        public void AddChild(T child)
        {
            if (child._parent != null)
            {
                child._parent.RemoveChild(child);
            }

            _children.Add(child);
            child._parent = (T)this;
            OnChildrenChanged();
        }

        /// <summary>
        /// Removes the child; a node that is not a child of this one is left as it is.
        /// </summary>
        public void RemoveChild(T child)
        {
            if (_children.Remove(child))
            {
                child._parent = null;
                OnChildrenChanged();
            }
        }

        /// <summary>
        /// Called after a child was added or removed.
        /// </summary>
        protected virtual void OnChildrenChanged()
        {
        }

        /// <summary>
        /// Clears the list, then fills it with the node and all its descendants, depth first,
        /// each parent before its children.
        /// </summary>
        /// <returns>The list passed in.</returns>
        public List<T> Traverse(T node, List<T> list)
        {
            list.Clear();
            AddSubtree(node, list);
            return list;
        }

        private static void AddSubtree(T node, List<T> list)
        {
            list.Add(node);
            for (int i = 0; i < node._children.Count; i++)
            {
                AddSubtree(node._children[i], list);
            }
        }
    }
}
