/*
 * Base for graphs hosted in a graph panel, holding drawing and naming dependency properties, an
 * optional legend control and a preview state for renders. A subclass calls renderingOccured after
 * rendering; that marks the graph as in preview, and while the graph is visible a 100 ms
 * dispatcher timer waits for a pause, then clears the flag and forces one more render through
 * invalidateRender. isPreview thus tells rapid repeated renders apart from the settled one that
 * follows. When the hosting panel changes, the legend control is moved from the old host's legend
 * stack panel to the new one.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace IXRIRIO.LanroDor {
	/// <summary>
	/// 
	/// </summary>
	public abstract class CGraph : CAxeBoundGraphPanelContent {
		/// <summary>
		/// Its value carries no meaning; flipping it with AffectsRender is only a way to request a
		/// new render.
		/// </summary>
		private static DependencyProperty toggleRenderProperty = DependencyProperty.Register(
			"toggleRender", typeof(bool), typeof(CGraph),
			new FrameworkPropertyMetadata(
				false, FrameworkPropertyMetadataOptions.AffectsRender
		));

		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty foregroundProperty = DependencyProperty.Register(
		"foreground", typeof(Brush), typeof(CGraph),
		new FrameworkPropertyMetadata(
			Brushes.Black,
			FrameworkPropertyMetadataOptions.AffectsRender
		));

		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty graphNameProperty = DependencyProperty.Register(
			"graphName", typeof(String), typeof(CGraph),
			new FrameworkPropertyMetadata(
				"",
				FrameworkPropertyMetadataOptions.AffectsMeasure |
				FrameworkPropertyMetadataOptions.AffectsArrange |
				FrameworkPropertyMetadataOptions.AffectsRender
		));




		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty graphShortNameProperty = DependencyProperty.Register(
			"graphShortName", typeof(String), typeof(CGraph),
			new FrameworkPropertyMetadata(
				"",
				FrameworkPropertyMetadataOptions.AffectsMeasure |
				FrameworkPropertyMetadataOptions.AffectsArrange |
				FrameworkPropertyMetadataOptions.AffectsRender
		));
		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty fixedXFormatStringProperty = DependencyProperty.Register(
			"fixedXFormatString", typeof(String), typeof(CGraph),
			new FrameworkPropertyMetadata("0.0", FrameworkPropertyMetadataOptions.None));
		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty fixedYFormatStringProperty = DependencyProperty.Register(
			"fixedYFormatString", typeof(String), typeof(CGraph),
			new FrameworkPropertyMetadata("0.0", FrameworkPropertyMetadataOptions.None));


		/// <summary>
		/// 
		/// </summary>
		public String fixedXFormatString {
			get {
				return (string)GetValue(fixedXFormatStringProperty);
			}
			set {
				SetValue(fixedXFormatStringProperty, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public String fixedYFormatString {
			get {
				return (string)GetValue(fixedYFormatStringProperty);
			}
			set {
				SetValue(fixedYFormatStringProperty, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public Type legendItemType {
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_oldPanel"></param>
		protected override void onHostingPanelChanged(CMainGraphPanel a_oldPanel) {
			// The legend control is removed from the old host before the base call, and
			// hostingGraphPanel is read only after it.
			if (a_oldPanel != null && a_oldPanel.hostingLanroDor != null) {
				a_oldPanel.hostingLanroDor.legendAreaStackPanel.Children.Remove(m_ctrlLegendItem);
			}

			base.onHostingPanelChanged(a_oldPanel);

			if (legendItemType == null) {
				return;
			}

			if (hostingGraphPanel != null && hostingGraphPanel.hostingLanroDor != null) {
				if (m_ctrlLegendItem == null) {
					// Built once and reused across hosts; legendItemType must derive from
					// FrameworkElement and have a constructor accepting this graph as its single
					// argument, or creation or the cast fails.
					m_ctrlLegendItem = (FrameworkElement)System.Activator.CreateInstance(
						legendItemType, new Object[] { this }
					);
				}

				hostingGraphPanel.hostingLanroDor.legendAreaStackPanel.Children.Add(m_ctrlLegendItem);
			}
		}


		private bool m_bIsPreview = false;
		private bool m_bRenderIsPreviewChange = false;
		private DateTime m_lastPreviewTime = DateTime.MinValue;
		private static readonly TimeSpan PREVIEW_TIMESPAN = new TimeSpan(0, 0, 0, 0, 100);

		private FrameworkElement m_ctrlLegendItem;
		private DispatcherTimer m_previewTimer;

		/// <summary>
		/// 
		/// </summary>
		public CGraph() {
			IsVisibleChanged += new DependencyPropertyChangedEventHandler(CGraph_IsVisibleChanged);
		}

		/// <summary>
		/// A new timer is created each time the graph becomes visible, and hiding only stops the
		/// current one.
		/// </summary>
		void CGraph_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if (IsVisible) {
				m_previewTimer = new DispatcherTimer(PREVIEW_TIMESPAN, DispatcherPriority.Render,
					previewTimerTick, Dispatcher);
				m_previewTimer.Start();
			} else {
				if (m_previewTimer != null) {
					m_previewTimer.Stop();
				}
			}
		}

		private void previewTimerTick(object a_sender, EventArgs a_args) {
			// Fires only once no render has been reported for more than 100 ms, so the final
			// render comes only after renders pause.
			if (m_bIsPreview && (DateTime.Now - m_lastPreviewTime > PREVIEW_TIMESPAN)) {
				m_bIsPreview = false;

				// Marks the forced render so renderingOccured does not put the graph back into
				// preview for it.
				m_bRenderIsPreviewChange = true;
				invalidateRender();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public Brush foreground {
			get {
				return (Brush)GetValue(foregroundProperty);
			}
			set {
				SetValue(foregroundProperty, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public String graphName {
			get {
				return (String)GetValue(graphNameProperty);
			}
			set {
				SetValue(graphNameProperty, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public String graphShortName {
			get {
				return (String)GetValue(graphShortNameProperty);
			}
			set {
				SetValue(graphShortNameProperty, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		protected void invalidateRender() {
			// Toggling rather than setting true guarantees the value really changes on every call.
			SetValue(toggleRenderProperty, !(bool)GetValue(toggleRenderProperty));
		}

		/// <summary>
		/// 
		/// </summary>
		protected bool isPreview {
			get {
				return m_bIsPreview;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		protected void renderingOccured() {
			// Consumes the marker set by the timer: the settled render leaves isPreview false and
			// does not restart the 100 ms wait.
			if (m_bRenderIsPreviewChange) {
				m_bRenderIsPreviewChange = false;
				return;
			}

			// Any other render counts as activity: isPreview stays true until the timer sees a 100
			// ms pause after this time.
			m_lastPreviewTime = DateTime.Now;
			m_bIsPreview = true;
		}
	}
}
