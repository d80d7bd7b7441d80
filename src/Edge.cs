/*
 * Weighted link between two vertices of the path-finding graph.
 */
namespace Norvezo
{
    public class Edge
    {
        public Vertex Vertex1;
        public Vertex Vertex2;
        public int Weight;

        public Edge(Vertex Vertex1, Vertex Vertex2, int weight)
        {
            this.Vertex1 = Vertex1;
            this.Vertex2 = Vertex2;
            this.Weight = weight;
        }

        public float Distance
        {
            get
            {
                // Euclidean length between the vertex coordinates, separate from Weight, which is
                // what the Dijkstra pass adds; with either vertex missing it reports 1000.
                if (Vertex1 != null && Vertex2 != null)
                {
                    // Length, e.g. (1,1) to (4,5) gives 5.
                    return (float)System.Math.Sqrt((Vertex1.x - Vertex2.x) * (Vertex1.x - Vertex2.x) + (Vertex1.y - Vertex2.y) * (Vertex1.y - Vertex2.y));
                }
                else
                {
                    return 1000;
                }
            }
        }
    }
}
