// Stand-in for the Clipper plug-in (namespace ClipperLib, Clipper 6 style API): the clipping itself hands on to Clipper2 (Clipper2Lib); only the members the game's scripts call.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        // Scaled float coordinates are rounded to the nearest whole number.
        public IntPoint(double x, double y)
        {
            // Clipper 6's own double constructor casts, cutting toward zero, so 2.7 becomes 3 here
            // but 2 there, and -2.5 becomes -3 here but -2 there.
            X = (long)Math.Round(x, MidpointRounding.AwayFromZero);
            Y = (long)Math.Round(y, MidpointRounding.AwayFromZero);
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ")";
        }
    }

    public enum PolyType
    {
        ptSubject,
        ptClip
    }

    public enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    }

    public enum PolyFillType
    {
        pftEvenOdd,
        pftNonZero,
        pftPositive,
        pftNegative
    }

    public class Clipper
    {
        private readonly Paths64 subjects = new Paths64();
        private readonly Paths64 clips = new Paths64();

        // Only closed polygons are supported. Returns true if any path had at least three points.
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            if (!closed)
            {
                // Clipper 6 takes open paths as subjects and throws only for open clip paths; this
                // stub throws for every open path.
                throw new NotSupportedException("Open paths are not supported by this stand-in.");
            }
            bool added = false;
            foreach (List<IntPoint> path in paths)
            {
                Path64 path64 = new Path64(path.Count);
                foreach (IntPoint point in path)
                {
                    path64.Add(new Point64(point.X, point.Y));
                }
                if (polyType == PolyType.ptSubject)
                {
                    subjects.Add(path64);
                }
                else
                {
                    clips.Add(path64);
                }
                // Clipper 6 drops repeated neighbouring points and keeps no closed path left with
                // fewer than three; here every path is stored, and repeats count toward the three.
                added |= path64.Count >= 3;
            }
            return added;
        }

        // Clipper2 takes a single fill rule, so the subject's fill type is used for both.
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            Clipper64 clipper = new Clipper64();
            clipper.AddSubject(subjects);
            clipper.AddClip(clips);
            Paths64 result = new Paths64();
            bool succeeded = clipper.Execute(ToClipper2(clipType), ToClipper2(subjFillType), result);
            solution.Clear();
            foreach (Path64 path64 in result)
            {
                List<IntPoint> path = new List<IntPoint>(path64.Count);
                foreach (Point64 point in path64)
                {
                    path.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(path);
            }
            return succeeded;
        }

        private static Clipper2Lib.ClipType ToClipper2(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctIntersection:
                    return Clipper2Lib.ClipType.Intersection;
                case ClipType.ctUnion:
                    return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference:
                    return Clipper2Lib.ClipType.Difference;
                default:
                    return Clipper2Lib.ClipType.Xor;
            }
        }

        private static FillRule ToClipper2(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd:
                    return FillRule.EvenOdd;
                case PolyFillType.pftNonZero:
                    return FillRule.NonZero;
                case PolyFillType.pftPositive:
                    return FillRule.Positive;
                default:
                    return FillRule.Negative;
            }
        }
    }
}
