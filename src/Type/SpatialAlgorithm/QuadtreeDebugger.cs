#if UNITY_EDITOR
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.Type.SpatialAlgorithm;
using System.Collections.Generic;
using System.Linq;

namespace NorreTor.Type.SpatialAlgorithm
{
    public static class QuadtreeDebugger
    {
        [System.Serializable]
        public class DebugSettings
        {
            public bool drawLabels;
            public bool drawObjects;
            [Header("绘制设置")]
            public bool drawBounds = true;
            public bool drawLeafNodes = true;
            public int maxDepthToDraw = 10;
            public float updateInterval = 0.5f;
            
            [Header("颜色设置")]
            public Color nodeColor = Color.green;
            public Color leafColor = Color.yellow;
            public Color labelColor = Color.white;
            public Color objectColor = Color.red;
            
            [Header("性能优化")]
            public bool useFrustumCulling = true;
            public float cullingDistance = 100f;
        }
        
        [System.Serializable]
        public class QuadtreeStats
        {
            public int totalNodes;
            public int leafNodes;
            public int maxDepth;
            public int totalObjects;
            public float averageObjectsPerLeaf;
            public Rect bounds;
        }
        
        [System.Serializable]
        public class NodeInfo
        {
            public Rect bounds;
            public int depth;
            public int objectCount;
            public bool isLeaf;
            public Vector2 center;
        }
        
        private static Dictionary<object, DebugData> debugTrees = new Dictionary<object, DebugData>();
        private static Dictionary<object, QuadtreeStats> treeStats = new Dictionary<object, QuadtreeStats>();
        private static Dictionary<object, List<NodeInfo>> nodeInfos = new Dictionary<object, List<NodeInfo>>();
        
        [System.Serializable]
        private class DebugData
        {
            public DebugSettings settings;
            public float lastUpdateTime;
            public bool needsUpdate = true;
        }
        public static void StartDebug<T>(QuadTree<T> tree, DebugSettings settings)
        {
            if (tree == null) return;
            object qt = tree;
            
            if (!debugTrees.ContainsKey(qt))
            {
                debugTrees[qt] = new DebugData();
            }
            
            debugTrees[qt].settings = settings;
            debugTrees[qt].needsUpdate = true;
            debugTrees[qt].lastUpdateTime = 0;
            
            UpdateDebugTree(qt);
        }
        
        public static void StopDebug<T>(QuadTree<T> tree)
        {
            if (tree == null) return;
            object qt = tree;
            
            if (debugTrees.ContainsKey(qt))
            {
                debugTrees.Remove(qt);
                treeStats.Remove(qt);
                nodeInfos.Remove(qt);
            }
        }
        
        public static void UpdateAllDebug()
        {
            var keysToRemove = new List<object>();
            var keys = new List<object>(debugTrees.Keys);
            
            foreach (var tree in keys)
            {
                if (tree == null)
                {
                    keysToRemove.Add(tree);
                    continue;
                }
                
                DebugData data = debugTrees[tree];
                if (Time.time - data.lastUpdateTime >= data.settings.updateInterval)
                {
                    UpdateDebugTree(tree);
                    data.lastUpdateTime = Time.time;
                }
            }
            
            // 清理无效的引用
            foreach (var key in keysToRemove)
            {
                debugTrees.Remove(key);
            }
        }
        
        public static QuadtreeStats GetDebugStats<T>(QuadTree<T> tree)
        {
            if (tree == null) return null;
            object qt = tree;
            
            return treeStats.ContainsKey(qt) ? treeStats[qt] : null;
        }
        
