/*
 * Draws one text label at a position given in axe values, inside a graph panel bound to an x and a
 * y CAxeCore. OnRender converts the point to screen coordinates through both axe cores. It can
 * shift the text so that its bottom edge, not its top, sits on the point, and it can push the text
 * back inside the panel. It then rotates the text around the resulting point. Every style property
 * is registered with AffectsRender, so changing one redraws the label, and the base class redraws
 * it when either axe moves or rescales.
 */
using System;
using System.Windows;
using System.Windows.Media;

using System.Globalization;

namespace IXRIRIO.LanroDor {
    public class CAxeBoundText : CAxeBoundGraphPanelContent {
        public static DependencyProperty textProperty = DependencyProperty.Register("text", typeof(string), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty pointProperty = DependencyProperty.Register("point", typeof(Point), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty fontSizeProperty = DependencyProperty.Register("fontSize", typeof(double), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty fontFamilyProperty = DependencyProperty.Register("fontFamily", typeof(FontFamily), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(new FontFamily("Tahoma"), FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty foregroundProperty = DependencyProperty.Register("foreground", typeof(Brush), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty fontStyleProperty = DependencyProperty.Register("fontStyle", typeof(FontStyle), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(FontStyles.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty anchorBottomProperty = DependencyProperty.Register("anchorBottom", typeof(bool), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty rotationAngleProperty = DependencyProperty.Register("rotationAngle", typeof(double), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static DependencyProperty avoidClippingProperty = DependencyProperty.Register("avoidClipping", typeof(bool), typeof(CAxeBoundText),
                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        #region properties

        public string text {
            get { return (string)GetValue(textProperty); }
            set { SetValue(textProperty, value); }
        }

        /// <summary>
        /// Given in axe values, not pixels: X is mapped through xAxeCore and Y through yAxeCore
        /// when rendering.
        /// </summary>
        public Point point {
            get { return (Point)GetValue(pointProperty); }
            set { SetValue(pointProperty, value); }
        }

        public double fontSize {
            get { return (double)GetValue(fontSizeProperty); }
            set { SetValue(fontSizeProperty, value); }
        }

        public FontFamily fontFamily {
            get { return (FontFamily)GetValue(fontFamilyProperty); }
            set { SetValue(fontFamilyProperty, value); }
        }

        public FontStyle fontStyle {
            get { return (FontStyle)GetValue(fontStyleProperty); }
            set { SetValue(fontStyleProperty, value); }
        }

        public Brush foreground {
            get { return (Brush)GetValue(foregroundProperty); }
            set { SetValue(foregroundProperty, value); }
        }

        public Boolean anchorBottom {
            get { return (Boolean)GetValue(anchorBottomProperty); }
            set { SetValue(anchorBottomProperty, value); }
        }

        public double rotationAngle {
            get { return (double)GetValue(rotationAngleProperty); }
            set { SetValue(rotationAngleProperty, value); }
        }

        public Boolean avoidClipping {
            get { return (bool)GetValue(avoidClippingProperty); }
            set { SetValue(avoidClippingProperty, value); }
        }
        #endregion properties

        protected override void OnRender(DrawingContext a_drawingContext) {
            // Clips to the element's own size, so text that is not shifted back inside stays cut
            // at the panel edge.
            a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));

            Typeface typeface = new Typeface(fontFamily,
                fontStyle, FontWeights.Normal, FontStretches.Normal);

            // Uses the invariant culture and left-to-right flow, so the layout does not depend on
            // the user's locale.
            FormattedText formattedText = new CFormattedTextEx(
                this,
                text,
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                typeface,
                fontSize,
                foreground);

            // Both axe cores must be set before the first render, or these calls throw
            // NullReferenceException.
            double screenX = xAxeCore.convertValueToScreenValue(point.X, ActualWidth);
            double screenY = yAxeCore.convertValueToScreenValue(point.Y, ActualHeight);

            // The angle as used below, in [-45, 315): 350° and -10° both fall in the sector of 0°.
            double fAngle = (rotationAngle % 360.0 + 405.0) % 360.0 - 45.0;

            // Anchor bottom of text before rotation
            if (anchorBottom) {
                // Unrotated text grows downward from its origin, so moving the origin up by the
                // text height puts the bottom on the point.
                if (fAngle < 45.0) {
                    screenY -= formattedText.Height;
                }
                // Rotated about 90° clockwise (WPF angles turn clockwise on screen), the text's
                // downward side faces left, so the origin moves right by the height.
                if (fAngle >= 45.0 && fAngle < 135.0) {
                    screenX += formattedText.Height;
                }
                // Near 180° the text's downward side faces up, so the origin moves down by the
                // height.
                if (fAngle >= 135.0 && fAngle < 225.0) {
                    screenY += formattedText.Height;
                }
                // Near 270° the text's downward side faces right, so the origin moves left by the
                // height.
                if (fAngle >= 225.0) {
                    screenX -= formattedText.Height;
                }
            }

            // Avoid clipping after rotation, i.e. move within the axis scale's render area
            if (avoidClipping) {
                // Each sector treats the angle as the nearest multiple of 90° and clamps the box
                // the text then covers. Upright text covers [x, x+Width] by [y, y+Height].
                if (fAngle < 45.0) {
                    if (screenX < 0.0) screenX = 0.0;
                    if (screenY < 0.0) screenY = 0.0;
                    // With ActualWidth 100, text Width 40 and x 80, this gives x 60. If the text
                    // is wider than the panel, this later clamp wins and x goes negative, so the
                    // text lines up with the right edge.
                    if (screenX + formattedText.Width > this.ActualWidth) screenX = this.ActualWidth - formattedText.Width;
                    if (screenY + formattedText.Height > this.ActualHeight) screenY = this.ActualHeight - formattedText.Height;
                }
                // At 90° the text covers [x−Height, x] by [y, y+Width], hence the Height lower
                // bound on x and the Width margin on y.
                if (fAngle >= 45.0 && fAngle < 135.0) {
                    if (screenX < formattedText.Height) screenX = formattedText.Height;
                    if (screenY < 0.0) screenY = 0.0;
                    if (screenX > this.ActualWidth) screenX = this.ActualWidth;
                    if (screenY > this.ActualHeight - formattedText.Width) screenY = this.ActualHeight - formattedText.Width;
                }
                // At 180° the text covers [x−Width, x] by [y−Height, y], so both lower bounds
                // become the text's size.
                if (fAngle >= 135.0 && fAngle < 225.0) {
                    if (screenX < formattedText.Width) screenX = formattedText.Width;
                    if (screenY < formattedText.Height) screenY = formattedText.Height;
                    if (screenX > this.ActualWidth) screenX = this.ActualWidth;
                    if (screenY > this.ActualHeight) screenY = this.ActualHeight;
                }
                // At 270° the text covers [x, x+Height] by [y−Width, y].
                if (fAngle >= 225.0) {
                    if (screenX < 0.0) screenX = 0.0;
                    if (screenY < formattedText.Width) screenY = formattedText.Width;
                    if (screenX > this.ActualWidth - formattedText.Height) screenX = this.ActualWidth - formattedText.Height;
                    if (screenY > this.ActualHeight) screenY = this.ActualHeight;
                }
            }

            // Rotates around the shifted point itself, so that point stays fixed and the text
            // turns about it.
            a_drawingContext.PushTransform(new RotateTransform(rotationAngle, screenX, screenY));

            a_drawingContext.DrawText(formattedText, new Point(screenX, screenY));

            // Pops the rotation first and then the clip, in reverse order of the pushes.
            a_drawingContext.Pop();

            a_drawingContext.Pop();
        }
    }
}
