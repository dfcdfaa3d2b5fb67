/*
 * Lays out and draws the labelled ticks of a horizontal axis whose values advance in fixed steps,
 * with label texts supplied by a CFixedAxeCore built from the item list. scale builds the tick
 * values from the core's current range, spreads them evenly over the given width and sizes a label
 * box for each, centred on its tick. With rangeStrings set, "a..b" labels are split across
 * neighbouring ticks and plain labels shift half a step; otherwise removeOverlapping pushes
 * colliding boxes apart or drops labels. Only an applying scale call stores the boxes and texts
 * that renderScales reads, so one must come before the first render, as m_ItemRects is null until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace IXRIRIO.LanroDor {
	/// <summary>
	/// 
	/// </summary>
	public class CFixedXAxe : CXAxe {
		/// <summary>
		/// Label boxes in axis-relative coordinates, index-aligned with m_strItemStrings and the
		/// scale list last passed to the core; renderScales adds innerLeft to place them.
		/// </summary>
		private List<Rect> m_ItemRects;
		private List<String> m_strItemStrings;

		/// <summary>
		/// 
		/// </summary>
		public static readonly DependencyProperty rangeStringsProperty;

		/// <summary>
		/// The metadata options make any change of rangeStrings invalidate measure, arrange and
		/// render, so labels are laid out again.
		/// </summary>
		static CFixedXAxe() {
			// Register Dependency Properties
			rangeStringsProperty = DependencyProperty.Register(
				"rangeStrings", typeof(Boolean), typeof(CFixedXAxe),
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
		public CFixedXAxe(string[] a_strItems, double a_fStepWidth) {
			// Every other member casts axeCore back to CFixedAxeCore, so axeCore must keep this
			// type.
			axeCore = new CFixedAxeCore(a_strItems, a_fStepWidth);
		}

		private Size getScaleSize(string a_strScaleValue) {
			Typeface tf = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
			FormattedText formattedText = new CFormattedTextEx(
				this, a_strScaleValue, CultureInfo.InvariantCulture,
				FlowDirection.LeftToRight, tf, FontSize, Foreground
			);
			// The 4 px padding widens every label box, so it also counts in the overlap tests of
			// removeOverlapping.
			const double HORIZONTAL_PADDING = 4;
			return new Size(formattedText.Width + HORIZONTAL_PADDING, formattedText.Height);
		}

		private double stepWidth {
			get {
				return ((CFixedAxeCore)axeCore).stepWidth;
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_fWidth"></param>
		/// <param name="a_bApplyNewScales"></param>
		/// <returns></returns>
		protected override bool scale(double a_fWidth, bool a_bApplyNewScales) {
			// Index of the first whole step at or above currentMin, and the number of step
			// intervals up to currentMax; e.g. min 0.5, max 5, step 1 gives first step 1 and
			// ceil(5 - 1) = 4 intervals.
			int nMinStepNumber = (int)Math.Ceiling(axeCore.currentMin / stepWidth);
			int nMaxScaleCount = (int)Math.Ceiling(axeCore.currentMax / stepWidth - nMinStepNumber);

			List<double> fNewScales = new List<double>(nMaxScaleCount);
			List<Rect> newItemRects = new List<Rect>(nMaxScaleCount);
			List<string> strNewItems = new List<string>(nMaxScaleCount);

			// The first entry is the value of the first step, as on the Y axis.
			fNewScales.Add(nMinStepNumber * stepWidth);

			// Appends steps until one would pass currentMax plus the precision tolerance, so a
			// step landing just above max through rounding is kept; with min 0, max 5, step 1 this
			// yields 0 to 5, six values.
			while (true) {
				double fNewScale = fNewScales[fNewScales.Count - 1] + stepWidth;
				if (fNewScale > (axeCore.currentMax + axeCore.currentPrecition)) {
					break;
				} else {
					fNewScales.Add(fNewScale);
				}
			}

			// Ticks sit a_fWidth / nMaxScaleCount apart starting at 0; for six values and 5
			// intervals over 500 px they land at 0, 100, …, 500.
			List<double> fNewScalesScreenX = new List<double>(nMaxScaleCount);
			for (int nNewScaleIndex = 0; nNewScaleIndex < fNewScales.Count; nNewScaleIndex++) {
				if (fNewScalesScreenX.Count == 0) { //wir sind am Anfang
					fNewScalesScreenX.Add(0);
				} else {
					fNewScalesScreenX.Add(fNewScalesScreenX[fNewScalesScreenX.Count - 1] + (a_fWidth / nMaxScaleCount));
				}
			}

			if (rangeStrings) {
				int nCurScale = 0;
				bool bInRangeString = false;
				string strRangeStringRight = "";
				double fMoveDir = 1;

				// nCurScale picks the value whose text is read and nCurScaleRect the tick where a
				// label goes; nCurScale is not advanced when a range's right part is emitted, so
				// it can only lag behind and stays in bounds.
				for (int nCurScaleRect = 0; nCurScaleRect < fNewScales.Count; nCurScaleRect++) {
					string strItemString = axeCore.getScaleNumberString(fNewScales[nCurScale]);
					double fMove;

					// A range label puts its left part on its own tick and remembers the full
					// text; the following tick then shows the right part instead of its own text,
					// which is read again at the next tick.
					if (isRangeString(strItemString)) {
						bInRangeString = true;
						strRangeStringRight = strItemString;
						strItemString = getLeftRangeString(strItemString);
						nCurScale++;
						fMove = 0;
					} else {
						if (bInRangeString) {
							strItemString = getRightRangeString(strRangeStringRight);
							fMove = 0;
							fMoveDir = -1;
						} else {
							// Plain labels shift half a step, right at first and left once any
							// range has ended, since fMoveDir stays -1 afterwards.
							nCurScale++;
							fMove = 0.5 * fMoveDir;
						}
						bInRangeString = false;
					}
					strNewItems.Add(strItemString);

					Size newTextSize = getScaleSize(strItemString);
					// With 100 px steps and fMove 0.5 the label centre moves 50 px off its tick.
					double fTextMove = (a_fWidth / nMaxScaleCount) * fMove;

					Rect itemRect = new Rect(
						new Point(
							fNewScalesScreenX[nCurScaleRect] - (newTextSize.Width / 2) + fTextMove,
							0
						),
						newTextSize
					);
					newItemRects.Add(itemRect);
				}
			} else {
				for (int nCurScale = 0; nCurScale < fNewScales.Count; nCurScale++) {
					string strItemString = axeCore.getScaleNumberString(fNewScales[nCurScale]);
					strNewItems.Add(strItemString);

					Size newTextSize = getScaleSize(strItemString);

					Rect itemRect = new Rect(
						new Point(
							fNewScalesScreenX[nCurScale] - (newTextSize.Width / 2),
							0
						),
						newTextSize
					);
					newItemRects.Add(itemRect);
				}
			}

			// removeOverlapping may delete entries from all four lists, so the values applied
			// below and the stored boxes and texts stay index-aligned.
			removeOverlapping(fNewScales, newItemRects, fNewScalesScreenX, strNewItems);

			bool bRet = false;
			// Without applying, nothing is stored and false is returned, so the call only
			// measures.
			if (a_bApplyNewScales) {
				bRet = axeCore.applyNewScaleListIfDifferent(fNewScales);

				this.m_ItemRects = newItemRects;
				this.m_strItemStrings = strNewItems;
			}
			
			return bRet;
		}

		private bool isRangeString(string a_strItem) {
			return a_strItem.Contains("..");
		}

		private string getLeftRangeString(string a_strItem) {
			if (!isRangeString(a_strItem)) {
				throw new ArgumentException();
			}
			// Range texts are split at the first ".."; "3..7" gives "3" on the left and "7" on the
			// right.
			return a_strItem.Substring(0, a_strItem.IndexOf(".."));
		}

		private string getRightRangeString(string a_strItem) {
			if (!isRangeString(a_strItem)) {
				throw new ArgumentException();
			}
			return a_strItem.Substring(a_strItem.IndexOf("..") + 2);
		}

		/// <summary>
		/// Overlaps are only resolved when rangeStrings is off; range layouts are left as placed.
		/// </summary>
		private void removeOverlapping(IList<double> a_fNewScales, IList<Rect> a_newItemRects, IList<double> a_fNewScalesScreenX, IList<string> a_strNewItems) {
			if (rangeStrings) {
				//wissen wir: es wird in einem range movegegangen, sobald einer zu breit wird.
			} else {
				//kuck, ob sich nebeneinanderliegende scales überschneiden, wenn ja, muss
				// entweder einer verschoben werden oder es wird einer gekillt
				for (int nItemFirst = 0; nItemFirst < a_fNewScales.Count - 1; nItemFirst++) {

					Rect rectFirst = a_newItemRects[nItemFirst];
					Rect rectSecond = a_newItemRects[nItemFirst + 1];

					if (rectFirst.IntersectsWith(rectSecond)) {
						// How far the first box reaches into the second; this is what must be
						// absorbed by moving one or both.
						double fOverlap = rectFirst.Right - rectSecond.Left;

						// If the two allowed moves together cannot absorb the overlap, the first
						// label is dropped. Example: boxes of width 40 on ticks 0 and 30 span
						// -20..20 and 10..50, overlap 10; the first may move 20 left, so it shifts
						// by 10 and the second stays.
						double fMaxMoveLeft = getScaleMaxMoveLeft(nItemFirst, a_newItemRects, a_fNewScalesScreenX);
						double fMaxMoveRight = getScaleMaxMoveRight(nItemFirst + 1, a_newItemRects, a_fNewScalesScreenX);

						//kuck, ob sich die beiden ranges überdecken
						if (fOverlap < fMaxMoveLeft + fMaxMoveRight) {
							//könnte gehn, verschieben

							//zuerst müssen wir first um min(fOverlap, fMaxMoveLeft) nach links schieben
							double fMoveFirstBy = Math.Min(fOverlap, fMaxMoveLeft);
							a_newItemRects[nItemFirst] = new Rect(
								new Point(a_newItemRects[nItemFirst].X - fMoveFirstBy, 0),
								a_newItemRects[nItemFirst].Size
							);

							// Any overlap left after the first box has moved as far as allowed is
							// taken up by moving the second box right.
							fOverlap -= fMoveFirstBy;

							if (fOverlap > 0) {
								//dann second um fOverlap nach rechts schieben
								a_newItemRects[nItemFirst + 1] = new Rect(
									new Point(a_newItemRects[nItemFirst + 1].X + fOverlap, 0),
									a_newItemRects[nItemFirst + 1].Size
								);
							}
						} else {
							//geht nicht, kill first
							a_newItemRects.RemoveAt(nItemFirst);
							a_fNewScalesScreenX.RemoveAt(nItemFirst);
							a_fNewScales.RemoveAt(nItemFirst);
							a_strNewItems.RemoveAt(nItemFirst);
							
							// Stepping back re-tests the label that slid into this index against
							// the same right neighbour; at index 0 the loop returns to 0.
							nItemFirst--;
						}
					}
				}
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_fLeftSpace"></param>
		/// <param name="a_fRightSpace"></param>
		protected override void calculateSpaces(out double a_fLeftSpace, out double a_fRightSpace) {
			// Right space adds up the arrow's 15 px and the title width plus 4; labels then raise
			// it to at least the last item's width.
			a_fLeftSpace = 0;
			a_fRightSpace = 0;

			if (isArrowVisible) {
				a_fRightSpace = 15;
			}

			if (!String.IsNullOrEmpty(axeTitle)) {
				a_fRightSpace += getTitleWidth() + 4;
			}

			string[] items = ((CFixedAxeCore)axeCore).items;
			// With more than two items and no range labels, the full widths of the first and last
			// items are reserved so the edge labels, centred on the end ticks, stay inside.
			if ((items.Length > 2) && !rangeStrings) {
				Typeface tf = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);

				FormattedText ftFirst = new CFormattedTextEx(
					this, items[0], CultureInfo.InvariantCulture,
					FlowDirection.LeftToRight, tf, FontSize, Foreground
				);
				FormattedText ftLast = new CFormattedTextEx(
					this, items[items.Length - 1], CultureInfo.InvariantCulture,
					FlowDirection.LeftToRight, tf, FontSize, Foreground
				);

				a_fRightSpace = Math.Max(a_fRightSpace, ftLast.Width);
				a_fLeftSpace = ftFirst.Width;
			}
		}

		/// <summary>
		/// A box may move left until its right edge reaches its tick (half its width when centred)
		/// and, past index 0, no further than the gap to the previous box, which is not floored at
		/// zero.
		/// </summary>
		private static double getScaleMaxMoveLeft(int a_nScaleIndex, IList<Rect> a_newItemRects, IList<double> a_fNewScalesScreenX) {
			//  |-----|
			//		  4|
			//		   |------------|

			//so wir müssen die Differenz im rechten Punkt und es wo hinwill bekommen
			//oder halt wie in beispiel 2 bis zum vorherigen punkt

			double fResult = (a_newItemRects[a_nScaleIndex].Right - a_fNewScalesScreenX[a_nScaleIndex]);
			if (a_nScaleIndex == 0) {
				return fResult;
			}

			double fNeighborMove = a_newItemRects[a_nScaleIndex].Left - a_newItemRects[a_nScaleIndex - 1].Right;
			return Math.Min(fResult, fNeighborMove);
		}

		/// <summary>
		/// A box may move right until its left edge reaches its tick, limited by the gap to the
		/// next box unless it is the last.
		/// </summary>
		private static double getScaleMaxMoveRight(int a_nScaleIndex, IList<Rect> a_newItemRects, IList<double> a_fNewScalesScreenX) {
			double fResult = (a_fNewScalesScreenX[a_nScaleIndex] - a_newItemRects[a_nScaleIndex].Left);
			if (a_nScaleIndex == a_newItemRects.Count - 1) {
				return fResult;
			}

			double fNeighborMove = a_newItemRects[a_nScaleIndex + 1].Left - a_newItemRects[a_nScaleIndex].Right;
			// A negative gap, where the next box already overlaps, would otherwise turn into a
			// move in the wrong direction.
			fNeighborMove = Math.Max(0, fNeighborMove); //dafür wir bei beispiel 2 geholfen, also negativen fehlern vorgebeugt
			return Math.Min(fResult, fNeighborMove);
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="a_drawingContext"></param>
		/// <param name="a_fAxeTileXLeft">Parameter indicating a left limit for handling overlapping of scales. NaN means no limit.</param>
		protected override void renderScales(System.Windows.Media.DrawingContext a_drawingContext, double a_fAxeTileXLeft) {
			Pen pen = new Pen(Foreground, 1.0);
			Typeface tf = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);

			//render the scales
			for (int nCurScale = 0; nCurScale < axeCore.calculatedScales.Count; nCurScale++) {
				double fScaleNumber = axeCore.calculatedScales[nCurScale];
				double fScaleValue = convertValueToScreenValueInternal(fScaleNumber);

				// Ticks more than the precision past innerRight are not drawn, while their labels
				// are still considered.
				if (fScaleValue <= innerRight + axeCore.currentPrecition) {
					a_drawingContext.DrawLine(pen, new Point(fScaleValue, YMiddle - 5), new Point(fScaleValue, YMiddle + 5));
				}

				// After overlap removal fewer boxes than scale values can exist, so the count is
				// checked before indexing.
				if (m_ItemRects.Count > nCurScale) {
					if (!m_ItemRects[nCurScale].IsEmpty) {
						FormattedText formattedText = new CFormattedTextEx(
							this, m_strItemStrings[nCurScale], CultureInfo.InvariantCulture,
							FlowDirection.LeftToRight, tf, FontSize, Foreground
						);

						Point formattedTextLoc = new Point(
							m_ItemRects[nCurScale].X + innerLeft + 2, YMiddle + 5 - 2
						);
						// NaN means no limit; otherwise a label is drawn only if its right edge
						// ends left of a_fAxeTileXLeft.
						if (Double.IsNaN(a_fAxeTileXLeft) || (formattedTextLoc.X + formattedText.Width) < a_fAxeTileXLeft) {
							a_drawingContext.DrawText(formattedText, formattedTextLoc);
						}
					}
				}
			}
		}
	}
}
