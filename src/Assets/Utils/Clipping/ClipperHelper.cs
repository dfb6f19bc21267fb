/*
 * Intersects two closed polygons with the Clipper integer library. Vector2 coordinates are scaled
 * by multiplier into IntPoints, clipped with even-odd fill, and scaled back down. The result can
 * hold several polygons, or none if the shapes do not overlap.
 */
using System.Collections.Generic;
using ClipperLib;
using Delaunay;
using UnityEngine;

public static class ClipperHelper
{
	/// <summary>
	/// Sets the precision to 0.001 units; for example, 1.5 maps to 1500 and back to 1.5, while
	/// detail finer than 0.001 is lost.
	/// </summary>
	private static float multiplier = 1000f;

	public static List<List<Vector2>> clip(List<Vector2> boundary, Triangle piece)
	{
		List<List<IntPoint>> subject = createPolygons(boundary);
		List<List<IntPoint>> clipPaths = createPolygons(piece);
		List<List<IntPoint>> solution = new List<List<IntPoint>>();
		Clipper clipper = new Clipper();
		clipper.AddPaths(clipPaths, PolyType.ptClip, closed: true);
		clipper.AddPaths(subject, PolyType.ptSubject, closed: true);
		// Even-odd fill on both inputs means self-overlapping areas are treated as outside.
		clipper.Execute(ClipType.ctIntersection, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
		List<List<Vector2>> result = new List<List<Vector2>>();
		foreach (List<IntPoint> path in solution)
		{
			List<Vector2> polygon = new List<Vector2>();
			foreach (IntPoint point in path)
			{
				// Divides by multiplier to return to world units.
				polygon.Add(new Vector2(point.X, point.Y) / multiplier);
			}
			result.Add(polygon);
		}
		return result;
	}

	public static List<List<Vector2>> clip(List<Vector2> boundary, List<Vector2> region)
	{
		List<List<IntPoint>> subject = createPolygons(boundary);
		List<List<IntPoint>> clipPaths = createPolygons(region);
		List<List<IntPoint>> solution = new List<List<IntPoint>>();
		Clipper clipper = new Clipper();
		clipper.AddPaths(clipPaths, PolyType.ptClip, closed: true);
		clipper.AddPaths(subject, PolyType.ptSubject, closed: true);
		clipper.Execute(ClipType.ctIntersection, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
		List<List<Vector2>> result = new List<List<Vector2>>();
		foreach (List<IntPoint> path in solution)
		{
			List<Vector2> polygon = new List<Vector2>();
			foreach (IntPoint point in path)
			{
				polygon.Add(new Vector2(point.X, point.Y) / multiplier);
			}
			result.Add(polygon);
		}
		return result;
	}

	private static List<List<IntPoint>> createPolygons(List<Vector2> source)
	{
		// Wraps the whole source as one closed path.
		List<List<IntPoint>> polygons = new List<List<IntPoint>>(1);
		polygons.Add(new List<IntPoint>(source.Count));
		foreach (Vector2 point in source)
		{
			polygons[0].Add(new IntPoint(point.x * multiplier, point.y * multiplier));
		}
		return polygons;
	}

	private static List<List<IntPoint>> createPolygons(Triangle tri)
	{
		List<List<IntPoint>> polygons = new List<List<IntPoint>>(1);
		polygons.Add(new List<IntPoint>(3));
		for (int i = 0; i < 3; i++)
		{
			// Uses the triangle's three sites as the clip path's vertices.
			polygons[0].Add(new IntPoint(tri.sites[i].x * multiplier, tri.sites[i].y * multiplier));
		}
		return polygons;
	}
}
