using System;
using System.Collections.Generic;
using System.Windows;

using System.Windows.Media.Animation;

namespace IXRIRIO.LanroDor
{
    public partial class CIGfWPF : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// TimeSpan of the Storyboard
        /// </summary>
        public static readonly TimeSpan SCROLL_AND_ZOOM_ANIMATION_TIMESPAN = new TimeSpan(0,0,1);

        /// <summary>
        /// The zoom animations by axe core.
        /// </summary>
        private Dictionary<CAxeCore, AnimationClock> m_zoomAnimationDict = new Dictionary<CAxeCore, AnimationClock>();

        /// <summary>
        /// The reverse zoom animations by clock
        /// </summary>
        private Dictionary<AnimationClock, CAxeCore> m_reverseZoomAnimationDict = new Dictionary<AnimationClock, CAxeCore>();

        /// <summary>
        /// The scroll animations by axe core.
        /// </summary>
        private Dictionary<CAxeCore, AnimationClock> m_scrollAnimationDict = new Dictionary<CAxeCore, AnimationClock>();

        /// <summary>
        /// The reverse animations by clock
        /// </summary>
        private Dictionary<AnimationClock, CAxeCore> m_reverseScrollAnimationDict = new Dictionary<AnimationClock, CAxeCore>();




        /// <summary>
        /// Gives the max extend to the left and right wich is possible with the current scroll lock state.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to scroll.</param>
        /// <param name="a_bForceLock">Forcis locking of all same axes.</param>
        /// <returns></returns>
        internal TScrollExtend getMaxPossibleScrollExtend(CAxeCore a_AxeCore, bool a_bForceLock)
        {
            // Room to scroll is measured from the animated targets, so scrolling during an
            // animation is limited relative to where the axis will end.
            TScrollExtend localExtend = getMaxPossibleScrollExtendForAxeCore(a_AxeCore);

            CAxeCore[] axeCores = getAxeCoresArray(a_AxeCore);


            // a_bForceLock applies the lock rule even when the toolbar lock for this axis type is
            // off.
            if (areAxesLocked(a_AxeCore) || a_bForceLock)
            {
                for (int i = 0; i < axeCores.Length; i++)
                {
                    if (axeCores[i] != a_AxeCore)
                    {
                        TScrollExtend compExtend = getMaxPossibleScrollExtendForAxeCore(axeCores[i]);

                        // consider different relations of the axesCore
                        compExtend.positivScroll *= a_AxeCore.currentRange / axeCores[i].currentRange;
                        compExtend.negativScroll *= a_AxeCore.currentRange / axeCores[i].currentRange;

                        localExtend.positivScroll = Math.Min(compExtend.positivScroll, localExtend.positivScroll);
                        localExtend.negativScroll = Math.Min(compExtend.negativScroll, localExtend.negativScroll);
                    }
                }
            }



            return localExtend;
        }

        /// <summary>
        /// Returns the value for max scroll if this axe core should be displayed as local minimum.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns></returns>
        private TScrollExtend getMaxPossibleScrollExtendForAxeCore(CAxeCore a_AxeCore)
        {

            return new TScrollExtend
            {
                negativScroll = (getAnimatedCurrentMin(a_AxeCore) - a_AxeCore.absoluteMin),
                positivScroll = (a_AxeCore.absoluteMax - getAnimatedCurrentMax(a_AxeCore))
            };
        }

        /// <summary>
        /// Scrolls the delivered axe core to the new minimum value.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to scroll.</param>
        /// <param name="a_fNewCurrentMin">The new minimum value.</param>
        /// <param name="a_bForceLock">Forcis locking of all same axes.</param>
        /// <param name="a_bAnimate">Animate that movement.</param>
        internal void scrollAxeCore(CAxeCore a_AxeCore, double a_fNewCurrentMin, bool a_bForceLock, bool a_bAnimate)
        {
            TScrollExtend maxScrollExtend = getMaxPossibleScrollExtend(a_AxeCore, a_bForceLock);

            double deltaScroll = a_fNewCurrentMin - getAnimatedCurrentMin(a_AxeCore);

            // The requested shift is clamped in its own direction to the room available. A target
            // beyond the limits scrolls only as far as allowed.
            if (deltaScroll < 0)
            {
                deltaScroll = -Math.Min(maxScrollExtend.negativScroll, -deltaScroll);
            }
            else
            {
                deltaScroll = Math.Min(maxScrollExtend.positivScroll, deltaScroll);
            }




            if (a_bAnimate)
            {
                scrollAxeCoreAnimated(a_AxeCore, getAnimatedCurrentMin(a_AxeCore) + deltaScroll);
            }
            else
            {
                a_AxeCore.currentMin = stopScrollAnimation(a_AxeCore) + deltaScroll;
            }


            CAxeCore[] axeCores = getAxeCoresArray(a_AxeCore);

            if (areAxesLocked(a_AxeCore) || a_bForceLock)
            {
                for (int i = 0; i < axeCores.Length; i++)
                {
                    if (axeCores[i] != a_AxeCore)
                    {
                        // Locked cores shift by the same fraction of their own range. Example: a
                        // shift of 2 on range 10 becomes 20 on range 100.
                        double deltaScrollComp = deltaScroll * (axeCores[i].currentRange / a_AxeCore.currentRange);

                        if (a_bAnimate)
                        {
                            scrollAxeCoreAnimated(axeCores[i], getAnimatedCurrentMin(axeCores[i]) + deltaScrollComp);
                        }
                        else
                        {
                            axeCores[i].currentMin = stopScrollAnimation(axeCores[i]) + deltaScrollComp;
                        }
                    }
                }
            }


        }




