/*
 * Content elements register with a CMainGraphPanel when it becomes their visual parent and
 * unregister when they leave, so the panel can pass language updates on to them; subclasses get
 * virtual hooks for the host change and the language update.
 */
using System;
using System.Windows;

namespace IXRIRIO.LanroDor
{
	public abstract class CMainGraphPanelContent : FrameworkElement
	{
		protected override void OnVisualParentChanged(DependencyObject a_oldParent)
		{
			if (a_oldParent != null)
				if (a_oldParent is CMainGraphPanel)
					((CMainGraphPanel)a_oldParent).unregisterChild(this);
			base.OnVisualParentChanged(a_oldParent);
			// Reset to null before taking the new parent, so a move between panels calls
			// onHostingPanelChanged twice: with the old panel, then with null.
			hostingGraphPanel = null;
			if (VisualParent is CMainGraphPanel)
			{
				hostingGraphPanel = (CMainGraphPanel)VisualParent;
				hostingGraphPanel.registerChild(this);
			}
		}

		private CMainGraphPanel m_hostingGraphPanel;
		public CMainGraphPanel hostingGraphPanel
		{
			get { return m_hostingGraphPanel; }
			private set
			{
				if (m_hostingGraphPanel != value)
				{
					CMainGraphPanel oldPanel = m_hostingGraphPanel;
					m_hostingGraphPanel = value;
					onHostingPanelChanged(oldPanel);
				}
			}
		}

		protected virtual void onHostingPanelChanged(CMainGraphPanel a_oldPanel)
		{
		}

		internal void updateLanguage()
		{
			onUpdateLanguage();
		}
		public event EventHandler updateLanguageEvent;
		protected virtual void onUpdateLanguage()
		{
			if (updateLanguageEvent != null)
				updateLanguageEvent(this, EventArgs.Empty);
		}
	}
}
