/*
 * Models one chart axis: an absolute extent, a visible window inside it, tick intervals chosen
 * from nice fractions times powers of ten, and number formatting for axis labels.
 * calculateCurrentScale drives the tick path: it calls calculateScale for the interval,
 * getScalesArray for the tick values and applyNewScaleListIfDifferent to store them, then sets the
 * label format that getScaleNumberString uses. Because it is an Animatable, all settings are
 * dependency properties. Range callbacks keep the read-only scrollMax equal to absoluteMax minus
 * currentRange. Small float errors are absorbed throughout with a tolerance, currentPrecition,
 * which scales with absoluteRange.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

#endregion

namespace IXRIRIO.LanroDor
{
	/// <summary>
	/// Description of CAxeCore.
	/// </summary>
	public class CAxeCore: Animatable
	{
		/// <summary>
		/// Freezable cloning asks for a fresh instance here and then copies the dependency property
		/// values onto it.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new CAxeCore();
		}

		/// <summary>
		/// Changing this reruns the scrollMax callback, because absoluteMax moves with it.
		/// </summary>
		public static readonly DependencyProperty absoluteMinProperty = DependencyProperty.Register("absoluteMin",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(0.0,
																										  FrameworkPropertyMetadataOptions.AffectsRender,
																										  scrollMaxRelevantPropertyChanged)
																		  );
		/// <summary>
		/// Validated by isRangeValid, and it also feeds currentPrecition, so it sets the tolerance
		/// used by every tick comparison and count.
		/// </summary>
		public static readonly DependencyProperty absoluteRangeProperty = DependencyProperty.Register("absoluteRange",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(100.0,
																										  FrameworkPropertyMetadataOptions.AffectsRender,
																										  scrollMaxRelevantPropertyChanged),
																			isRangeValid);
		/// <summary>
		/// The key is private, so only scrollMaxRelevantPropertyChanged writes the value. It stays
		/// 0 until absoluteMin, absoluteRange or currentRange changes for the first time.
		/// </summary>
		private static readonly DependencyPropertyKey scrollMaxPropertyKey = DependencyProperty.RegisterReadOnly("scrollMax",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(0.0,
																										  FrameworkPropertyMetadataOptions.None));
		public static readonly DependencyProperty scrollMaxProperty = scrollMaxPropertyKey.DependencyProperty;

		/// <summary>
		/// Has no change callback, so moving the visible window does not alter scrollMax.
		/// </summary>
		public static readonly DependencyProperty currentMinProperty = DependencyProperty.Register("currentMin",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(0.0,
																										  FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
																										));
		
		/// <summary>
		/// isRangeValid rejects infinite, NaN and near-zero values before they are stored; the
		/// callback refreshes scrollMax.
		/// </summary>
		public static readonly DependencyProperty currentRangeProperty = DependencyProperty.Register("currentRange",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(100.0,
																										  FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
																										  currentRangePropertyChanged),
																			isRangeValid);
		
		/// <summary>
		/// Defaults to NaN. Within this class it is only copied by the copy constructor.
		/// </summary>
		public static readonly DependencyProperty defaultMinProperty = DependencyProperty.Register("defaultMin",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(double.NaN,
																										  FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty defaultRangeProperty = DependencyProperty.Register("defaultRange",
																			typeof(double),
																			typeof(CAxeCore), 
																			new FrameworkPropertyMetadata(double.NaN,
																										  FrameworkPropertyMetadataOptions.AffectsRender)
																		  );

		/// <summary>
		/// Validated like the other ranges; getLongestFormatString uses it as the range for which
		/// label widths are computed.
		/// </summary>
		public static readonly DependencyProperty minimumRangeProperty = DependencyProperty.Register("minimumRange",
																			typeof(double),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(1.0,
																										  FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
																										),
																			isRangeValid);
		/// <summary>
		/// Keeps about 12 significant digits relative to the absolute extent. For example,
		/// absoluteRange 100 gives Ceiling(Log10(100)) = 2, so 10 digits and a tolerance of 1e-10.
		/// A range of 1e6 gives 1e-6.
		/// </summary>
		public double currentPrecition
		{
			get
			{
				int nMaxDigitsLeftComma = (int)Math.Ceiling(Math.Log10(absoluteRange));
				int nDigits = 12 - nMaxDigitsLeftComma;
				double result = Math.Pow(10, -nDigits);
				return result;
			}
		}
		
		/// <summary>
		/// Lower bound on the magnitude that isRangeValid accepts for the range properties.
		/// </summary>
		public const double MIN_PRECISION = 1e-11;

		/// <summary>
		/// Base count of decimal places for rounding tick values; calculateScale and getScalesArray
		/// subtract the range's decade from it.
		/// </summary>
		public const int DIGITS = 13; 

		public double scrollMax
		{
			get
			{
				return (double)this.GetValue(scrollMaxProperty);
			}
		}

		/// <summary>
		/// Validation of the three range properties: a value that is infinite, NaN or whose
		/// magnitude is not above MIN_PRECISION is refused before it is stored, so the old value
		/// and scrollMax stay. Negative values pass, because only the magnitude is tested.
		/// </summary>
		private static bool isRangeValid(object a_value)
		{
			double fValue = (double)a_value;
			return !double.IsInfinity(fValue) && !double.IsNaN(fValue) && Math.Abs(fValue) > MIN_PRECISION;
		}

		private static void currentRangePropertyChanged(DependencyObject d,System.Windows.DependencyPropertyChangedEventArgs e)
		{
			scrollMaxRelevantPropertyChanged(d,e);
		}

		/// <summary>
		/// Sets scrollMax = absoluteMin + absoluteRange - currentRange. For example, min 0, range
		/// 100 and a visible range of 30 give 70, the highest currentMin that keeps the window
		/// inside.
		/// </summary>
		private static void scrollMaxRelevantPropertyChanged(DependencyObject d,System.Windows.DependencyPropertyChangedEventArgs e)
		{
			CAxeCore core = d as CAxeCore;
			core.SetValue(scrollMaxPropertyKey,core.absoluteMax - core.currentRange);
			
		}
		
		public double absoluteMin
		{
			get 
			{
				return (double)this.GetValue(absoluteMinProperty);
			}
			set 
			{
				this.SetValue(absoluteMinProperty,value);
			}
		}

		public double absoluteRange
		{
			get 
			{
				return (double)this.GetValue(absoluteRangeProperty);
			}
			set 
			{
				this.SetValue(absoluteRangeProperty,value);
			}
		}
		
		public double currentMin
		{
			get 
			{
				return (double)this.GetValue(currentMinProperty);
			}
			set 
			{
				this.SetValue(currentMinProperty,value);
			}
		}

		public double currentRange
		{
			get 
			{
				return (double)this.GetValue(currentRangeProperty);
			}
			set 
			{
				this.SetValue(currentRangeProperty,value);
			}
		}

		
		public double defaultMin
		{
			get 
			{
				return (double)this.GetValue(defaultMinProperty);
			}
			set 
			{
				this.SetValue(defaultMinProperty,value);
			}
		}
		
		public double defaultRange
		{
			get 
			{
				return (double)this.GetValue(defaultRangeProperty);
			}
			set 
			{
				this.SetValue(defaultRangeProperty,value);
			}
		}
		
		public double minimumRange
		{
			get 
			{
				return (double)this.GetValue(minimumRangeProperty);
			}
			set 
			{
				this.SetValue(minimumRangeProperty,value);
			}
		}
		
		/// <summary>
		/// Computed on each read and not a dependency property, so it raises no change notification
		/// of its own.
		/// </summary>
		public double currentMax
		{
			get
			{
				return currentMin+currentRange;
			}
		}

		public double absoluteMax
		{
			get
			{
				return absoluteMin+absoluteRange;
			}
		}
		
		
		/// <summary>
		/// Holds the tick values last accepted by applyNewScaleListIfDifferent.
		/// </summary>
		public static readonly DependencyProperty calculatedScalesProperty = DependencyProperty.Register("calculatedScales",
																			typeof(IList<double>),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<double>(),
																										  FrameworkPropertyMetadataOptions.None)
																		  );
		public IList<double> calculatedScales
		{
			get {return (IList<double>)GetValue(calculatedScalesProperty);}
			set {SetValue(calculatedScalesProperty,value);}
		}              

		/// <summary>
		/// Nothing in this class reads it; it is not copied by the copy constructor.
		/// </summary>
		public static readonly DependencyProperty isAnimatedProperty  = DependencyProperty.Register("isAnimated",
		                     typeof(bool),
		                     typeof(CAxeCore),
		                     new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None)
		);
		public bool isAnimated
		{
			get
			{
				return (bool)GetValue(isAnimatedProperty);
			}
			set
			{
				SetValue(isAnimatedProperty,value);
			}
		}

		
		
		public bool inverseScreenDirection
		{
			get {return (bool)GetValue(inverseScreenDirectionProperty);}
			set {SetValue(inverseScreenDirectionProperty,value);}
		}
		
		public static readonly DependencyProperty inverseScreenDirectionProperty = DependencyProperty.Register("inverseScreenDirection",
																			typeof(bool),
																			typeof(CAxeCore),
																			new FrameworkPropertyMetadata(false,
																										  FrameworkPropertyMetadataOptions.AffectsRender));
		

		
		
		
		/// <summary>
		/// Maps data to pixels linearly over the visible window. With currentMin 10, currentRange
		/// 50 and extent 200, the factor is 4 and value 20 maps to 40, or to 200 - 40 = 160 when
		/// inverseScreenDirection is set.
		/// </summary>
		public virtual double convertValueToScreenValue(double a_fValue,double a_fScreenExtend)
		{
			double factor = a_fScreenExtend / currentRange;
			if (inverseScreenDirection)
			{
				return a_fScreenExtend-(a_fValue-currentMin)*factor;
			}
			return (a_fValue-currentMin)*factor;
		}
		/// <summary>
		/// Inverse of convertValueToScreenValue: it undoes the flip first, then the scaling. Screen
		/// 160 with inversion becomes 40, and 40 / 4 + 10 = 20.
		/// </summary>
		public virtual double convertScreenValueToValue(double a_fScreenValue,double a_fScreenExtend)
		{
			double factor = a_fScreenExtend / currentRange;
			if (inverseScreenDirection)
			{
				a_fScreenValue = a_fScreenExtend - a_fScreenValue;
			}
			return a_fScreenValue / factor + currentMin ; 
		}
		
		public string axeName
		{
			get { return (string)GetValue(axeNameProperty); }
			set { SetValue(axeNameProperty, value); }
		}

		public static readonly DependencyProperty axeNameProperty =   DependencyProperty.Register("axeName",
		                                                                                          typeof(string),
		                                                                                          typeof(CAxeCore),
		                                                                                          new FrameworkPropertyMetadata("",
		                                                                                                                        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
		
		public string axeUnit
		{
			get { return (string)GetValue(axeUnitProperty); }
			set { SetValue(axeUnitProperty, value); }
		}
		public static readonly DependencyProperty axeUnitProperty = DependencyProperty.Register("axeUnit",
		                                                                                        typeof(string),
		                                                                                        typeof(CAxeCore),
		                                                                                        new FrameworkPropertyMetadata("",
		                                                                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Treats the lists as equal only when the counts match and every pair differs by at most
		/// currentPrecition. Otherwise it stores the new list and returns true, so a caller can
		/// skip work when nothing changed.
		/// </summary>
		public bool applyNewScaleListIfDifferent(IList<double> a_newScales)
		{
			bool bSame = true;
			if (a_newScales.Count == calculatedScales.Count)
			{
				for (int i=0; i< a_newScales.Count;i++)
				{
					if (Math.Abs(a_newScales[i]-calculatedScales[i]) > currentPrecition)
					{
						bSame = false;
						break;
					}
				}
			}
			else
			{
				bSame = false;
			}
			
			if (!bSame)
			{
				// Stores the caller's list object itself, so later changes to that list show up in
				// calculatedScales.
				calculatedScales =	a_newScales;
				return true;
			}
			
			return false;
		}
		
		
		/// <summary>
		/// Candidate interval mantissas; each is multiplied by powers of ten until few enough ticks
		/// fit.
		/// </summary>
		protected static readonly double[] FRACTIONS = new double[] {0.1,0.2,0.25,0.5,1};
		
		/// <summary>
		/// Finds the smallest interval from fractions x power of ten that gives at most
		/// a_nMaxScales ticks over a_fRange. Outputs the chosen fraction index and tick count.
		/// Example: range 100, max 6 gives 20 with 6 ticks, since 10 gives 11 and 20 gives exactly
		/// 5 intervals, so 6.
		/// </summary>
		public virtual double calculateScale(int a_nMaxScales,double a_fRange,out int a_nFractionNr,out int a_nScalesCount)
		{
			if (a_nMaxScales<2) throw new ArgumentOutOfRangeException();
			// Subtracting the tolerance puts an exact power of ten in the decade below: range 100
			// gives 1, not 2. Max keeps the logarithm's argument positive for tiny ranges.
			int nMaxCommaDigits = (int)Math.Floor(Math.Log10(Math.Max(currentPrecition,a_fRange-currentPrecition)));
			int nResultCommaDigits = DIGITS;
			if (nMaxCommaDigits>0)
			{
				nResultCommaDigits-=nMaxCommaDigits;        
			}

			
			double fOrderOfMagnitude = Math.Pow(10,nMaxCommaDigits);
			
			double fLastScale = 0;
			// Ideal interval in units of fOrderOfMagnitude; its decade sets where the search
			// starts, so fNext starts at or below the ideal interval.
			double fNewScale = a_fRange / (fOrderOfMagnitude*(a_nMaxScales-1));
			
			a_nFractionNr = 0;
			
			double fOrderVariator = Math.Pow(10,Math.Floor(Math.Log10(fNewScale)));
			a_nScalesCount = int.MaxValue;
			
			int index = 0;
			IList<double> fractions = getFractions();
			while (true)
			{
				
				double fNext = fractions[index]*fOrderVariator*fOrderOfMagnitude;
				// Number of intervals, rounded up; the tolerance stops 100/20 from becoming 6
				// through float noise.
				int nNextScalesCount = (int)Math.Ceiling(a_fRange / fNext - currentPrecition);
				
				// When the range divides evenly, both ends carry a tick, so the count gains one:
				// 100/20 gives 5 intervals but 6 ticks.
				if (Math.Abs(a_fRange / fNext - (int)(a_fRange / fNext))<currentPrecition) 
				{
					nNextScalesCount++; 
				}

				// Only reachable when isFractionRecommended keeps refusing candidates until the
				// interval exceeds the range. The last accepted interval is then returned, or 0 if
				// none was accepted.
				if (nNextScalesCount <2) break;
				
				bool isRecommended = isFractionRecommended(fNext,index);

				
				if (isRecommended)
				{
					fLastScale = fNext;
					a_nScalesCount = nNextScalesCount;
					a_nFractionNr = index;
				}
				
				// The first candidate that fits returns the last recommended interval, rounded to
				// remove float noise such as 0.1*10*10.
				if (nNextScalesCount <= a_nMaxScales)
				{
					return Math.Round(fLastScale, nResultCommaDigits);
				}
				
				
				// After the largest fraction, the search wraps to the first one at the next power
				// of ten.
				index++;
				if (index==fractions.Count)
				{
					index = 0;              
					fOrderVariator *= 10;
				}
			}    
			
			return Math.Round(fLastScale, nResultCommaDigits); ;
		}
		

		
		/// <summary>
		/// Builds the tick values for an interval. The count argument only picks the two-endpoint
		/// case; otherwise the count follows from the bounds.
		/// </summary>
		public virtual List<double> getScalesArray(int a_nScaleCount, double a_fMin,double a_fRange, double a_fIntervall)
		{
			List<double> result;
			int nMaxCommaDigits = (int)Math.Floor(Math.Log10(a_fRange-currentPrecition));
			int nResultCommaDigits = DIGITS;
			if (nMaxCommaDigits>0)
			{
				nResultCommaDigits-=nMaxCommaDigits;
			}

			if (a_nScaleCount<2)
				throw new ArgumentOutOfRangeException("a_nScaleCount<2");
			// With two ticks, only the window ends are returned and the interval is ignored.
			if (a_nScaleCount==2)
			{
				result=new List<double>(2);
				result.Add(a_fMin);
				result.Add(a_fMin+a_fRange);
			}
			else
			{
				// Uses the multiples of the interval that lie inside [min, min+range] within the
				// tolerance. Min 3, range 100 and interval 20 give indices 1 to 5, so 20, 40, 60,
				// 80 and 100.
				double fMinIndex = Math.Ceiling(a_fMin/a_fIntervall-currentPrecition);
				double fMaxIndex = Math.Floor((a_fMin+a_fRange)/a_fIntervall+currentPrecition);
				int nMaxCount = (int)(fMaxIndex-fMinIndex)+1;
				// Throws if the upper index lies more than one below the lower, as happens with a
				// negative range.
				if (nMaxCount<0)
				{
					throw new Exception("Capacity <0. a_fMin:"+a_fMin+" a_fRange:"+a_fRange+" a_fIntervall:"+a_fIntervall);
				}
				result=new List<double>(nMaxCount);
				for (double fAdder = fMinIndex; fAdder<=fMaxIndex;fAdder++)
				{
					result.Add(Math.Round(a_fIntervall*fAdder,nResultCommaDigits));
				}
			}


			return result;
		}
		
		/// <summary>
		/// Override point for subclasses to supply other mantissas; calculateScale and
		/// getLongestFormatString both read through it.
		/// </summary>
		protected virtual IList<double> getFractions()
		{

			return FRACTIONS;
		}




		/// <summary>
		/// Override point that lets subclasses veto an interval; the base class accepts every
		/// candidate.
		/// </summary>
		protected virtual bool isFractionRecommended(double a_fScale,int a_nFractionNr)
		{
			return true;
		}
		

		public int currentScalesCount
		{
			get
			{
				return m_nCurrentScalesCount;
			}
		}
		/// <summary>
		/// Holds the requested maximum after capping, not the tick count that calculateScale
		/// actually produced.
		/// </summary>
		protected int m_nCurrentScalesCount;
		
		/// <summary>
		/// Label format set by calculateCurrentScale and read by getScaleNumberString.
		/// </summary>
		protected string m_strCurrentAxeScaleFormat;

		/// <summary>
		/// Upper limit applied to every request in calculateCurrentScale; int.MaxValue means no
		/// limit.
		/// </summary>
		protected int m_nMaxScalesCount = int.MaxValue;
		
		internal int maxScalesCount
		{
			get
			{
				return m_nMaxScalesCount;
			}
			set
			{
				m_nMaxScalesCount = value;
			}
		}
		
		
		

		/// <summary>
		/// Caps the request, picks an interval for currentRange, and rebuilds the ticks only when
		/// a_bApplyNewScales is set. The label format is updated either way. Returns true only if
		/// calculatedScales was replaced.
		/// </summary>
		public bool calculateCurrentScale(int a_nMaxValues, bool a_bApplyNewScales)
		{
			a_nMaxValues = Math.Min(a_nMaxValues,m_nMaxScalesCount);
			m_nCurrentScalesCount = a_nMaxValues;
			int nFractionNr, nScalesCount;
			double fScale = calculateScale(a_nMaxValues, currentRange, out nFractionNr, out nScalesCount);
			bool bChanged = false;
			if (a_bApplyNewScales)
			{
				List<double> newScales = getScalesArray(nScalesCount ,currentMin,currentRange,fScale);
				
				bChanged = applyNewScaleListIfDifferent(newScales);
			}
			
			// The label decimals follow the interval: an interval of 2.5 gives one decimal, "0.0".
			int nComma = getCommaCountForIntervall(fScale);

			m_strCurrentAxeScaleFormat = getFormatString(nComma);
			return bChanged;
		}
		
		/// <summary>
		/// Counts the decimals of the fractional part by formatting it. 2.5 gives "0.5", length 3,
		/// so 1. 0.25 gives 2, and whole numbers give "0", so 0.
		/// </summary>
		public virtual int getCommaCountForIntervall(double a_fIntervall)
		{
			int nCommaDigits = 0;
			string testString = Math.Abs((int)a_fIntervall-a_fIntervall).ToString("0.#################");
			if (testString.Length>2)
			{
				nCommaDigits = testString.Length-2;
			}
			return nCommaDigits;
		}
		
		/// <summary>
		/// Decimals follow the value span per screen unit: range 100 over 400 gives 0.25,
		/// Floor(Log10) is -1, so 1 decimal. 1000 over 400 gives 2.5, so 0.
		/// </summary>
		public virtual int getCommaCountForScreenSize(double a_fScreenSize)
		{     
			int nCommaDigits = -(int)Math.Floor(Math.Log10(currentRange / a_fScreenSize));
            if (nCommaDigits < 0) nCommaDigits = 0;
			return nCommaDigits;
		}
		
		/// <summary>
		/// Builds a fixed-decimal pattern: 3 gives "0.000" and 0 gives "0".
		/// </summary>
		public virtual string getFormatString(int a_nCommaCount)
		{
			string strFormat="0";
			if (a_nCommaCount>0)
			{
				strFormat+="."+new String('0',a_nCommaCount);
			}	
			return strFormat;
		}

		public virtual string getFixedFormatNumber(double a_fValue,string a_strFixedFormat)
		{
			return getNumberStringWithFormat(a_fValue,a_strFixedFormat);
		}
		
		/// <summary>
		/// Picks an interval for minimumRange, then adds the gap between the most decimals any
		/// fraction needs and those of the chosen fraction. Chosen 0.5 (1) against 0.25 (2) adds
		/// one decimal.
		/// </summary>
		protected virtual string getLongestFormatString(int a_nMaxValues)
		{
			int nFractionNr, nScalesCount;
			double fScale = calculateScale(a_nMaxValues, minimumRange, out nFractionNr, out nScalesCount);

			
			int nRangeComma = getCommaCountForIntervall(getFractions()[nFractionNr]);
			int nMaxComma= nRangeComma;
			foreach (double fFraction in getFractions())
			{              
				int nTestRangeComma = getCommaCountForIntervall(fFraction);

				if (nTestRangeComma>nMaxComma) nMaxComma = nTestRangeComma;
			}
			
			//If nRange comma than more digits for the lone ones to keep computation accurate.
			// So all values have the same comma amount
			int nScaleComma= getCommaCountForIntervall(fScale);
			nScaleComma += (nMaxComma-nRangeComma);
			
			
			return getFormatString(nScaleComma);
		}
		
		
		
		
		
		/// <summary>
		/// Uses the format from the last calculateCurrentScale call.
		/// </summary>
		public string getScaleNumberString(double a_fValue)
		{
			return getNumberStringWithFormat(a_fValue,m_strCurrentAxeScaleFormat);
		}
		
		/// <summary>
		/// Formats values shown between ticks with decimals that fit the screen resolution instead
		/// of the tick interval.
		/// </summary>
		public string getMarkNumberString(double a_fValue,double a_fScreenSize)
		{
			return getNumberStringWithFormat(a_fValue,getFormatString(getCommaCountForScreenSize(a_fScreenSize)));
		}

		public string getMaxLengthNumberString(double a_fValue,int a_nMaxValues)
		{
			return getNumberStringWithFormat(a_fValue,getLongestFormatString(a_nMaxValues));
		}

		public static readonly DependencyProperty absoluteScaleValuesProperty = DependencyProperty.Register("absoluteScaleValues",
		                                                                                                    typeof(bool),
		                                                                                                    typeof(CAxeCore),
		                                                                                                    new FrameworkPropertyMetadata(false,
		                                                                                                                                 FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

		public bool absoluteScaleValues
		{
			get
			{
				return (bool)this.GetValue(absoluteScaleValuesProperty);
			}
			set
			{
				this.SetValue(absoluteScaleValuesProperty, value);
			}
		}

		/// <summary>
		/// The invariant culture fixes the decimal separator to a point. absoluteScaleValues drops
		/// the sign, so -20 and 20 print alike.
		/// </summary>
		public virtual string getNumberStringWithFormat(double a_fValue ,string a_strFormat)
		{
			if (absoluteScaleValues)
			{
				a_fValue = Math.Abs(a_fValue);
			}
			return a_fValue.ToString(a_strFormat,System.Globalization.CultureInfo.InvariantCulture);
		}
		
		
		public CAxeCore()
		{
		}
		
		///
		/// Copy Constructor
		/// 
		/// <param name="a_AxeCoreToClone">Axe to copy</param>
		public CAxeCore(CAxeCore a_AxeCoreToClone)
		{
			// Copies ten settings; calculatedScales, isAnimated and absoluteScaleValues keep their
			// defaults. scrollMax is not copied but recomputed by the range callbacks as each
			// value is set.
			absoluteMin = a_AxeCoreToClone.absoluteMin;
			absoluteRange = a_AxeCoreToClone.absoluteRange;
			currentMin = a_AxeCoreToClone.currentMin;
			currentRange = a_AxeCoreToClone.currentRange;
			minimumRange = a_AxeCoreToClone.minimumRange;
			defaultMin = a_AxeCoreToClone.defaultMin;
			defaultRange = a_AxeCoreToClone.defaultRange;
			axeName = a_AxeCoreToClone.axeName;
			axeUnit = a_AxeCoreToClone.axeUnit;
			inverseScreenDirection = a_AxeCoreToClone.inverseScreenDirection;
		}
		
	}
}
