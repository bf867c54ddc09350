/*
 * Describes a link between two cells: the pair, whether their order is reversed, how they sit
 * relative to each other and, once chosen, a connect type, an optimal flag and the list of cells
 * on the path. The string constants give the position types and connect types. Every connect type
 * starts with one of the position type letters, and the cross-line connect type reuses the
 * position value CL. MyShadowClone copies a connection by reusing its cell objects, while
 * CreatePath gives the copy its own path list.
 */
using System.Collections;
using System.Collections.Generic;
using DraviNex.ClientUnity.CmLib;

namespace DraviNex.ClientUnity.GamePolyline
{
    public class CMyPConnect
    {
        public static readonly string CellsPositionType_CrossLine = "CL";
        public static readonly string CellsPositionType_A = "A";
        public static readonly string CellsPositionType_B = "B";
        public static readonly string CellsPositionType_X = "X";
        public static readonly string CellsPositionType_Y = "Y";

        public static readonly string ConnectType_CrossLine = CellsPositionType_CrossLine;
        public static readonly string ConnectType_AR = "AR";
        public static readonly string ConnectType_AURD = "AURD";
        public static readonly string ConnectType_ADRU = "ADRU";
        public static readonly string ConnectType_BD = "BD";
        public static readonly string ConnectType_BLDR = "BLDR";
        public static readonly string ConnectType_BRDL = "BRDL";
        public static readonly string ConnectType_XRD = "XRD";
        public static readonly string ConnectType_XDR = "XDR";
        public static readonly string ConnectType_XRDR = "XRDR";
        public static readonly string ConnectType_XDRD = "XDRD";
        public static readonly string ConnectType_XURD = "XURD";
        public static readonly string ConnectType_XDRU = "XDRU";
        public static readonly string ConnectType_XLDR = "XLDR";
        public static readonly string ConnectType_XRDL = "XRDL";
        public static readonly string ConnectType_YUR = "YUR";
        public static readonly string ConnectType_YRU = "YRU";
        public static readonly string ConnectType_YRUR = "YRUR";
        public static readonly string ConnectType_YURU = "YURU";
        public static readonly string ConnectType_YURD = "YURD";
        public static readonly string ConnectType_YDRU = "YDRU";
        public static readonly string ConnectType_YLUR = "YLUR";
        public static readonly string ConnectType_YRUL = "YRUL";

        public CMyCell Cell0 = null;
        public CMyCell Cell1 = null;
        public bool IsReverse = false;
        public string CellsPositionType = null;

        public string ConnectType = null;
        public bool IsOptimal = false;
        public List<CMyCell> ListCellsPath = null;

        public CMyPConnect(CMyCell c0, CMyCell c1, bool bIsReverse, string strCellsPositionType)
        {
            this.Cell0 = c0;
            this.Cell1 = c1;
            this.IsReverse = bIsReverse;
            this.CellsPositionType = strCellsPositionType;
        }

        /// <summary>
        /// The copy shares Cell0, Cell1 and the path's cell objects with the source, but its
        /// ListCellsPath is a new list, so adding to one list does not change the other.
        /// </summary>
        public static CMyPConnect MyShadowClone(CMyPConnect pconn)
        {
            if (pconn == null)
            {
                return null;
            }

            CMyPConnect pRet = new CMyPConnect(pconn.Cell0, pconn.Cell1, pconn.IsReverse, pconn.CellsPositionType);
            pRet.ConnectType = pconn.ConnectType;
            pRet.IsOptimal = pconn.IsOptimal;
            // A List<CMyCell> binds to the IList overload; when the source path is null or empty,
            // the clone's ListCellsPath stays null rather than becoming an empty list.
            pRet.CreatePath(pconn.ListCellsPath);

            return pRet;
        }

        public void CreatePath(params CMyCell[] listCells)
        {
            // Empty input returns without touching ListCellsPath, so an existing path is kept
            // rather than cleared; calling CreatePath() with no arguments does nothing.
            if (listCells.MyIsNullOrEmpty())
            {
                return;
            }

            // Each non-empty call replaces the previous list with a fresh one of initial capacity
            // 4.
            this.ListCellsPath = new List<CMyCell>(4);
            this.ListCellsPath.MyAddRange(listCells);
        }

        public void CreatePath(IList<CMyCell> listCells)
        {
            if (listCells.MyIsNullOrEmpty())
            {
                return;
            }

            this.ListCellsPath = new List<CMyCell>(4);
            this.ListCellsPath.MyAddRange(listCells);
        }
    }
}
