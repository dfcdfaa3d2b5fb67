/*
 * Draws a curve by calling getValueCallback at evenly spaced screen x positions and joining the
 * results, rather than from stored points. The x axis converts each screen position to a value,
 * and the y axis converts each result back to a screen height. NaN results split the curve into
 * separate pieces. getValueCallback must be set before the graph renders or before getYs is
 * called.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
    // A graph whose values are supplied by an external callback.
    public class CExternalFunctionGraph : CLineGraph
    {
        // Static constructor.
        static CExternalFunctionGraph()
        {
            // Registers the stepWidth dependency property.
            stepWidthProperty =
                DependencyProperty.Register(
                    "stepWidth",
                    typeof( double ),
                    typeof( CExternalFunctionGraph ),
                    new FrameworkPropertyMetadata( 0.1, FrameworkPropertyMetadataOptions.AffectsRender ) );
        }



        // Gets or sets the horizontal screen distance between two evaluated points.
        public double stepWidth
        {
            // The property is registered with AffectsRender, so setting a new value redraws the
            // graph.
            get { return (double)GetValue( stepWidthProperty ); }
            set { SetValue( stepWidthProperty, value ); }
        }

        public delegate double getValueDelegate( double a_fX );
        public getValueDelegate getValueCallback { get; set; }

        protected override void OnRender( DrawingContext a_drawingContext )
        {
            renderingOccured( );

            var pen = new Pen( foreground, 1 );
            pen.DashStyle = getDashStyleForTDashStyle( dashStyle );

            PathGeometry lg = new PathGeometry( );
            PathFigure lf = null;
            // Clipping to the render size keeps points mapped outside the visible range from being
            // drawn beyond the control.
            a_drawingContext.PushClip( new RectangleGeometry( new Rect( RenderSize ) ) );
            var lfOldY = double.NaN;

            var lWidth = stepWidth;
            // A preview uses ten times the step, so a 100-pixel-wide control at the default 0.1
            // needs about 100 callback calls instead of about 1000.
            if( isPreview )
                lWidth *= 10;
            
            for( var x = 0.0; x < ActualWidth; x += lWidth )
            {
                var val = getValueCallback( xAxeCore.convertScreenValueToValue( x, ActualWidth ) );
                // lfOldY is NaN while no figure is open, and the first non-NaN value starts a new
                // figure at its point.
                if( double.IsNaN( lfOldY ) )
                {
                    if( !double.IsNaN( val ) )
                    {
                        lfOldY = val;
                        lf = new PathFigure( );
                        var y = yAxeCore.convertValueToScreenValue( val, ActualHeight );
                        lf.StartPoint = new Point( x, y );
                    }
                }
                else
                {
                    if( !double.IsNaN( val ) )
                    {
                        var y = yAxeCore.convertValueToScreenValue( val, ActualHeight );
                        lf.Segments.Add( new LineSegment( new Point( x, y ), true ) { IsSmoothJoin = true } );
                        lfOldY = val;
                    }
                    else
                    {
                        // A NaN value closes the current figure, so the line breaks over the gap
                        // instead of joining across it.
                        lfOldY = double.NaN;
                        lg.Figures.Add( lf );
                        lf = null;
                    }
                }
            }

            // Adds the figure that is still open at the right edge.
            if( lf != null )
                lg.Figures.Add( lf );
            a_drawingContext.DrawGeometry( null, pen, lg );
            a_drawingContext.Pop( );
        }

        /// <summary>
        /// Returns the single function value at a_fX.
        /// </summary>
        public override IList<double> getYs( double a_fX )
        {
            return new[ ] { getValueCallback( a_fX ) };
        }
        private static DependencyProperty stepWidthProperty;
    }
}
