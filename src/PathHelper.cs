/*
 * Loads a floor graph of booths and corridor points from an embedded JSON resource when
 * constructed, then answers route and lookup queries against it. Both route searches write their
 * working distance and predecessor into the shared Vertex objects, so each search overwrites what
 * the previous one left there. Routes are returned as vertex lists running from the destination
 * back to the origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Norvezo
{
    public partial class PathHelper
    {
        /// <summary>
        /// Keyed by the vertex id from the map file; edges refer to these same Vertex instances.
        /// </summary>
        private Dictionary<int, Vertex> vertices;

        /// <summary>
        /// Directed edges; each map edge appears twice, once per direction.
        /// </summary>
        private List<Edge> edges;

        const float EPSILON = 0.00001f;

        public PathHelper() {
            // Load map
            LoadMap();
        }

        /// <summary>
        /// The path list first serves as the set of unsettled vertices, and the loop empties it
        /// before it is reused for the result. If the destination booth is not found, the null
        /// dereference is caught and the empty list is returned. An unreachable destination yields
        /// a list holding only that vertex.
        /// </summary>
        public List<Vertex> getDijkstraPath(string boothIdOrigin, string boothIdDest)
        {
            
            List<Vertex> path = new List<Vertex>();
            try
            {
                foreach (KeyValuePair<int, Vertex> entry in vertices)
                {
                    entry.Value.distance = float.MaxValue;
                    entry.Value.previous = null;
                    if (entry.Value.auxId == boothIdOrigin)
                    {
                        entry.Value.distance = 0;
                    }
                    path.Add(entry.Value);
                }

                while (path.Count > 0)
                {
                    // Picks the unsettled vertex with the smallest distance; on ties, the earliest
                    // in list order wins.
                    Vertex u = path.Find(x => x.distance == path.Min(y => y.distance));
                    path.Remove(u);
                    // Edges from u to vertices not yet settled are relaxed, so a vertex first
                    // reached by a costly edge is improved through a later, cheaper one.
                    var outgoingEdges = edges.Where(x => x.Vertex1 == u && path.Contains(x.Vertex2));
                    // Relax distances
                    foreach (var edge in outgoingEdges)
                    {
                        // Edge cost is its distance scaled by its weight. For example, u at 3 with
                        // an edge of distance 4 and weight 2 gives 3 + 8 = 11.
                        float distance = u.distance + (edge.Distance * edge.Weight);

                        // If Vertex2 is null, the lifted comparison is false, so the edge is
                        // skipped.
                        if (distance < edge.Vertex2?.distance)
                        {
                            edge.Vertex2.distance = distance;
                            edge.Vertex2.previous = u;
                        }
                    }

                }

                // Get shortest path
                Vertex endVertex = vertices.Values.FirstOrDefault(x => x.auxId == boothIdDest);
                Vertex beforeEnd = endVertex.previous;

                path.Add(endVertex);

                for (Vertex vertex = beforeEnd; vertex != null; vertex = vertex.previous)
                {
                    path.Add(vertex);
                }
            }
            catch (Exception ex) {
                System.Console.WriteLine(ex.Message);
            }

            return path;
        }

        public List<Vertex> getAStarPath(string boothIdOrigin, string boothIdDest) {
            List<Vertex> path = new List<Vertex>();
            List<Vertex> open = new List<Vertex>();
            List<Vertex> closed = new List<Vertex>();

            try
            {
                // Booth matches require a non-empty auxId, unlike the reset loop below, which
                // compares auxId directly.
                Vertex initialVertex = vertices.Values.FirstOrDefault(x => !string.IsNullOrEmpty(x.auxId) && x.auxId.Equals(boothIdOrigin));
                Vertex endVertex = vertices.Values.FirstOrDefault(x => !string.IsNullOrEmpty(x.auxId) && x.auxId.Equals(boothIdDest));

                foreach (KeyValuePair<int, Vertex> entry in vertices)
                {
                    entry.Value.distance = float.MaxValue;
                    entry.Value.previous = null;
                    if (entry.Value.auxId == boothIdOrigin)
                    {
                        entry.Value.distance = 0;
                    }
                }
                open.Add(initialVertex);
                // The search stops as soon as the destination has been closed, rather than
                // settling every vertex.
                while (open.Count > 0 && !closed.Contains(endVertex))
                {
                    // The score is each vertex's offset from the smallest open distance plus its
                    // heuristic. With open distances 5 and 8, the offsets are 0 and 3 before the
                    // heuristic is added.
                    Vertex u = open.OrderBy(x => Math.Abs(x.distance - open.Min(y => y.distance)) + x.getHeuristic(x.x, x.y)).FirstOrDefault();
                    open.Remove(u);

                    closed.Add(u);
                    // Matches the source by id rather than by reference.
                    var outgoingEdges = edges.Where(x => x.Vertex1?.id == u.id && !closed.Contains(x.Vertex2));

                    // Relax distances
                    foreach (var edge in outgoingEdges)
                    {
                        float distance = u.distance + (edge.Distance * edge.Weight);

                        if (distance < edge.Vertex2?.distance)
                        {
                            edge.Vertex2.distance = distance;
                            edge.Vertex2.previous = u;
                        }
                        // A vertex is queued once, even when its distance was not improved.
                        if (!open.Contains(edge.Vertex2))
                        {
                            open.Add(edge.Vertex2);
                        }

                    }
                }
                
                Vertex vertex = endVertex.previous;
                path.Add(endVertex);

                while (vertex != null) {
                    path.Add(vertex);
                    vertex = vertex.previous;
                }
            }
            catch (Exception ex) {
                System.Console.WriteLine(ex.Message);
            }

            return path;
        }

        /// <summary>
        /// Returns the first booth, in dictionary order, that lies strictly inside a 40-by-40
        /// square centred on (x, y). That booth is not necessarily the closest one, and the result
        /// is null when none qualifies.
        /// </summary>
        public Vertex getNearestBoothWithinRange(float x, float y) {
            float radius = 20;
            return vertices.Values.FirstOrDefault(v =>
                    !string.IsNullOrEmpty(v.auxId) &&
                    v.x > x - radius && v.x < x + radius &&
                    v.y > y - radius && v.y < y + radius
                    );
        }

        public Vertex getVertexFromBoothId(string boothId) {
            try
            {
                // For a missing booth, FirstOrDefault yields a default pair whose Value is null,
                // so null is returned.
                return vertices.Where(x => !string.IsNullOrEmpty(x.Value.auxId) && x.Value.auxId.Equals(boothId)).FirstOrDefault().Value;
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Reads the floor's graph from the map data file that ships with the app: booths carry
        /// their booth key as auxId, corridor points none; each edge is walkable both ways.
        /// </summary>
        private void LoadMap()
        {
            vertices = new Dictionary<int, Vertex>();
            edges = new List<Edge>();
            // If the resource name does not match, the stream is null and the StreamReader
            // constructor throws.
            using (var stream = typeof(PathHelper).Assembly.GetManifestResourceStream("Norvezo.Resources.map.json"))
            using (var reader = new StreamReader(stream))
            {
                var map = JObject.Parse(reader.ReadToEnd());
                foreach (var v in map["vertices"])
                {
                    var vertex = new Vertex((int)v["id"], (float)v["x"], (float)v["y"], (string)v["booth"]);
                    // Indexer assignment lets a repeated id replace the earlier vertex.
                    vertices[vertex.id] = vertex;
                }
                foreach (var e in map["edges"])
                {
                    // Endpoints must be ids listed in the vertices array, or the lookup throws
                    // KeyNotFoundException.
                    Vertex a = vertices[(int)e[0]], b = vertices[(int)e[1]];
                    // The optional third element is the weight; two-element edges default to 1.
                    int weight = e.Count() > 2 ? (int)e[2] : 1;
                    edges.Add(new Edge(a, b, weight));
                    edges.Add(new Edge(b, a, weight));
                }
            }
        }
    }
}
