using System;
using System.Collections.Generic;

namespace Norvezo
{
    /// <summary>
    /// The booth graph that PathHelper's Dijkstra walks: its vertices and directed edges.
    /// </summary>
    public class BinaryTree
    {
        public List<Vertex> Vertices { get; }
        public List<Edge> Edges { get; }

        public BinaryTree(List<Vertex> vertices, List<Edge> edges)
        {
            Vertices = vertices;
            Edges = edges;
        }

        public Edge findEdge(Predicate<Edge> match)
        {
            return Edges.Find(match);
        }
    }
}
