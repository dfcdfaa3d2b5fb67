using System;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Axis that shows fixed text labels. A value maps to label (int)(value / stepWidth).
    /// </summary>
    public class CFixedAxeCore : CAxeCore
    {
        private string[] m_strItems;
        private double m_fStepWidth;

        public string[] items
        {
            get { return m_strItems; }
        }

        public double stepWidth
        {
            get { return m_fStepWidth; }
        }

        public CFixedAxeCore( string[] a_strItems, double a_fStepWidth )
        {
            m_strItems = a_strItems;
            m_fStepWidth = a_fStepWidth;

            if( m_fStepWidth <= 0 )
                throw new ArgumentOutOfRangeException( );
        }

        /// <summary>
        /// The format argument is ignored. With items {"A","B","C"} and stepWidth 2, a value of 3.9
        /// gives index 1, "B", and a value of 6 gives index 3, "".
        /// </summary>
        public override string getNumberStringWithFormat( double a_fValue, string a_strFormat )
        {
            if( double.IsNaN( a_fValue ) )
                return "";
            if( double.IsInfinity( a_fValue ) )
                return "";

            // Needed because the int cast truncates toward zero: -0.5 / 2 would otherwise show the
            // first label.
            if( a_fValue < 0 )
                return "";

            // The scale values are sums of stepWidth, so a value on a step may fall just below it
            // (0.6 / 0.1 gives 5.999999999999999): the small allowance gives that step's label.
            int index = (int)( a_fValue / m_fStepWidth + 1e-9 );
            if( index >= m_strItems.Length )
                return "";
            else
                return m_strItems[ index ];
        }
    }
}
