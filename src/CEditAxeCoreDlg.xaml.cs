/*
 * Lets the user edit an axis core's visible window (currentMin, currentRange) with two sliders,
 * keeping the max at least minimumRange above the min. The constructor saves the old values, sets
 * up the sliders, and only then sets m_bInit, so slider events fired during setup do not write to
 * axeCore. Each later slider change recomputes both sliders' limits and writes clamped values
 * back. Closing without OK restores the saved values.
 */
using System;
using System.Windows;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.LanroDor
{
	/// <summary>
	/// Interaction logic for CEditAxeCoreDlg.xaml
	/// </summary>
	public partial class CEditAxeCoreDlg : Window
	{

      #region Construction

      public CEditAxeCoreDlg(CWPFLanguageResourceManager a_rm, CAxeCore a_axeCore) {
         InitializeComponent();

         axeCore = a_axeCore;

         a_rm.translateControl(this);

         m_fOldMin = axeCore.currentMin;
         m_fOldRange = axeCore.currentRange;

         //initialize sliders
         int iDecimalPlaces = (int) Math.Ceiling(-Math.Log10(axeCore.minimumRange));
         // Decimal places follow minimumRange: 0.01 gives ceil(2) = 2, while 50 gives ceil(-1.7) =
         // -1, which is raised to 0.
         if (iDecimalPlaces < 0) {
            iDecimalPlaces = 0;
         }
         m_ctrlMinSlider.decimalPlaces = iDecimalPlaces;
         m_ctrlMaxSlider.decimalPlaces = iDecimalPlaces;

         m_ctrlMinSlider.Minimum = axeCore.absoluteMin;
         m_ctrlMinSlider.Maximum = axeCore.absoluteMax;
         m_ctrlMaxSlider.Minimum = axeCore.absoluteMin;
         m_ctrlMaxSlider.Maximum = axeCore.absoluteMax;

         m_ctrlMinSlider.Value = axeCore.currentMin;
         m_ctrlMaxSlider.Value = axeCore.currentMax;
         // Narrows the sliders' limits so each starts out constrained by the other's initial
         // value.
         updateRanges();
         
         m_bInit = true;
      }

      #endregion

      #region Events

      private void m_ctrlMinSlider_valueChangedEvent(object sender, EventArgs e) {
         updateAxeValues();
      }

      private void m_ctrlMaxSlider_valueChangedEvent(object sender, EventArgs e) {
         updateAxeValues();
      }

      private void m_ctrlOkButton_Click(object sender, RoutedEventArgs e) {
         // A true result keeps the edited range when the window closes.
         DialogResult = true;
      }
      
      #endregion

      #region Internals

      private void updateAxeValues() {
         if (! m_bInit) {
            return;
         }
         updateRanges();

         //update axe values    
         double fMin = m_ctrlMinSlider.Value;
         // The value may lie beyond the just-narrowed limit, so it is clamped by hand before it is
         // stored.
         if (fMin > m_ctrlMinSlider.Maximum) {
            fMin = m_ctrlMinSlider.Maximum;
         }
         axeCore.currentMin = Math.Max(fMin, axeCore.absoluteMin);         

         double fMax = m_ctrlMaxSlider.Value;
         if (fMax < m_ctrlMaxSlider.Minimum) {
            fMax = m_ctrlMaxSlider.Minimum;
         }
         // The range is max minus min, capped at absoluteRange; for example, min 2 and max 7 give
         // a range of 5.
         axeCore.currentRange = Math.Min(fMax - axeCore.currentMin, axeCore.absoluteRange);         
      }

      private void updateRanges() {
         m_ctrlMinSlider.Minimum = axeCore.absoluteMin;
         // The min slider cannot come within minimumRange of the max slider, and the max slider is
         // limited the same way from the other side.
         m_ctrlMinSlider.Maximum = m_ctrlMaxSlider.Value - axeCore.minimumRange;

         m_ctrlMaxSlider.Minimum = m_ctrlMinSlider.Value + axeCore.minimumRange;
         m_ctrlMaxSlider.Maximum = axeCore.absoluteMax;
      }

      #region Save changes

      private void Window_Closed(object sender, EventArgs e) {
         if (DialogResult != true) {
            //restore old values
            axeCore.currentMin = m_fOldMin;
            axeCore.currentRange = m_fOldRange;
         }           
      }
      
      #endregion

      #region Member variables

      private bool m_bInit;

      private double m_fOldMin;
      private double m_fOldRange;

      #endregion

      #endregion

      #region Properties

      public CAxeCore axeCore { get; private set; }

      #endregion
   }

}
