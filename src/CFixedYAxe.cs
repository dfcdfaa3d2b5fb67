using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace IXRIRIO.LanroDor {
	/// <summary>
	/// 
	/// </summary>
	public class CFixedYAxe : CYAxe {
		List<double> m_fScalesScreenY;

		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty rangeStringsProperty;

		static CFixedYAxe() {
			// Register Dependency Properties
			rangeStringsProperty = DependencyProperty.Register(
				"rangeStrings", typeof(Boolean), typeof(CFixedYAxe),
				new FrameworkPropertyMetadata(
					false,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender
			));
		}

		/// <summary>
		/// 
		/// </summary>
		public Boolean rangeStrings {
			get {
				return (Boolean)GetValue(rangeStringsProperty);
			}
			set {
				SetValue(rangeStringsProperty, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_strItems"></param>
		/// <param name="a_fStepWidth"></param>
		public CFixedYAxe(string[] a_strItems, double a_fStepWidth) {
			double fNewStepWidth = a_fStepWidth;

			axeCore = new CFixedAxeCore(a_strItems, fNewStepWidth) {
				inverseScreenDirection = true
			};
		}

		private double stepWidth {
			get {
				return ((CFixedAxeCore)axeCore).stepWidth;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_fHeight"></param>
		/// <param name="a_bApplyScales"></param>
		/// <returns></returns>
		protected override int scale(double a_fHeight, bool a_bApplyScales) {
			//"As the height changes, the positions of the scales change as well. This is different to the x-axe
			//which only changes its scales according to its width but is able to move its scales"
			//--> changes dynamically

			//wir suchen also die scalen die jetzt auf unserer Höhe angemessen sind

			int nMinStepNumber = (int)Math.Ceiling(axeCore.currentMin / stepWidth);
			// This is the number of equal vertical slots. It is also the divisor for each step, so
			// the last scale lands at about a_fHeight.
			int nMaxScaleCount = (int)Math.Ceiling(axeCore.currentMax / stepWidth - nMinStepNumber);

			List<double> fNewScales = new List<double>(nMaxScaleCount);
			List<double> fNewScalesScreenRelY = new List<double>(nMaxScaleCount);

			fNewScales.Add(nMinStepNumber * stepWidth);
			getScaleSize(nMinStepNumber);
			fNewScalesScreenRelY.Add(0);

			int nNewScale = 0;
			do {
				nNewScale++;
				fNewScales.Add(fNewScales[nNewScale - 1] + stepWidth);
				getScaleSize(fNewScales[fNewScales.Count - 1]);

				fNewScalesScreenRelY.Add(fNewScalesScreenRelY[nNewScale - 1] + (a_fHeight / nMaxScaleCount));

				// In range mode the loop stops one slot early, because each label is drawn centred
				// in the slot instead of on a tick.
				if (rangeStrings && nNewScale == nMaxScaleCount - 1) {
					break;
				}
			} while ((a_fHeight - fNewScalesScreenRelY[nNewScale]) > axeCore.currentPrecition);

			if (a_bApplyScales) {
				axeCore.applyNewScaleListIfDifferent(fNewScales);
				m_fScalesScreenY = fNewScalesScreenRelY;
			}

			// The caller receives the scale count even when nothing is applied, for example to
			// size the axis.
			return fNewScales.Count;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nMaxScaleCount"></param>
		/// <returns></returns>
		protected override double calcutateWidth(int nMaxScaleCount) {
			Typeface tf = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
			double fMaxItemTextWidth = 0;
			// When keepScalesSmall is set, only the labels in the current range are measured.
			// Otherwise every item is measured, so the width does not change when zooming.
			if (keepScalesSmall) {
				double fCurScale = axeCore.currentMin;

				do {
					FormattedText newFtNew = new CFormattedTextEx(
						this, axeCore.getScaleNumberString(fCurScale), CultureInfo.InvariantCulture,
						FlowDirection.LeftToRight, tf, FontSize, Foreground
					);

					// 10 allows for the tick and gap, and 4 is padding. For example, a 30-wide
					// label needs 44.
					fMaxItemTextWidth = Math.Max(fMaxItemTextWidth, 10 + newFtNew.Width + 4);
					fCurScale += stepWidth;
				} while (fCurScale < axeCore.currentMax + axeCore.currentPrecition);
			} else {
				//alle items messen
				foreach (var strItem in ((CFixedAxeCore)axeCore).items) {
					FormattedText ftNew = new CFormattedTextEx(
						this, strItem, System.Globalization.CultureInfo.InvariantCulture,
						FlowDirection.LeftToRight, tf, FontSize, Foreground
					);

					fMaxItemTextWidth = Math.Max(fMaxItemTextWidth, 10 + ftNew.Width + 4);
				}
			}

			//wir müssen davon ausgehn dass der titel auch noch dazu kommt
			FormattedText ftTitle = new CFormattedTextEx(
				this, axeTitle, System.Globalization.CultureInfo.InvariantCulture,
				FlowDirection.LeftToRight, tf, FontSize, Foreground
			);

			// The axis must also be wide enough for the title text plus padding.
			fMaxItemTextWidth = Math.Max(fMaxItemTextWidth, ftTitle.Width + 4);

			return fMaxItemTextWidth;
		}

		private Size getScaleSize(double a_fScaleValue) {
			Typeface tf = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
			FormattedText formattedText = new CFormattedTextEx(
				this, axeCore.getScaleNumberString(a_fScaleValue), System.Globalization.CultureInfo.InvariantCulture,
				FlowDirection.LeftToRight, tf, FontSize, Foreground
			);
				
			return new Size(formattedText.Width + 4, formattedText.Height);
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_drawingContext"></param>
		protected override void renderScales(System.Windows.Media.DrawingContext a_drawingContext) {
			Pen pen = new Pen(Foreground, 1.0);
			Typeface tf = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);

			//500 mal texte rendern ist n bissl langsam :-)
			//(bei dicken Fensten, effektiv müsste man nur 20 Liegen oder so)
			//auch cachen geht schlecht, weil maximale wert.00 immer etwas andere texte gibt (ganz unten
			//und ganz uten wird noch keinen text geben
			//also einfach nur schlaue Ueberlappung machen :-D

			double fLastRenderedScaleScreenY = Double.MaxValue;

			//render the scales
			for (int nCurScale = 0; nCurScale < axeCore.calculatedScales.Count; nCurScale++) {
				double fScaleNumber = axeCore.calculatedScales[nCurScale];
				double fScaleValue = convertValueToScreenValueInternal(fScaleNumber);

				// Scales above the inner top are skipped, except for those within the precision
				// tolerance.
				if (fScaleValue > innerTop - axeCore.currentPrecition) {
					a_drawingContext.DrawLine(pen, new Point(XMiddle - 5, fScaleValue), new Point(XMiddle + 5, fScaleValue));

					FormattedText formattedText = new CFormattedTextEx(
						this, axeCore.getScaleNumberString(fScaleNumber), System.Globalization.CultureInfo.InvariantCulture,
						FlowDirection.LeftToRight, tf, FontSize, Foreground
					);

					double fXPos = XMiddle - 5 - 2 - formattedText.Width;
					if (yAxePlacement == TYAxePlacement.Right) {
						fXPos = XMiddle + 2 + 5;
					}

					Point newPoint = new Point(
						fXPos, fScaleValue - (formattedText.Height / 2)
					);

					double fHeightOffset = 0;
					if (rangeStrings) {
						// A range label is raised by half a slot so it sits between its tick and
						// the next one.
						fHeightOffset = ((innerBottom - innerTop) / axeCore.calculatedScales.Count) / 2;
						newPoint.Y -= fHeightOffset;
					}

					// A label is drawn only if its bottom edge is above the last drawn label's
					// top, less a gap of 2. Crowded labels are skipped instead of moved.
					if (formattedText.Height + newPoint.Y < fLastRenderedScaleScreenY) {
						a_drawingContext.DrawText(formattedText, newPoint);
						fLastRenderedScaleScreenY = newPoint.Y - 2;
					}
				}
			}
		}
	}
}
