using System;
using System.Collections.Generic;
using System.Windows;

using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Partial class of the WPF control
    /// CIGfWPF
    /// </summary>
    public partial class CIGfWPF : System.Windows.Controls.UserControl
    {

        #region Dependency Properties

        /// <summary>
        /// Dependency property for the comment property
        /// </summary>
        public static readonly DependencyProperty commentProperty =
            DependencyProperty.Register("comment",
                                        typeof(string),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Dependency property for the isLegendAreaResizeable property
        /// </summary>
        public static readonly DependencyProperty isLegendAreaResizeableProperty =
            DependencyProperty.Register("isLegendAreaResizeable",
                                        typeof(bool),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Dependency property for the isLegendAreaVisible property
        /// </summary>
        public static readonly DependencyProperty isLegendAreaVisibleProperty =
            DependencyProperty.Register("isLegendAreaVisible",
                                        typeof(bool),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Dependency property for the legendAreaWidth property
        /// </summary>
        public static readonly DependencyProperty legendAreaWidthProperty =
            DependencyProperty.Register("legendAreaWidth",
                                        typeof(GridLength),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(new GridLength(1.0, GridUnitType.Star)));

        /// <summary>
        /// Dependency property for the graphAspectRatio property
        /// </summary>
        public static readonly DependencyProperty graphAspectRatioProperty =
            DependencyProperty.Register("graphAspectRatio",
                                        typeof(Double),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(Double.NaN,
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Dependency property for the isIsotrope property
        /// </summary>
        public static readonly DependencyProperty isIsotropeProperty =
            DependencyProperty.Register("isIsotrope",
                                        typeof(Boolean),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange));


        /// <summary>
        /// Dependency property for the allowEditAxeDialog property
        /// </summary>
        public static readonly DependencyProperty allowEditAxeDialogProperty =
            DependencyProperty.Register("allowEditAxeDialog",
                                        typeof(Boolean),
                                        typeof(CIGfWPF),
                                        new FrameworkPropertyMetadata(true));



        #endregion Dependency Properties

        #region Public Properties

        /// <summary>
        /// User comment string of the control.
        /// </summary>
        public string comment
        {
            get
            {
                return (string)GetValue(commentProperty);
            }
            set
            {
                SetValue(commentProperty, value);
            }
        }

        /// <summary>
        /// The user can swith between YAxe legend and graph or graph and title of the graph for control panel on top of the grap.
        /// </summary>
        public bool isLegendAreaResizeable
        {
            get
            {
                return (bool)GetValue(isLegendAreaResizeableProperty);
            }
            set
            {
                SetValue(isLegendAreaResizeableProperty, value);
            }
        }

        /// <summary>
        /// YAxe legend are visible
        /// </summary>
        public bool isLegendAreaVisible
        {
            get
            {
                return (bool)GetValue(isLegendAreaVisibleProperty);
            }
            set
            {
                SetValue(isLegendAreaVisibleProperty, value);
            }
        }

        /// <summary>
        /// isotrope display
        /// </summary>
        public bool isIsotrope
        {
            get
            {
                return (bool)GetValue(isIsotropeProperty);
            }
            set
            {
                SetValue(isIsotropeProperty, value);
            }
        }

        /// <summary>
        /// The width of the legend area.
        /// </summary>
        public GridLength legendAreaWidth
        {
            get
            {
                return (GridLength)GetValue(legendAreaWidthProperty);
            }
            set
            {
                SetValue(legendAreaWidthProperty, value);
            }
        }

        /// <summary>
        /// The axe edit dialog is allowed
        /// </summary>
        public bool allowEditAxeDialog
        {
            get
            {
                return (bool)GetValue(allowEditAxeDialogProperty);
            }
            set
            {
                SetValue(allowEditAxeDialogProperty, value);
            }
        }

        /// <summary>
        /// The current language of the control as name
        /// </summary>
        public string language
        {
            get
            {
                return rm.currentLanguage;
            }
            set
            {
                // The resource manager switches language first, so the layout manager and toolbar
                // read the new texts when they refresh.
                rm.setLanguage(value);
                m_ctrlLayoutManager.updateLanguage();
                m_ctrlToolBar.updateLanguage(rm);
            }
        }

        #endregion Public Properties

        #region Readonly Controls

        /// <summary>
        /// The current language resource manager of the control.
        /// </summary>
        internal CWPFLanguageResourceManager rm
        {
            get
            {
                return m_rm;
            }
        }

        #endregion Readonly Controls

        #region Variables

        /// <summary>
        /// The current language resource manager.
        /// </summary>
        private CWPFLanguageResourceManager m_rm;

        #endregion Variables

        #region Defaults

        /// <summary>
        /// Constructor
        /// </summary>
        public CIGfWPF()
        {
            //Load the GUI initials
            InitializeComponent();

            // The control is its own data context, so XAML bindings resolve against its dependency
            // properties such as comment.
            this.DataContext = this;

            //Initialise the language resource
            m_rm = new CWPFLanguageResourceManager("LanroDorLanguages.xml");

            //Register for the toolbar events.
            m_ctrlToolBar.zoom11ClickedEvent += m_ctrlToolBar_zoom11ClickedEvent;
            // Must come after InitializeComponent, which assigns m_ctrlToolBar.
            m_ctrlToolBar.fitToSizeClickedEvent += m_ctrlToolBar_fitToSizeClickedEvent;
            m_ctrlToolBar.zoomToSizeClickedEvent += m_ctrlToolBar_zoomToSizeClickedEvent;

            //Set up the language resources.
            m_ctrlToolBar.updateLanguage(m_rm);
        }

        #endregion Defaults

        #region Internal Routines

        private void m_ctrlToolBar_zoomToSizeClickedEvent(object sender, EventArgs e)
        {
            // The toolbar zoom-to-size button shows the full absolute range of all axes.
            zoomMax(true);
        }

        private void m_ctrlToolBar_zoom11ClickedEvent(object sender, EventArgs e)
        {
            // The 1:1 button restores each core's default minimum and range.
            zoomAllAxesDefault(true);
        }

        private void m_ctrlToolBar_fitToSizeClickedEvent(object sender, EventArgs e)
        {
            // The fit button zooms X and Y to the visible data.
            zoomAllAxesToContent(true);
        }




        #endregion Internal Routines

        #region Public Properties

        /// <summary>
        /// Access to the toolbar
        /// </summary>
        public CToolBarArea toolbar
        {
            get
            {
                return m_ctrlToolBar;
            }
        }


        /// <summary>
        /// Access to the WPF panel for the legend area
        /// </summary>
        public System.Windows.Controls.Panel legendAreaStackPanel
        {
            get
            {
                return m_ctrlLegendPanel;
            }
        }


        /// <summary>
        /// The list of all y axes of the graphPane.
        /// </summary>
        public IList<CYAxe> YAxes
        {
            get
            {
                return m_ctrlLayoutManager.YAxes;
            }
        }


        /// <summary>
        /// The list of all x axes of the graphPane.
        /// </summary>
        public IList<CXAxe> XAxes
        {
            get
            {
                return m_ctrlLayoutManager.XAxes;
            }
        }


        /// <summary>
        /// The element for the title of the graph.
        /// </summary>
        public UIElement titleElement
        {
            get
            {
                return m_ctrlLayoutManager.titleElement;
            }
            set
            {
                m_ctrlLayoutManager.titleElement = value;
            }
        }



        /// <summary>
        /// The aspect ratio of the graph.
        /// </summary>
        public double graphAspectRatio
        {
            get
            {
                return (double)GetValue(graphAspectRatioProperty);
            }
            set
            {
                SetValue(graphAspectRatioProperty, value);
            }
        }

        /// <summary>
        /// Returns an array with all axe cores of the same type (X or Y) as delivered axe core.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check</param>
        /// <returns>The array with the axe cores.</returns>
        private CAxeCore[] getAxeCoresArray(CAxeCore a_AxeCore)
        {
            // Any core that is not bound to a Y axe is treated as an X core.
            if (isYAxeCore(a_AxeCore))
            {
                // Several axes can share one axe core. The hash set removes duplicates, while the
                // list keeps the order of first appearance.
                HashSet<CAxeCore> axeCoreHash = new HashSet<CAxeCore>();
                List<CAxeCore> axeCoreList = new List<CAxeCore>(YAxes.Count);

                foreach (CYAxe a in YAxes)
                {
                    if (!axeCoreHash.Contains(a.axeCore))
                    {
                        axeCoreHash.Add(a.axeCore);
                        axeCoreList.Add(a.axeCore);
                    }
                }

                return axeCoreList.ToArray();
            }
            else
            {
                HashSet<CAxeCore> axeCoreHash = new HashSet<CAxeCore>();
                List<CAxeCore> axeCoreList = new List<CAxeCore>(YAxes.Count);

                foreach (CXAxe a in XAxes)
                {
                    if (!axeCoreHash.Contains(a.axeCore))
                    {
                        axeCoreHash.Add(a.axeCore);
                        axeCoreList.Add(a.axeCore);
                    }
                }

                return axeCoreList.ToArray();
            }
        }

        /// <summary>
        /// Checks if the delivered axe core is linked to a y axe.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns>true if the axe is a y axe</returns>
        private bool isYAxeCore(CAxeCore a_AxeCore)
        {
            // Compares references, so only the exact core instance of a Y axe matches.
            foreach (CYAxe a in YAxes)
            {
                if (a.axeCore == a_AxeCore)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the axes are locked depending if it is a y axe or an x axe.
        /// </summary>
        /// <param name="a_AxeCore">The axe core to check.</param>
        /// <returns>true if all axes of this type are locked</returns>
        private bool areAxesLocked(CAxeCore a_AxeCore)
        {
            if (isYAxeCore(a_AxeCore))
            {
                return toolbar.areYAxesLocked;
            }
            else
            {
                return toolbar.areXAxesLocked;
            }
        }

        /// <summary>
        /// Returns the first x axe definition if available else null.
        /// </summary>
        internal CXAxe firstXAxe
        {
            get
            {
                // Returns null for an empty list, because indexing an empty list would throw.
                if (XAxes.Count == 0)
                {
                    return null;
                }
                return XAxes[0];
            }
        }

        /// <summary>
        /// Returns the first y axe definition if available else null.
        /// </summary>
        internal CYAxe firstYAxe
        {
            get
            {
                if (YAxes.Count == 0)
                {
                    return null;
                }
                return YAxes[0];
            }
        }

        /// <summary>
        /// The background panel for drawing graphs
        /// </summary>
        public CMainGraphPanel backgroundMainGraphPanel
        {
            get
            {
                return m_ctrlLayoutManager.backgroundMainGraphPanel;
            }
            set
            {
                m_ctrlLayoutManager.backgroundMainGraphPanel = value;
            }
        }

        /// <summary>
        /// The foreground panel for drawing graphs
        /// </summary>
        public CMainGraphPanel foregroundMainGraphPanel
        {
            get
            {
                return m_ctrlLayoutManager.foregroundMainGraphPanel;
            }
            set
            {
                m_ctrlLayoutManager.foregroundMainGraphPanel = value;
            }
        }



        #endregion Public Properties
    }
}
