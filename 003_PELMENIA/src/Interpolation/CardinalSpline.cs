#region Using directives
using System;
using System.Collections.Generic;
using System.Drawing;
#endregion

namespace Interpolation
{
	public static class CardinalSpline
	{
		// Cardinal Spline formula: p(i) = h1*p(i) + h2*p(i+1) + h3*m(i) + h4*m(i+1)
		// Hermite Cubic is partial instance of Cardinal Spline formula where
		// 
		// tension = (1-t)/2
		// m(i) = tension*(p(i+1) - p(i-1))
		// m(i+1) = tension*(p(i+2) - p(i))
		// So, 
		// p(i) = h1*p(i) + h2*p(i+1) + h3*tension*(p(i+1) - p(i-1)) + h4*tension*(p(i+2) - p(i))
		// 1 <= i <= n-2; n - size of input_points list
		// in_points  = {p(1), p(2), ..., p(n)}
		// out_points = {p'(1), p'(1*), ..., p'(1*'), p'(2), p'(2*), ..., p'(2*')}
		public static void GeneratePoints(List<Point> out_points, List<Point> in_points, int steps, float tension)
		{
			// With a null output list nothing happens. Otherwise the output is cleared, and fewer
			// than two input points leave it empty.
			if (out_points == null)
				return;
			
			out_points.Clear();
			
			if (in_points.Count < 2)
				return;
			// Two points cannot form a curve, so they are copied unchanged.
			if (in_points.Count == 2) {
				out_points.Add(in_points[0]);
				out_points.Add(in_points[1]);
				return;
			}
			
			// Partial the first segment
			AddSegmentToList(out_points, in_points[0], in_points[0], in_points[1], in_points[2],
			                 steps, tension);
			
			// Partial the middle segments
			if (in_points.Count > 3)
			{
				const int shift = 3;
				var n = in_points.Count - shift;
				// For n inputs, n-3 middle segments run; with the two end segments that makes n-1
				// segments in total.
				for (var i = 0; i < n; ++i)
					AddSegmentToList(out_points, in_points[i], in_points[i+1], in_points[i+2], in_points[i+3],
					                 steps, tension);
			}
			
			// Partial the last segment
			var k = in_points.Count - 1;
			// The last point likewise stands in for the missing point after it.
			AddSegmentToList(out_points, in_points[k-2], in_points[k-1], in_points[k], in_points[k],
			                 steps, tension);
			// Each segment emits s in [0, 1) and so omits its end point; the final input point is
			// added here. The output count is (n-1)*steps+1, for example 4 inputs with 20 steps
			// give 61 points.
			out_points.Add(in_points[k]);
		}
		
		static void AddSegmentToList(List<Point> out_points,
		                             Point prev_pt, Point pt0, Point pt1, Point next_pt,
		                             int steps, float tension)
		{
			for (var t = 0; t < steps; ++t) {
				// At s = 0, h1 is 1 and the others are 0, so each segment starts exactly at pt0.
				float s = (float)t / steps;
				
				float h1 = 2*s*s*s - 3*s*s + 1;		// 2t^3 - 3t^2 + 1
				float h2 = -2*s*s*s + 3*s*s;		// -2t^3 + 3t^2
				float h3 = s*s*s - 2*s*s + s;		// t^3 - 2t^2 + t
				float h4 = s*s*s - s*s;				// t^3 - t^2
				
				// Tangents are tension times the chord between the neighbours, (p(i+1) - p(i-1)),
				// as in the formula above.
				float m0x = tension * (pt1.X - prev_pt.X);
				float m0y = tension * (pt1.Y - prev_pt.Y);
				float m1x = tension * (next_pt.X - pt0.X);
				float m1y = tension * (next_pt.Y - pt0.Y);
				
				// The cast truncates toward zero, so curve points can be up to one unit off the
				// exact values.
				var p = new Point((int)(h1*pt0.X + h2*pt1.X + h3*m0x + h4*m1x),
				                  (int)(h1*pt0.Y + h2*pt1.Y + h3*m0y + h4*m1y));
				
				out_points.Add(p);
			}
		}
	}
}