        /// <summary>
        /// Zooms the delivered axe core to the delivered zoom factor.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to zoom.</param>
        /// <param name="a_fZoomFactor">The zoom factor.</param>
        /// <param name="a_bForceLock">Forcis locking of all same axes.</param>
        /// <param name="a_fPosFactor">The position of the delivered position in the new size.</param>
        internal void zoomAxe(CAxeCore a_AxeCore, double a_fZoomFactor, bool a_bForceLock, double a_fPosFactor)
        {
            // The position factor is clamped to 0..1, so the fixed point always lies inside the
            // current view.
            if (a_fPosFactor < 0)
            {
                a_fPosFactor = 0.0;
            }
            if (a_fPosFactor > 1)
            {
                a_fPosFactor = 1.0;
            }


            CAxeCore[] axeCores = getAxeCoresArray(a_AxeCore);

            bool lockOn = areAxesLocked(a_AxeCore);

            // Factors above 1 zoom out and are limited by the absolute range. Factors of 1 or
            // below zoom in and are limited by minimumRange.
            if (a_fZoomFactor > 1)
            {
                checkAndModifyZoomOutAndPosFactor(a_AxeCore, ref a_fZoomFactor, lockOn || a_bForceLock, ref a_fPosFactor);
            }
            else
            {
                checkAndModifyZoomInFactor(a_AxeCore, ref a_fZoomFactor, lockOn || a_bForceLock);
            }



            // After clamping, a factor within precision of 1 means the limits leave no room, so
            // nothing is animated.
            if (Math.Abs(a_fZoomFactor - 1.0) < a_AxeCore.currentPrecition)
            {
                return;
            }

            // The new minimum must be computed before zoomAxeCoreAnimated. After that call,
            // getAnimatedCurrentRange returns the new target and getNewMinForZoom would use the
            // wrong range.
            double newMin = getNewMinForZoom(a_AxeCore, a_fPosFactor, a_fZoomFactor);

            // Zoom is always animated here, regardless of any animation setting.
            zoomAxeCoreAnimated(a_AxeCore, a_fZoomFactor);
            scrollAxeCoreAnimated(a_AxeCore, newMin);

            if (lockOn || a_bForceLock)
            {
                for (int i = 0; i < axeCores.Length; i++)
                {
                    if (axeCores[i] != a_AxeCore)
                    {
                        // Locked cores reuse the same factor and position, so they all show the
                        // same relative part of their view. The same compute-before-zoom order
                        // applies.
                        newMin = getNewMinForZoom(axeCores[i], a_fPosFactor, a_fZoomFactor);
                        zoomAxeCoreAnimated(axeCores[i], a_fZoomFactor);
                        scrollAxeCoreAnimated(axeCores[i], newMin);
                    }
                }
            }

        }




        /// <summary>
        /// Checks if the delivered zoom in factor is valid. If not a valid alternative factor is returned.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to zoom.</param>
        /// <param name="a_fZoomFactor">The zoom in factor to check.</param>
        /// <param name="a_bLocked">If the axes are locked.</param>
        private void checkAndModifyZoomInFactor(CAxeCore a_AxeCore, ref double a_fZoomFactor, bool a_bLocked)
        {
            // Only factors up to 1 plus the core precision are accepted here. Zoom outs must go
            // through checkAndModifyZoomOutAndPosFactor.
            if (a_fZoomFactor > 1 + a_AxeCore.currentPrecition)
            {
                throw new InvalidOperationException();
            }


            if (a_bLocked)
            {
                CAxeCore[] axes = getAxeCoresArray(a_AxeCore);

                // When locked, every core of the same type limits the factor. The factor only ever
                // grows here, toward the largest one needed to respect each minimumRange.
                foreach (CAxeCore a in axes)
                {
                    // Example: animated range 10, minimumRange 4, requested factor 0.2. The result
                    // 2 is below 4, so the factor becomes 0.4.
                    if (getAnimatedCurrentRange(a) * a_fZoomFactor < a.minimumRange)
                    {
                        a_fZoomFactor = a.minimumRange / getAnimatedCurrentRange(a);
                    }
                }
            }
            else
            {
                if (getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor < a_AxeCore.minimumRange)
                {
                    a_fZoomFactor = a_AxeCore.minimumRange / getAnimatedCurrentRange(a_AxeCore);
                }
            }
        }

