/*
 * Gathers statistics for Octree<T> instances and draws them as gizmos. StartDebug registers a tree
 * together with its settings, keyed by the tree object, and StopDebug or ClearAllDebug removes
 * entries. UpdateAllDebug visits every registered entry and, at most once per updateInterval,
 * reaches the root node by reflection, recounts the nodes into a fresh OctreeStats and draws from
 * its nodeInfos list. GetDebugStats and GetNodeInfos work on a typed tree directly without
 * registration. GetNodeInfos culls nodes against the camera cached by UpdateAllDebug. Gizmo calls
 * only appear when made during a gizmo-drawing callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEditor;
using RalneviaLibrary.Runtime.Type.SpatialAlgorithm;

namespace NorreTor.Type.SpatialAlgorithm
{
    using Debug = UnityEngine.Debug;
    public static class OctreeDebugger
    {
        /// <summary>
        /// Per-tree options; a null passed to StartDebug becomes a default instance, and with the
        /// defaults nothing is drawn until enableDebugDrawing is set.
        /// </summary>
        [Serializable]
        public class DebugSettings
        {
            [Header("绘制设置")] public bool enableDebugDrawing = false;
            public bool drawBounds = true;
            public bool drawObjectCount = true;
            public bool drawObjects = true;
            public bool drawLeafNodesOnly = false;
            public bool drawNodeLabels = false;
            public bool showPerformance = false;

            [Header("颜色设置")] public Color nodeColor = Color.green;
            public Color leafColor = Color.cyan;
            public Color objectColor = Color.red;
            public Color textColor = Color.white;

            /// <summary>
            /// Any negative value draws every depth; 0 draws only the root, and 2 draws depths 0
            /// through 2.
            /// </summary>
            [Header("性能设置")] public int maxDepthToDraw = -1; // -1 表示无限制
            /// <summary>
            /// Seconds of Time.time that must pass between recomputations in UpdateDebugTree; a
            /// value of 0 recomputes on every call.
            /// </summary>
            public float updateInterval = 0.1f;
            public bool useFrustumCulling = true;

            [Header("调试信息")] public bool showStats = true;
        }

        /// <summary>
        /// Filled by one pre-order walk in AnalyzeTree or AnalyzeTreeGeneric; leafNodes plus
        /// internalNodes equals totalNodes, and the root counts as depth 0.
        /// </summary>
        [Serializable]
        public class OctreeStats
        {
            public int totalNodes;
            public int leafNodes;
            public int internalNodes;
            public int maxDepth;
            public int totalObjects;
            public float avgObjectsPerLeaf;
            /// <summary>
            /// The root comes first, followed by each child's subtree in array order;
            /// DrawTreeGeneric relies on this when it uses entry 0 as the root.
            /// </summary>
            public List<NodeInfo> nodeInfos = new List<NodeInfo>();
        }

        [Serializable]
        public class NodeInfo
        {
            public Bounds bounds;
            public int depth;
            public int objectCount;
            public bool isLeaf;
            public Vector3 center;
        }

        /// <summary>
        /// Keyed by the tree object, so a second StartDebug for the same tree replaces only its
        /// settings and keeps its timer and last stats.
        /// </summary>
        private static Dictionary<object, DebugData> debugTrees = new Dictionary<object, DebugData>();

        private class DebugData
        {
            public DebugSettings settings;
            public object tree;
            public float lastUpdateTime;
            public OctreeStats stats;

            /// <summary>
            /// lastUpdateTime starts at 0, so the first update runs only once Time.time reaches
            /// updateInterval; with 0.1, a call at 0.05 s is skipped.
            /// </summary>
            public DebugData(object tree, DebugSettings settings)
            {
                this.tree = tree;
                this.settings = settings;
                this.lastUpdateTime = 0;
                this.stats = new OctreeStats();
            }
        }

        /// <summary>
        /// A null tree logs a warning and registers nothing.
        /// </summary>
        public static void StartDebug<T>(Octree<T> tree, DebugSettings settings = null)
        {
            if (tree == null)
            {
                Debug.LogWarning("尝试调试空八叉树");
                return;
            }

            settings = settings ?? new DebugSettings();

            if (!debugTrees.ContainsKey(tree))
            {
                debugTrees[tree] = new DebugData(tree, settings);
            }
            else
            {
                debugTrees[tree].settings = settings;
            }
        }

        /// <summary>
        /// Removing a tree that was never registered does nothing.
        /// </summary>
        public static void StopDebug<T>(Octree<T> tree)
        {
            if (tree == null) return;

            debugTrees.Remove(tree);
        }

        /// <summary>
        /// Taken from Camera.main whenever UpdateAllDebug finds no live cached camera. Until
        /// UpdateAllDebug has run, this is null and GetNodeInfos applies no culling.
        /// </summary>
        private static Camera debugCamera;

        public static void UpdateAllDebug()
        {
            if (debugCamera == null)
            {
                debugCamera = Camera.main;
            }

            foreach (var kvp in debugTrees)
            {
                UpdateDebugTree(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Walks the tree again on every call instead of reading cached stats. The average is
        /// totalObjects / leafNodes, so 10 objects over 4 leaves prints 2.50; with no leaves it is
        /// 0.
        /// </summary>
        public static string GetDebugStats<T>(Octree<T> tree)
        {
            if (tree == null || tree.root == null)
                return "树为空";

            var stats = new OctreeStats();
            AnalyzeTree(tree.root, 0, stats);
            stats.avgObjectsPerLeaf = stats.leafNodes > 0 ? (float)stats.totalObjects / stats.leafNodes : 0f;

            return "八叉树统计:\n" +
                   $"总节点数: {stats.totalNodes}\n" +
                   $"叶节点数: {stats.leafNodes}\n" +
                   $"内部节点: {stats.internalNodes}\n" +
                   $"最大深度: {stats.maxDepth}\n" +
                   $"总对象数: {stats.totalObjects}\n" +
                   $"平均对象/叶节点: {stats.avgObjectsPerLeaf:F2}";
        }

        /// <summary>
        /// Returns an empty list for a null tree or root; otherwise the list holds only the nodes
        /// that pass the frustum test.
        /// </summary>
        public static List<NodeInfo> GetNodeInfos<T>(Octree<T> tree)
        {
            var infos = new List<NodeInfo>();
            if (tree == null || tree.root == null)
                return infos;

            CollectNodeInfos(tree.root, 0, infos);
            return infos;
        }

        private static void UpdateDebugTree(object treeObj, DebugData debugData)
        {
            // The timestamp is advanced before the reflection checks, so a tree that fails them is
            // still retried only once per interval. Between updates the last stats are drawn again.
            if (Time.time - debugData.lastUpdateTime < debugData.settings.updateInterval)
            {
                DrawTreeGeneric(treeObj, debugData.settings, debugData.stats);
                return;
            }

            debugData.lastUpdateTime = Time.time;

            // 使用反射获取树的根节点
            var treeType = treeObj.GetType();
            // Registered trees are stored as object, so the root is found by name. The type must
            // be generic, its definition name must start with "Octree", and it must have a
            // non-public instance field named "root"; otherwise nothing is computed or drawn.
            if (!treeType.IsGenericType || !treeType.GetGenericTypeDefinition().Name.StartsWith("Octree"))
                return;

            var rootField = treeType.GetField("root",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            if (rootField == null)
                return;

            var rootNode = rootField.GetValue(treeObj);
            if (rootNode == null)
                return;

            // 收集统计信息
            debugData.stats = new OctreeStats();
            // A new OctreeStats is made for each update, so nodeInfos does not build up across
            // intervals.
            AnalyzeTreeGeneric(rootNode, 0, debugData.stats);

            // 绘制调试信息
            DrawTreeGeneric(treeObj, debugData.settings, debugData.stats);
        }

        /// <summary>
        /// A node is a leaf only when children is null, so here a non-null empty array counts as
        /// internal, unlike in AnalyzeTreeGeneric.
        /// </summary>
        private static void AnalyzeTree<T>(Octree<T>.Node node, int depth, OctreeStats stats)
        {
            if (node == null) return;

            stats.totalNodes++;
            stats.maxDepth = Math.Max(stats.maxDepth, depth);

            // A node with a null objects list counts as holding zero objects.
            var objectCount = node.objects != null ? node.objects.Count : 0;
            stats.totalObjects += objectCount;

            var isLeaf = node.children == null;
            if (isLeaf)
            {
                stats.leafNodes++;
            }
            else
            {
                stats.internalNodes++;
            }

            var nodeInfo = new NodeInfo()
            {
                bounds = node.boundary,
                depth = depth,
                objectCount = objectCount,
                isLeaf = isLeaf,
                center = node.boundary.center
            };
            stats.nodeInfos.Add(nodeInfo);

            // 递归分析子节点
            if (node.children != null)
            {
                foreach (var child in node.children)
                {
                    if (child != null)
                    {
                        AnalyzeTree(child, depth + 1, stats);
                    }
                }
            }
        }

        /// <summary>
        /// Reflection version of AnalyzeTree for nodes known only as object. It expects public
        /// instance fields named boundary (a Bounds), objects (any IEnumerable, counted by
        /// enumerating it) and children (an array).
        /// </summary>
        private static void AnalyzeTreeGeneric(object node, int depth, OctreeStats stats)
        {
            if (node == null) return;

            var nodeType = node.GetType();

            // 获取字段信息
            var boundaryField = nodeType.GetField("boundary",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            var objectsField = nodeType.GetField("objects",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            var childrenField = nodeType.GetField("children",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            // If any of the three fields is missing, this node and its whole subtree are left out
            // without being counted.
            if (boundaryField == null || objectsField == null || childrenField == null)
                return;

            var boundary = (Bounds)boundaryField.GetValue(node);
            var objects = objectsField.GetValue(node) as System.Collections.IEnumerable;
            // A children value that is not an array becomes null here and the node is counted as a
            // leaf.
            var children = childrenField.GetValue(node) as Array;

            stats.totalNodes++;
            stats.maxDepth = Math.Max(stats.maxDepth, depth);

            var objectCount = 0;
            if (objects != null)
            {
                foreach (var obj in objects)
                {
                    objectCount++;
                }
            }

            stats.totalObjects += objectCount;

            var isLeaf = children == null || children.Length == 0;
            if (isLeaf)
            {
                stats.leafNodes++;
            }
            else
            {
                stats.internalNodes++;
            }

            var nodeInfo = new NodeInfo()
            {
                bounds = boundary,
                depth = depth,
                objectCount = objectCount,
                isLeaf = isLeaf,
                center = boundary.center
            };
            stats.nodeInfos.Add(nodeInfo);

            // 递归分析子节点
            if (!isLeaf)
            {
                for (var i = 0; i < children.Length; i++)
                {
                    var child = children.GetValue(i);
                    if (child != null)
                    {
                        AnalyzeTreeGeneric(child, depth + 1, stats);
                    }
                }
            }
        }

        private static void CollectNodeInfos<T>(Octree<T>.Node node, int depth, List<NodeInfo> infos)
        {
            if (node == null) return;

            var isLeaf = node.children == null;
            var objectCount = node.objects != null ? node.objects.Count : 0;

            // 视锥体剔除
            if (debugCamera != null && debugCamera.enabled)
            {
                // The planes are recalculated at every node. A node outside the frustum is dropped
                // together with its whole subtree, and a disabled camera turns culling off.
                var planes = GeometryUtility.CalculateFrustumPlanes(debugCamera);
                if (!GeometryUtility.TestPlanesAABB(planes, node.boundary))
                {
                    return;
                }
            }

            var nodeInfo = new NodeInfo()
            {
                bounds = node.boundary,
                depth = depth,
                objectCount = objectCount,
                isLeaf = isLeaf,
                center = node.boundary.center
            };
            infos.Add(nodeInfo);

            // 递归收集子节点
            if (node.children != null)
            {
                foreach (var child in node.children)
                {
                    if (child != null)
                    {
                        CollectNodeInfos(child, depth + 1, infos);
                    }
                }
            }
        }

        /// <summary>
        /// Typed counterpart of DrawTreeGeneric; it draws from stats that must already be filled
        /// for this same tree.
        /// </summary>
        private static void DrawTree<T>(Octree<T> tree, DebugSettings settings, OctreeStats stats)
        {
            if (tree == null || tree.root == null || !settings.enableDebugDrawing)
                return;

            // 绘制节点
            foreach (var nodeInfo in stats.nodeInfos)
            {
                // The depth limit is applied first and the leaf-only filter second, so both must
                // pass for a node to be drawn.
                if (settings.maxDepthToDraw >= 0 && nodeInfo.depth > settings.maxDepthToDraw)
                    continue;

                if (settings.drawLeafNodesOnly && !nodeInfo.isLeaf)
                    continue;

                var nodeColor = nodeInfo.isLeaf ? settings.leafColor : settings.nodeColor;
                // Alpha fades by 0.1 per level with a floor of 0.1: depth 0 gives 1.0, depth 3
                // gives 0.7, and depth 9 or deeper gives 0.1.
                nodeColor.a = Mathf.Max(0.1f, 1f - nodeInfo.depth * 0.1f);

                // 绘制包围盒
                if (settings.drawBounds)
                {
                    Gizmos.color = nodeColor;
                    Gizmos.DrawWireCube(nodeInfo.bounds.center, nodeInfo.bounds.size);
                }

                // 绘制对象数量
                if (settings.drawObjects && nodeInfo.objectCount > 0)
                {
                    // The marker radius is a tenth of the box's shortest side, so an 8×4×2 box
                    // gets a sphere of radius 0.2 at its centre.
                    Gizmos.color = settings.objectColor;
                    // 绘制对象指示器（简单的球体）
                    var sphereRadius = Mathf.Min(
                        nodeInfo.bounds.size.x,
                        nodeInfo.bounds.size.y,
                        nodeInfo.bounds.size.z
                    ) * 0.1f;
                    Gizmos.DrawWireSphere(nodeInfo.center, sphereRadius);
                }

                if (settings.drawNodeLabels)
                {
                    // Built as "L" for a leaf or "N" for an internal node, followed by the depth
                    // and, if enabled, the count, for example "L3(5)".
                    var label = nodeInfo.isLeaf ? 
                        $"L{nodeInfo.depth}" : 
                        $"N{nodeInfo.depth}";
                    
                    if (settings.drawObjectCount)
                    {
                        label += $"({nodeInfo.objectCount})";
                    }
                }
            }

            if (settings.showStats)
            {
                var statsLabel = $"Nodes:{stats.totalNodes} Leaf:{stats.leafNodes} Depth:{stats.maxDepth} Obj:{stats.totalObjects}";
            }
        }

        private static void DrawTreeGeneric(object tree, DebugSettings settings, OctreeStats stats)
        {
            // Unlike DrawTree, this checks only the tree and the drawing flag, because the stats
            // were filled by UpdateDebugTree.
            if (tree == null || !settings.enableDebugDrawing)
                return;

            // 绘制节点
            foreach (var nodeInfo in stats.nodeInfos)
            {
                if (settings.maxDepthToDraw >= 0 && nodeInfo.depth > settings.maxDepthToDraw)
                    continue;

                if (settings.drawLeafNodesOnly && !nodeInfo.isLeaf)
                    continue;

                var nodeColor = nodeInfo.isLeaf ? settings.leafColor : settings.nodeColor;
                nodeColor.a = Mathf.Max(0.1f, 1f - nodeInfo.depth * 0.1f);

                // 绘制包围盒
                if (settings.drawBounds)
                {
                    Gizmos.color = nodeColor;
                    Gizmos.DrawWireCube(nodeInfo.bounds.center, nodeInfo.bounds.size);
                }

                // 绘制对象数量
                if (settings.drawObjects && nodeInfo.objectCount > 0)
                {
                    Gizmos.color = settings.objectColor;
                    // 绘制对象指示器（简单的球体）
                    var sphereRadius = Mathf.Min(
                        nodeInfo.bounds.size.x,
                        nodeInfo.bounds.size.y,
                        nodeInfo.bounds.size.z
                    ) * 0.1f;
                    Gizmos.DrawWireSphere(nodeInfo.center, sphereRadius);
                }

                if (settings.drawNodeLabels)
                {
                    var label = nodeInfo.isLeaf ? 
                        $"L{nodeInfo.depth}" : 
                        $"N{nodeInfo.depth}";
                    
                    if (settings.drawObjectCount)
                    {
                        label += $"({nodeInfo.objectCount})";
                    }
                }
            }

            if (settings.showStats)
            {
                if (stats.nodeInfos.Count > 0)
                {
                    // Entry 0 is the root because of the pre-order walk, so the position lies 10
                    // units above the root's centre.
                    var labelPosition = stats.nodeInfos[0].center + Vector3.up * 10f;
                    var statsLabel = $"Nodes:{stats.totalNodes} Leaf:{stats.leafNodes} Depth:{stats.maxDepth} Obj:{stats.totalObjects}";
                }
            }
        }

        // 手动清理调试数据
        public static void ClearAllDebug()
        {
            // Drops every registration, including cached stats and timers; the cached camera is
            // kept.
            debugTrees.Clear();
        }
    }
}
