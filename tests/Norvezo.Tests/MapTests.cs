/*
 * Checks the booth map screen end to end and the PathHelper route finding beneath it. The UI test
 * goes from an exhibitor to the map, touches booths, sets origin and destination and reads the
 * drawn route from the screen text. The unit tests build small graphs by writing PathHelper's
 * private vertices and edges fields through reflection, then compare A* and Dijkstra results.
 * These come back destination first, and an unreachable target gives only itself. Further checks
 * cover path lengths on the default venue map and the lookup of the booth nearest a point.
 */
using System.Reflection;
using Norvezo.ViewModel;
using Xunit;

namespace Norvezo.Tests
{
    [Collection("app")]
    public class MapTests
    {
        readonly AppFixture _app;

        public MapTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void BoothMapSelectsBoothsAndDrawsTheRoute()
        {
            using var launcher = _app.LaunchSignedIn();
            launcher.ShowsWithin("Congresso");
            launcher.Tap("Congresso");
            launcher.ShowsWithin("HomeView");
            launcher.Tap("Expositores");
            launcher.ShowsWithin("Banco Aurora");
            launcher.Tap("Banco Aurora");
            launcher.ShowsWithin("Ver no mapa");
            launcher.Tap("Ver no mapa");
            // The exhibitor's own booth is pinned when the map opens.
            launcher.ShowsWithin("Booth: PC021 (pinned)");
            launcher.WaitIdle();
            // Both panels are slid away until a booth is touched.
            Assert.DoesNotContain("Definir como origem/destino", launcher.Screen);
            Assert.DoesNotContain("Traçar rota", launcher.Screen);

            // Touching another booth moves the pin to it and opens its label panel.
            launcher.Tap("Booth: A005");
            launcher.ShowsWithin("Label: Estande A005");
            Assert.Contains("Label: Fábrica de Software Ipê", launcher.Screen);
            Assert.Contains("Booth: A005 (pinned)", launcher.Screen);
            Assert.DoesNotContain("Booth: PC021 (pinned)", launcher.Screen);
            // The first "Definir como origem/destino" fills Destino and the second fills Origem,
            // as the next pickers show.
            launcher.Tap("Definir como origem/destino");
            launcher.ShowsWithin("Picker [Destino]: Fábrica de Software Ipê");
            launcher.Tap("Booth: PC021");
            launcher.ShowsWithin("Label: Estande PC021");
            launcher.Tap("Definir como origem/destino");
            launcher.ShowsWithin("Picker [Origem]: Banco Aurora");
            launcher.Tap("Traçar rota");
            // The route runs from the destination booth through the corridor points, with one
            // decimal each, to the origin booth. This matches the destination-first order of
            // PathHelper paths.
            launcher.ShowsWithin("Route: A005 > (379.6; 517.6) > (379.6; 455.1) > (379.6; 309.8) > (349.1; 309.8) > PC021");

            // A booth with no exhibitor of the event (Livraria Jacarandá has no booth yet); a new
            // choice takes the route away.
            launcher.Tap("Booth: PC005");
            launcher.ShowsWithin("Expositor não identificado");
            Assert.DoesNotContain("Route:", launcher.Screen);
            launcher.Tap("Definir como origem/destino");
            launcher.ShowsWithin("Button: Limpar");
            launcher.Tap("Button: Limpar");
            // "Limpar" empties both pickers, so each label is followed directly by a line break.
            // "\r" is stripped so the check also holds with CRLF line ends.
            Assert.Contains("Picker [Origem]: \n", launcher.Screen.Replace("\r", ""));
            Assert.Contains("Picker [Destino]: \n", launcher.Screen.Replace("\r", ""));
            Assert.Empty(launcher.Errors);

            // A partner load that brings nothing keeps the booths' exhibitors.
            var map = launcher.RunOnUi(() => (MapViewModel)launcher.Current.BindingContext);
            launcher.RunOnUi(() => map.OnDataRetrieved(null));
            Assert.Contains(map.Exhibitors, p => p.BoothId == "A005");
        }

        static PathHelper Graph(params (Vertex a, Vertex b, int weight)[] edges)
        {
            var helper = new PathHelper();
            var vertices = edges.SelectMany(e => new[] { e.a, e.b }).Distinct().ToDictionary(v => v.id);
            var list = edges.SelectMany(e => new[] { new Edge(e.a, e.b, e.weight), new Edge(e.b, e.a, e.weight) }).ToList();
            // Overwriting both private fields swaps the venue graph, which a plain new
            // PathHelper() holds (as used below), for the test graph.
            typeof(PathHelper).GetField("vertices", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(helper, vertices);
            typeof(PathHelper).GetField("edges", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(helper, list);
            return helper;
        }

        /// <summary>
        /// Sums the straight-line distances between consecutive vertices. For example, a path from
        /// (0,0) to (3,4) measures 5.
        /// </summary>
        static double Length(IList<Vertex> path) =>
            path.Zip(path.Skip(1), (a, b) => Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y))).Sum();

