/*
 * Adapts the axis core to values in seconds. It hands the base class its own fraction list and
 * recommends a subset of that list according to the scale. Values print as optional days, then
 * hh:mm:ss, then as many fraction digits as the format asks for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIRIO.LanroDor
{
public class CTimeAxeCore : CAxeCore
{
    public CTimeAxeCore()
    {
    }

    public CTimeAxeCore(CAxeCore a_AxeCoreToClone)
        : base(a_AxeCoreToClone)
    {
    }

    private static readonly double[] TIME_FRACTIONS = new double[] {0.1, 0.108, 0.15, 0.18, 0.2, 0.216, 0.3, 0.36, 0.432, 0.5, 0.6, 0.864, 0.72, 1.0};
    private static readonly int[] DAYS_INDEXES    = new int[] { 5, 8, 11 };
    private static readonly int[] HOURS_INDEXES   = new int[] { 3, 7, 12 };
    private static readonly int[] MINUTES_INDEXES = new int[] { 2, 6, 10 };
    private static readonly int[] SECONDS_INDEXES = new int[] { 0, 4, 9, 13 };

    protected override IList<double> getFractions()
    {
        return TIME_FRACTIONS;
    }

    /// <summary>
    /// Picks which fractions suit the scale in seconds: minutes above 10, hours above 600, days
    /// above 14400, otherwise seconds. The indexes refer to positions in TIME_FRACTIONS.
    /// </summary>
    protected override bool isFractionRecommended(double a_fScale, int a_nFractionNr)
    {
        // Each test overwrites the last, so the largest threshold passed wins, and the bounds are
        // strict. A scale of 700 picks HOURS_INDEXES, so fraction number 7 is recommended and 2 is
        // not, while exactly 600 stays on MINUTES_INDEXES.
        int[] idxs = SECONDS_INDEXES;
        if (a_fScale > 10) idxs = MINUTES_INDEXES;
        if (a_fScale > 10 * 60) idxs = HOURS_INDEXES;
        if (a_fScale > 10 * 60 * 24) idxs = DAYS_INDEXES;
        return idxs.Contains(a_nFractionNr);
    }

    public override string getNumberStringWithFormat(double a_fValue, string a_strFormat)
    {
        // For example 90061.5 gives "1.01:01:01" and, with format "0.0", "1.01:01:01.5".
        long ticks = (long)(a_fValue * TimeSpan.TicksPerSecond);
        TimeSpan ts = new TimeSpan(ticks);
        string str = "";
        if (ts.Days > 0)
        {
            str = ts.Days.ToString() + ".";
        }
        str = str + ts.Hours.ToString("00") + ":"
                  + ts.Minutes.ToString("00") + ":"
                  + ts.Seconds.ToString("00");



        // Fraction digits come only from a dot after the first character of a_strFormat: "0.00"
        // gives two digits, while ".00" and "0" give none.
        if (a_strFormat.IndexOf('.') > 0)
        {
            int decimal_length = a_strFormat.Length - a_strFormat.IndexOf('.') - 1;
            // Digits are truncated, not rounded: 2.75 seconds gives "00:00:02.7" with one digit
            // and "00:00:02.75" with two, and three or more digits all print whole milliseconds.
            if (decimal_length == 1)
            {
                str = str + "." + (ts.Milliseconds / 100).ToString("0");
            }
            else if (decimal_length == 2)
            {
                str = str + "." + (ts.Milliseconds / 10).ToString("00");
            }
            else
            {
                str = str + "." + ts.Milliseconds.ToString("000");
            }

        }
        return str;
    }
}
}
