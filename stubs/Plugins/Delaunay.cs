// Stand-in for the Delaunay plug-in (namespace Delaunay): only a triangle's three corner points, which is all the game's scripts read.
using System.Collections.Generic;
using UnityEngine;

namespace Delaunay
{
    public class Triangle
    {
        public List<Vector2> sites;

        public Triangle(Vector2 a, Vector2 b, Vector2 c)
        {
            sites = new List<Vector2> { a, b, c };
        }
    }
}
