/*
 * Stores a row-and-column table of untyped cells, with ColNames and ColTypes lists for the
 * columns, used to carry query results. A cell is addressed by row index plus either a column
 * index or a column name, which is looked up in ColNames with StringUtils.StringEqualIgnoreCase.
 * The default constructor leaves all lists null, so ColNames and Cells must be assigned before any
 * lookup.
 */
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Doi tuong nay khong cat duoc xuong DB, no chi luu tru ket qua cua lenh SELECT
    /// va truyen qua tren mang Internet
    /// </summary>
    public class CMyWSTable
    {
        public string Name;
        /// <summary>
        /// Ten cot
        /// </summary>
        public List<string> ColNames;
        /// <summary>
        /// Kieu du lieu cua 1 cot, vao XWebSys_Constants
        /// </summary>
        public List<string> ColTypes;
        /// <summary>
        /// Du lieu thuc te vao cua 1 Table
        /// [Dong][Cot]
        /// </summary>
        public List<List<System.Object>> Cells;

        public CMyWSTable()
        {
        }

        public CMyWSTable(bool bIsInitCols, bool bIsInitColTypes, bool bIsInitCells)
        {
            if (bIsInitCols)
            {
                this.ColNames = new List<string>();
            }
            if (bIsInitColTypes)
            {
                this.ColTypes = new List<string>();
            }
            if (bIsInitCells)
            {
                this.Cells = new List<List<Object>>();
            }
        }


        /// <summary>
        /// Cells is indexed [row][column], and out-of-range indexes throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public System.Object GetCellVal(int nIdxRow, int nIdxCol)
        {
            System.Object val = this.Cells[nIdxRow][nIdxCol];
            return val;
        }

        public System.Object GetCellVal(int nIdxRow, string strColName)
        {
            // An unknown name makes FindIndex return -1, which then throws from the row indexer
            // instead of returning null.
            int nIdxCol = this.ColNames.FindIndex(str => DraviNex.ClientUnity.CmLib.StringUtils.StringEqualIgnoreCase(str, strColName));
            return this.GetCellVal(nIdxRow, nIdxCol);
        }

        /// <summary>
        /// Swallows every exception and returns null, so a missing column, a bad row and a stored
        /// null all look the same to the caller.
        /// </summary>
        public System.Object GetCellValSafety(int nIdxRow, string strColName)
        {
            try
            {
                int nIdxCol = this.ColNames.FindIndex(str => DraviNex.ClientUnity.CmLib.StringUtils.StringEqualIgnoreCase(str, strColName));
                return this.GetCellVal(nIdxRow, nIdxCol);
            }
            catch
            {
            }

            return null;
        }

        public void SetCellVal(int nIdxRow, int nIdxCol, System.Object objVal)
        {
            // Only overwrites an existing cell; rows are never grown to fit.
            this.Cells[nIdxRow][nIdxCol] = objVal;
        }

        public void SetCellVal(int nIdxRow, string strColName, System.Object objVal)
        {
            int nIdxCol = this.ColNames.FindIndex(str => DraviNex.ClientUnity.CmLib.StringUtils.StringEqualIgnoreCase(str, strColName));
            this.SetCellVal(nIdxRow, nIdxCol, objVal);
        }

        /// <summary>
        /// Failures are silently ignored, so the caller cannot tell whether the value was written.
        /// </summary>
        public void SetCellValSafety(int nIdxRow, string strColName, System.Object objVal)
        {
            try
            {
                int nIdxCol = this.ColNames.FindIndex(str => DraviNex.ClientUnity.CmLib.StringUtils.StringEqualIgnoreCase(str, strColName));
                this.SetCellVal(nIdxRow, nIdxCol, objVal);
            }
            catch
            {
            }
        }

        public int GetRowCount()
        {
            // Throws NullReferenceException when Cells was never assigned.
            return this.Cells.Count;
        }
    }
}
