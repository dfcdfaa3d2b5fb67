/*
 * Exposes a double array, held in da, as a read-only IList<double>. Reads, search, copy and
 * enumeration pass through to the array, and every member that would change the length throws
 * NotSupportedException. The indexer setter still writes into the array, so element values can
 * change even though IsReadOnly reports true. da must be assigned before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIRIO.LanroDor
{
    class CDoubleArray : IList<double>
    {
        #region IList<double> Method Implementation

        public int IndexOf( double item )
        {
            return ( (IList<double>)da ).IndexOf( item );
        }

        public void Insert( int index, double item )
        {
            throw new NotSupportedException( );
        }

        public void RemoveAt( int index )
        {
            throw new NotSupportedException( );
        }

        public double this[ int index ]
        {
            get
            {
                // An index at or past the end reads as NaN instead of throwing, so with a
                // 3-element array row[5] gives NaN; a negative index still goes to the array.
                if( index >= da.Length )
                    return double.NaN;
                else
                    return da[ index ];
            }
            set
            {
                da[ index ] = value;
            }
        }

        public void Add( double item )
        {
            throw new NotSupportedException( );
        }

        public void Clear( )
        {
            throw new NotSupportedException( );
        }

        public bool Contains( double item )
        {
            return da.Contains( item );
        }

        public void CopyTo( double[ ] array, int arrayIndex )
        {
            da.CopyTo( array, arrayIndex );
        }

        public int Count
        {
            get { return da.Length; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove( double item )
        {
            throw new NotSupportedException( );
        }

        public IEnumerator<double> GetEnumerator( )
        {
            return ( (IList<double>)da ).GetEnumerator( );
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator( )
        {
            return da.GetEnumerator( );
        }

        #endregion

        #region Attributes

        public double[ ] da { get; set; }

        #endregion
    }
}
