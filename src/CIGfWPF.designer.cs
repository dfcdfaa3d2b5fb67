namespace IXRIRIO.LanroDor
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Markup;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Effects;
	using System.Windows.Media.TextFormatting;
	
	
	/// <summary>
	/// CIGfWPF
	/// </summary>
	public partial class CIGfWPF : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
		
		#region Controls
		/// <summary>
		/// m_ctrlToolBar
		/// </summary>
		internal CToolBarArea m_ctrlToolBar;
		
		/// <summary>
		/// m_ctrlLayoutManager
		/// </summary>
		internal CIGfWPFLayoutManager m_ctrlLayoutManager;
		
		/// <summary>
		/// m_ctrlLegendPanel
		/// </summary>
		internal System.Windows.Controls.StackPanel m_ctrlLegendPanel;
		
		/// <summary>
		/// m_ctrlCommentTextBlock
		/// </summary>
		internal System.Windows.Controls.TextBlock m_ctrlCommentTextBlock;
		#endregion Controls
		
		private bool _contentLoaded;
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent() {
			if (_contentLoaded) {
				return;
			}
			_contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/LanroDor;component/cigfwpf.xaml", System.UriKind.Relative);
			
			#line 1 "..\..\CIGfWPF.xaml"
			System.Windows.Application.LoadComponent(this, resourceLocater);
			
			#line default
			#line hidden
		}
		
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}
		
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
			switch (connectionId)
			{
			case 1:
			this.m_ctrlToolBar = ((CToolBarArea)(target));
			return;
			case 2:
			this.m_ctrlLayoutManager = ((CIGfWPFLayoutManager)(target));
			return;
			case 3:
			this.m_ctrlLegendPanel = ((System.Windows.Controls.StackPanel)(target));
			return;
			case 4:
			this.m_ctrlCommentTextBlock = ((System.Windows.Controls.TextBlock)(target));
			return;
			}
			this._contentLoaded = true;
		}
	}
}