        /// <summary>
        /// Checks if the delivered zoom out factor and pos factor is valid. If not a valid alternative factor and pos factor are returned.
        /// </summary>
        /// <param name="a_AxeCore"></param>
        /// <param name="a_fZoomFactor"></param>
        /// <param name="a_bLocked"></param>
        /// <param name="a_fPosFactor"></param>
        private void checkAndModifyZoomOutAndPosFactor(CAxeCore a_AxeCore, ref double a_fZoomFactor, bool a_bLocked, ref double a_fPosFactor)
        {
            if (a_fZoomFactor < 1 - a_AxeCore.currentPrecition)
            {
                throw new InvalidOperationException();
            }

            if (a_bLocked)
            {
                // A zoom out may not exceed the absolute range. If the core is already at or
                // beyond it, the factor becomes 1 and nothing happens.
                if (getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor > a_AxeCore.absoluteRange)
                {
                    a_fZoomFactor = a_AxeCore.absoluteRange / getAnimatedCurrentRange(a_AxeCore);

                    if (a_fZoomFactor <= 1)
                    {
                        a_fZoomFactor = 1;
                        return;
                    }
                }

                double newMin = getNewMinForZoom(a_AxeCore, a_fPosFactor, a_fZoomFactor);
                double newMax = newMin + getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor;

                // The zoomed window is shifted, not shrunk, so it fits inside the absolute limits.
                // The lower bound is checked first and then the upper one.
                if (newMin < a_AxeCore.absoluteMin)
                {
                    double d = a_AxeCore.absoluteMin - newMin;
                    newMin += d;
                    newMax += d;
                }

                if (newMax > a_AxeCore.absoluteMax)
                {
                    double d = newMax - a_AxeCore.absoluteMax;
                    newMin -= d;
                    newMax -= d;
                }

                // Inverts getNewMinForZoom: pos = (newMin - min) / (range - newRange). This turns
                // the shifted window back into a position factor. Example: min 0, range 100, new
                // window 10..60 gives pos 10 / 50 = 0.2.
                a_fPosFactor = (newMin - getAnimatedCurrentMin(a_AxeCore)) / (getAnimatedCurrentRange(a_AxeCore) - (newMax - newMin));



                CAxeCore[] axes = getAxeCoresArray(a_AxeCore);

                foreach (CAxeCore a in axes)
                {
                    if (a != a_AxeCore)
                    {
                        // Each locked core with a smaller absolute range can reduce the common
                        // factor. The window of the reference core is then recomputed with the new
                        // factor.
                        if (getAnimatedCurrentRange(a) * a_fZoomFactor > a.absoluteRange)
                        {
                            a_fZoomFactor = a.absoluteRange / getAnimatedCurrentRange(a);

                            if (a_fZoomFactor <= 1)
                            {
                                a_fZoomFactor = 1;
                                return;
                            }

                            newMin = getNewMinForZoom(a_AxeCore, a_fPosFactor, a_fZoomFactor);
                            newMax = newMin + getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor;
                        }

                        double newMinA = getNewMinForZoom(a, a_fPosFactor, a_fZoomFactor);
                        double newMaxA = newMinA + getAnimatedCurrentRange(a) * a_fZoomFactor;

                        if (newMinA < a.absoluteMin)
                        {
                            double d = a.absoluteMin - newMinA;
                            newMinA += d;
                            newMaxA += d;

                            // A shift needed on another core is converted into units of the
                            // reference core by the ratio of their ranges. This keeps all locked
                            // axes moving by the same fraction of their view. Example: reference
                            // range 10, other range 100, shift 20 on the other gives 2 on the
                            // reference.
                            double factorMinAB = getAnimatedCurrentRange(a_AxeCore) / getAnimatedCurrentRange(a);
                            double dAB = d * factorMinAB;

                            // If the shifted reference window would run past its own maximum, the
                            // maximum is held. The window becomes narrower instead, which lowers
                            // the zoom factor below.
                            if (newMax + dAB > a_AxeCore.absoluteMax)
                            {
                                newMin += dAB;
                                newMax = a_AxeCore.absoluteMax;
                            }
                            else
                            {
                                newMin += dAB;
                                newMax += dAB;
                            }
                        }

                        if (newMaxA > a.absoluteMax)
                        {
                            double d = newMaxA - a.absoluteMax;
                            newMinA -= d;
                            newMaxA -= d;

                            double factorMinAB = getAnimatedCurrentRange(a_AxeCore) / getAnimatedCurrentRange(a);
                            double dAB = d * factorMinAB;

                            if (newMin - dAB < a_AxeCore.absoluteMin)
                            {
                                newMin = a_AxeCore.absoluteMin;
                                newMax -= dAB;
                            }
                            else
                            {
                                newMin -= dAB;
                                newMax -= dAB;
                            }
                        }


                        // The zoom factor and position factor are re-derived from the final
                        // reference window after each locked core has adjusted it.
                        a_fZoomFactor = (newMax - newMin) / (getAnimatedCurrentRange(a_AxeCore));

                        // A factor of 1 or less means no room is left to zoom out, so the request
                        // collapses to no change.
                        if (a_fZoomFactor <= 1)
                        {
                            a_fZoomFactor = 1;
                            return;
                        }

                        a_fPosFactor = (newMin - getAnimatedCurrentMin(a_AxeCore)) / (getAnimatedCurrentRange(a_AxeCore) - (newMax - newMin));
                    }
                }
            }
            else
            {
                double newMinA = getNewMinForZoom(a_AxeCore, a_fPosFactor, a_fZoomFactor);
                double deltaRange = getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor;
                double newMaxA = newMinA + deltaRange;


                // Unlocked case: the range is capped at the absolute range first, then the
                // position factor is corrected so the window touches the violated limit exactly.
                if (deltaRange > a_AxeCore.absoluteRange)
                {
                    a_fZoomFactor = a_AxeCore.absoluteRange / getAnimatedCurrentRange(a_AxeCore);
                    newMinA = getNewMinForZoom(a_AxeCore, a_fPosFactor, a_fZoomFactor);
                    deltaRange = getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor;
                    newMaxA = newMinA + deltaRange;
                }

                if (newMinA < a_AxeCore.absoluteMin)
                {
                    double relMinA = a_AxeCore.absoluteMin - getAnimatedCurrentMin(a_AxeCore);
                    a_fPosFactor = relMinA / (getAnimatedCurrentRange(a_AxeCore) - deltaRange);
                }

                if (newMaxA > a_AxeCore.absoluteMax)
                {
                    double relMaxA = a_AxeCore.absoluteMax - deltaRange - getAnimatedCurrentMin(a_AxeCore);
                    a_fPosFactor = relMaxA / (getAnimatedCurrentRange(a_AxeCore) - deltaRange);
                }
            }
        }

