/*
 * Base class for an axis control. It holds a CAxeCore and reaches its values through forwarding
 * properties, and it reacts to the toolbar of the CIGfWPF host it is attached to. Once the
 * internal hostingLanroDor setter has run, toolbar toggle and lock events, mouse moves and button
 * presses all lead to updateCursor. That method picks a cursor from the active tool and from what
 * the host reports as possible for this axe. Cursor images come through loadCursor from one
 * dictionary shared by every instance. Scroll bar events and a left click in select mode are
 * passed to the host, for scrolling or for the modal edit dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IXRIRIO.LanroDor {
    public abstract class CAxe : UserControl {
        public static readonly DependencyProperty axeCoreProperty;
        public static readonly DependencyProperty isArrowVisibleProperty;
        public static readonly DependencyProperty axeScrollModeProperty;
        public static readonly DependencyProperty keepScalesSmallProperty;
        public static readonly DependencyProperty hostingLanroDorProperty;
        private static readonly DependencyPropertyKey hostingLanroDorPropertyKey;
        public static readonly RoutedEvent axeUnlockedEvent;
        public static readonly RoutedEvent axeLockedEvent;
        /// <summary>
        /// Runs before any instance exists, so m_cursorDict is ready before the first loadCursor
        /// call. Both routed events use the Direct strategy, so only handlers attached to this
        /// element itself receive axeLocked and axeUnlocked.
        /// </summary>
        static CAxe() {
            axeUnlockedEvent = EventManager.RegisterRoutedEvent("axeUnlocked", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(CAxe));
            axeLockedEvent = EventManager.RegisterRoutedEvent("axeLocked", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(CAxe));
            m_cursorDict = new Dictionary<string, System.Windows.Input.Cursor>();

            // Replacing axeCore invalidates measure, arrange and render of this control and of its
            // parent. It defaults to null, and every forwarding property below needs it set.
            axeCoreProperty = DependencyProperty.Register("axeCore", typeof(CAxeCore), typeof(CAxe),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender
                )
            );

            isArrowVisibleProperty = DependencyProperty.Register("isArrowVisible", typeof(bool), typeof(CAxe),
                new FrameworkPropertyMetadata(
                    true,
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

            keepScalesSmallProperty = DependencyProperty.Register("keepScalesSmall", typeof(bool), typeof(CAxe),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

            axeScrollModeProperty = DependencyProperty.Register("axeScrollMode", typeof(TAxeScrollMode), typeof(CAxe),
                new FrameworkPropertyMetadata(
                    TAxeScrollMode.Mark,
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

            // Registered read-only: any caller can read hostingLanroDor, but only code holding the
            // key can change it, which here means the internal setter.
            hostingLanroDorPropertyKey = DependencyProperty.RegisterReadOnly("hostingLanroDor", typeof(CIGfWPF), typeof(CAxe), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
            hostingLanroDorProperty = hostingLanroDorPropertyKey.DependencyProperty;
        }

        #region properties
        public CAxeCore axeCore {
            get { return (CAxeCore)GetValue(axeCoreProperty); }
            set { SetValue(axeCoreProperty, value); }
        }

        public Boolean isArrowVisible {
            get { return (Boolean)GetValue(isArrowVisibleProperty); }
            set { SetValue(isArrowVisibleProperty, value); }
        }

        public Boolean keepScalesSmall {
            get { return (Boolean)GetValue(keepScalesSmallProperty); }
            set { SetValue(keepScalesSmallProperty, value); }
        }

        public TAxeScrollMode axeScrollMode {
            get { return (TAxeScrollMode)GetValue(axeScrollModeProperty); }
            set { SetValue(axeScrollModeProperty, value); }
        }

        /// <summary>
        /// Joins axeName and axeUnit. Name "Time" with unit "s" gives "Time [s]", an empty name
        /// with unit "s" gives "[s]", and an empty unit returns axeName unchanged.
        /// </summary>
        public String axeTitle {
            get {
                String result = axeName;

                // A unit equal to "¶" is treated like an empty one, so no brackets are added for
                // it.
                if (!string.IsNullOrEmpty(axeUnit) && axeUnit != "¶") {
                    if (!string.IsNullOrEmpty(result)) {
                        result += " ";
                    }
                    result += "[" + axeUnit + "]";
                }

                return result;
            }
        }
        #endregion properties

        #region cursors

        #region static load
        /// <summary>
        /// Shared by all instances and keyed by URI, so each cursor resource is read once per
        /// process.
        /// </summary>
        private static Dictionary<String, Cursor> m_cursorDict;

        protected Cursor loadCursor(string a_strUri) {
            // The lookup and the Add sit under one lock, so two threads cannot both miss the same
            // key and then have the second Add throw on a duplicate.
            lock (m_cursorDict) {
                if (m_cursorDict.ContainsKey(a_strUri)) {
                    return m_cursorDict[a_strUri];
                }

                // The URI must name a resource that Application.GetResourceStream can resolve,
                // such as a pack URI.
                Cursor result = new Cursor(Application.GetResourceStream(new Uri(a_strUri)).Stream);
                m_cursorDict.Add(a_strUri, result);
                return result;
            }
        }
        #endregion static load

        /// <summary>
        /// These are the four cursors updateCursor chooses among: move with the button up, move
        /// with it down, zoom in and zoom out.
        /// </summary>
        protected Cursor m_moveCursor;
        protected Cursor m_moveCursorPressed;
        protected Cursor m_zoomInCursor;
        protected Cursor m_zoomOutCursor;
        #endregion cursors

        public CIGfWPF hostingLanroDor {
            get { return (CIGfWPF)GetValue(hostingLanroDorProperty); }
            // Detaching from the previous host first means that setting the same host twice leaves
            // one subscription per event, not two.
            internal set {
                if (hostingLanroDor != null) {
                    hostingLanroDor.toolbar.toggleChangedEvent -= toolbar_toggleChanged;
                    hostingLanroDor.toolbar.xLockedChangedEvent -= toolbar_xLockedChangedEvent;
                    hostingLanroDor.toolbar.yLockedChangedEvent -= toolbar_yLockedChangedEvent;
                }

                SetValue(hostingLanroDorPropertyKey, value);
                value.toolbar.toggleChangedEvent += toolbar_toggleChanged;
                value.toolbar.xLockedChangedEvent += toolbar_xLockedChangedEvent;
                value.toolbar.yLockedChangedEvent += toolbar_yLockedChangedEvent;
                // Applies the new host's tool state to the cursor right away, without waiting for
                // the next mouse move.
                updateCursor();
            }
        }

        /// <summary>
        /// Virtual so derived axes can add handling for a lock change on their own kind, such as
        /// raising axeLocked through raiseAxeLockEvent.
        /// </summary>
        protected virtual void toolbar_xLockedChangedEvent(object sender, EventArgs e) {
            updateCursor();
        }

        protected virtual void toolbar_yLockedChangedEvent(object sender, EventArgs e) {
            updateCursor();
        }

        /// <summary>
        /// Raises axeLocked or axeUnlocked after the toolbar's lock for this axe's kind changed.
        /// </summary>
        protected void raiseAxeLockEvent(bool a_bLocked) {
            RaiseEvent(new RoutedEventArgs(a_bLocked ? axeLockedEvent : axeUnlockedEvent));
        }

        void toolbar_toggleChanged(object sender, EventArgs e) {
            updateCursor();
        }

        /// <summary>
        /// Starts from the arrow and runs the tool checks in order, and a later match overrides an
        /// earlier one. So if several toolbar toggles are checked at once, select beats zoom out,
        /// zoom out beats zoom in, and zoom in beats move.
        /// </summary>
        protected void updateCursor() {

            Cursor newCursor = Cursors.Arrow;

            // Without a host the cursor stays as it is, rather than being reset to the arrow.
            if (hostingLanroDor == null) return;
            if (hostingLanroDor.toolbar.isMoveChecked) {
                // The move cursor is shown only if the host reports the axe can scroll. Otherwise
                // the arrow signals that dragging would do nothing.
                if (hostingLanroDor.getMaxPossibleScrollExtend(axeCore, false).isScrollable) {
                    // Reads the live button state, which is why the mouse down, up and move
                    // overrides all call updateCursor.
                    if (Mouse.LeftButton == MouseButtonState.Pressed) {
                        newCursor = m_moveCursorPressed;
                    }
                    else {
                        newCursor = m_moveCursor;
                    }
                }
            }

            if (hostingLanroDor.toolbar.isZoomInChecked) {
                if (hostingLanroDor.isZoomInPossible(axeCore)) {
                    newCursor = m_zoomInCursor;
                }
            }

            if (hostingLanroDor.toolbar.isZoomOutChecked) {
                if (hostingLanroDor.isZoomOutPossible(axeCore)) {
                    newCursor = m_zoomOutCursor;
                }
            }

            // Select mode shows the hand only when the host allows the edit dialog, which matches
            // the condition in OnMouseLeftButtonUp.
            if (hostingLanroDor.toolbar.isSelectChecked && hostingLanroDor.allowEditAxeDialog) {
                newCursor = Cursors.Hand;
            }

            // Skips the assignment when the cursor is unchanged, since this runs on every mouse
            // move.
            if (Cursor != newCursor) {
                Cursor = newCursor;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            updateCursor();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            updateCursor();

            // The cursor is refreshed before this check. The dialog then edits axeCore directly
            // and is owned by the application's main window.
            if (hostingLanroDor != null && hostingLanroDor.toolbar.isSelectChecked && hostingLanroDor.allowEditAxeDialog) {
                CEditAxeCoreDlg editAxeDlg = new CEditAxeCoreDlg(hostingLanroDor.rm, axeCore);
                editAxeDlg.Owner = Application.Current.MainWindow;

                // ShowDialog blocks until the dialog closes, so this handler returns only after
                // the edit is finished.
                editAxeDlg.ShowDialog();
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            updateCursor();
        }

        /// <summary>
        /// The scroll bar's drag, arrows and track clicks scroll through the host, as the scroll
        /// mark and the mouse do, so that the lock applies: a track click moves one view, an arrow
        /// a tenth of it. The bar then shows where the axe really is.
        /// </summary>
        protected void scrollBar_Scroll(object sender, ScrollEventArgs e) {
            // With no host, a scroll does nothing to the axe.
            if (hostingLanroDor == null) return;
            double newCurrentMin = e.NewValue;
            // Thumb drags use the bar's own NewValue. Arrows and track clicks step from currentMin
            // instead: with currentMin 100 and currentRange 50, SmallIncrement gives 105 and
            // LargeDecrement gives 50.
            switch (e.ScrollEventType) {
                case ScrollEventType.SmallDecrement: newCurrentMin = currentMin - currentRange / 10; break;
                case ScrollEventType.SmallIncrement: newCurrentMin = currentMin + currentRange / 10; break;
                case ScrollEventType.LargeDecrement: newCurrentMin = currentMin - currentRange; break;
                case ScrollEventType.LargeIncrement: newCurrentMin = currentMin + currentRange; break;
            }
            // The sender must be a ScrollBar whose Value is data-bound, because the next line
            // reads that binding to pull back the position the host actually applied.
            hostingLanroDor.scrollAxeCore(axeCore, newCurrentMin, false, false);
            ((ScrollBar)sender).GetBindingExpression(RangeBase.ValueProperty).UpdateTarget();
        }

        #region convenience properties

        /// <summary>
        /// Each property here forwards to axeCore, so it throws NullReferenceException while
        /// axeCore is null.
        /// </summary>
        public double absoluteRange {
            get { return axeCore.absoluteRange; }
            set { axeCore.absoluteRange = value; }
        }

        public double absoluteMin {
            get { return axeCore.absoluteMin; }
            set { axeCore.absoluteMin = value; }
        }

        public double currentRange {
            get { return axeCore.currentRange; }
            set { axeCore.currentRange = value; }
        }

        public double currentMin {
            get { return axeCore.currentMin; }
            set { axeCore.currentMin = value; }
        }

        public double minimumRange {
            get { return axeCore.minimumRange; }
            set { axeCore.minimumRange = value; }
        }

        public double defaultMin {
            get { return axeCore.defaultMin; }
            set { axeCore.defaultMin = value; }
        }

        public double defaultRange {
            get { return axeCore.defaultRange; }
            set { axeCore.defaultRange = value; }
        }

        #endregion convenience properties

        #region more convenience properties

        /// <summary>
        /// The name and unit are stored on axeCore too, and axeTitle reads them from there.
        /// </summary>
        public String axeName {
            get { return axeCore.axeName; }
            set { axeCore.axeName = value; }
        }

        public String axeUnit {
            get { return axeCore.axeUnit; }
            set { axeCore.axeUnit = value; }
        }
        #endregion more convenience properties

    }
}
