/*
 * Holds a 3D spline and bakes its points into an octree whose items are point indices, so
 * positions can be looked up spatially. The tree is built once and kept. Edits made to the spline
 * after the first bake show up only after BakePoint is called again.
 */
using UnityEngine;
using RalneviaLibrary.Runtime.Type.Base;
using RalneviaLibrary.Runtime.Type.SpatialAlgorithm;

namespace RalneviaLibrary.Runtime.RalneviaComponent
{
    /// <summary>
    /// 样条路径组件
    /// </summary>
    public class RalneviaSplinePath : MonoBehaviour
    {
        public RalneviaSpline ralneviaSpline = new RalneviaSpline();
        public float GizmosPointSize = 0.1f;
        public bool SplineWorldSpace;

        Octree<int> bakeTree;

        /// <summary>
        /// 烘焙得到的八叉树；首次读取时执行BakePoint
        /// </summary>
        public Octree<int> BakeTree
        {
            get
            {
                // With an empty spline BakePoint leaves the tree null, so this returns null and
                // tries again on the next read.
                if (bakeTree == null)
                {
                    BakePoint();
                }
                return bakeTree;
            }
        }

        /// <summary>
        /// 由样条点烘焙八叉树（点的索引为对象）；没有点时不生成
        /// </summary>
        public void BakePoint()
        {
            if (ralneviaSpline.Count == 0)
            {
                return;
            }
            var all = new Bounds(ralneviaSpline[0].Point, Vector3.zero);
            for (int i = 1; i < ralneviaSpline.Count; i++)
            {
                all.Encapsulate(ralneviaSpline[i].Point);
            }
            // Growing the box by 1 keeps the root from having zero size on any axis, as happens
            // with a single point or with points in a plane.
            all.Expand(1f);
            bakeTree = new Octree<int>(all);
            for (int i = 0; i < ralneviaSpline.Count; i++)
            {
                // Each index enters as a cube of side GizmosPointSize around its point; a cube
                // that straddles a child boundary stays in the parent node.
                bakeTree.Add(i, new Bounds(ralneviaSpline[i].Point, Vector3.one * GizmosPointSize));
            }
        }
    }
}
