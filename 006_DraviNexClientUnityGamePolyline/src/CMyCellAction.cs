/*
 * Pairs a cell with an action string and an integer distance.
 */
using System;
using DraviNex.ClientUnity.CmLib;

namespace DraviNex.ClientUnity.GamePolyline
{
    public class CMyCellAction
    {
        public CMyCell Cell = null;
        public string Action = null;
        public int Distance = 0;
    }
}
