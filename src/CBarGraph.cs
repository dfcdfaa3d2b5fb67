/*
 * Draws a bar chart from a list of bar values, mapping data to pixels through the x and y axes.
 * Each bar spans one unit of x from its value and runs from y 0 up to its value. The values
 * collection is created once per instance behind a read-only property, so callers fill it rather
 * than replace it. The same list is exposed through IValueTableGraph for point-by-point access.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;


namespace IXRIRIO.LanroDor
{
	/// <summary>
	/// Description of CBarGraph.
	/// </summary>
	public class CBarGraph:CGraph, IValueTableGraph
	{
		#region dependency properties		
		public static readonly DependencyProperty borderPenProperty = DependencyProperty.Register("borderPen",
																					   typeof(Pen),
																					   typeof(CBarGraph),
		                                                                          new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsRender)
																				  );
		public Pen borderPen
		{
			get{ return (Pen)GetValue(borderPenProperty);}
			set{ SetValue(borderPenProperty,value);}
		}

		#region xValues - pointsList
		
		/// <summary>
		/// Read-only, so only the constructor sets the collection; each graph gets its own
		/// instance.
		/// </summary>
		private static readonly DependencyPropertyKey valuesPropertyKey = DependencyProperty.RegisterReadOnly("values",
																									typeof(ObservableCollection<TBarGraphValue>),
																									typeof(CBarGraph),
																									new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
																								  );
		public static readonly DependencyProperty valuesProperty = valuesPropertyKey.DependencyProperty;

		public IList<TBarGraphValue> values
		{
			get { return (IList<TBarGraphValue>) GetValue(valuesProperty); }
		}
		
		#endregion

		#endregion
		
		public CBarGraph():base()
		{
			SetValue(valuesPropertyKey, new ObservableCollection<TBarGraphValue>());
		}
		/// <summary>
		/// Clips to the render size, so bars reaching outside the visible axis window are cut at
		/// the edges.
		/// </summary>
		protected override void OnRender(DrawingContext a_drawingContext)
		{
			a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
			
			foreach (TBarGraphValue barVal in values)
			{
				// Rect built from two corner points normalizes itself, so bars with negative y or
				// on an inverted axis still get a positive size.
				System.Windows.Rect barRect= new System.Windows.Rect(new Point(xAxeCore.convertValueToScreenValue(barVal.x,ActualWidth),yAxeCore.convertValueToScreenValue(0,ActualHeight)),
				                                                     new Point(xAxeCore.convertValueToScreenValue(barVal.x+1,ActualWidth),yAxeCore.convertValueToScreenValue(barVal.y,ActualHeight)) );
				a_drawingContext.DrawRectangle(foreground,borderPen,barRect);
			}
			// Pops the clip pushed at the start of the method.
			a_drawingContext.Pop();
		}


		#region IValueTableGraph implementation
		public int pointCount {
			get {
				return values.Count;
			}
		}
		
		/// <summary>
		/// Returns the bar directly; an index outside the list throws from the collection.
		/// </summary>
		public IValueTablePoint getPoint(int a_nIndex)
		{
			return values[a_nIndex];
		}
		
		/// <summary>
		/// Explicit implementation that forwards the element's own visibility.
		/// </summary>
		bool IValueTableGraph.IsVisible {
			get {return IsVisible;}
		}
		#endregion
	}
}
