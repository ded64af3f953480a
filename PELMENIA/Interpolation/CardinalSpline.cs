/*
 * Smooths a polyline by sampling cardinal spline segments between consecutive input points into a
 * caller-supplied list. GeneratePoints pads both ends by repeating the end point as its own
 * neighbour, then hands each group of four points to AddSegmentToList, which emits steps samples
 * per segment. n inputs yield (n - 1) * steps + 1 points; e.g. 4 inputs and 10 steps give 31.
 */
namespace Interpolation
{
    using System.Collections.Generic;
    using System.Drawing;

    public static class CardinalSpline
    {
        public static void GeneratePoints(List<Point> out_points, List<Point> in_points, int steps, float tension)
        {
            if (out_points == null)
            {
                return;
            }

            out_points.Clear();

            if (in_points.Count < 2)
            {
                return;
            }

            // Two points are copied as a straight segment, and steps is ignored.
            if (in_points.Count == 2)
            {
                out_points.Add(in_points[0]);
                out_points.Add(in_points[1]);
                return;
            }

            // extra segment before 1st point
            AddSegmentToList(out_points, in_points[0], in_points[0], in_points[1], in_points[2], steps, tension);

            // insert orginal and added intermediates points
            if (in_points.Count > 3)
            {
                // Segment i runs from in_points[i + 1] to in_points[i + 2], using its outer
                // neighbours for the tangents.
                int max = in_points.Count - 3;
                for (int i = 0; i < max; ++i)
                {
                    AddSegmentToList(out_points, in_points[i], in_points[i + 1], in_points[i + 2], in_points[i + 3], steps, tension);
                }
            }

            // extra segment after last point              
            int last = in_points.Count - 1;
            // The closing segment ends at the last point, which sampling never reaches, so that
            // point is appended separately afterwards.
            AddSegmentToList(
                out_points, in_points[last - 2], in_points[last - 1], in_points[last], in_points[last], steps, tension
                );

            // add last point
            out_points.Add(in_points[last]);
        }

        private static void AddSegmentToList(List<Point> out_points, Point prev_pt, Point pt0, Point pt1, Point next_pt, int steps, float tension)
        {
            for (int step = 0; step < steps; step++)
            {
                // t runs from 0 up to (steps - 1) / steps and never reaches 1, so each segment's
                // end comes from the next segment's start; a steps value of 0 or less adds
                // nothing.
                float t = (float)step / (float)steps;
                // Hermite basis weights for the start point, end point, start tangent and end
                // tangent.
                float h1 = 2.0f * (t * t * t) - 3.0f * (t * t) + 1.0f;
                float h2 = -2.0f * (t * t * t) + 3.0f * (t * t);
                float h3 = t * t * t - 2.0f * (t * t) + t;
                float h4 = t * t * t - (t * t);

                // tangents
                float tan1x, tan1y, tan2x, tan2y;
                // Each tangent is the chord between the outer neighbours scaled by tension;
                // coordinates are truncated toward zero by the int cast.
                tan1x = tension * ((pt1.X) - (prev_pt.X));
                tan1y = tension * ((pt1.Y) - (prev_pt.Y));
                tan2x = tension * ((next_pt.X) - (pt0.X));
                tan2y = tension * ((next_pt.Y) - (pt0.Y));

                out_points.Add(
                    new Point(
                        (int)(h1 * (pt0.X) + h2 * (pt1.X) + h3 * tan1x + h4 * tan2x),
                        (int)(h1 * (pt0.Y) + h2 * (pt1.Y) + h3 * tan1y + h4 * tan2y)
                    ));
            }
        }
    }
}
