/*
 * Gives a logging data core a point list that can drop redundant points as they are appended. The
 * core swaps in COptimizingLoggingList and forwards its precision and optimization switch to it.
 * The list accepts only appends, reads and removal by value or range, and after each append it may
 * delete the point just before the newest one.
 */
using System;
using System.Collections.Generic;

namespace IXRIRIO.LanroDor
{
    public class COptimizingLoggingDataCore : CLoggingDataCore
    {
        public COptimizingLoggingDataCore()
        {
            // The properties below cast graphPoints back to this type, so graphPoints must keep
            // holding a COptimizingLoggingList.
            graphPoints = new COptimizingLoggingList();
        }
        public double precision
        {
            get
            {
                return ((COptimizingLoggingList)graphPoints).precision;
            }
            set
            {
                ((COptimizingLoggingList)graphPoints).precision = value;
            }
        }
        public bool isOptimizationEnabled
        {
            get
            {
                return ((COptimizingLoggingList)graphPoints).isOptimizationEnabled;
            }
            set
            {
                ((COptimizingLoggingList)graphPoints).isOptimizationEnabled = value;
            }
        }
    }
    public class COptimizingLoggingList : IList<TGraphPoint>
    {
        List<TGraphPoint> m_innerList = new List<TGraphPoint>();
        /// <summary>
        /// precision starts at double.Epsilon, so only exact y matches count as equal. Optimization
        /// starts off, because the bool property defaults to false.
        /// </summary>
        internal COptimizingLoggingList()
        {
            precision = double.Epsilon;
            optimizingStepBack = 2;
        }
        public bool isOptimizationEnabled
        {
            get;
            set;
        }
        public double precision
        {
            get;
            set;
        }
        public int optimizingStepBack
        {
            get;
            set;
        }

        public int IndexOf(TGraphPoint item)
        {
            return m_innerList.IndexOf(item);
        }

        /// <summary>
        /// Insertion and replacement are refused, so points can only be appended through Add.
        /// </summary>
        public void Insert(int index, TGraphPoint item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public TGraphPoint this[int index]
        {
            get
            {
                return m_innerList[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Every append is followed by one optimization step. Clear and Remove do not optimize.
        /// </summary>
        public void Add(TGraphPoint a_item)
        {
            m_innerList.Add(a_item);
            optimize();
        }

        public void Clear()
        {
            m_innerList.Clear();
        }

        public bool Contains(TGraphPoint item)
        {
            return m_innerList.Contains(item);
        }

        public void CopyTo(TGraphPoint[] array, int arrayIndex)
        {
            m_innerList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(TGraphPoint item)
        {
            return m_innerList.Remove(item);
        }

        public IEnumerator<TGraphPoint> GetEnumerator()
        {
            return m_innerList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_innerList.GetEnumerator();
        }

        /// <summary>
        /// Compares three consecutive points. The middle one is at Count - optimizingStepBack, with
        /// one neighbor before it and one after it. If all three are visible and the middle y is
        /// within precision of both neighbors, the middle point is removed and x is ignored.
        /// Example with step back 2 and precision 0.01: appending y values 5, 5, 5 removes index 1
        /// and leaves two points, so a run of flat values shrinks to its two ends.
        /// </summary>
        private void optimize()
        {
            if (!isOptimizationEnabled)
                return;
            if (m_innerList.Count > optimizingStepBack)
            {
                TGraphPoint lastPoint = m_innerList[m_innerList.Count - optimizingStepBack];
                TGraphPoint deletedPotentialPoint = m_innerList[m_innerList.Count - optimizingStepBack - 1];
                TGraphPoint visiblePoint = m_innerList[m_innerList.Count - optimizingStepBack + 1];
                if (deletedPotentialPoint.isVisible)
                    if (lastPoint.isVisible)
                        if (visiblePoint.isVisible)
                            if (Math.Abs(lastPoint.y - deletedPotentialPoint.y) < precision)
                                if (Math.Abs(lastPoint.y - visiblePoint.y) < precision)
                                {
                                    m_innerList.RemoveAt(m_innerList.Count - optimizingStepBack);
                                }
            }
        }

        public void RemoveRange(int a_nIndex, int a_nCount)
        {
            m_innerList.RemoveRange(a_nIndex, a_nCount);
        }

    }
}
