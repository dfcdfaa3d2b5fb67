/*
 * Lays its children over the whole plot area, draws a thin border, and turns mouse and keyboard
 * input into panning and zooming of the host's first X and Y axes, depending on which toolbar
 * toggle is checked. Setting hostingLanroDor subscribes to the toolbar's toggle event, refreshes
 * the cursor and sends a language update to the registered content children. A left-button press
 * records the start point and, in move mode, the axes' minimums at that moment. Mouse moves then
 * scroll the axes by the drag distance, or, in zoom-in mode, resize a rectangle adorner; the
 * release zooms into that rectangle or, for a click, about the clicked point.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXRIRIO.LanroDor
{
	public class CMainGraphPanel : Panel
	{
		/// <summary>
		/// Filled only through registerChild and unregisterChild, called by the content elements
		/// themselves; updatedLanguage notifies them in registration order.
		/// </summary>
		private List<CMainGraphPanelContent> m_mainGraphPanelContentList = new List<CMainGraphPanelContent>();

		public CMainGraphPanel()
			: base()
		{
			// The cursors are static, so the first panel created loads them from the assembly
			// resources and every later panel reuses them.
			if (m_moveCursor == null)
				m_moveCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/LanroDor;Component/hand.cur")).Stream);
			if (m_moveCursorPressed == null)
				m_moveCursorPressed = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/LanroDor;Component/handPressed.cur")).Stream);
			if (m_zoomInCursor == null)
				m_zoomInCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/LanroDor;Component/ZoomInXP.cur")).Stream);
			if (m_zoomOutCursor == null)
				m_zoomOutCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/LanroDor;Component/ZoomOutXP.cur")).Stream);
			// Needed so Focus() in the zoom-in press succeeds and Ctrl presses reach OnKeyDown and
			// OnKeyUp during a drag.
			Focusable = true;
		}

		/// <summary>
		/// Read-only to outside code: only the internal setter below holds the key needed to change
		/// it.
		/// </summary>
		private static readonly DependencyPropertyKey hostingLanroDorPropertyKey = DependencyProperty.RegisterReadOnly("hostingLanroDor", typeof(CIGfWPF), typeof(CMainGraphPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
		public static readonly DependencyProperty hostingLanroDorProperty = hostingLanroDorPropertyKey.DependencyProperty;

		public CIGfWPF hostingLanroDor
		{
			get { return (CIGfWPF)GetValue(hostingLanroDorProperty); }
			// The handler is removed from the old host's toolbar before the new value is stored,
			// so a panel moved between hosts stops following the old toolbar. Assigning the same
			// host returns early and never adds the handler twice. Assigning null only unhooks and
			// leaves the cursor as it was.
			internal set
			{
				if (hostingLanroDor == value)
					return;
				if (hostingLanroDor != null)
					hostingLanroDor.toolbar.toggleChangedEvent -= toolbar_toggleChanged;
				SetValue(hostingLanroDorPropertyKey, value);
				if (hostingLanroDor != null)
				{
					hostingLanroDor.toolbar.toggleChangedEvent += toolbar_toggleChanged;
					updateCursor();
					updatedLanguage();
					onHostingLanroDorChanged();
				}
			}
		}
		
		/// <summary>
		/// Subclass hook, called only for a non-null host and after the toolbar subscription,
		/// cursor and language updates.
		/// </summary>
		protected virtual void onHostingLanroDorChanged()
		{
		}

		protected override void OnRender(DrawingContext a_dc)
		{
			Pen pen = new Pen(System.Windows.Media.Brushes.Black, 0.5);
			pen.Freeze();
			a_dc.DrawRectangle(null, pen, new Rect(RenderSize));
			base.OnRender(a_dc);
		}

		/// <summary>
		/// The toggles are tested in the order move, zoom-in, zoom-out, so if several are checked
		/// the later one wins. Move shows the pressed hand while the left button is down. Cursor is
		/// assigned only when it differs, which avoids needless cursor updates on every mouse move.
		/// </summary>
		private void updateCursor()
		{
			if (hostingLanroDor == null)
			{
				Cursor = Cursors.Arrow;
				return;
			}
			
			Cursor cursor = Cursors.Arrow;
			if (hostingLanroDor.toolbar.isMoveChecked)
			{
				if (Mouse.LeftButton == MouseButtonState.Pressed)
					cursor = m_moveCursorPressed;
				else
					cursor = m_moveCursor;
			}
			if (hostingLanroDor.toolbar.isZoomInChecked)
				cursor = m_zoomInCursor;
			if (hostingLanroDor.toolbar.isZoomOutChecked)
				cursor = m_zoomOutCursor;
			if (Cursor != cursor)
				Cursor = cursor;
		}

		private void toolbar_toggleChanged(object sender, EventArgs e)
		{
			updateCursor();
		}

		/// <summary>
		/// Pixel distance on each axis below which a zoom-in press and release count as a click,
		/// not a drag: moving 2 px right and 1 px down is a click, 3 px in either direction is a
		/// drag.
		/// </summary>
		const double MOUSE_CLICK_TOLERANCE = 3;

		private static Cursor m_moveCursor;
		private static Cursor m_moveCursorPressed;
		private static Cursor m_zoomInCursor;
		private static Cursor m_zoomOutCursor;

		private AdornerLayer m_AdornerLayer;
		private CZoomRectAdorner m_zoomRectAdorner;
		/// <summary>
		/// Screen point of the last press: the pan origin and the fixed corner of the zoom
		/// rectangle.
		/// </summary>
		private Point m_lastMouseDownPos;
		/// <summary>
		/// Axis minimums at press time, so panning is computed from the start of the drag rather
		/// than accumulated move by move.
		/// </summary>
		private Point m_lastMouseDownCurrentMin;
		/// <summary>
		/// True between a zoom-in press and its release; keeps the fade-out completion from
		/// removing the adorner while a new drag is drawn.
		/// </summary>
		private bool m_bInZoomAction;

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// These handlers read hostingLanroDor without a null check, so the panel needs a host
			// before input reaches it.
			if (hostingLanroDor.firstXAxe == null)
				return;
			if (hostingLanroDor.firstYAxe == null)
				return;
			updateCursor();
			if (hostingLanroDor.toolbar.isMoveChecked)
			{
				// Capturing the mouse keeps move and release events arriving even after the
				// pointer leaves the panel.
				m_lastMouseDownPos = Mouse.GetPosition(this);
				m_lastMouseDownCurrentMin = new Point(hostingLanroDor.firstXAxe.axeCore.currentMin, hostingLanroDor.firstYAxe.axeCore.currentMin);
				Mouse.Capture(this);
			}
			if (hostingLanroDor.toolbar.isZoomInChecked)
			{
				m_lastMouseDownPos = Mouse.GetPosition(this);
				// The adorner layer is looked up once, lazily. Any earlier rectangle, for example
				// one still fading out, is removed before a new empty one is added.
				if (m_AdornerLayer == null)
					m_AdornerLayer = AdornerLayer.GetAdornerLayer(this);
				if (m_zoomRectAdorner != null)
					m_AdornerLayer.Remove(m_zoomRectAdorner);
				m_zoomRectAdorner = new CZoomRectAdorner(this);
				m_zoomRectAdorner.rect = new Rect();
				m_zoomRectAdorner.xAxe = hostingLanroDor.firstXAxe;
				m_zoomRectAdorner.yAxe = hostingLanroDor.firstYAxe;
				m_AdornerLayer.Add(m_zoomRectAdorner);
				updateZoomRect();
				m_bInZoomAction = true;
				Focus();
				Mouse.Capture(this);
			}
		}

		/// <summary>
		/// Pressing Ctrl mid-drag recomputes the rectangle at once, so the aspect lock in
		/// updateZoomRect applies without waiting for the mouse to move.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (hostingLanroDor.firstXAxe == null)
				return;
			if (hostingLanroDor.firstYAxe == null)
				return;
			if (hostingLanroDor.toolbar.isZoomInChecked)
				if (Mouse.LeftButton == MouseButtonState.Pressed)
					updateZoomRect();
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			updateCursor();
			if (hostingLanroDor.firstXAxe == null)
				return;
			if (hostingLanroDor.firstYAxe == null)
				return;
			if (hostingLanroDor.toolbar.isMoveChecked)
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					Point point = Mouse.GetPosition(this);
					double X = point.X - m_lastMouseDownPos.X;
					// Y is reversed because screen Y grows downward while axis values grow upward.
					double Y = m_lastMouseDownPos.Y - point.Y;

					// Pixels times units per pixel, subtracted from the press-time minimum: with
					// currentRange 100 over ActualWidth 500 (0.2 units per pixel), a 50 px drag
					// right from a minimum of 10 gives newX = 10 - 50 * 0.2 = 0.
					double newX = m_lastMouseDownCurrentMin.X - X * (hostingLanroDor.firstXAxe.axeCore.currentRange / ActualWidth);
					double newY = m_lastMouseDownCurrentMin.Y - Y * (hostingLanroDor.firstYAxe.axeCore.currentRange / ActualHeight);

					hostingLanroDor.scrollAxeCore(hostingLanroDor.firstXAxe.axeCore, newX, true, false);
					hostingLanroDor.scrollAxeCore(hostingLanroDor.firstYAxe.axeCore, newY, true, false);
				}
			if (hostingLanroDor.toolbar.isZoomInChecked)
				if (e.LeftButton == MouseButtonState.Pressed)
					updateZoomRect();
		}
		
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			updateCursor();
			if (hostingLanroDor.firstXAxe == null)
				return;
			if (hostingLanroDor.firstYAxe == null)
				return;
			if (hostingLanroDor.toolbar.isMoveChecked)
				Mouse.Capture(null);
			if (hostingLanroDor.toolbar.isZoomInChecked)
			{
				Point pos = Mouse.GetPosition(this);
				// A click zooms both axes by 0.5 about the clicked point, given as a fraction of
				// the panel. The Y fraction is flipped so it counts from the bottom: a click at y
				// = 100 in a 400 px panel gives 0.25 and passes 0.75.
				if ((Math.Abs(pos.X - m_lastMouseDownPos.X) < MOUSE_CLICK_TOLERANCE)
					&& (Math.Abs(pos.Y - m_lastMouseDownPos.Y) < MOUSE_CLICK_TOLERANCE))
				{
					double Y = Mouse.GetPosition(this).Y / ActualHeight;
					hostingLanroDor.zoomAxe(hostingLanroDor.firstYAxe.axeCore, 0.5, true, 1 - Y);
					double X = Mouse.GetPosition(this).X / ActualWidth;
					hostingLanroDor.zoomAxe(hostingLanroDor.firstXAxe.axeCore, 0.5, true, X);
					m_AdornerLayer.Remove(m_zoomRectAdorner);
					m_zoomRectAdorner = null;
				}
				else
				{
					if (m_zoomRectAdorner != null)
					{
						// Zooms to the rectangle already held in axis values, then fades the
						// adorner to zero over one second, starting after the scroll-and-zoom
						// animation time. Passing null first stops any fade still running.
						hostingLanroDor.zoomInRect(m_zoomRectAdorner.rect);
						m_zoomRectAdorner.BeginAnimation(OpacityProperty, null);
						DoubleAnimation opacityAnimation = new DoubleAnimation();
						opacityAnimation.To = 0;
						opacityAnimation.Duration = new Duration(new TimeSpan(0, 0, 1));
						opacityAnimation.BeginTime = CIGfWPF.SCROLL_AND_ZOOM_ANIMATION_TIMESPAN;
						opacityAnimation.Completed += zoomRectAnimationCompleted;
						m_zoomRectAdorner.BeginAnimation(OpacityProperty, opacityAnimation);
					}
				}
				// Cleared so the fade completion handler is allowed to remove the adorner.
				m_bInZoomAction = false;
				Mouse.Capture(null);
			}
			// Zoom-out needs no drag: each release doubles both axes about the release point, with
			// the same bottom-based Y fraction as the zoom-in click.
			if (hostingLanroDor.toolbar.isZoomOutChecked)
			{
				double Y = Mouse.GetPosition(this).Y / ActualHeight;
				hostingLanroDor.zoomAxe(hostingLanroDor.firstYAxe.axeCore, 2, true, 1 - Y);
				double X = Mouse.GetPosition(this).X / ActualWidth;
				hostingLanroDor.zoomAxe(hostingLanroDor.firstXAxe.axeCore, 2, true, X);
			}
		}

		private void zoomRectAnimationCompleted(object sender, EventArgs e)
		{
			// Removal is skipped while a zoom drag is in progress, so the rectangle being drawn
			// stays on screen.
			if ((!m_bInZoomAction) && (m_zoomRectAdorner != null))
			{
				m_AdornerLayer.Remove(m_zoomRectAdorner);
				m_zoomRectAdorner = null;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (hostingLanroDor.firstXAxe == null)
				return;
			if (hostingLanroDor.firstYAxe == null)
				return;
			if (hostingLanroDor.toolbar.isZoomInChecked)
				if (Mouse.LeftButton == MouseButtonState.Pressed)
					updateZoomRect();
		}
		/// <summary>
		/// Points beyond the right or bottom edge miss; every other point hits the panel itself, so
		/// clicks reach it even where no child or background is drawn.
		/// </summary>
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			if ((hitTestParameters.HitPoint.Y > ActualHeight) ||
				(hitTestParameters.HitPoint.X > ActualWidth))
				return new PointHitTestResult(null, hitTestParameters.HitPoint);
			return new PointHitTestResult(this, hitTestParameters.HitPoint);
		}

		private void updateZoomRect()
		{
			if (m_zoomRectAdorner == null)
				return;
			// The end point is clamped to the panel, while the start point is used as pressed.
			Point startPos = m_lastMouseDownPos;
			Point endPos = Mouse.GetPosition(this);
			if (endPos.X < 0)
				endPos.X = 0;
			if (endPos.Y < 0)
				endPos.Y = 0;
			if (endPos.X > ActualWidth)
				endPos.X = ActualWidth;
			if (endPos.Y > ActualHeight)
				endPos.Y = ActualHeight;
			Rect mouseRect = new Rect(startPos, endPos);
			// Only Ctrl alone locks the rectangle to the panel's aspect ratio by shortening the
			// longer side. With a 400 x 200 panel (ratio 2) and a 300 x 100 drag, the width
			// becomes 200 and lostWidth is 100. For a leftward drag, X shifts right by 100 so the
			// rectangle stays anchored at the press corner.
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				double ratioPanel = ActualWidth / ActualHeight;
				if (mouseRect.Width > mouseRect.Height*ratioPanel)
				{
					double lostWidth = mouseRect.Width - mouseRect.Height * ratioPanel;
					mouseRect.Width = mouseRect.Height * ratioPanel;
					if (startPos.X > endPos.X)
						mouseRect.X = endPos.X + lostWidth;
				}
				else
				{
					double lostHeight = mouseRect.Height - mouseRect.Width / ratioPanel;
					mouseRect.Height = mouseRect.Width / ratioPanel;
					if (startPos.Y > endPos.Y)
						mouseRect.Y = endPos.Y + lostHeight;
				}
			}
			// The stored rectangle is in axis values, converted corner by corner from screen
			// positions through the axis cores.
			m_zoomRectAdorner.rect = new Rect(new Point(hostingLanroDor.firstXAxe.axeCore.convertScreenValueToValue(mouseRect.Left, ActualWidth),
				hostingLanroDor.firstYAxe.axeCore.convertScreenValueToValue(mouseRect.Top, ActualHeight)),
				new Point(hostingLanroDor.firstXAxe.axeCore.convertScreenValueToValue(mouseRect.Right, ActualWidth),
					hostingLanroDor.firstYAxe.axeCore.convertScreenValueToValue(mouseRect.Bottom, ActualHeight)));
		}
		/// <summary>
		/// Children are measured with all available space, but the panel asks for none, so it takes
		/// whatever size its parent gives.
		/// </summary>
		protected override Size MeasureOverride(Size a_availableSize)
		{
			foreach (UIElement child in InternalChildren)
				child.Measure(a_availableSize);
			return new Size(0, 0);
		}

		protected override Size ArrangeOverride(Size a_finalSize)
		{
			// Every child is arranged over the full area, so the contents overlay each other.
			foreach (UIElement child in InternalChildren)
				child.Arrange(new Rect(new Point(0, 0), a_finalSize));
			return a_finalSize;
		}

		internal void unregisterChild(CMainGraphPanelContent a_MainGraphPanelContent)
		{
			m_mainGraphPanelContentList.Remove(a_MainGraphPanelContent);
		}

		internal void registerChild(CMainGraphPanelContent a_MainGraphPanelContent)
		{
			m_mainGraphPanelContentList.Add(a_MainGraphPanelContent);
		}
		
		/// <summary>
		/// The panel's own event fires before the registered content children are told.
		/// </summary>
		internal void updatedLanguage()
		{
			onUpdatedLanguage();
			foreach (CMainGraphPanelContent child in m_mainGraphPanelContentList)
				child.updateLanguage();
		}

		public event EventHandler updateLanguageEvent;
		protected virtual void onUpdatedLanguage()
		{
			if (updateLanguageEvent != null)
				updateLanguageEvent(this, EventArgs.Empty);
		}
	}
}
