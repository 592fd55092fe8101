// Stand-in for the KdTree library's KdTree<TKey, TValue> (a k-d tree of points answering k-nearest-neighbour queries).
using System;
using System.Collections.Generic;

namespace KdTree
{
    /// <summary>
    /// Points are gathered by Add; the first query after an Add builds a balanced tree over them
    /// (median split, axes in turn), stored in place in one array: the node of a range is its
    /// middle element, the lower half its left subtree, the upper half its right subtree.
    /// Callers query from worker threads, so Add and queries take the same lock.
    /// </summary>
    public class KdTree<TKey, TValue>
    {
        private readonly int mDimensions;
        private readonly ITypeMath<TKey> mTypeMath;
        private readonly List<KdTreeNode<TKey, TValue>> mPending = new List<KdTreeNode<TKey, TValue>>();
        private readonly object mLock = new object();
        private KdTreeNode<TKey, TValue>[] mNodes = new KdTreeNode<TKey, TValue>[0];

        public KdTree(int dimensions, ITypeMath<TKey> typeMath)
        {
            if (dimensions < 1)
            {
                throw new ArgumentOutOfRangeException("dimensions");
            }
            if (typeMath == null)
            {
                throw new ArgumentNullException("typeMath");
            }
            mDimensions = dimensions;
            mTypeMath = typeMath;
        }

        public void Add(TKey[] point, TValue value)
        {
            CheckPoint(point);
            lock (mLock)
            {
                mPending.Add(new KdTreeNode<TKey, TValue>((TKey[])point.Clone(), value));
            }
        }

        /// <summary>
        /// The count points nearest to point (Euclidean), nearest first; fewer when the tree holds
        /// fewer, none when it is empty.
        /// </summary>
        public KdTreeNode<TKey, TValue>[] GetNearestNeighbours(TKey[] point, int count)
        {
            CheckPoint(point);
            lock (mLock)
            {
                if (mPending.Count > 0)
                {
                    Rebuild();
                }
                List<double> bestDistances = new List<double>();
                List<KdTreeNode<TKey, TValue>> bestNodes = new List<KdTreeNode<TKey, TValue>>();
                if (count > 0)
                {
                    Search(0, mNodes.Length, 0, point, count, bestDistances, bestNodes);
                }
                return bestNodes.ToArray();
            }
        }

        private void CheckPoint(TKey[] point)
        {
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            if (point.Length != mDimensions)
            {
                throw new ArgumentException("point has " + point.Length + " coordinates, the tree " + mDimensions);
            }
        }

        private void Rebuild()
        {
            KdTreeNode<TKey, TValue>[] nodes = new KdTreeNode<TKey, TValue>[mNodes.Length + mPending.Count];
            Array.Copy(mNodes, nodes, mNodes.Length);
            mPending.CopyTo(nodes, mNodes.Length);
            mPending.Clear();
            mNodes = nodes;
            Build(0, mNodes.Length, 0);
        }

        private void Build(int start, int end, int depth)
        {
            if (end - start < 2)
            {
                return;
            }
            int axis = depth % mDimensions;
            Array.Sort(mNodes, start, end - start, Comparer<KdTreeNode<TKey, TValue>>.Create(
                (a, b) => mTypeMath.Compare(a.Point[axis], b.Point[axis])));
            int middle = start + (end - start) / 2;
            Build(start, middle, depth + 1);
            Build(middle + 1, end, depth + 1);
        }

        private void Search(int start, int end, int depth, TKey[] point, int count,
            List<double> bestDistances, List<KdTreeNode<TKey, TValue>> bestNodes)
        {
            if (start >= end)
            {
                return;
            }
            int middle = start + (end - start) / 2;
            KdTreeNode<TKey, TValue> node = mNodes[middle];
            Offer(node, DistanceSquared(point, node.Point), count, bestDistances, bestNodes);

            int axis = depth % mDimensions;
            double axisDifference = mTypeMath.Difference(point[axis], node.Point[axis]);
            bool nearIsLower = axisDifference < 0;
            if (nearIsLower)
            {
                Search(start, middle, depth + 1, point, count, bestDistances, bestNodes);
            }
            else
            {
                Search(middle + 1, end, depth + 1, point, count, bestDistances, bestNodes);
            }
            // The far side can only hold a closer point when the splitting plane is within reach.
            if (bestNodes.Count < count || axisDifference * axisDifference <= bestDistances[bestDistances.Count - 1])
            {
                if (nearIsLower)
                {
                    Search(middle + 1, end, depth + 1, point, count, bestDistances, bestNodes);
                }
                else
                {
                    Search(start, middle, depth + 1, point, count, bestDistances, bestNodes);
                }
            }
        }

        private static void Offer(KdTreeNode<TKey, TValue> node, double distance, int count,
            List<double> bestDistances, List<KdTreeNode<TKey, TValue>> bestNodes)
        {
            if (bestNodes.Count == count && distance >= bestDistances[count - 1])
            {
                return;
            }
            int index = bestDistances.Count;
            while (index > 0 && bestDistances[index - 1] > distance)
            {
                index--;
            }
            bestDistances.Insert(index, distance);
            bestNodes.Insert(index, node);
            if (bestNodes.Count > count)
            {
                bestDistances.RemoveAt(count);
                bestNodes.RemoveAt(count);
            }
        }

        private double DistanceSquared(TKey[] a, TKey[] b)
        {
            double sum = 0;
            for (int i = 0; i < mDimensions; i++)
            {
                double difference = mTypeMath.Difference(a[i], b[i]);
                sum += difference * difference;
            }
            return sum;
        }
    }
}
