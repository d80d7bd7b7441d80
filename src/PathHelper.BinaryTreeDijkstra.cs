/*
 * Computes routes over a BinaryTree graph by relaxation that writes its results into the Vertex
 * objects themselves. dijkstra sets distance and previous, shortestPath follows previous links
 * back from the target, and shortestPathByBooth picks vertices by distance, so those fields must
 * be filled before they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norvezo.Model;
using Xamarin.Forms;

namespace Norvezo
{
    public partial class PathHelper
    {
        // get shortest path from node v to node u in (bynary) tree g
        public static IList<Vertex> shortestPath(BinaryTree g, Vertex v, Vertex u)
        {
            IList<Vertex> path = new List<Vertex>();

            dijkstra(g);

            Vertex current = u;

            do
            {
                // The walk starts at u and follows previous, so the list runs from u back to a
                // vertex with no previous; with none set it holds only u.
                path.Add(current);
                current = current.previous;

            } while (current != null);

            return path;

        }

        public static IList<Vertex> shortestPathByBooth(List<Vertex> path, string boothIdDest)
        {
            Vertex destination = path.Where(x => !string.IsNullOrEmpty(x.auxId) && x.auxId.Equals(boothIdDest)).FirstOrDefault();

            // Without a vertex whose auxId equals boothIdDest, vertices within EPSILON of the
            // smallest distance in path are kept.
            Predicate<Vertex> smallestPath = x => Math.Abs(x.distance - path.Min(y => y.distance)) < EPSILON;

            if (destination != null)
            {
                smallestPath = x => Math.Abs(x.distance - destination.distance) < EPSILON;
            }

            return path.Where(x => smallestPath(x)).AsParallel().ToList();
        }

        // Dijkstra for finding all distances for i.node in graph g
        public static void dijkstra(BinaryTree g)
        {

            List<Vertex> Q = g.Vertices;

            while (Q.Count != 0)
            {
                int id = selectMin(Q);

                Vertex u = Q[id];

                Q.RemoveAt(id);
                foreach (Vertex v in g.Vertices)
                {

                    // Only an edge whose Vertex1 is u and Vertex2 is v relaxes v, so links count
                    // one way, and the cost added is Weight, not Distance.
                    Edge edge = g.findEdge(x => x.Vertex1?.id == u.id && x.Vertex2?.id == v.id);

                    if (edge != null)
                    {
                        if (v.distance >= (u.distance + edge.Weight))
                        {
                            v.distance = u.distance + edge.Weight;
                            v.previous = u;
                        }
                    }
                }
            }
        }

        // findinbg the position of minimum distance in List
        public static int selectMin(List<Vertex> Q)
        {

            int id = 0;

            float min = float.MaxValue;

            for (int i = 0; i < Q.Count; i++)
            {
                // Strict < keeps the first index on ties; if every distance is float.MaxValue, or
                // Q is empty, 0 comes back.
                if (Q[i].distance < min)
                {
                    min = Q[i].distance;
                    id = i;
                }
            }

            return id;
        }
    }
}
