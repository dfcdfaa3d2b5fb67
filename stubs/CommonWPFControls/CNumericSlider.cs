// Stand-in for the maker's CommonWPFControls library (not available): a slider for numbers that
// shows its value with a given count of decimal places.
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// A slider whose value is shown while dragging, with decimalPlaces places, and which tells of
    /// each value change through valueChangedEvent.
    /// </summary>
    public class CNumericSlider : Slider
    {
        /// <summary>
        /// Raised after each change of the value.
        /// </summary>
        public event EventHandler valueChangedEvent;

        public CNumericSlider()
        {
            AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
        }

        /// <summary>
        /// The count of decimal places of the shown value; one step of the arrow keys is one unit
        /// of the last place.
        /// </summary>
        public int decimalPlaces
        {
            get
            {
                return AutoToolTipPrecision;
            }
            set
            {
                AutoToolTipPrecision = value;
                SmallChange = Math.Pow(10, -value);
            }
        }

        protected override void OnValueChanged(double a_fOldValue, double a_fNewValue)
        {
            base.OnValueChanged(a_fOldValue, a_fNewValue);
            if (valueChangedEvent != null)
            {
                valueChangedEvent(this, EventArgs.Empty);
            }
        }
    }
}
