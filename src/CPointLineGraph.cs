/*
 * Draws the data core's points as a polyline through the axis cores, breaking the line wherever a
 * point is not visible, and optionally stamps an 8-pixel marker on each drawn point. Only points
 * in the region the axes currently show are requested, at the render size. Markers are small
 * geometry drawings centered on the origin. Through IValueTableGraph it also exposes the data
 * core's points to value tables.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
	public class CPointLineGraph : CLineGraph, IValueTableGraph
	{
		public CPointLineGraph()
		{
			legendItemType = typeof(CPointLineGraphLegendItem);
			dataCore = new CSimpleDataCore();
		}


		/// <summary>
		/// The data core is told first, so the redraw that follows reads the new points.
		/// </summary>
		public void dataUpdated()
		{
			dataCore.dataUpdated();
			invalidateRender();
		}
	
		/// <summary>
		/// AffectsRender redraws when the core object is replaced, but not when its contents
		/// change, which is why dataUpdated exists.
		/// </summary>
		public static readonly DependencyProperty dataCoreProperty = DependencyProperty.Register("dataCore", typeof(IDataCore), typeof(CPointLineGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		public IDataCore dataCore
		{
			get { return (IDataCore)GetValue(dataCoreProperty); }
			set { SetValue(dataCoreProperty, value); }
		}

		public static readonly DependencyProperty drawPointStyleProperty = DependencyProperty.Register("drawPointStyle", typeof(TDrawPointStyles), typeof(CPointLineGraph), new FrameworkPropertyMetadata(TDrawPointStyles.None, FrameworkPropertyMetadataOptions.AffectsRender));
		public TDrawPointStyles drawPointStyle
		{
			get { return (TDrawPointStyles)GetValue(drawPointStyleProperty); }
			set { SetValue(drawPointStyleProperty, value); }
		}

		public static readonly DependencyProperty drawPointColorProperty = DependencyProperty.Register("drawPointColor", typeof(Color), typeof(CPointLineGraph), new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.AffectsRender));
		public Color drawPointColor
		{
			get { return (Color)GetValue(drawPointColorProperty); }
			set { SetValue(drawPointColorProperty, value); }
		}
		
		protected override void OnRender(DrawingContext a_drawingContext)
		{
			if (dataCore == null)
				return;
			renderingOccured();

			// The line is clipped to the panel bounds; markers get a wider clip further down.
			a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
			
			Pen pen = new Pen(foreground, 1);
			pen.DashStyle = getDashStyleForTDashStyle(dashStyle);
			pen.Freeze();

			PathGeometry pathGeometry = new PathGeometry();
			PathFigure pathFigure = null;

			// The visible region is the axis minimums plus their current ranges.
			IEnumerable<TGraphPoint> displayPoints = dataCore.getPointsForRegion(new Rect(xAxeCore.currentMin, yAxeCore.currentMin, xAxeCore.currentRange, yAxeCore.currentRange), RenderSize, isPreview);

			List<Point> drawPointPos = new List<Point>();

			// Each visible point after a gap starts a new figure, and each hidden point closes the
			// current one: visible, visible, hidden, visible, visible gives two separate two-point
			// figures.
			foreach (TGraphPoint graphPoint in displayPoints)
			{
				if (graphPoint.isVisible)
				{
					if (pathFigure == null)
					{
						pathFigure = new PathFigure();
						pathFigure.StartPoint = getPointFromGraphPoint(graphPoint);
						drawPointPos.Add(pathFigure.StartPoint);
					}
					else
					{
						Point point = getPointFromGraphPoint(graphPoint);
						pathFigure.Segments.Add(new LineSegment(point, true) { IsSmoothJoin = true });
						drawPointPos.Add(point);
					}
				}
				else
					if (pathFigure != null)
					{
						pathGeometry.Figures.Add(pathFigure);
						pathFigure = null;
					}
			}
			if (pathFigure != null)
				pathGeometry.Figures.Add(pathFigure);
			pathGeometry.Freeze();
			a_drawingContext.DrawGeometry(null, pen, pathGeometry);

			a_drawingContext.Pop();
			// The clip grows by 4 px on each side so markers on the edge show whole, but only
			// points inside the bounds get a marker.
			a_drawingContext.PushClip(new RectangleGeometry(new Rect(-4, -4, ActualWidth+8, ActualHeight+8)));

			if (drawPointStyle != TDrawPointStyles.None)
			{
				DrawingImage image = makeDrawPointImage(drawPointStyle, drawPointColor);
				image.Freeze();

				Rect rectActualSize = new Rect(RenderSize);
				foreach (Point drawPoint in drawPointPos)
					if (rectActualSize.Contains(drawPoint))
						a_drawingContext.DrawImage(image, new Rect(drawPoint.X - 4, drawPoint.Y - 4, 8, 8));
			}

			a_drawingContext.Pop();
		}

		/// <summary>
		/// Maps each style to its builder; None returns null, and any value outside the listed
		/// cases throws ArgumentException.
		/// </summary>
		internal static DrawingImage makeDrawPointImage(TDrawPointStyles a_drawPointStyle, Color a_Color)
		{
			switch (a_drawPointStyle)
			{
				case TDrawPointStyles.Circle: return makeDrawPointCircle(false, a_Color);
				case TDrawPointStyles.FilledCircle: return makeDrawPointCircle(true, a_Color);
				case TDrawPointStyles.Cross: return makeDrawPointCross(a_Color);
				case TDrawPointStyles.Square: return makeDrawPointSquare(false, a_Color);
				case TDrawPointStyles.FilledSquare: return makeDrawPointSquare(true, a_Color);
				case TDrawPointStyles.Triangle: return makeDrawPointTriangle(false, a_Color);
				case TDrawPointStyles.FilledTriangle: return makeDrawPointTriangle(true, a_Color);
				case TDrawPointStyles.DoubleTriangle: return makeDrawPointDoubleTriangle(false, a_Color);
				case TDrawPointStyles.FilledDoubleTriangle: return makeDrawPointDoubleTriangle(true, a_Color);
				case TDrawPointStyles.None: return null;
			}
			throw new ArgumentException();
		}

		private static DrawingImage makeDrawPointDoubleTriangle(bool a_bFilled, Color a_Color)
		{
			PathGeometry path = new PathGeometry();
			PathFigure pathFigure = new PathFigure();
			// Visits top-left, bottom-right, bottom-left, top-right and closes back, giving two
			// triangles that meet at the center. Segments are stroked only when unfilled, since a
			// filled marker uses a brush with no pen.
			pathFigure.StartPoint = new Point(-4, -4);
			pathFigure.IsClosed = true;
			pathFigure.IsFilled = a_bFilled;
			pathFigure.Segments.Add(new LineSegment(new Point(4, 4), !a_bFilled));
			pathFigure.Segments.Add(new LineSegment(new Point(-4, 4), !a_bFilled));
			pathFigure.Segments.Add(new LineSegment(new Point(4, -4), !a_bFilled));
			path.Figures.Add(pathFigure);
			GeometryDrawing geometryDrawing;
			if (a_bFilled)
				geometryDrawing = new GeometryDrawing(createDrawPointBrush(a_Color), null, path);
			else
				geometryDrawing = new GeometryDrawing(null, createDrawPointPen(a_Color), path);
			return new DrawingImage(geometryDrawing);
		}

		private static DrawingImage makeDrawPointTriangle(bool a_bFilled, Color a_Color)
		{
			PathGeometry path = new PathGeometry();
			PathFigure pathFigure = new PathFigure();
			pathFigure.StartPoint = new Point(0, -4);
			pathFigure.IsClosed = true;
			pathFigure.IsFilled = a_bFilled;
			pathFigure.Segments.Add(new LineSegment(new Point(4, 4), !a_bFilled));
			pathFigure.Segments.Add(new LineSegment(new Point(-4, 4), !a_bFilled));
			path.Figures.Add(pathFigure);
			GeometryDrawing geometryDrawing;
			if (a_bFilled)
				geometryDrawing = new GeometryDrawing(createDrawPointBrush(a_Color), null, path);
			else
				geometryDrawing = new GeometryDrawing(null, createDrawPointPen(a_Color), path);
			return new DrawingImage(geometryDrawing);
		}

		private static DrawingImage makeDrawPointSquare(bool a_bFilled, Color a_Color)
		{
			GeometryDrawing geometryDrawing;
			if (a_bFilled)
				geometryDrawing = new GeometryDrawing(createDrawPointBrush(a_Color), null, new RectangleGeometry(new Rect(-4, -4, 8, 8)));
			else
				geometryDrawing = new GeometryDrawing(null, createDrawPointPen(a_Color), new RectangleGeometry(new Rect(-4, -4, 8, 8)));
			return new DrawingImage(geometryDrawing);
		}

		private static Pen createDrawPointPen(Color a_Color)
		{
			return new Pen(createDrawPointBrush(a_Color), 1);
		}

		private static Brush createDrawPointBrush(Color a_Color)
		{
			return new SolidColorBrush(a_Color);
		}

		private static DrawingImage makeDrawPointCross(Color a_Color)
		{
			PathGeometry path = new PathGeometry();
			PathFigure pathFigure = new PathFigure();
			pathFigure.StartPoint = new Point(-4, -4);
			pathFigure.Segments.Add(new LineSegment(new Point(4, 4), true));
			path.Figures.Add(pathFigure);
			pathFigure = new PathFigure();
			pathFigure.StartPoint = new Point(-4, 4);
			pathFigure.Segments.Add(new LineSegment(new Point(4, -4), true));
			path.Figures.Add(pathFigure);
			return new DrawingImage(new GeometryDrawing(null, createDrawPointPen(a_Color), path));
		}

		private static DrawingImage makeDrawPointCircle(bool a_bFilled, Color a_Color)
		{
			GeometryDrawing geometryDrawing;
			if (a_bFilled)
				geometryDrawing = new GeometryDrawing(createDrawPointBrush(a_Color), null, new EllipseGeometry(new Rect(-4, -4, 8, 8)));
			else
				geometryDrawing = new GeometryDrawing(null, createDrawPointPen(a_Color), new EllipseGeometry(new Rect(-4, -4, 8, 8)));
			return new DrawingImage(geometryDrawing);
		}

		private Point getPointFromGraphPoint(TGraphPoint a_graphPoint)
		{
			// Axis values become pixels through the axis cores, using the element's actual width
			// and height.
			return new Point(xAxeCore.convertValueToScreenValue(a_graphPoint.x, this.ActualWidth), yAxeCore.convertValueToScreenValue(a_graphPoint.y, this.ActualHeight));
		}

		public override IList<double> getYs(double a_fX)
		{
			return dataCore.getYs(a_fX);
		}

		/// <summary>
		/// Counts every point held by the data core, not only those in view.
		/// </summary>
		public int pointCount
		{
			get { return dataCore.graphPoints.Count; }
		}

		public IValueTablePoint getPoint(int a_nIndex)
		{
			return dataCore.graphPoints[a_nIndex];
		}

		/// <summary>
		/// Explicit implementation that reports the element's WPF IsVisible state to value tables.
		/// </summary>
		bool IValueTableGraph.IsVisible
		{
			get { return IsVisible; }
		}
	}
}
