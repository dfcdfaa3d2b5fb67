/*
 * Runs the graph's toolbar tray and turns its button actions into internal events for the rest of
 * the assembly. Visibility flags for the tool buttons are plain dependency properties defaulting
 * to true. The two axis lock flags raise xLockedChangedEvent or yLockedChangedEvent through their
 * change callbacks. The four tool buttons' Checked handlers copy the Select button's state into a
 * read-only dependency property before raising toggleChangedEvent. The zoom and fit buttons raise
 * their own click events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.LanroDor
{
/// <summary>
/// Interaction logic for CToolBarArea.xaml
/// </summary>
public partial class CToolBarArea : ToolBarTray
{
    /// <summary>
    /// Registered in the static constructor with a default of true and a change callback that
    /// raises xLockedChangedEvent; the Y counterpart below works the same way with its own event.
    /// </summary>
    public static readonly DependencyProperty areXAxesLockedProperty;

    public static readonly DependencyProperty areYAxesLockedProperty;

    /// <summary>
    /// Public for reading and binding, but only this class can change it, through the private key;
    /// it defaults to true.
    /// </summary>
    public static readonly DependencyProperty isSelectCheckedProperty;
    private static readonly DependencyPropertyKey isSelectCheckedPropertyKey;


    /// <summary>
    /// Each visibility flag defaults to true and has no change callback, so setting one raises none
    /// of this class's events.
    /// </summary>
    public static readonly DependencyProperty isXLockVisibleProperty =
        DependencyProperty.Register("isXLockVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isYLockVisibleProperty =
        DependencyProperty.Register("isYLockVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isSelectVisibleProperty =
        DependencyProperty.Register("isSelectVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isMoveVisibleProperty =
        DependencyProperty.Register("isMoveVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isZoomInVisibleProperty =
        DependencyProperty.Register("isZoomInVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isZoomOutVisibleProperty =
        DependencyProperty.Register("isZoomOutVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isZoomAllVisibleProperty =
        DependencyProperty.Register("isZoomAllVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isZoomDefaultVisibleProperty =
        DependencyProperty.Register("isZoomDefaultVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public static readonly DependencyProperty isFitToSizeVisibleProperty =
        DependencyProperty.Register("isFitToSizeVisible", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public bool isXLockVisible
    {
        get { return (bool)GetValue(isXLockVisibleProperty); }
        set { SetValue(isXLockVisibleProperty, value); }
    }

    public bool isYLockVisible
    {
        get { return (bool)GetValue(isYLockVisibleProperty); }
        set { SetValue(isYLockVisibleProperty, value); }
    }

    public bool isSelectVisible
    {
        get { return (bool)GetValue(isSelectVisibleProperty); }
        set { SetValue(isSelectVisibleProperty, value); }
    }

    public bool isMoveVisible
    {
        get { return (bool)GetValue(isMoveVisibleProperty); }
        set { SetValue(isMoveVisibleProperty, value); }
    }

    public bool isZoomInVisible
    {
        get { return (bool)GetValue(isZoomInVisibleProperty); }
        set { SetValue(isZoomInVisibleProperty, value); }
    }

    public bool isZoomOutVisible
    {
        get { return (bool)GetValue(isZoomOutVisibleProperty); }
        set { SetValue(isZoomOutVisibleProperty, value); }
    }

    public bool isZoomAllVisible
    {
        get { return (bool)GetValue(isZoomAllVisibleProperty); }
        set { SetValue(isZoomAllVisibleProperty, value); }
    }

    public bool isZoomDefaultVisible
    {
        get { return (bool)GetValue(isZoomDefaultVisibleProperty); }
        set { SetValue(isZoomDefaultVisibleProperty, value); }
    }

    public bool isFitToSizeVisible
    {
        get { return (bool)GetValue(isFitToSizeVisibleProperty); }
        set { SetValue(isFitToSizeVisibleProperty, value); }
    }


    /// <summary>
    /// The static callbacks from the lock properties' metadata forward to virtual instance methods,
    /// so a subclass can override the reaction.
    /// </summary>
    private static void xLockedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((CToolBarArea)d).onXLockedChanged();
    }

    private static void yLockedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((CToolBarArea)d).onYLockedChanged();
    }


    /// <summary>
    /// Registration order matters here: the public isSelectCheckedProperty is read from the key, so
    /// the key must be registered first.
    /// </summary>
    static CToolBarArea()
    {
        areXAxesLockedProperty = DependencyProperty.Register("areXAxesLocked", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(xLockedChanged)));

        areYAxesLockedProperty = DependencyProperty.Register("areYAxesLocked", typeof(bool), typeof(CToolBarArea),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(yLockedChanged)));

        isSelectCheckedPropertyKey = DependencyProperty.RegisterReadOnly(
           "isSelectChecked", typeof(bool), typeof(CToolBarArea),
           new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

        isSelectCheckedProperty = isSelectCheckedPropertyKey.DependencyProperty;
    }

    /// <summary>
    /// InitializeComponent creates the named buttons that the handlers and the is...Checked getters
    /// below read, so none of them work before it runs.
    /// </summary>
    public CToolBarArea()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands the whole tray to the given manager's translateControl.
    /// </summary>
    internal void updateLanguage(CWPFLanguageResourceManager a_rm)
    {
        a_rm.translateControl(this);
    }

    /// <summary>
    /// The Checked handlers of the Move, ZoomIn, ZoomOut and Select buttons all funnel into
    /// onToggleChanged.
    /// </summary>
    private void m_ctrlMoveToolbarButton_Checked(object sender, RoutedEventArgs e)
    {
        onToggleChanged();
    }

    private void m_ctrlZoomInToolbarButton_Checked(object sender, RoutedEventArgs e)
    {
        onToggleChanged();
    }

    private void m_ctrlZoomOutToolbarButton_Checked(object sender, RoutedEventArgs e)
    {
        onToggleChanged();
    }

    private void m_ctrlSelectToolbarButton_Checked(object sender, RoutedEventArgs e)
    {
        onToggleChanged();
    }

    /// <summary>
    /// These three flags are read live from their buttons rather than stored, and a null IsChecked
    /// counts as false.
    /// </summary>
    public bool isZoomInChecked
    {
        get { return m_ctrlZoomInToolbarButton.IsChecked == true; }
    }

    public bool isZoomOutChecked
    {
        get { return m_ctrlZoomOutToolbarButton.IsChecked == true; }
    }

    public bool isMoveChecked
    {
        get { return m_ctrlMoveToolbarButton.IsChecked == true; }
    }

    /// <summary>
    /// Unlike the three flags above, this one is a dependency property and can be bound. Its value
    /// is copied from the Select button only in onToggleChanged.
    /// </summary>
    public bool isSelectChecked
    {
        get { return (bool)GetValue(isSelectCheckedProperty); }
        private set { SetValue(isSelectCheckedPropertyKey, value); }
    }

    public bool areXAxesLocked
    {
        get
        {
            return (bool)GetValue(areXAxesLockedProperty);
        }
        set
        {
            SetValue(areXAxesLockedProperty, value);
        }
    }

    public bool areYAxesLocked
    {
        get
        {
            return (bool)GetValue(areYAxesLockedProperty);
        }
        set
        {
            SetValue(areYAxesLockedProperty, value);
        }
    }

    protected virtual void onToggleChanged()
    {
        // The copy happens before the event, so handlers reading isSelectChecked see the current
        // state. A null IsChecked on the Select button makes .Value throw.
        isSelectChecked = m_ctrlSelectToolbarButton.IsChecked.Value;

        // With no subscriber the event field is null, hence the check before each raise in this
        // class.
        if (toggleChangedEvent != null)
        {
            toggleChangedEvent(this, EventArgs.Empty);
        }
    }

    protected virtual void onXLockedChanged()
    {
        if (xLockedChangedEvent != null)
        {
            xLockedChangedEvent(this, EventArgs.Empty);
        }
    }

    protected virtual void onYLockedChanged()
    {
        if (yLockedChangedEvent != null)
        {
            yLockedChangedEvent(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Internal, so only code in this assembly can subscribe. Each event is raised with this tray
    /// as sender and EventArgs.Empty.
    /// </summary>
    internal event EventHandler toggleChangedEvent;
    internal event EventHandler xLockedChangedEvent;
    internal event EventHandler yLockedChangedEvent;
    internal event EventHandler zoom11ClickedEvent;
    internal event EventHandler zoomToSizeClickedEvent;
    internal event EventHandler fitToSizeClickedEvent;

    /// <summary>
    /// Flipping the property, rather than raising an event here, routes through its change
    /// callback. Setting the lock from code or a binding therefore raises the same
    /// xLockedChangedEvent as a click.
    /// </summary>
    private void m_ctrlLockXAxesToolbarButton_Click(object sender, RoutedEventArgs e)
    {
        areXAxesLocked = !areXAxesLocked;
    }

    private void m_ctrlLockYAxesToolbarButton_Click(object sender, RoutedEventArgs e)
    {
        areYAxesLocked = !areYAxesLocked;
    }

    /// <summary>
    /// The View11 button raises zoom11ClickedEvent, while the ZoomAll button below raises
    /// zoomToSizeClickedEvent; button and event names differ, so match them by this code.
    /// </summary>
    private void m_ctrlView11ToolbarButton_Click(object sender, RoutedEventArgs e)
    {
        if (zoom11ClickedEvent != null)
        {
            zoom11ClickedEvent(this, EventArgs.Empty);
        }
    }

    private void m_ctrlZoomAllToolbarButton_Click(object sender, RoutedEventArgs e)
    {
        if (zoomToSizeClickedEvent != null)
        {
            zoomToSizeClickedEvent(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Like the two zoom clicks, this passes no state; subscribers must read what they need from
    /// the tray.
    /// </summary>
    private void m_ctrlFitToSizeToolbarButton_Click(object sender, RoutedEventArgs e)
    {
        if (fitToSizeClickedEvent != null)
        {
            fitToSizeClickedEvent(this, EventArgs.Empty);
        }
    }
}
}
