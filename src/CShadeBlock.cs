/*
 * Draws a rectangle filled with a linear gradient over a region given in axis data coordinates,
 * clipped to the control's bounds. Five dependency properties hold the two colors, the gradient
 * angle and the two corners, and each is marked AffectsRender, so changing any of them redraws.
 * OnRender maps the corners to the screen through the x and y axis cores. Infinite coordinates are
 * first replaced by that axis's absolute min or max. If anything in that work throws, error text
 * is drawn instead of the block.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
public class CShadeBlock : CAxeBoundGraphPanelContent
{
    /// <summary>
    /// Both colors default to half-transparent grey (alpha 128), so a block with no colors set is
    /// still visible.
    /// </summary>
    public static readonly DependencyProperty startColorProperty =
        DependencyProperty.Register("startColor", typeof(Color), typeof(CShadeBlock),
            new FrameworkPropertyMetadata(Color.FromArgb(128, 192, 192, 192), FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty endColorProperty =
        DependencyProperty.Register("endColor", typeof(Color), typeof(CShadeBlock),
            new FrameworkPropertyMetadata(Color.FromArgb(128, 192, 192, 192), FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// The angle is passed to LinearGradientBrush, which reads it in degrees; 0 runs the gradient
    /// from left to right.
    /// </summary>
    public static readonly DependencyProperty colorAngleProperty =
DependencyProperty.Register("colorAngle", typeof(double), typeof(CShadeBlock),
    new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Both corners default to (0,0), which gives an empty rectangle; infinite coordinates are
    /// allowed and stand for the axis edge.
    /// </summary>
    public static readonly DependencyProperty startPointProperty =
        DependencyProperty.Register("startPoint", typeof(Point), typeof(CShadeBlock),
            new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty endPointProperty =
       DependencyProperty.Register("endPoint", typeof(Point), typeof(CShadeBlock),
      new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender));


    public Color startColor
    {
        get { return (Color)GetValue(startColorProperty); }
        set { SetValue(startColorProperty, value); }
    }

    public Color endColor
    {
        get { return (Color)GetValue(endColorProperty); }
        set { SetValue(endColorProperty, value); }
    }

    public double colorAngle
    {
        get { return (double)GetValue(colorAngleProperty); }
        set { SetValue(colorAngleProperty, value); }
    }

    public Point startPoint
    {
        get { return (Point)GetValue(startPointProperty); }
        set { SetValue(startPointProperty, value); }
    }

    public Point endPoint
    {
        get { return (Point)GetValue(endPointProperty); }
        set { SetValue(endPointProperty, value); }
    }

    protected override void OnRender(DrawingContext a_drawingContext)
    {
        // When both ends are fully transparent nothing would show, so rendering stops before any
        // work.
        if (startColor.A == 0 && endColor.A == 0)
        {
            return;
        }

        // Both axis cores are needed to map data to the screen; without either one the block draws
        // nothing instead of throwing.
        if (xAxeCore == null)
        {
            return;
        }
        if (yAxeCore == null)
        {
            return;
        }

        // The clip keeps a rectangle that reaches past the axis range from painting outside the
        // control. The matching Pop sits in finally, so it runs on the normal and the error path
        // alike. The early returns above come before this push and need no Pop.
        a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
        try
        {
            LinearGradientBrush lgb = new LinearGradientBrush(startColor, endColor, colorAngle);
            // startPoint must not exceed endPoint on either axis. Breaking this rule throws into
            // the catch below, which shows the message in place of the block. NaN coordinates pass
            // these tests.
            if (startPoint.X > endPoint.X)
            {
                throw new InvalidOperationException("startPoint.X > endPoint.X");
            }
            if (startPoint.Y > endPoint.Y)
            {
                throw new InvalidOperationException("startPoint.Y > endPoint.Y");
            }
            // Example: startPoint (-Infinity, 2) and endPoint (+Infinity, 5) become (x
            // absoluteMin, 2) and (x absoluteMax, 5), a horizontal band across the whole x range
            // between y 2 and 5.
            Point point1 = startPoint;
            if (Double.IsNegativeInfinity(point1.X))
            {
                point1.X = xAxeCore.absoluteMin;
            }
            if (Double.IsNegativeInfinity(point1.Y))
            {
                point1.Y = yAxeCore.absoluteMin;
            }


            if (Double.IsPositiveInfinity(point1.X))
            {
                point1.X = xAxeCore.absoluteMax;
            }
            if (Double.IsPositiveInfinity(point1.Y))
            {
                point1.Y = yAxeCore.absoluteMax;
            }


            Point point2 = endPoint;
            if (Double.IsNegativeInfinity(point2.X))
            {
                point2.X = xAxeCore.absoluteMin;
            }
            if (Double.IsNegativeInfinity(point2.Y))
            {
                point2.Y = yAxeCore.absoluteMin;
            }


            if (Double.IsPositiveInfinity(point2.X))
            {
                point2.X = xAxeCore.absoluteMax;
            }
            if (Double.IsPositiveInfinity(point2.Y))
            {
                point2.Y = yAxeCore.absoluteMax;
            }

            // A Rect built from two corner points orders them itself, so the band comes out right
            // whether an axis maps larger values to larger or smaller screen coordinates.
            a_drawingContext.DrawRectangle(
                lgb, null,
                new Rect(
                    new Point(xAxeCore.convertValueToScreenValue(point1.X, ActualWidth),
                              yAxeCore.convertValueToScreenValue(point1.Y, ActualHeight)),
                    new Point(xAxeCore.convertValueToScreenValue(point2.X, ActualWidth),
                              yAxeCore.convertValueToScreenValue(point2.Y, ActualHeight))
                              )
                              );
        }
        catch (Exception e)
        {
            // Any exception, including the ordering checks, is shown as red text at the top left,
            // inside the same clip.
            a_drawingContext.DrawText(
                new FormattedText(e.ToString(), System.Globalization.CultureInfo.InvariantCulture,
                                    FlowDirection.LeftToRight, new Typeface("Tahoma"), 10.0, Brushes.Red,
                    null, TextOptions.GetTextFormattingMode(this)),
                    new Point(0, 0));
        }
        finally
        {
            a_drawingContext.Pop();
        }
    }
}
}
