/*
 * Graph node holding map coordinates, an optional auxId matched against booth ids, and the
 * distance and previous fields that dijkstra fills in.
 */
using System;

namespace Norvezo
{
    public class Vertex
    {
        public int id;
        public float x, y;
        public String auxId;
        public float distance;
        public Vertex previous;

        public Vertex(int id, float x, float y, String auxId)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            distance = float.MaxValue; // Infinite
            this.auxId = auxId;
        }

        /// <summary>
        /// Squared distance, without a root: (1,1) to (4,5) gives 25.
        /// </summary>
        public float getHeuristic(float x, float y)
        {
            return (this.x - x) * (this.x - x) + (this.y - y) * (this.y - y);
        }
    }
}