        /// <summary>
        /// Returns the value for new min for delivered position factor and delivered zoom factor.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <param name="a_fPosFactor">The position of the zoom factor to stay.</param>
        /// <param name="a_fZoomFactor">The zoom factor.</param>
        /// <returns></returns>
        private double getNewMinForZoom(CAxeCore a_AxeCore, double a_fPosFactor, double a_fZoomFactor)
        {
            // Derived from the formula below: newMin = min + posFactor * range * (1 - zoom). The
            // point at fraction posFactor of the view stays fixed on screen. Example: min 0, range
            // 100, zoom 0.5, pos 0.5 gives newMin 25 and a view of 25..75. Pos 0 keeps the minimum
            // fixed and pos 1 keeps the maximum fixed.
            double oldRange = getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor;
            return (getAnimatedCurrentRange(a_AxeCore) * a_fPosFactor + getAnimatedCurrentMin(a_AxeCore)) - (oldRange * a_fPosFactor);
        }

        /// <summary>
        /// Checks if a zoom in of the axe is still possible.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns></returns>
        internal bool isZoomInPossible(CAxeCore a_AxeCore)
        {
            // Probes with a small zoom in. If the limits push the factor back to about 1, no
            // further zoom in is possible.
            double zoomFactor = 0.999;

            checkAndModifyZoomInFactor(a_AxeCore, ref zoomFactor, areAxesLocked(a_AxeCore));

            if (zoomFactor > 1 - a_AxeCore.currentPrecition)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if a zoom out of the axe is still possible.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns></returns>
        internal bool isZoomOutPossible(CAxeCore a_AxeCore)
        {
            // Probes a small zoom out around the centre. A factor clamped to about 1 means the
            // absolute range is already reached.
            double zoomFactor = 1.001;
            double posFactor = 0.5;

            checkAndModifyZoomOutAndPosFactor(a_AxeCore, ref zoomFactor, areAxesLocked(a_AxeCore), ref posFactor);

            if (zoomFactor < 1 + a_AxeCore.currentPrecition)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Zooms the axis to show the delivered rect.
        /// </summary>
        /// <param name="a_zoomRect">The rect to zoom in.</param>
        internal void zoomInRect(Rect a_zoomRect)
        {
            // A rect wider than the current view is ignored for that axis, so only zooming in
            // happens here. This needs at least one X and one Y axe, since firstXAxe and firstYAxe
            // are used without a null check.
            double xZoom = a_zoomRect.Width / firstXAxe.axeCore.currentRange;
            if (xZoom < 1)
            {
                // Chooses the position factor so the rect's left edge becomes the new minimum.
                // Example: min 0, range 100, rect left 20, width 50 gives pos 0.4 and newMin 0 +
                // 0.4 * 100 * 0.5 = 20.
                double xPosFactor = (a_zoomRect.Left - firstXAxe.axeCore.currentMin) / (firstXAxe.axeCore.currentRange - a_zoomRect.Width);

                // The lock is forced, so every X axe core follows the rectangle zoom.
                zoomAxe(firstXAxe.axeCore, xZoom, true, xPosFactor);
            }

            double yZoom = a_zoomRect.Height / firstYAxe.axeCore.currentRange;
            if (yZoom < 1)
            {
                double yPosFactor = (a_zoomRect.Top - firstYAxe.axeCore.currentMin) / (firstYAxe.axeCore.currentRange - a_zoomRect.Height);

                zoomAxe(firstYAxe.axeCore, yZoom, true, yPosFactor);
            }
        }

        /// <summary>
        /// Returns the animated current max of the axe core.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns></returns>
        private double getAnimatedCurrentMax(CAxeCore a_AxeCore)
        {
            return getAnimatedCurrentMin(a_AxeCore) + getAnimatedCurrentRange(a_AxeCore);
        }

        /// <summary>
        /// Returns the animated current min of the axe core.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns></returns>
        private double getAnimatedCurrentMin(CAxeCore a_AxeCore)
        {
            // Returns the target of a running scroll animation rather than the value in
            // mid-flight. Successive zoom and scroll requests therefore build on where the axis
            // will end up, not on where it happens to be now.
            if (m_scrollAnimationDict.ContainsKey(a_AxeCore))
            {
                return ((DoubleAnimation)m_scrollAnimationDict[a_AxeCore].Timeline).To.Value;
            }

            return a_AxeCore.currentMin;
        }

        /// <summary>
        /// Returns the animated current rnage of the axe core.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns></returns>
        private double getAnimatedCurrentRange(CAxeCore a_AxeCore)
        {
            // Same rule as for the minimum: while a zoom animation runs, the range is its target
            // value. A second zoom during an animation multiplies the final range, not an
            // intermediate one.
            if (m_zoomAnimationDict.ContainsKey(a_AxeCore))
            {
                return ((DoubleAnimation)m_zoomAnimationDict[a_AxeCore].Timeline).To.Value;
            }

            return a_AxeCore.currentRange;
        }

        /// <summary>
        /// Animates the zoom of the axe core.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to zoom.</param>
        /// <param name="a_fZoomFactor">The zoom factor.</param>
        private void zoomAxeCoreAnimated(CAxeCore a_AxeCore, double a_fZoomFactor)
        {
            DoubleAnimation doubleAnimation = new DoubleAnimation();

            // Computed from the animated range, so calling this twice in a row compounds. Example:
            // range 100 with a running target of 50 and factor 0.5 gives a target of 25.
            doubleAnimation.To = getAnimatedCurrentRange(a_AxeCore) * a_fZoomFactor;
            doubleAnimation.AccelerationRatio = 0.5;
            doubleAnimation.DecelerationRatio = 0.5;
            doubleAnimation.Duration = new Duration(SCROLL_AND_ZOOM_ANIMATION_TIMESPAN);
            // With FillBehavior.Stop the animated value is released when the clock ends. The
            // completed handler must write the target into the base value, or the axis would jump
            // back to its old range.
            doubleAnimation.FillBehavior = FillBehavior.Stop;

            // Only one zoom animation per axe core is kept. The running one is stopped before its
            // dictionary entry is replaced by the new clock; a stopped clock does not raise
            // Completed, so its reverse entry and handler are removed here.
            if (m_zoomAnimationDict.ContainsKey(a_AxeCore))
            {
                AnimationClock oldClock = m_zoomAnimationDict[a_AxeCore];
                oldClock.Controller.Stop();
                oldClock.Completed -= zoomAnimationClock_Completed;
                m_reverseZoomAnimationDict.Remove(oldClock);
            }

            AnimationClock clock = doubleAnimation.CreateClock();
            m_zoomAnimationDict[a_AxeCore] = clock;
            m_reverseZoomAnimationDict[clock] = a_AxeCore;
            clock.Completed += zoomAnimationClock_Completed;
            // Overrides currentRange with the animated value. The base value is updated only in
            // zoomAnimationClock_Completed.
            a_AxeCore.ApplyAnimationClock(CAxeCore.currentRangeProperty, clock);

            // Marks the core as animated until the zoom clock completes. Only zoom animations set
            // this flag.
            a_AxeCore.isAnimated = true;
        }

        /// <summary>
        /// Helper routine to catch the end of an zoom animation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zoomAnimationClock_Completed(object sender, EventArgs e)
        {
            AnimationClock clock = sender as AnimationClock;

            // The reverse dictionary maps the sender clock back to its axe core. Both dictionaries
            // are cleared so getAnimatedCurrentRange falls back to the real currentRange.
            CAxeCore a = m_reverseZoomAnimationDict[clock];

            m_reverseZoomAnimationDict.Remove(clock);
            m_zoomAnimationDict.Remove(a);

            // Commits the final range as the base value, because FillBehavior.Stop drops the
            // animated value once the clock ends.
            a.currentRange = ((DoubleAnimation)clock.Timeline).To.Value;
            a.isAnimated = false;
        }

        /// <summary>
        /// Scroll the delivered axe core to the new min value.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to zoom.</param>
        /// <param name="a_fNewMin">The new min value.</param>
        private void scrollAxeCoreAnimated(CAxeCore a_AxeCore, double a_fNewMin)
        {
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.To = a_fNewMin;
            doubleAnimation.AccelerationRatio = 0.5;
            doubleAnimation.DecelerationRatio = 0.5;
            doubleAnimation.Duration = new Duration(SCROLL_AND_ZOOM_ANIMATION_TIMESPAN);
            // FillBehavior.Stop is used here for the same reason as in the zoom animation:
            // scrollAnimationClock_Completed makes the end value permanent.
            doubleAnimation.FillBehavior = FillBehavior.Stop;

            // At most one scroll animation per axe core exists. A new request stops the previous
            // clock, removes its reverse entry and handler, and takes over from its target.
            if (m_scrollAnimationDict.ContainsKey(a_AxeCore))
            {
                AnimationClock oldClock = m_scrollAnimationDict[a_AxeCore];
                oldClock.Controller.Stop();
                oldClock.Completed -= scrollAnimationClock_Completed;
                m_reverseScrollAnimationDict.Remove(oldClock);
            }

            AnimationClock clock = doubleAnimation.CreateClock();
            m_scrollAnimationDict[a_AxeCore] = clock;
            m_reverseScrollAnimationDict[clock] = a_AxeCore;
            clock.Completed += scrollAnimationClock_Completed;
            // Overrides currentMin while the clock runs. Reading currentMin during the animation
            // gives the animated value, not the target.
            a_AxeCore.ApplyAnimationClock(CAxeCore.currentMinProperty, clock);
        }

        /// <summary>
        /// Ends a running scroll animation of the axe core at its target, so that a scroll without
        /// animation builds on that target and is not undone when the animation would have ended.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to stop.</param>
        /// <returns>The current min the axe core was scrolling to.</returns>
        private double stopScrollAnimation(CAxeCore a_AxeCore)
        {
            double targetMin = getAnimatedCurrentMin(a_AxeCore);

            if (m_scrollAnimationDict.ContainsKey(a_AxeCore))
            {
                // A stopped clock does not raise Completed, so the entries are removed here.
                AnimationClock clock = m_scrollAnimationDict[a_AxeCore];
                clock.Controller.Stop();
                m_scrollAnimationDict.Remove(a_AxeCore);
                m_reverseScrollAnimationDict.Remove(clock);
                a_AxeCore.ApplyAnimationClock(CAxeCore.currentMinProperty, null);
            }

            return targetMin;
        }

        /// <summary>
        /// Helper routine to catch the end animation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scrollAnimationClock_Completed(object sender, EventArgs e)
        {
            AnimationClock clock = sender as AnimationClock;

            CAxeCore a = m_reverseScrollAnimationDict[clock];

            m_reverseScrollAnimationDict.Remove(clock);
            m_scrollAnimationDict.Remove(a);

            // Commits the final minimum as the base value. Without this, the axis would snap back
            // to its pre-animation minimum when the clock stops.
            a.currentMin = ((DoubleAnimation)clock.Timeline).To.Value;
        }



        #region Public AutoZooms

        /// <summary>
        /// Zooms to the maximum zoom extend and scroll position of all axes.
        /// </summary>
        /// <param name="a_bAnimate">Animate the movement.</param>
        public void zoomMax(bool a_bAnimate)
        {

            if (XAxes.Count > 0)
            {
                // Only the core set of the first axe's type is needed. getAxeCoresArray returns
                // every distinct core of that type.
                zoomMaxAxeCoreList(getAxeCoresArray(XAxes[0].axeCore), a_bAnimate);
            }
            if (YAxes.Count > 0)
            {
                zoomMaxAxeCoreList(getAxeCoresArray(YAxes[0].axeCore), a_bAnimate);
            }
        }

        /// <summary>
        /// Zoom the x axes to 1:1 display and the y axes to 1:1 display.
        /// </summary>
        /// <param name="a_bAnimate">Should the animation displayed.</param>
        public void zoomAllAxesDefault(bool a_bAnimate)
        {
            if (XAxes.Count > 0)
            {
                CAxeCore[] axes = getAxeCoresArray(XAxes[0].axeCore);
                zoom11AxeCoreList(axes, a_bAnimate);
            }

            if (YAxes.Count > 0)
            {
                CAxeCore[] axes = getAxeCoresArray(YAxes[0].axeCore);
                zoom11AxeCoreList(axes, a_bAnimate);
            }
        }

        /// <summary>
        /// Zoom and scroll all axis to the content of the axes.
        /// </summary>
        /// <param name="a_bAnimate">Should the animation displayed.</param>
        public void zoomAllAxesToContent(bool a_bAnimate, bool a_bXAxes = true, bool a_bYAxes = true)
        {
            if (a_bXAxes && (XAxes.Count > 0))
            {
                CAxeCore[] axes = getAxeCoresArray(XAxes[0].axeCore);
                zoomToContentAxeCoreList(axes, a_bAnimate, false);
            }

            if (a_bYAxes && (YAxes.Count > 0))
            {
                CAxeCore[] axes = getAxeCoresArray(YAxes[0].axeCore);
                zoomToContentAxeCoreList(axes, a_bAnimate, true);
            }
        }

        /// <summary>
        /// Zooms the delivered axes to their default minimum and range.
        /// </summary>
        /// <param name="a_axeCores">The axes to zoom at default.</param>
        /// <param name="a_bAnimate">Should the animation displayed.</param>
        private void zoom11AxeCoreList(IList<CAxeCore> a_axeCores, bool a_bAnimate)
        {

            foreach (CAxeCore a in a_axeCores)
            {
                // NaN defaults mean the core has no default for that value, so it is left
                // unchanged.
                if (!Double.IsNaN(a.defaultMin))
                {
                    if (a_bAnimate)
                    {
                        scrollAxeCoreAnimated(a, a.defaultMin);
                    }
                    else
                    {
                        a.currentMin = a.defaultMin;
                    }
                }

                if (!Double.IsNaN(a.defaultRange))
                {
                    if (a_bAnimate)
                    {
                        double animRange = getAnimatedCurrentRange(a);
                        // The factor is relative to the animated range, so the target range equals
                        // defaultRange even during a running zoom.
                        zoomAxeCoreAnimated(a, a.defaultRange / animRange);
                    }
                    else
                    {
                        a.currentRange = a.defaultRange;
                    }
                }

            }

        }

        /// <summary>
        /// Zooms the delivered axes to the maximum of the axes. Usefull for deliver the entire dataset.
        /// </summary>
        /// <param name="a_axeCores">The axes to zoom MAX.</param>
        /// <param name="a_bAnimate">Should the animation displayed.</param>
        private void zoomMaxAxeCoreList(IList<CAxeCore> a_axeCores, bool a_bAnimate)
        {
            foreach (CAxeCore a in a_axeCores)
            {

                if (a_bAnimate)
                {
                    // Scroll and zoom targets are both absolute here, so their order does not
                    // matter. The result is the full absolute window.
                    scrollAxeCoreAnimated(a, a.absoluteMin);
                    double animRange = getAnimatedCurrentRange(a);
                    zoomAxeCoreAnimated(a, a.absoluteRange / animRange);
                }
                else
                {
                    a.currentMin = a.absoluteMin;
                    a.currentRange = a.absoluteRange;
                }
            }
        }

        /// <summary>
        /// Zooms the delivered axes to the content of the axes.
        /// </summary>
        /// <param name="a_axeCores">The axes to zoom to content.</param>
        /// <param name="a_bAnimate">Should the animation displayed.</param>
        /// <param name="a_bYAxes">Are it y axes.</param>
        private void zoomToContentAxeCoreList(IList<CAxeCore> a_axeCores, bool a_bAnimate, bool a_bYAxes)
        {

            IList<IValueTableGraph> pointGraphs = getPointGraphs();

            double[] min = new double[a_axeCores.Count];
            double[] max = new double[a_axeCores.Count];
            // Set for an axe where no point was found; such an axe gets no new range.
            bool[] noPointsFound = new bool[a_axeCores.Count];

            for (int i = 0; i < a_axeCores.Count; i++)
            {
                CAxeCore currentAxeCore = a_axeCores[i];

                noPointsFound[i] = false;

                // The sentinels start inverted. If no visible point is found, min stays at least
                // as large as max.
                double currentMin = double.MaxValue;
                double currentMax = double.MinValue;

                foreach (IValueTableGraph graph in pointGraphs)
                {
                    if (graph.IsVisible)
                    {

                        // Only visible graphs bound to this core on the requested axis type
                        // contribute points.
                        if (!(a_bYAxes && (graph.yAxeCore == currentAxeCore))
                            && !(!a_bYAxes && (graph.xAxeCore == currentAxeCore))
                            )
                        {
                            continue;
                        }

                        for (int p = 0; p < graph.pointCount; p++)
                        {
                            IValueTablePoint point = graph.getPoint(p);

                            if (point.isVisible)
                            {
                                double pointValue = a_bYAxes ? point.y : point.x;
                                if (pointValue < currentMin)
                                {
                                    currentMin = pointValue;
                                }
                                if (pointValue > currentMax)
                                {
                                    currentMax = pointValue;
                                }
                            }
                        }
                    }

                }

                // True only when no visible point was found. Such a core is skipped and keeps its
                // current view; points that all share one value are widened below.
                if (currentMin > currentMax)
                {
                    noPointsFound[i] = true;
                    continue;
                }

                double range = currentMax - currentMin;

                // Adds 5 % padding on each side. Example: points 10..30 give a range of 20 and a
                // window of 9..31.
                currentMin -= range * 0.05;
                currentMax += range * 0.05;

                if (currentMin < currentAxeCore.absoluteMin)
                {
                    currentMin = currentAxeCore.absoluteMin;
                }
                if (currentMax > currentAxeCore.absoluteMax)
                {
                    currentMax = currentAxeCore.absoluteMax;
                }

                if ((currentMax - currentMin) < currentAxeCore.minimumRange)
                {
                    // Each side is widened by minimumRange / 1.9, about 1.05 times minimumRange in
                    // total, then shifted back inside the absolute limits.
                    currentMax += currentAxeCore.minimumRange / 1.9;
                    currentMin -= currentAxeCore.minimumRange / 1.9;
                    if (currentMin < currentAxeCore.absoluteMin)
                    {
                        double diff = currentAxeCore.absoluteMin - currentMin;
                        currentMin += diff;
                        currentMax += diff;
                    }

                    if (currentMax > currentAxeCore.absoluteMax)
                    {
                        double diff = currentMax - currentAxeCore.absoluteMax;
                        currentMin -= diff;
                        currentMax -= diff;
                    }
                }

                // Converts the window into fractions of the current view, where 0 is currentMin
                // and 1 is currentMax. This lets locked cores with different scales be combined.
                min[i] = (currentMin - currentAxeCore.currentMin) / currentAxeCore.currentRange;
                max[i] = (currentMax - currentAxeCore.currentMin) / currentAxeCore.currentRange;
            }

            // When locked, all cores with points get one common fractional window. This is the
            // union of their windows, clipped to the absolute limits of each core.
            if (a_bYAxes ? toolbar.areYAxesLocked : toolbar.areXAxesLocked)
            {
                double globalMin = double.PositiveInfinity;
                double globalMax = double.NegativeInfinity;

                for (int i = 0; i < a_axeCores.Count; i++)
                {
                    if (!noPointsFound[i])
                    {
                        globalMin = Math.Min(globalMin, min[i]);
                        globalMax = Math.Max(globalMax, max[i]);
                    }
                }

                // No core has any visible point, so no axis is changed.
                if (globalMax == double.NegativeInfinity)
                {
                    //no points were found.
                    return;
                }

                for (int i = 0; i < a_axeCores.Count; i++)
                {
                    if (!noPointsFound[i])
                    {
                        CAxeCore currentAxeCore = a_axeCores[i];

                        // Absolute limits of this core expressed in the same fractional scale: 0
                        // and 1 are the current view edges.
                        double fCurrentMax = 1 + (currentAxeCore.absoluteMax - currentAxeCore.currentMax) / currentAxeCore.currentRange;
                        double fCurrentMin = (currentAxeCore.absoluteMin - currentAxeCore.currentMin) / currentAxeCore.currentRange;

                        if (fCurrentMax < globalMax)
                        {
                            globalMax = fCurrentMax;
                        }
                        if (fCurrentMin > globalMin)
                        {
                            globalMin = fCurrentMin;
                        }
                    }
                }

                for (int i = 0; i < a_axeCores.Count; i++)
                {
                    if (!noPointsFound[i])
                    {
                        min[i] = globalMin;
                        max[i] = globalMax;
                    }
                }
            }

            for (int i = 0; i < a_axeCores.Count; i++)
            {
                if (!noPointsFound[i])
                {
                    CAxeCore currentAxeCore = a_axeCores[i];

                    // Turns the fractions back into values on this core's current view. Example:
                    // min 0, range 100 and fractions 0.1..0.6 give newMin 10 and range 50.
                    double newMin = min[i] * currentAxeCore.currentRange + currentAxeCore.currentMin;
                    double newRange = (max[i] - min[i]) * currentAxeCore.currentRange;

                    if (a_bAnimate)
                    {
                        scrollAxeCoreAnimated(currentAxeCore, newMin);
                        double animRange = getAnimatedCurrentRange(currentAxeCore);
                        zoomAxeCoreAnimated(currentAxeCore, newRange / animRange);
                    }
                    else
                    {
                        currentAxeCore.currentMin = newMin;
                        currentAxeCore.currentRange = newRange;
                    }
                }
            }
        }

        /// <summary>
        /// Returns all point graphs.
        /// </summary>
        /// <returns>All graphs implementing IValueTableGraph.</returns>
        private IList<IValueTableGraph> getPointGraphs()
        {
            List<IValueTableGraph> pointGraphs = new List<IValueTableGraph>();

            // Graphs are collected from both the background and the foreground panel. Children
            // that do not implement IValueTableGraph are ignored.
            foreach (UIElement element in backgroundMainGraphPanel.Children)
            {
                if (element is IValueTableGraph)
                {
                    pointGraphs.Add((IValueTableGraph)element);
                }
            }

            foreach (UIElement element in foregroundMainGraphPanel.Children)
            {
                if (element is IValueTableGraph)
                {
                    pointGraphs.Add((IValueTableGraph)element);
                }
            }

            return pointGraphs;
        }

        #endregion AutoZooms
    }
}
