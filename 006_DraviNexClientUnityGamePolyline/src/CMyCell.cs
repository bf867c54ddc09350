/*
 * Holds one cell's byte id, its row and column (both -1 until set), and a tag byte.
 */
using DraviNex.ClientUnity.CmLib;

namespace DraviNex.ClientUnity.GamePolyline
{
    public class CMyCell
    {
        public byte Id = 0;

        public int Row = -1;
        public int Col = -1;

        public byte TagVal = 0;
    }
}
