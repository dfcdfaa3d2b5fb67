/*
 * Base class for graph-panel content that is bound to an x and a y CAxeCore and must be redrawn
 * when either axe's shown window changes. While the element is visible, it listens to currentMin,
 * currentRange and calculatedScales on both axe cores through
 * DependencyPropertyDescriptor.AddValueChanged. Each change calls InvalidateVisual, so the derived
 * OnRender runs again. Becoming hidden removes those listeners, and replacing an axe core while
 * visible moves them from the old core to the new one.
 */
using System;

using System.Windows;
using System.ComponentModel;

namespace IXRIRIO.LanroDor {
    public class CAxeBoundGraphPanelContent : CMainGraphPanelContent {
        public static readonly DependencyProperty xAxeCoreProperty;
        public static readonly DependencyProperty yAxeCoreProperty;
        static CAxeBoundGraphPanelContent() {
            // Both axe properties share one change callback, which only moves listeners; the
            // metadata itself sets no layout or render flag.
            xAxeCoreProperty = DependencyProperty.Register("xAxeCore", typeof(CAxeCore), typeof(CAxeBoundGraphPanelContent),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, axeCoreChanged));

            yAxeCoreProperty = DependencyProperty.Register("yAxeCore", typeof(CAxeCore), typeof(CAxeBoundGraphPanelContent),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, axeCoreChanged));
        }

        public CAxeBoundGraphPanelContent() {
            // Listeners are tied to visibility, so hidden content does no redraw work when an axe
            // changes.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(CAxeBoundGraphPanelContent_IsVisibleChanged);

        }

        private void CAxeBoundGraphPanelContent_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            DependencyPropertyDescriptor dpdMin = DependencyPropertyDescriptor.FromProperty(CAxeCore.currentMinProperty,
                    typeof(CAxeCore));

            DependencyPropertyDescriptor dpdRange = DependencyPropertyDescriptor.FromProperty(CAxeCore.currentRangeProperty,
                    typeof(CAxeCore));

            DependencyPropertyDescriptor dpdScales = DependencyPropertyDescriptor.FromProperty(CAxeCore.calculatedScalesProperty,
                    typeof(CAxeCore));


            // Subscribes to whichever cores are set at this moment; a null axe core is skipped and
            // gets no listener.
            if (IsVisible) {
                if (xAxeCore != null) {
                    dpdMin.AddValueChanged(xAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdRange.AddValueChanged(xAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdScales.AddValueChanged(xAxeCore, axeCoreVisibleImportantPropertyChanged);
                }
                if (yAxeCore != null) {
                    dpdMin.AddValueChanged(yAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdRange.AddValueChanged(yAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdScales.AddValueChanged(yAxeCore, axeCoreVisibleImportantPropertyChanged);
                }
            }
            else {
                // Hidden again: removes the same handler from the cores currently set. This pairs
                // with the adds above as long as the cores were not swapped in between while
                // visible.
                if (xAxeCore != null) {
                    dpdMin.RemoveValueChanged(xAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdRange.RemoveValueChanged(xAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdScales.RemoveValueChanged(xAxeCore, axeCoreVisibleImportantPropertyChanged);
                }
                if (yAxeCore != null) {
                    dpdMin.RemoveValueChanged(yAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdRange.RemoveValueChanged(yAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdScales.RemoveValueChanged(yAxeCore, axeCoreVisibleImportantPropertyChanged);
                }
            }
        }

        /// <summary>
        /// Forwards both old and new values, so the instance method can detach from the old core
        /// before attaching to the new one.
        /// </summary>
        private static void axeCoreChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((CAxeBoundGraphPanelContent)d).onAxeCoreChanged(e.OldValue as CAxeCore, e.NewValue as CAxeCore);
        }
        /// <summary>
        /// While hidden nothing is done here; the next IsVisibleChanged to true subscribes whatever
        /// cores are set by then.
        /// </summary>
        private void onAxeCoreChanged(CAxeCore a_oldAxeCore, CAxeCore a_newAxeCore) {
            if (IsVisible) {
                DependencyPropertyDescriptor dpdMin = DependencyPropertyDescriptor.FromProperty(CAxeCore.currentMinProperty,
                     typeof(CAxeCore));

                DependencyPropertyDescriptor dpdRange = DependencyPropertyDescriptor.FromProperty(CAxeCore.currentRangeProperty,
                        typeof(CAxeCore));

                DependencyPropertyDescriptor dpdScales = DependencyPropertyDescriptor.FromProperty(CAxeCore.calculatedScalesProperty,
                            typeof(CAxeCore));
                if (a_oldAxeCore != null) {
                    dpdMin.RemoveValueChanged(a_oldAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdRange.RemoveValueChanged(a_oldAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdScales.RemoveValueChanged(a_oldAxeCore, axeCoreVisibleImportantPropertyChanged);
                }

                if (a_newAxeCore != null) {
                    dpdMin.AddValueChanged(a_newAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdRange.AddValueChanged(a_newAxeCore, axeCoreVisibleImportantPropertyChanged);
                    dpdScales.AddValueChanged(a_newAxeCore, axeCoreVisibleImportantPropertyChanged);
                }
            }
        }
        /// <summary>
        /// Any of the three watched values changing on either axe triggers a redraw.
        /// </summary>
        private void axeCoreVisibleImportantPropertyChanged(object sender, EventArgs args) {
            InvalidateVisual();
        }


        public CAxeCore xAxeCore {
            get { return (CAxeCore)GetValue(xAxeCoreProperty); }
            set { SetValue(xAxeCoreProperty, value); }
        }

        public CAxeCore yAxeCore {
            get { return (CAxeCore)GetValue(yAxeCoreProperty); }
            set { SetValue(yAxeCoreProperty, value); }
        }
    }
}