        [Fact]
        public void RouteIsTheShortestAndNoneToAnUnconnectedBooth()
        {
            // One straight corridor of 30 beats three short segments of 30.1 in all, and a weight doubles a length.
            Vertex a = new Vertex(1, 0, 0, "A"), b = new Vertex(2, 10, 1, null), c = new Vertex(3, 20, 1, null), d = new Vertex(4, 30, 0, "D");
            Vertex e = new Vertex(5, 50, 0, "E"), f = new Vertex(6, 60, 0, "F"), g = new Vertex(7, 15, 0, null);
            var helper = Graph((a, b, 1), (b, c, 1), (c, d, 1), (a, d, 1), (e, f, 1));
            Assert.Equal(new[] { 4, 1 }, helper.getAStarPath("A", "D").Select(v => v.id));
            // E is not connected to A, so the result is only the destination vertex.
            Assert.Equal(new[] { 5 }, helper.getAStarPath("A", "E").Select(v => v.id));
            // Through G the two halves measure 15 each, and weight 2 doubles them to 60 in all.
            // The 30.1 route through B and C wins.
            helper = Graph((a, b, 1), (b, c, 1), (c, d, 1), (a, g, 2), (g, d, 2));
            Assert.Equal(new[] { 4, 3, 2, 1 }, helper.getAStarPath("A", "D").Select(v => v.id));
            // Dijkstra improves D, first reached by the doubled corridor of 60, through C.
            helper = Graph((a, b, 1), (b, c, 1), (c, d, 1), (a, d, 2));
            Assert.Equal(new[] { 4, 3, 2, 1 }, helper.getDijkstraPath("A", "D").Select(v => v.id));

            // On the venue's map.
            var map = new PathHelper();
            // The last argument is the precision, so the lengths are compared after rounding to
            // one decimal.
            Assert.Equal(294.9, Length(map.getAStarPath("PC021", "A005")), 1);
            Assert.Equal(292.3, Length(map.getAStarPath("PC031", "B006")), 1);

            // Dijkstra over the tree adds weights only: A-C weighs 5, A-B-C 2.
            Vertex p = new Vertex(1, 0, 0, "A"), q = new Vertex(2, 0, 0, null), r = new Vertex(3, 0, 0, "C"), s = new Vertex(4, 0, 0, "D");
            // shortestPath writes its results into the vertices' distance fields, as r.distance
            // shows afterwards, so the source has to start at 0.
            p.distance = 0;
            // These edges are one-way and none of them reaches s. The coordinates are all zero, so
            // only weights count.
            var tree = new BinaryTree(new List<Vertex> { p, q, r, s }, new List<Edge> { new Edge(p, r, 5), new Edge(p, q, 1), new Edge(q, r, 1), new Edge(r, q, 1) });
            // A-B-C at 1+1=2 beats the direct edge of 5.
            Assert.Equal(new[] { 3, 2, 1 }, PathHelper.shortestPath(tree, p, r).Select(v => v.id));
            Assert.Equal(2, r.distance);
            // s cannot be reached, so only s is returned.
            Assert.Equal(new[] { 4 }, PathHelper.shortestPath(tree, p, s).Select(v => v.id));
        }

        [Fact]
        public void NearestBoothIsOnlyABoothWithinRange()
        {
            var map = new PathHelper();
            var a005 = map.getVertexFromBoothId("A005");
            // A point offset by (+15, -15) from A005, about 21.2 away, still finds A005. A point
            // 25 away on one axis finds nothing.
            Assert.Equal("A005", map.getNearestBoothWithinRange(a005.x + 15, a005.y - 15)?.auxId);
            Assert.Null(map.getNearestBoothWithinRange(a005.x, a005.y - 25));
            Assert.Null(map.getNearestBoothWithinRange(0, 0));
            foreach (var booth in new[] { "PC021", "PC031", "PC041", "A005", "A007", "B006", "B008" })
            {
                // More than one vertex means A105 can be reached from each booth. A single vertex
                // is what an unreachable target returns.
                Assert.True(map.getAStarPath(booth, "A105").Count > 1, booth);
            }
        }
    }
}
