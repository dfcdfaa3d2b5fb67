/*
 * Abstract base for line graphs that adds a dash-style setting, stored as a TDashStyle dependency
 * property that defaults to Solid and redraws on change, and a helper that turns that setting into
 * a frozen WPF DashStyle.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

namespace IXRIRIO.LanroDor
{
    public abstract class CLineGraph : CGraph
    {
        #region Dependency properties

        public static readonly DependencyProperty dashStyleProperty = 
            DependencyProperty.Register("dashStyle", typeof(TDashStyle), typeof(CLineGraph),
                              new FrameworkPropertyMetadata(TDashStyle.Solid,
                                                            FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion Dependency properties

        #region Properties

        public TDashStyle dashStyle
        {
            get { return (TDashStyle)GetValue(dashStyleProperty); }
            set { SetValue(dashStyleProperty, value); }
        }

        #endregion Properties

        /// <summary>
        /// Dash arrays alternate dash and gap lengths in multiples of the pen thickness, so Dot
        /// draws 1 on and 8 off. Any value outside the four cases throws ArgumentException.
        /// </summary>
        internal static DashStyle getDashStyleForTDashStyle(TDashStyle a_dashStyle)
        {
            DashStyle style = null;
            switch (a_dashStyle)
            {
                case TDashStyle.Solid:
                    style = DashStyles.Solid;
                    break;
                case TDashStyle.Dot:
                    style = new DashStyle(new Double[] { 1, 8 }, 0);
                    break;
                case TDashStyle.Dash:
                    style = new DashStyle(new Double[] { 6, 8 }, 0);
                    break;
                case TDashStyle.DashDot:
                    style = new DashStyle(new Double[] { 8, 8, 1, 8 }, 0);
                    break;
                default:
                    throw new ArgumentException();
            }
            style.Freeze();

            return style;
        }
        

        /// <summary>
        /// Returns null here, meaning no y values; because it is virtual, a subclass can return the
        /// values at a_fX.
        /// </summary>
        public virtual IList<double> getYs(double a_fX)
        {
            return null;
        }
    }
}