        private static void UpdateDebugTree(object tree)
        {
            if (!debugTrees.ContainsKey(tree)) return;
            
            var nodes = new List<NodeInfo>();
            var stats = new QuadtreeStats();
            
            // 这里需要反射获取QuadTree内部数据
            // 由于QuadTree类没有提供公开接口，我们需要使用反射
            System.Reflection.FieldInfo rootField = tree.GetType().GetField("root", 
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            
            if (rootField != null)
            {
                object root = rootField.GetValue(tree);
                if (root != null)
                {
                    CollectNodeData(root, nodes, ref stats);
                    stats.totalNodes = nodes.Count;
                    stats.leafNodes = nodes.FindAll(n => n.isLeaf).Count;
                    stats.totalObjects = nodes.Sum(n => n.objectCount);
                    stats.averageObjectsPerLeaf = stats.leafNodes > 0 ? 
                        (float)stats.totalObjects / stats.leafNodes : 0;
                    
                    // 获取根节点边界
                    System.Reflection.FieldInfo boundaryField = root.GetType().GetField("boundary", 
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    if (boundaryField != null)
                    {
                        stats.bounds = (Rect)boundaryField.GetValue(root);
                    }
                }
            }
            
            treeStats[tree] = stats;
            nodeInfos[tree] = nodes;
        }
        
        private static void CollectNodeData(object node, List<NodeInfo> nodes, ref QuadtreeStats stats)
        {
            if (node == null) return;
            
            var nodeType = node.GetType();
            // Node fields are non-public, as the root and its boundary are.
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            
            // 检查节点是否具有所需的字段结构
            var boundaryField = nodeType.GetField("boundary", flags);
            var objectsField = nodeType.GetField("objects", flags);
            var childrenField = nodeType.GetField("children", flags);
            var depthField = nodeType.GetField("depth", flags);
            
            if (boundaryField == null || objectsField == null || childrenField == null || depthField == null)
            {
                return; // 不是我们需要的节点类型
            }
            
            // 获取节点数据
            var boundary = (Rect)boundaryField.GetValue(node);
            var objects = objectsField.GetValue(node) as System.Collections.IEnumerable;
            var children = childrenField.GetValue(node) as System.Array;
            int depth = (int)depthField.GetValue(node);
            
            // 计算对象数量
            int objectCount = 0;
            if (objects != null)
            {
                foreach (var obj in objects)
                {
                    objectCount++;
                }
            }
            
            // 创建节点信息
            var nodeInfo = new NodeInfo
            {
                bounds = boundary,
                depth = depth,
                objectCount = objectCount,
                isLeaf = children == null || children.Length == 0,
                center = boundary.center
            };
            
            nodes.Add(nodeInfo);
            stats.maxDepth = Mathf.Max(stats.maxDepth, depth);
            
            // 递归收集子节点数据
            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child != null)
                    {
                        CollectNodeData(child, nodes, ref stats);
                    }
                }
            }
        }
        
        public static void DrawAllDebugGizmos()
        {
            foreach (var kvp in debugTrees)
            {
                var tree = kvp.Key;
                var data = kvp.Value;
                
                if (tree != null)
                {
                    DrawTree(tree, data.settings);
                }
            }
        }
        
        private static void DrawTree(object tree, DebugSettings settings)
        {
            if (!nodeInfos.ContainsKey(tree)) return;
            
            var nodes = nodeInfos[tree];
            
            // 视锥剔除（简化版）
            Camera cam = Camera.current;
            if (settings.useFrustumCulling && cam != null)
            {
                Vector3 cameraPos = cam.transform.position;
                
                nodes = nodes.FindAll(n => 
                    Vector2.Distance(cameraPos, n.center) <= settings.cullingDistance);
            }
            
            foreach (var node in nodes)
            {
                if (node.depth > settings.maxDepthToDraw) continue;
                
                // 绘制边界
                if (settings.drawBounds)
                {
                    Gizmos.color = node.isLeaf ? settings.leafColor : settings.nodeColor;
                    Gizmos.DrawWireCube(
                        new Vector3(node.center.x, node.center.y, 0f),
                        new Vector3(node.bounds.width, node.bounds.height, 0.1f)
                    );
                }
                
                // 绘制信息
                if (settings.drawLabels)
                {
                    string label = $"D:{node.depth}, C:{node.objectCount}";
                    Handles.Label(new Vector3(node.center.x, node.center.y, 0), label);
                }
            }
            
            // 绘制统计信息
            if (treeStats.ContainsKey(tree))
            {
                var stats = treeStats[tree];
                string statsLabel = $"Nodes: {stats.totalNodes}, Leaf: {stats.leafNodes}, Avg: {stats.averageObjectsPerLeaf:F1}";
                Handles.Label(
                    new Vector3(stats.bounds.center.x, stats.bounds.yMax + 2f, 0),
                    statsLabel
                );
            }
        }
    }
}
#endif
