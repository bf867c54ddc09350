/*
 * Keeps the board of a pair-linking tile game: an 8×16 grid of tagged tiles inside a one-cell
 * empty ring, where two tiles with the same tag are removed when a path of at most three straight
 * segments joins them through empty cells, after which other tiles slide as the map type dictates.
 * Boards are built by shuffling ids until enough joinable pairs exist, and are exported as 128 id
 * bytes guarded by a position-weighted check. A removal is written as a compact byte record that
 * Map_ImportForConnect replays on another board. Public instance members lock the instance; the
 * tag groups and pair list are caches that only the shuffle paths and their own rebuild methods
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraviNex.ClientUnity.CmLib;
using DraviNex.ClientUnity.CmLib.MyConcurrent;

namespace DraviNex.ClientUnity.GamePolyline
{
    /// <summary>
    /// Row numbers grow downward, so "up" in this class means a smaller row index and "left" means
    /// a smaller column index. Playable tiles sit in rows 1..RowMax and columns 1..ColMax of a
    /// larger array, and path-finding also walks the empty outer ring around them.
    /// </summary>
    public class CMyMapManager
    {

        #region 地图类型

        // #0 无（特殊，用于棋盘变换前后数据对比）
        // #1 上推（自下而上）
        // #2 下推（自上而下）
        // #3 右推（自左而右）
        // #4 左推（自右而左）
        // #5 分裂（自中间向左右）
        // #6 合并（自左右到中间）
        // #7 分裂（自中间向上下）
        // #8 合并（自上下到中间）
        // 
        // #9 分裂（自中间向右下）
        // #10 合并（自左上到中间）
        // #11 分裂（自中间向左下）
        // #12 合并（自右上到中间）
        // 
        // #13 分裂（自中间向四角）
        // #14 合并（自四角到中间）

        public static ConcurrentDictionary<int, string> Std_cdicMapType = null;
        /// <summary>
        /// The keys 0..14 here are the entries of Std_cdicMapType. The constructor, PConnectCreate
        /// and CLConnectCreate reject any other value. Type 0 removes the pair without sliding any
        /// tile.
        /// </summary>
        public const int MapType_00_None = 0;
        /// <summary>
        /// Tiles above each emptied cell in its column slide down toward higher rows to close the
        /// gap, so free cells collect at the top of that column.
        /// </summary>
        public const int MapType_01_UpToDown = 1;
        /// <summary>
        /// Tiles below each emptied cell slide up toward row 1, so free cells collect at the bottom
        /// of the column.
        /// </summary>
        public const int MapType_02_DownToUp = 2;
        /// <summary>
        /// Tiles to the left of each emptied cell slide right along its row, so free cells collect
        /// at the left edge.
        /// </summary>
        public const int MapType_03_LeftToRight = 3;
        /// <summary>
        /// Tiles to the right of each emptied cell slide left along its row, so free cells collect
        /// at the right edge.
        /// </summary>
        public const int MapType_04_RightToLeft = 4;
        /// <summary>
        /// Each half of a row closes its gap toward its own outer edge: left-half tiles nearer the
        /// centre move left and right-half tiles nearer the centre move right, so free cells open
        /// at columns 8 and 9.
        /// </summary>
        public const int MapType_05_CenterToLeftAndRight = 5;
        /// <summary>
        /// Tiles from the outer edges move toward the centre columns within their half, so free
        /// cells open at columns 1 and 16.
        /// </summary>
        public const int MapType_06_LeftAndRightToCenter = 6;
        /// <summary>
        /// The vertical split: upper-half tiles nearer the centre move up and lower-half tiles
        /// nearer the centre move down, so free cells open at rows 4 and 5.
        /// </summary>
        public const int MapType_07_CenterToUpAndDown = 7;
        /// <summary>
        /// Tiles from the top and bottom edges move toward the centre rows within their half, so
        /// free cells open at rows 1 and 8.
        /// </summary>
        public const int MapType_08_UpAndDownToCenter = 8;
        /// <summary>
        /// Tiles on the up-left diagonal of each gap slide one step down-right per gap.
        /// </summary>
        public const int MapType_09_XToBottomRight = 9;
        /// <summary>
        /// Tiles on the down-right diagonal of each gap slide up-left.
        /// </summary>
        public const int MapType_10_XToTopLeft = 10;
        /// <summary>
        /// Tiles on the up-right diagonal of each gap slide down-left.
        /// </summary>
        public const int MapType_11_XToBottomLeft = 11;
        /// <summary>
        /// Tiles on the down-left diagonal of each gap slide up-right.
        /// </summary>
        public const int MapType_12_XToTopRight = 12;
        /// <summary>
        /// Within each quadrant, tiles on the diagonal nearer the centre slide outward toward that
        /// quadrant's corner, so free cells open toward the middle of the board.
        /// </summary>
        public const int MapType_13_CenterToX = 13;
        /// <summary>
        /// Within each quadrant, tiles on the diagonal slide from the corner toward the centre, so
        /// free cells open at the corners.
        /// </summary>
        public const int MapType_14_XToCenter = 14;

        #endregion

        #region 地图尺寸、编号

        #region Std_

        private const byte Std_Byte0 = 0;

        private const int Std_TagType1 = 1;
        private const int Std_TagType2 = 2;
        /// <summary>
        /// Divisor for ids from 100 upward in GetTagFromId, so each tag in that range owns four
        /// consecutive ids, for example 100..103 map to tag 25.
        /// </summary>
        private const int Std_TagType4 = 4;
        /// <summary>
        /// Doubles as the first id and as the divisor of the six-per-tag range: ids 6..53 give tags
        /// 1..8, with 6..11 mapping to 1 and 48..53 mapping to 8.
        /// </summary>
        private const int Std_TagType6 = 6;

        #endregion

        /// <summary>
        /// Static field initializers run once, in textual order, before the static constructor
        /// body. SizeMax and every value derived below therefore hold the numbers these fields had
        /// at type initialization; assigning RowMax or ColMax later leaves those derived values
        /// unchanged.
        /// </summary>
        public static byte RowMax = 8;
        public static byte ColMax = 16;
        /// <summary>
        /// 8 × 16 = 128, the exact length of every id list that Map_Export produces and
        /// Map_Import_Checking accepts.
        /// </summary>
        public static byte SizeMax = (byte) (RowMax*ColMax);

        /// <summary>
        /// 48 ids for eight tags of six tiles each.
        /// </summary>
        private static byte Std_TagType6_Count = 48;
        private static byte Std_TagType6_IdStart = Std_TagType6;
        /// <summary>
        /// Exclusive end, so the first range is 6..53.
        /// </summary>
        private static byte Std_TagType6_IdEndX = (byte) (Std_TagType6_IdStart + Std_TagType6_Count);

        private static byte Std_TagType4_IdStart = 100;
        /// <summary>
        /// 100 + 128 − 48 = 180 (exclusive), giving ids 100..179: 80 ids for twenty tags (25..44)
        /// of four tiles each. Since 48 + 80 equals SizeMax, Std_ListIds is filled completely and
        /// contains no zero, and every tag has an even count so its tiles can be cleared in pairs.
        /// </summary>
        private static byte Std_TagType4_IdEndX = (byte) (Std_TagType4_IdStart + SizeMax - Std_TagType6_Count);

        #endregion

        #region 地图真实尺寸

        /// <summary>
        /// Adds one empty ring on each side, giving rows 0..9 and columns 0..17. Imports only fill
        /// the inner 1..RowMax × 1..ColMax, so the ring stays null and paths may always run along
        /// it.
        /// </summary>
        public static byte RowRealMax = (byte) (RowMax + 2);
        public static byte ColRealMax = (byte) (ColMax + 2);
        /// <summary>
        /// 10 × 18 = 180 cells. The largest position code, 9 × 18 + 17 = 179, fits in a byte, and
        /// the byte casts of position codes in the change record rely on this.
        /// </summary>
        public static byte SizeRealMax = (byte) (RowRealMax*ColRealMax);

        #endregion

        #region 中央格子

        // # X  Y  #
        // # P  Q  #

        public static byte PosCenter_RowUp = (byte) (RowMax >> 1);
        /// <summary>
        /// With 8 rows and 16 columns, RowUp is 4, RowDown is 5, ColLeft is 8 and ColRight is 9.
        /// The split and merge types use these to divide the board into the halves rows 1..4 / 5..8
        /// and columns 1..8 / 9..16, or into four quadrants.
        /// </summary>
        public static byte PosCenter_RowDown = (byte) (PosCenter_RowUp + 1);
        public static byte PosCenter_ColLeft = (byte) (ColMax >> 1);
        public static byte PosCenter_ColRight = (byte) (PosCenter_ColLeft + 1);

        #endregion

        #region Std_

        /// <summary>
        /// A template of all 128 ids in ascending order. GetNewListIds copies it, so the shared
        /// array itself is never shuffled.
        /// </summary>
        private static byte[] Std_ListIds = null;

        static CMyMapManager()
        {
            // Any exception in this block is only logged through CMyConsoleLog and is not
            // rethrown, so type initialization still completes.
            try
            {
                //
                Std_ListIds = new byte[SizeMax];
                int nScan = 0;
                // The byte loop variables end at 54 and 180, both below 256, so they cannot wrap.
                // The first loop fills indices 0..47, and the second continues at nScan = 48
                // through index 127.
                for (byte nId = Std_TagType6_IdStart; nId < Std_TagType6_IdEndX; nId++)
                {
                    Std_ListIds[nScan++] = nId;
                }
                for (byte nId = Std_TagType4_IdStart; nId < Std_TagType4_IdEndX; nId++)
                {
                    Std_ListIds[nScan++] = nId;
                }

                //
                Std_cdicMapType = new ConcurrentDictionary<int, string>();
                // The map-type names serve as the set of valid types; ContainsKey on this
                // dictionary is the validity test used by the constructor and both connect
                // builders.
                Std_cdicMapType[MapType_00_None] = "MapType_00_None";
                Std_cdicMapType[MapType_01_UpToDown] = "MapType_01_UpToDown";
                Std_cdicMapType[MapType_02_DownToUp] = "MapType_02_DownToUp";
                Std_cdicMapType[MapType_03_LeftToRight] = "MapType_03_LeftToRight";
                Std_cdicMapType[MapType_04_RightToLeft] = "MapType_04_RightToLeft";
                Std_cdicMapType[MapType_05_CenterToLeftAndRight] = "MapType_05_CenterToLeftAndRight";
                Std_cdicMapType[MapType_06_LeftAndRightToCenter] = "MapType_06_LeftAndRightToCenter";
                Std_cdicMapType[MapType_07_CenterToUpAndDown] = "MapType_07_CenterToUpAndDown";
                Std_cdicMapType[MapType_08_UpAndDownToCenter] = "MapType_08_UpAndDownToCenter";
                //
                Std_cdicMapType[MapType_09_XToBottomRight] = "MapType_09_XToBottomRight";
                Std_cdicMapType[MapType_10_XToTopLeft] = "MapType_10_XToTopLeft";
                Std_cdicMapType[MapType_11_XToBottomLeft] = "MapType_11_XToBottomLeft";
                Std_cdicMapType[MapType_12_XToTopRight] = "MapType_12_XToTopRight";
                //
                Std_cdicMapType[MapType_13_CenterToX] = "MapType_13_CenterToX";
                Std_cdicMapType[MapType_14_XToCenter] = "MapType_14_XToCenter";
            }
            catch (Exception ex)
            {
                CMyConsoleLog.LogInfo(ex);
            }
        }

        #endregion

        //

        #region 棋盘扩展信息

        private int Map_Type = MapType_00_None;
        /// <summary>
        /// A jagged RowRealMax × ColRealMax array in which null means an empty cell. Import and
        /// shuffle replace it wholesale, while the connect builders mutate it in place. It stays
        /// null until Map_InitRandom or Map_ImportForInit runs.
        /// </summary>
        private CMyCell[][] Map_Cells = null;

        #endregion

        #region 地图缓存

        // 地图缓存
        private IDictionary<int, List<CMyCell>> MapCache_dicTagGroup = null;
        /// <summary>
        /// Pairs found at the last rebuild. Connects and imports do not update this list, so it can
        /// refer to tiles already removed until MapCache_ReBuildPConnects or a shuffle runs.
        /// </summary>
        public List<CMyPConnect> MapCache_listPConnects = null;
        /// <summary>
        /// The number of occupied cells. Map_ConnectCreate and Map_ImportForConnect subtract 2 per
        /// removed pair, and imports recount it from the ids.
        /// </summary>
        private int MapCache_nTagsCount = 0;

        #endregion

        #region 构造函数

        /// <summary>
        /// A type outside Std_cdicMapType throws with the value attached. The board itself is left
        /// unset, so a Map_InitRandom or import call must come before any member that reads
        /// Map_Cells.
        /// </summary>
        public CMyMapManager(int nMapType)
        {
            if (!Std_cdicMapType.ContainsKey(nMapType))
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.CMyMapManager_InvalidMapType);
                ex.Data["MyErrItem.Map_Type"] = nMapType;
                throw ex;
            }

            Map_Type = nMapType;
        }

        #endregion

        #region 检测 · CheckSomething

        /// <summary>
        /// Accepts only a non-null cell inside the playable area (row 1..RowMax, column 1..ColMax)
        /// with a positive Id and TagVal. Path corner points built with only Row and Col fail this
        /// test because their Id stays 0.
        /// </summary>
        public static void CheckCellMustBeValid(CMyCell c)
        {
            // 对象
            if (c == null)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_Null);
                throw ex;
            }

            // 合规性
            if (!(c.Row >= 1 && c.Row <= RowMax && c.Col >= 1 && c.Col <= ColMax && c.Id > 0) || !(c.TagVal > 0))
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_Invalid);
                ex.Data["MyErrItem.c0.Row"] = c.Row;
                ex.Data["MyErrItem.c0.Col"] = c.Col;
                ex.Data["MyErrItem.c0.Id"] = c.Id;
                ex.Data["MyErrItem.c0.TagVal"] = c.TagVal;
                throw ex;
            }
        }

        #region PositionMustBeValid

        /// <summary>
        /// Checks only that the slot content passed in is null; no coordinates are involved.
        /// </summary>
        public static void CheckPositionMustBeValidAndFree(CMyCell c)
        {
            // 位置为空
            if (c != null)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_Existing);
                throw ex;
            }
        }

        /// <summary>
        /// Limits destinations to the playable area, which is why tile moves never enter the outer
        /// ring. The range test comes first so the array read below cannot go out of bounds.
        /// </summary>
        public static void CheckPositionMustBeValidAndFreeInBasedMap(CMyCell[][] MapCells, int nRow, int nCol)
        {
            // 位置不合法
            if (!(nRow > 0 && nRow <= RowMax && nCol > 0 && nCol <= ColMax))
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_InvalidPosition);
                ex.Data["MyErrItem.nRowNew"] = nRow;
                ex.Data["MyErrItem.nColNew"] = nCol;
                throw ex;
            }

            // 位置不为空
            if (MapCells[nRow][nCol] != null)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_Existing);
                ex.Data["MyErrItem.nRowNew"] = nRow;
                ex.Data["MyErrItem.nColNew"] = nCol;
                ex.Data["MyErrItem.CellDest.Id"] = MapCells[nRow][nCol].Id;
                throw ex;
            }
        }

        #endregion

        #region PositionMustBeValid·ForExMap

        /// <summary>
        /// Accepts any coordinate of the extended board, ring included, and ignores occupancy.
        /// Decoding calls it before indexing the array: a code of 255 gives row 14, which throws
        /// Cell_InvalidPosition instead of an index error.
        /// </summary>
        private static void CheckPositionMustBeInExMap(int nRow, int nCol)
        {
            // 位置不合法
            if (!(nRow >= 0 && nRow < RowRealMax && nCol >= 0 && nCol < ColRealMax))
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_InvalidPosition);
                ex.Data["MyErrItem.nRowNew"] = nRow;
                ex.Data["MyErrItem.nColNew"] = nCol;
                throw ex;
            }
        }

        /// <summary>
        /// The extended-board range plus emptiness. It is used for middle path points, which may
        /// lie on the empty ring.
        /// </summary>
        public static void CheckPositionMustBeValidAndFreeInExMap(CMyCell[][] MapCells, int nRow, int nCol)
        {
            // 位置不合法
            if (!(nRow >= 0 && nRow < RowRealMax && nCol >= 0 && nCol < ColRealMax))
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_InvalidPosition);
                ex.Data["MyErrItem.nRowNew"] = nRow;
                ex.Data["MyErrItem.nColNew"] = nCol;
                throw ex;
            }

            // 位置不为空
            if (MapCells[nRow][nCol] != null)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.Cell_Existing);
                ex.Data["MyErrItem.nRowNew"] = nRow;
                ex.Data["MyErrItem.nColNew"] = nCol;
                ex.Data["MyErrItem.CellDest.Id"] = MapCells[nRow][nCol].Id;
                throw ex;
            }
        }

        #endregion

        #endregion

        #region 计算 · Method

        #region 位置扫描

        /// <summary>
        /// Returns true when every cell from nColLeft to nColRight in the row is empty. nColStop is
        /// then nColRight + 1, or on failure the first occupied column. For a row with a tile at
        /// column 5, scanning 3..7 gives false with stop 5, while scanning 6..7 gives true with
        /// stop 8. An empty range (left &gt; right, as for adjacent tiles) returns true with stop =
        /// nColLeft.
        /// </summary>
        private static bool ScanLeftToRight(CMyCell[][] MapCells, int nRow, int nColLeft, int nColRight, out int nColStop)
        {
            // 过程量
            nColStop = nColLeft;

            // 扫描
            for (; nColStop <= nColRight; nColStop++)
            {
                if (MapCells[nRow][nColStop] != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The column counterpart of ScanLeftToRight: true when rows nRowUp..nRowDown are all empty
        /// in the column, with nRowStop set to the first occupied row or nRowDown + 1.
        /// </summary>
        private static bool ScanUpToDown(CMyCell[][] MapCells, int nCol, int nRowUp, int nRowDown, out int nRowStop)
        {
            // 过程量
            nRowStop = nRowUp;

            // 扫描
            for (; nRowStop <= nRowDown; nRowStop++)
            {
                if (MapCells[nRowStop][nCol] != null)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region DistanceCalc·距离计算

        /// <summary>
        /// The Manhattan distance. Every path segment is straight, so this is also the length of
        /// the segment between consecutive path points.
        /// </summary>
        public static int CalcDistance(CMyCell c0, CMyCell c1)
        {
            // Target
            int nDistance = Math.Abs(c0.Row - c1.Row) + Math.Abs(c0.Col - c1.Col);
            //
            return nDistance;
        }

        /// <summary>
        /// The total path length as the sum of segment lengths; a list with fewer than two points
        /// gives 0.
        /// </summary>
        public static int CalcDistance(IList<CMyCell> listCellsPath)
        {
            // Target
            int nDistance = 0;

            // Scan
            for (int nScan = 1; nScan < listCellsPath.Count; nScan++)
            {
                nDistance += CalcDistance(listCellsPath[nScan - 1], listCellsPath[nScan]);
            }
            //
            return nDistance;
        }

        /// <summary>
        /// Reads a flat list of row, col pairs. For [1,1, 1,4, 3,4], step 3 adds |1−1| + |4−1| = 3
        /// and step 5 adds |3−1| + |4−4| = 2, for a total of 5.
        /// </summary>
        public static int CalcDistance(IList<int> listPositions)
        {
            // Target
            int nDistance = 0;

            // Scan
            for (int nScan = 3; nScan < listPositions.Count; nScan = nScan + 2)
            {
                nDistance += Math.Abs(listPositions[nScan - 1] - listPositions[nScan - 3]) + Math.Abs(listPositions[nScan] - listPositions[nScan - 2]);
            }
            //
            return nDistance;
        }

        #endregion

        #region CellPositionCode

        /// <summary>以扩展棋盘为基准，将二维坐标 (Row，Col) 转换为一维坐标</summary>
        private static int CalcCellPositionCode(CMyCell c)
        {
            //
            int nPos = c.Row*ColRealMax + c.Col;
            //
            return nPos;
        }

        /// <summary>以扩展棋盘为基准，将二维坐标 (Row，Col) 转换为一维坐标</summary>
        private static int CalcCellPositionCode(int nRow, int nCol)
        {
            //
            int nPos = nRow*ColRealMax + nCol;
            //
            return nPos;
        }

        #region CalcHashCheck

        /// <summary>
        /// A position-weighted checksum of an id list. Each entry is shifted left by its index mod
        /// 26 before being added, so the same ids in another order generally give a different
        /// value. For a two-entry list [6, 0] the result is 1234567890 + 6 + (255 &lt;&lt; 1) =
        /// 1234568406.
        /// </summary>
        private static int GetHashCheck(IList<byte> listIds)
        {
            int nCheck = 1234567890;
            for (int nIndex = 0; nIndex < listIds.Count; nIndex++)
            {
                // Empty slots count as 0xff rather than 0, so moving a gap also changes the check.
                nCheck += ((listIds[nIndex] != 0 ? listIds[nIndex] : (0xff)) << (nIndex%26));
            }
            return nCheck;
        }

        #endregion

        #endregion

        #region CellMoveWithCheck

        /// <summary>
        /// Validates the tile and requires an empty in-board destination before delegating. Any
        /// failure throws before the board or the cell changes.
        /// </summary>
        private static void MoveCellWithCheck(ref CMyCell[][] MapCells, CMyCell cMoving, int nRowNew, int nColNew)
        {
            // 对象、位置检测
            CheckCellMustBeValid(cMoving);
            CheckPositionMustBeValidAndFreeInBasedMap(MapCells, nRowNew, nColNew);


            // 调用方法
            MoveCellNoCheck(ref MapCells, cMoving, nRowNew, nColNew);
        }

        /// <summary>
        /// The old slot is cleared using the cell's current coordinates before they are
        /// overwritten. Reversing these steps would leave the tile in both its old and new slots.
        /// </summary>
        private static void MoveCellNoCheck(ref CMyCell[][] MapCells, CMyCell cMoving, int nRowNew, int nColNew)
        {
            // 移动表格
            MapCells[cMoving.Row][cMoving.Col] = null;
            cMoving.Row = nRowNew;
            cMoving.Col = nColNew;
            MapCells[nRowNew][nColNew] = cMoving;
        }

        #endregion

        /// <summary>
        /// Clears the slot at the cell's recorded position but leaves the cell's Row and Col as
        /// they were; the slide helpers read those stale coordinates to find the gaps. It returns
        /// false for a null cell or a slot that is already empty.
        /// </summary>
        private static bool DeleteCell(ref CMyCell[][] MapCells, CMyCell c)
        {
            // 非法
            if (c == null || MapCells[c.Row][c.Col] == null)
            {
                return false;
            }

            // 执行
            MapCells[c.Row][c.Col] = null;
            return true;
        }

        #region ConquireTarget

        /// <summary>
        /// Keeps a clone of the candidate when it is the first one or strictly shorter. On a tie
        /// the earlier candidate stays, and the working object, which later branches reassign
        /// through CreatePath, is never stored itself.
        /// </summary>
        private static void ProcessCompareDistance(CMyPConnect pconnNew, ref CMyPConnect pconnBest)
        {
            //
            if (pconnBest == null)
            {
                pconnBest = CMyPConnect.MyShadowClone(pconnNew);
            }
            else
            {
                int nDistanceNew = CalcDistance(pconnNew.ListCellsPath);
                int nDistanceBest = CalcDistance(pconnBest.ListCellsPath);
                //
                if (nDistanceBest > nDistanceNew)
                {
                    pconnBest = CMyPConnect.MyShadowClone(pconnNew);
                }
            }
        }

        #endregion

        #endregion

        #region 取值方法 / 获取

        #region GetCopy

        public int GetMapType()
        {
            return Map_Type;
        }

        /// <summary>
        /// The live array is returned, not a copy; the lock covers only the read, so later changes
        /// by other calls are visible to the caller.
        /// </summary>
        public CMyCell[][] GetMapCells()
        {
            lock (this)
            {
                return Map_Cells;
            }
        }

        public int GetTagsCount()
        {
            lock (this)
            {
                return MapCache_nTagsCount;
            }
        }

        #endregion

        /// <summary>
        /// Ids below 100 divide by 6 and the rest divide by 4. For example, 53 gives 8, 100 gives
        /// 25 and 179 gives 44. Zero would give tag 0, but imports skip zero ids.
        /// </summary>
        private static byte GetTagFromId(byte nId)
        {
            if (nId < Std_TagType4_IdStart)
                return (byte) (nId/Std_TagType6);
            else
                return (byte) (nId/Std_TagType4);
        }

        /// <summary>
        /// A fresh copy of the 128-id template. BlockCopy counts bytes, which here equals the
        /// element count.
        /// </summary>
        private static byte[] GetNewListIds()
        {
            //
            byte[] listIds = new byte[SizeMax];

            //
            Buffer.BlockCopy(Std_ListIds, 0, listIds, 0, SizeMax);
            return listIds;
        }

        /// <summary>
        /// Permutes listIds in place with a descending swap pass. Each index from the end down to
        /// just above nHeuristicStep trades places with index listRandom[nScan] % (nScan + 1),
        /// drawing one random byte per index from CMyRandom.NextArrByte. For example, at index 127
        /// with byte 200, 200 % 128 = 72, so slots 127 and 72 swap. The multiset of ids never
        /// changes.
        /// </summary>
        private static void ShuffleListIds(ref byte[] listIds, bool bIsHeuristicLucky)
        {
            // 
            bIsHeuristicLucky = false;

            // 启发式初步生成大概的盘面
            int nHeuristicStep = 0;
            if (bIsHeuristicLucky && listIds.Length >= 6)
            {
                // 每次处理 25% 的量（至少也得两个有序的）
                nHeuristicStep = Math.Max(listIds.Length/4, 2);

                //
                listIds = listIds.OrderBy((nIdScan) => nIdScan).ToArray();
            }

            // 随机盘面
            byte[] listRandom = new byte[listIds.Length];
            //
            CMyRandom.NextArrByte(listRandom);
            //
            for (int nScan = listIds.Length - 1; nScan > nHeuristicStep; nScan--)
            {
                // 随机位置
                int nPos = listRandom[nScan]%(nScan + 1);

                //交换
                byte nTemp = listIds[nScan];
                listIds[nScan] = listIds[nPos];
                listIds[nPos] = nTemp;
            }
        }

        #endregion

        #region UtilsByConnect

        #region CheckPConnect

        /// <summary>
        /// Both cells must pass CheckCellMustBeValid, share a TagVal, be distinct objects and
        /// occupy different positions. Any failure throws PConnectCreate_InvalidCellsInfo carrying
        /// both cells' data.
        /// </summary>
        private static void UtilsConnectCheckValid(CMyCell c0, CMyCell c1)
        {
            // 基础检测
            CheckCellMustBeValid(c0);
            CheckCellMustBeValid(c1);

            // checker
            bool bIsInvalidData = !(c0.TagVal == c1.TagVal && c0 != c1) || (c0.Row == c1.Row && c0.Col == c1.Col);
            //
            if (bIsInvalidData)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.PConnectCreate_InvalidCellsInfo);
                ex.Data["MyErrItem.c0.Row"] = c0.Row;
                ex.Data["MyErrItem.c0.Col"] = c0.Col;
                ex.Data["MyErrItem.c0.Id"] = c0.Id;
                ex.Data["MyErrItem.c0.TagVal"] = c0.TagVal;
                ex.Data["MyErrItem.c1.Row"] = c1.Row;
                ex.Data["MyErrItem.c1.Col"] = c1.Col;
                ex.Data["MyErrItem.c1.Id"] = c1.Id;
                ex.Data["MyErrItem.c1.TagVal"] = c1.TagVal;
                throw ex;
            }
        }

        #endregion

        #region ProcessMove--->UtilsProcessMoving_XXXXXXX

        /// <summary>
        /// For each removed cell, walks upward from the row above it to nRowAreaMin and packs every
        /// tile found into the lowest free slot. With a gap at (5,3), tiles at (4,3) and (2,3), and
        /// the area starting at 1, the moves are (4,3)→(5,3) and then (2,3)→(4,3), each recorded as
        /// four ints [fromRow, fromCol, toRow, toCol].
        /// </summary>
        private static void UtilsProcessMoving_UpToDown(ref CMyCell[][] MapCells, int nRowAreaMin, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 自下而上
            // #MapType_01_UpToDown

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    // When an earlier gap's sweep has already refilled this slot, the gap is
                    // closed and nothing more moves for it.
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row - 1;
                int nColStart = cMoving.Col;
                // Scane
                while (nRowStart >= nRowAreaMin)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    // Empty cells are passed without moving the destination, so a run of gaps is
                    // closed in one sweep. The loop keeps every slot between start and destination
                    // empty, which lets the destination check in MoveCellWithCheck succeed.
                    if (cValid == null)
                    {
                        nRowStart--;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nRowDest -= 1;
                    // Both indices step together, so the next tile found lands directly above the
                    // one just placed.
                    nRowStart -= 1;
                }
            }
        }

        /// <summary>
        /// The mirror of the downward slide: it scans rows below the gap up to nRowAreaMax and
        /// packs tiles upward, with the destination advancing one row per tile placed.
        /// </summary>
        private static void UtilsProcessMoving_DownToUp(ref CMyCell[][] MapCells, int nRowAreaMax, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 自上而下
            // #MapType_02_DownToUp

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row + 1;
                int nColStart = cMoving.Col;
                // Scane
                while (nRowStart <= nRowAreaMax)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nRowStart++;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nRowDest += 1;
                    nRowStart += 1;
                }
            }
        }

        /// <summary>
        /// Scans columns left of the gap down to nColAreaMin and packs tiles rightward, with the
        /// destination moving one column left per tile placed.
        /// </summary>
        private static void UtilsProcessMoving_LeftToRight(ref CMyCell[][] MapCells, int nColAreaMin, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 自左而右
            // #MapType_03_LeftToRight

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row;
                int nColStart = cMoving.Col - 1;
                // Scane
                while (nColStart >= nColAreaMin)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nColStart--;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nColDest -= 1;
                    nColStart -= 1;
                }
            }
        }

        /// <summary>
        /// Scans columns right of the gap up to nColAreaMax and packs tiles leftward.
        /// </summary>
        private static void UtilsProcessMoving_RightToLeft(ref CMyCell[][] MapCells, int nColAreaMax, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 自右而左
            // #MapType_04_RightToLeft

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row;
                int nColStart = cMoving.Col + 1;
                // Scane
                while (nColStart <= nColAreaMax)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nColStart++;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nColDest += 1;
                    nColStart += 1;
                }
            }
        }

        #region X

        /// <summary>
        /// The same packing along the up-left diagonal. It stops as soon as either the row or the
        /// column leaves its bound, so a gap near an edge pulls fewer tiles: a gap at (2,5) with
        /// bounds (1,1) examines only (1,4).
        /// </summary>
        private static void UtilsProcessMoving_XToBottomRight(ref CMyCell[][] MapCells, int nRowAreaMin, int nColAreaMin, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 
            // #MapType_09_XToBottomRight

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row - 1;
                int nColStart = cMoving.Col - 1;
                // Scane
                while (nRowStart >= nRowAreaMin && nColStart >= nColAreaMin)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nRowStart--;
                        nColStart--;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nRowDest -= 1;
                    nRowStart -= 1;
                    nColDest -= 1;
                    nColStart -= 1;
                }
            }
        }

        /// <summary>
        /// Pulls tiles from the down-right diagonal, stopping at the first coordinate past either
        /// upper bound.
        /// </summary>
        private static void UtilsProcessMoving_XToTopLeft(ref CMyCell[][] MapCells, int nRowAreaMax, int nColAreaMax, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 
            // #MapType_10_XToTopLeft

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row + 1;
                int nColStart = cMoving.Col + 1;
                // Scane
                while (nRowStart <= nRowAreaMax && nColStart <= nColAreaMax)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nRowStart++;
                        nColStart++;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nRowDest += 1;
                    nRowStart += 1;
                    nColDest += 1;
                    nColStart += 1;
                }
            }
        }

        /// <summary>
        /// Pulls tiles from the up-right diagonal, stopping when the row drops below nRowAreaMin or
        /// the column passes nColAreaMax.
        /// </summary>
        private static void UtilsProcessMoving_XToBottomLeft(ref CMyCell[][] MapCells, int nRowAreaMin, int nColAreaMax, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 
            // #MapType_11_XToBottomLeft

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row - 1;
                int nColStart = cMoving.Col + 1;
                // Scane
                while (nRowStart >= nRowAreaMin && nColStart <= nColAreaMax)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nRowStart--;
                        nColStart++;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nRowDest -= 1;
                    nRowStart -= 1;
                    nColDest += 1;
                    nColStart += 1;
                }
            }
        }

        /// <summary>
        /// Pulls tiles from the down-left diagonal, stopping when the row passes nRowAreaMax or the
        /// column drops below nColAreaMin.
        /// </summary>
        private static void UtilsProcessMoving_XToTopRight(ref CMyCell[][] MapCells, int nRowAreaMax, int nColAreaMin, ref List<int> listPositionMoving, params CMyCell[] listCellsDeleted)
        {
            // 
            // #MapType_12_XToTopRight

            // Scan~~~
            foreach (CMyCell cMoving in listCellsDeleted)
            {
                // 目标格是空的
                if (MapCells[cMoving.Row][cMoving.Col] != null)
                {
                    continue;
                }

                // 坐标：目的地
                int nRowDest = cMoving.Row;
                int nColDest = cMoving.Col;
                // 坐标：起始地
                int nRowStart = cMoving.Row + 1;
                int nColStart = cMoving.Col - 1;
                // Scane
                while (nRowStart <= nRowAreaMax && nColStart >= nColAreaMin)
                {
                    // 移动有效格子
                    CMyCell cValid = MapCells[nRowStart][nColStart];
                    if (cValid == null)
                    {
                        nRowStart++;
                        nColStart--;
                        continue;
                    }

                    // 添加数据（待移动格子）
                    listPositionMoving.MyAddRange(new int[] {nRowStart, nColStart, nRowDest, nColDest});

                    // 移动有效格子
                    MoveCellWithCheck(ref MapCells, cValid, nRowDest, nColDest);

                    // Next
                    nRowDest += 1;
                    nRowStart += 1;
                    nColDest -= 1;
                    nColStart -= 1;
                }
            }
        }

        #endregion

        #endregion

        #region ProcessDeleting&Move

        /// <summary>
        /// Removes the pair, slides tiles, and encodes the change as [pathCount+1, path codes…,
        /// (123+sum of codes) as byte, moveByteCount, from/to code pairs…], where code =
        /// row×18+col. For the caller-order path (3,2)→(2,2)→(2,6)→(3,6) plus one move (1,2)→(3,2),
        /// the record is [5,56,38,42,60,63,2,20,56], since 123+56+38+42+60 = 319 and 319 as a byte
        /// is 63. The output is a hash of the whole board after the moves.
        /// </summary>
        private static void UtilsProcessDeletingAndMoving(int nMapType, ref CMyCell[][] MapCells, CMyPConnect pconnBest, out List<int> listPositionPath, out List<int> listPositionMoving, out byte[] arrChangingData, out int nHashCheckAfterChanging)
        {
            // 删除格子

            // Checking
            CMyCell c0 = pconnBest.Cell0;
            CMyCell c1 = pconnBest.Cell1;
            listPositionPath = new List<int>(8);
            listPositionMoving = new List<int>(8);

            // 删除有效格子
            DeleteCell(ref MapCells, c0);
            // Both ends are cleared before any slide, so each helper sees its gap as empty; the
            // cells keep their old coordinates, which is how the helpers locate the gaps.
            DeleteCell(ref MapCells, c1);

            // 临时变量
            List<byte> listChangingData = null;
            int nSum_PathCheck = 0;
            byte[] listIdsAfterChanging = null;
            bool bIsDebug = false;

            // 分别处理地图类型
            if (Equals(nMapType, MapType_00_None))
            {
            }
            else if (Equals(nMapType, MapType_01_UpToDown))
            {
                // For a path from PConnectFind, c0 is the left tile, or the upper one in a shared
                // column. Each single-direction case passes first the gap farther from the side
                // tiles come from, so one sweep can pull tiles past the nearer, already empty gap.
                // Here c1, the lower or right tile, goes first because tiles come from above.
                UtilsProcessMoving_UpToDown(ref MapCells, 1, ref listPositionMoving, c1, c0);
            }
            else if (Equals(nMapType, MapType_02_DownToUp))
            {
                // Tiles come from below here, so c0 is handled first.
                UtilsProcessMoving_DownToUp(ref MapCells, RowMax, ref listPositionMoving, c0, c1);
            }
            else if (Equals(nMapType, MapType_03_LeftToRight))
            {
                // Tiles come from the left, so c1, the right-hand tile, is handled first.
                UtilsProcessMoving_LeftToRight(ref MapCells, 1, ref listPositionMoving, c1, c0);
            }
            else if (Equals(nMapType, MapType_04_RightToLeft))
            {
                // Tiles come from the right, so c0 is handled first.
                UtilsProcessMoving_RightToLeft(ref MapCells, ColMax, ref listPositionMoving, c0, c1);
            }
            else if (Equals(nMapType, MapType_05_CenterToLeftAndRight))
            {
                // 分裂（自中间向左右）
                // #MapType_05_CenterToLeftAndRight

                // 分别移动位置
                foreach (CMyCell cScan in new[] { c0, c1 })
                {
                    // Each end is handled within its own half. A tile in columns 1..8 closes
                    // leftward using only columns up to 8, and a tile in 9..16 closes rightward
                    // using only columns from 9, so no tile crosses the centre line.
                    if (cScan.Col <= PosCenter_ColLeft)
                    {
                        UtilsProcessMoving_RightToLeft(ref MapCells, PosCenter_ColLeft, ref listPositionMoving, cScan);
                    }
                    else
                    {
                        UtilsProcessMoving_LeftToRight(ref MapCells, PosCenter_ColRight, ref listPositionMoving, cScan);
                    }
                }
            }
            else if (Equals(nMapType, MapType_06_LeftAndRightToCenter))
            {
                // 合并（自左右到中间）
                // #MapType_06_LeftAndRightToCenter

                // 分别处理两个位置
                foreach (CMyCell cScan in new[] { c0, c1 })
                {
                    // The left half pulls tiles rightward from column 1 and the right half pulls
                    // leftward from column 16, each sweep starting from its outer edge.
                    if (cScan.Col <= PosCenter_ColLeft)
                    {
                        UtilsProcessMoving_LeftToRight(ref MapCells, 1, ref listPositionMoving, cScan);
                    }
                    else
                    {
                        UtilsProcessMoving_RightToLeft(ref MapCells, ColMax, ref listPositionMoving, cScan);
                    }
                }
            }
            else if (Equals(nMapType, MapType_07_CenterToUpAndDown))
            {
                // 分裂（自中间向上下）
                // #MapType_07_CenterToUpAndDown

                // 分别移动位置
                foreach (CMyCell cScan in new[] { c0, c1 })
                {
                    // Rows 1..4 close upward using rows up to 4, and rows 5..8 close downward
                    // using rows from 5, keeping each half separate.
                    if (cScan.Row <= PosCenter_RowUp)
                    {
                        UtilsProcessMoving_DownToUp(ref MapCells, PosCenter_RowUp, ref listPositionMoving, cScan);
                    }
                    else
                    {
                        UtilsProcessMoving_UpToDown(ref MapCells, PosCenter_RowDown, ref listPositionMoving, cScan);
                    }
                }
            }
            else if (Equals(nMapType, MapType_08_UpAndDownToCenter))
            {
                // 合并（自上下到中间）
                // #MapType_08_UpAndDownToCenter

                // 分别处理两个位置
                foreach (CMyCell cScan in new[] { c0, c1 })
                {
                    // The upper half pulls tiles down from row 1 and the lower half pulls up from
                    // row 8.
                    if (cScan.Row <= PosCenter_RowUp)
                    {
                        UtilsProcessMoving_UpToDown(ref MapCells, 1, ref listPositionMoving, cScan);
                    }
                    else
                    {
                        UtilsProcessMoving_DownToUp(ref MapCells, RowMax, ref listPositionMoving, cScan);
                    }
                }
            }
            else if (Equals(nMapType, MapType_09_XToBottomRight))
            {
                // 分裂（自中间向右下）
                // #MapType_09_XToBottomRight

                UtilsProcessMoving_XToBottomRight(ref MapCells, 1, 1, ref listPositionMoving, c1, c0);
            }
            else if (Equals(nMapType, MapType_10_XToTopLeft))
            {
                // Tiles come from the down-right, so c0 is handled first; the sweep is bounded
                // only by the board's last row and column.
                UtilsProcessMoving_XToTopLeft(ref MapCells, RowMax, ColMax, ref listPositionMoving, c0, c1);
            }
            else if (Equals(nMapType, MapType_11_XToBottomLeft))
            {
                // Tiles come from the up-right, so c0, the left tile, is handled first.
                UtilsProcessMoving_XToBottomLeft(ref MapCells, 1, ColMax, ref listPositionMoving, c0, c1);
            }
            else if (Equals(nMapType, MapType_12_XToTopRight))
            {
                // Tiles come from the down-left, so c1 is handled first.
                UtilsProcessMoving_XToTopRight(ref MapCells, RowMax, 1, ref listPositionMoving, c1, c0);
            }
            else if (Equals(nMapType, MapType_13_CenterToX))
            {
                // 分裂（自中间向四角）
                // #MapType_13_CenterToX

                // 分别处理两个位置
                foreach (CMyCell cScan in new[] { c0, c1 })
                {
                    // The quadrant is chosen by the centre lines (rows ≤ 4 or ≥ 5, columns ≤ 8 or
                    // ≥ 9). Each sweep is bounded by that quadrant's centre-side corner, so tiles
                    // move from the centre toward the quadrant's outer corner. For example, a gap
                    // at (3,6) in the top-left quadrant pulls (4,7) and then stops, because (5,8)
                    // lies past row 4.
                    if (cScan.Row <= PosCenter_RowUp && cScan.Col <= PosCenter_ColLeft)
                    {
                        UtilsProcessMoving_XToTopLeft(ref MapCells, PosCenter_RowUp, PosCenter_ColLeft, ref listPositionMoving, cScan);
                    }
                    else if (cScan.Row <= PosCenter_RowUp && cScan.Col >= PosCenter_ColRight)
                    {
                        UtilsProcessMoving_XToTopRight(ref MapCells, PosCenter_RowUp, PosCenter_ColRight, ref listPositionMoving, cScan);
                    }
                    else if (cScan.Row >= PosCenter_RowDown && cScan.Col <= PosCenter_ColLeft)
                    {
                        UtilsProcessMoving_XToBottomLeft(ref MapCells, PosCenter_RowDown, PosCenter_ColLeft, ref listPositionMoving, cScan);
                    }
                    else
                    {
                        UtilsProcessMoving_XToBottomRight(ref MapCells, PosCenter_RowDown, PosCenter_ColRight, ref listPositionMoving, cScan);
                    }
                }
            }
            else if (Equals(nMapType, MapType_14_XToCenter))
            {
                // 合并（自四角到中间）
                // #MapType_14_XToCenter

                // 分别处理两个位置
                foreach (CMyCell cScan in new[] { c0, c1 })
                {
                    // Each quadrant pulls tiles along the diagonal from its outer corner, bounded
                    // by the full board, so tiles drift toward the centre.
                    if (cScan.Row <= PosCenter_RowUp && cScan.Col <= PosCenter_ColLeft)
                    {
                        UtilsProcessMoving_XToBottomRight(ref MapCells, 1, 1, ref listPositionMoving, cScan);
                    }
                    else if (cScan.Row <= PosCenter_RowUp && cScan.Col >= PosCenter_ColRight)
                    {
                        UtilsProcessMoving_XToBottomLeft(ref MapCells, 1, ColMax, ref listPositionMoving, cScan);
                    }
                    else if (cScan.Row >= PosCenter_RowDown && cScan.Col <= PosCenter_ColLeft)
                    {
                        UtilsProcessMoving_XToTopRight(ref MapCells, RowMax, 1, ref listPositionMoving, cScan);
                    }
                    else
                    {
                        UtilsProcessMoving_XToTopLeft(ref MapCells, RowMax, ColMax, ref listPositionMoving, cScan);
                    }
                }
            }
            else
            {
                // Reached only for a type outside 0..14; by this point the two end tiles have
                // already been cleared from the board.
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.PConnectCreate_InvalidMapType);
                ex.Data["MyErrItem.Map_Type"] = nMapType;
                throw ex;
            }

            // 变更序列数据
            listChangingData = new List<byte>(32);
            // #1 路径
            listChangingData.Add((byte) (pconnBest.ListCellsPath.Count + 1));
            //
            nSum_PathCheck = 123;
            // PConnectFind swaps the pair to sort it and sets IsReverse, so walking the path
            // backwards restores the caller's c0-to-c1 order in both the position list and the
            // record.
            if (pconnBest.IsReverse)
            {
                for (int nScan = pconnBest.ListCellsPath.Count - 1; nScan >= 0; nScan--)
                {
                    CMyCell c = pconnBest.ListCellsPath[nScan];
                    listPositionPath.MyAddRange(new int[] {c.Row, c.Col});
                    //
                    int nPathItemCell = CalcCellPositionCode(c);
                    // Codes are at most 179, so the byte cast keeps them exact. The path sum, by
                    // contrast, is truncated to a byte when written, and the decoder truncates its
                    // own sum the same way.
                    listChangingData.Add((byte) nPathItemCell);
                    nSum_PathCheck += nPathItemCell;
                }
            }
            else
            {
                for (int nScan = 0; nScan < pconnBest.ListCellsPath.Count; nScan++)
                {
                    CMyCell c = pconnBest.ListCellsPath[nScan];
                    listPositionPath.MyAddRange(new int[] {c.Row, c.Col});
                    //
                    int nPathItemCell = CalcCellPositionCode(c);
                    listChangingData.Add((byte) nPathItemCell);
                    nSum_PathCheck += nPathItemCell;
                }
            }
            // #1 路径校验
            listChangingData.Add((byte) nSum_PathCheck);
            // #2 移动
            if (listPositionMoving.MyIsNullOrEmpty())
            {
                // A zero move count lets the decoder read the record without any move pairs.
                listChangingData.Add(0);
            }
            else
            {
                //
                byte nLenTrnasChange = (byte) (listPositionMoving.Count/2);
                // Each move is four ints in listPositionMoving but two codes in the record, so
                // Count/2 is the number of move bytes that follow: two moves are eight ints and
                // four bytes.
                listChangingData.Add(nLenTrnasChange);
                for (int nScanMove = 0; nScanMove < listPositionMoving.Count; nScanMove += 4)
                {
                    // The origin code is written before the destination code; Map_ImportForConnect
                    // reads each pair in that order.
                    listChangingData.Add((byte) CalcCellPositionCode(listPositionMoving[nScanMove + 0], listPositionMoving[nScanMove + 1]));
                    listChangingData.Add((byte) CalcCellPositionCode(listPositionMoving[nScanMove + 2], listPositionMoving[nScanMove + 3]));
                }
            }
            arrChangingData = listChangingData.ToArray();

            // #消息HashCheck
            listIdsAfterChanging = Map_Export(MapCells);
            // The hash covers the whole exported board, so a receiver whose board differs anywhere
            // will reject the record.
            nHashCheckAfterChanging = GetHashCheck(listIdsAfterChanging);

            {
                if (bIsDebug)
                {
                    string strIsDebug_PConnectCreate_listIds = listIdsAfterChanging.MyToStrBd(",").ToString();
                    CMyConsoleLog.LogDebug("strIsDebug_PConnectCreate_listIds = " + strIsDebug_PConnectCreate_listIds);
                    CMyConsoleLog.LogDebug(PUtils_PrintMap(MapCells, "Map.Tags").ToString());
                }
            }
        }

        #endregion

        #endregion

        #region 执行 / Core

        #region GameLoop

        #region 游戏初始化/摆放

        /// <summary>随机生成地图</summary>
        public void Map_InitRandom(out byte[] listIds, out int nHashCheckAfterInit)
        {
            // Shuffles the full template (all 128 ids are nonzero, so every slot is filled) until
            // at least two joinable pairs exist, or 30 attempts pass. It then sets the board and
            // both caches and reports the ids and their hash.
            lock (this)
            {
                // 新地图
                listIds = GetNewListIds();

                // 尝试找到最适合的地图
                byte[] listIdsNotNull = listIds.Where((nIdScan) => nIdScan > 0).ToArray();
                // Map_Cells and both caches are assigned through the out parameters, which
                // replaces whatever board was held before.
                Map_Shuffle(Map_Type, ref listIds, ref listIdsNotNull, 2, out Map_Cells, out MapCache_dicTagGroup, out MapCache_listPConnects);

                // 返回 HashValue
                nHashCheckAfterInit = GetHashCheck(listIds);

                // 返回 TagsCount
                MapCache_nTagsCount = listIdsNotNull.Length;
            }
        }

        /// <summary>根据ListDataIds生成地图 ~~初始化~~</summary>
        public void Map_ImportForInit(IList<byte> listIds, int nHashCheck)
        {
            // Length and hash are checked before anything changes, so a rejected list leaves the
            // current board intact. The tag-group and pair caches are not rebuilt here; call
            // MapCache_ReBuildTagGroup and then MapCache_ReBuildPConnects if they are needed.
            lock (this)
            {
                // 检查
                Map_Import_Checking(listIds, nHashCheck);
                //
                CMyCell[][] MapCells;
                int nTagsCount;
                // Map_Import builds a new array, and it is assigned only after the import
                // completes.
                Map_Import(listIds, out MapCells, out nTagsCount);
                //
                Map_Cells = MapCells;
                MapCache_nTagsCount = nTagsCount;
            }
        }


        /// <summary>根据已知地图数据生成地图 ~~洗牌~~</summary>
        public void Map_ImportForShuffle(IList<byte> listIds, int nHashCheck)
        {
            // Accepts a new layout only if it holds exactly the same nonzero ids as the current
            // board, so only a rearrangement can be imported this way. A board must already be
            // set, since the current ids come from exporting Map_Cells. The caches are not
            // rebuilt.
            lock (this)
            {
                // 检查
                Map_Import_Checking(listIds, nHashCheck);
                // 数据校验
                {
                    // 当前数据的合规性
                    byte[] listIdsNotNull_Current = Map_Export(Map_Cells).Where((nIdScan) => nIdScan > 0).OrderBy((nIdScan) => nIdScan).ToArray();

                    // 导入数据的合规性
                    byte[] listIdsNotNull_New = listIds.Where((nIdScan) => nIdScan > 0).OrderBy((nIdScan) => nIdScan).ToArray();

                    // 合规性校验
                    if (!(listIdsNotNull_Current.Length == listIdsNotNull_New.Length))
                    {
                        CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImport_InvalidCurrentListIdsSize);
                        ex.Data["MyErrItem.listIdsNotNull_Current.Length"] = listIdsNotNull_Current.Length;
                        ex.Data["MyErrItem.listIdsNotNull_New.Length"] = listIdsNotNull_New.Length;
                        throw ex;
                    }
                    //
                    for (int nScan = 0; nScan < listIdsNotNull_Current.Length; nScan++)
                    {
                        // Sorting both lists makes the comparison order-free: a current board
                        // {6,7,100} and an import {100,6,7} both become [6,7,100] and pass,
                        // whereas one differing id throws at its first mismatch.
                        if (listIdsNotNull_Current[nScan] != listIdsNotNull_New[nScan])
                        {
                            CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImport_InvalidCurrentListIds);
                            ex.Data["MyErrItem.listIdsNotNull_Current[nScan]"] = listIdsNotNull_Current[nScan];
                            ex.Data["MyErrItem.listIdsNotNull_New[nScan]"] = listIdsNotNull_New[nScan];
                            throw ex;
                        }
                    }
                }
                // 生成地图
                {
                    CMyCell[][] MapCells;
                    int nTagsCount;
                    Map_Import(listIds, out MapCells, out nTagsCount);
                    //
                    Map_Cells = MapCells;
                    MapCache_nTagsCount = nTagsCount;
                }
            }
        }

        #region Map_ImportForX

        /// <summary>
        /// Requires exactly SizeMax entries and a matching GetHashCheck, throwing with both values
        /// attached otherwise.
        /// </summary>
        private static void Map_Import_Checking(IList<byte> listIds, int nHashCheck)
        {
            // 数据长度不符
            if (listIds.Count != SizeMax)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImport_InvalidMapSize);
                ex.Data["MyErrItem.listIds.Count"] = listIds.Count;
                ex.Data["MyErrItem.SizeMax"] = SizeMax;
                throw ex;
            }

            // 校验和不一致
            int nHashCheck_listIds = GetHashCheck(listIds);
            if (nHashCheck_listIds != nHashCheck)
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImport_InvalidHashCheck);
                ex.Data["MyErrItem.nHashCheck"] = nHashCheck;
                ex.Data["MyErrItem.nHashCheck_listIds"] = nHashCheck_listIds;
                throw ex;
            }
        }

        /// <summary>
        /// Fills the new board row by row from row 1, column 1, so list index i lands at row i/16 +
        /// 1 and column i%16 + 1; for example, index 17 goes to (2,2). Each tile's tag comes from
        /// GetTagFromId, and nTagsCount counts the nonzero ids.
        /// </summary>
        private static void Map_Import(IList<byte> listIds, out CMyCell[][] MapCells, out int nTagsCount)
        {
            // 刷新棋盘
            MapCells = Map_GetBlank();
            nTagsCount = 0;

            // 处理 Item
            int nScan = 0;
            for (int nRow = 1; nRow <= RowMax; nRow++)
            {
                for (int nCol = 1; nCol <= ColMax; nCol++)
                {
                    // 数据：Flage
                    if (listIds[nScan] <= 0)
                    {
                        // A byte cannot be negative, so this branch means id 0, an empty cell; the
                        // index still advances so later ids keep their positions.
                        nScan++;
                        continue;
                    }
                    //
                    CMyCell c = new CMyCell()
                        {
                            Id = listIds[nScan],
                            Row = nRow,
                            Col = nCol,
                            TagVal = GetTagFromId(listIds[nScan]),
                        };
                    //
                    MapCells[nRow][nCol] = c;
                    nScan++;
                    nTagsCount++;
                }
            }
        }

        #endregion

        #endregion

        #region 地图变形

        #region 洗牌

        #region 导出列表

        /// <summary>工具 · 导出地图的 Id 列表</summary>
        public static byte[] Map_Export(CMyCell[][] MapCells)
        {
            // 返回值
            byte[] listIds = new byte[SizeMax];

            // 元素扫描
            int nScan = 0;
            //
            for (int nRow = 1; nRow <= RowMax; nRow++)
            {
                for (int nCol = 1; nCol <= ColMax; nCol++)
                {
                    // The exact inverse of Map_Import's layout; empty cells export as 0, and the
                    // ring is never included.
                    listIds[nScan++] = (MapCells[nRow][nCol] == null ? (byte) 0 : MapCells[nRow][nCol].Id);
                }
            }

            // 返回
            return listIds;
        }

        #endregion

        #region 随机返回一个合适的IDS盘面

        /// <summary>工具 · 摆放</summary>
        private static void Map_Shuffle(int nMapType, ref byte[] listIds, ref byte[] listIdsNotNull, int nMinTryFindingPConnect, out CMyCell[][] MapCells, out IDictionary<int, List<CMyCell>> dicTagGroup, out List<CMyPConnect> listPConnects)
        {
            // Init
            MapCells = null;
            dicTagGroup = null;
            listPConnects = null;
            int nTagsCount = -1;

            // 最多尝试 30 次
            int nMinTryFinding = 30;
            // Each attempt reshuffles the nonzero ids and rebuilds the board from scratch. If all
            // 30 attempts fall short, the last board is kept anyway, with whatever pairs it has.
            for (int nScanRandom = 0; nScanRandom < nMinTryFinding; nScanRandom++)
            {
                // 随机
                ShuffleListIds(ref listIdsNotNull, true);
                //
                int nRefIds = 0;
                for (int nScan = 0; nScan < listIds.Length; nScan++)
                {
                    // Only nonzero slots receive shuffled ids, so empty cells keep their positions
                    // and only tiles are rearranged.
                    if (listIds[nScan] != 0) listIds[nScan] = listIdsNotNull[nRefIds++];
                }

                // 生成地图
                Map_Import(listIds, out MapCells, out nTagsCount);

                // 过滤无解的棋盘
                dicTagGroup = MapCache_ReBuildTagGroup(nMapType, MapCells);
                // With fewer tag groups than requested pairs the target is lowered: with one tag
                // left, one pair suffices, and with no groups the target becomes 0 and the first
                // attempt is accepted. The lowered value carries over to later attempts.
                nMinTryFindingPConnect = Math.Min(dicTagGroup.Count, nMinTryFindingPConnect);
                listPConnects = MapCache_ReBuildPConnects(MapCells, dicTagGroup, false, nMinTryFindingPConnect);
                // Because the pair search stops at the target, reaching it is enough to accept the
                // board.
                if (listPConnects.Count >= nMinTryFindingPConnect)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Exports the source board, shuffles its tiles, and returns the new ids with their hash;
        /// the source array itself is not modified.
        /// </summary>
        private static void Map_Shuffle(int nMapType, CMyCell[][] MapCells_Source, int nMinTryFindingPConnect, out byte[] listIds, out CMyCell[][] MapCells, out int nHashCheckAfterShuffle, out IDictionary<int, List<CMyCell>> dicTagGroup, out List<CMyPConnect> listPConnects)
        {
            // 获取数组
            listIds = Map_Export(MapCells_Source);
            byte[] listIdsNotNull = listIds.Where((nIdScan) => nIdScan > 0).ToArray();

            // 洗牌，校验，完成
            Map_Shuffle(nMapType, ref listIds, ref listIdsNotNull, nMinTryFindingPConnect, out MapCells, out dicTagGroup, out listPConnects);
            nHashCheckAfterShuffle = GetHashCheck(listIds);
        }

        #endregion

        #region ExecuteThroughMonkey

        /// <summary>地图洗牌~~洗牌</summary>
        public void Map_Shuffle(out byte[] listIdsAfterChanging, out int nHashCheckAfterShuffle)
        {
            // Replaces the board and both caches together under the lock. The tag count is
            // unchanged, since a shuffle keeps the same ids.
            lock (this)
            {
            // 新地图
            CMyCell[][] MapCells = null;
            //
            IDictionary<int, List<CMyCell>> dicTagGroup = null;
            List<CMyPConnect> listPConnects = null;
            Map_Shuffle(Map_Type, Map_Cells, 2, out listIdsAfterChanging, out MapCells, out nHashCheckAfterShuffle, out dicTagGroup, out listPConnects);
            //
            Map_Cells = MapCells;
            MapCache_dicTagGroup = dicTagGroup;
            MapCache_listPConnects = listPConnects;
            }
        }

        #endregion

        #endregion

        #region 对应TagVal的Group分组

        /// <summary>
        /// Groups tiles by TagVal in scan order, and that order decides which pairs
        /// MapCache_ReBuildPConnects tries first. Types 2, 10 and 12 scan rows from bottom to top,
        /// type 4 scans each row from right to left, and all other types scan top to bottom and
        /// left to right.
        /// </summary>
        private static IDictionary<int, List<CMyCell>> MapCache_ReBuildTagGroup(int nMapType, CMyCell[][] MapCells)
        {
            // 返回
            IDictionary<int, List<CMyCell>> dicTagGroup = new ConcurrentDictionary<int, List<CMyCell>>();

            // 根据类型处理dicGroup的填充顺序，确保每个tagItem中的顺序颠倒，以保证具体地图移动格子的颜色完全随机
            if (nMapType == MapType_02_DownToUp || nMapType == MapType_10_XToTopLeft || nMapType == MapType_12_XToTopRight)
            {
                // 反方向-行：由 Max >> Min
                // 反方向-列：由 Min >> Max
                for (int nRowScan = RowMax; nRowScan >= 1; nRowScan--)
                {
                    for (int nColScan = 1; nColScan <= ColMax; nColScan++)
                    {
                        // 扩展方法
                        MapCache_ReBuildTagGroup_UtilProcessCell(MapCells, dicTagGroup, nRowScan, nColScan);
                    }
                }
            }
            else if (nMapType == MapType_04_RightToLeft)
            {
                // 反方向-行：由 Min >> Max
                // 反方向-列：由 Max >> Min
                for (int nRowScan = 1; nRowScan <= RowMax; nRowScan++)
                {
                    for (int nColScan = ColMax; nColScan >= 1; nColScan--)
                    {
                        // 扩展方法
                        MapCache_ReBuildTagGroup_UtilProcessCell(MapCells, dicTagGroup, nRowScan, nColScan);
                    }
                }
            }
            else
            {
                // 默认方向
                // 行扫描：由 Min >> Max
                // 列扫描：由 Min >> Max
                for (int nRowScan = 1; nRowScan <= RowMax; nRowScan++)
                {
                    for (int nColScan = 1; nColScan <= ColMax; nColScan++)
                    {
                        // 扩展方法
                        MapCache_ReBuildTagGroup_UtilProcessCell(MapCells, dicTagGroup, nRowScan, nColScan);
                    }
                }
            }

            // 完成
            return dicTagGroup;
        }

        /// <summary>
        /// Empty cells are skipped. The first tile of a tag creates its list, and every tile,
        /// including the first, is then appended, so the list holds all tiles of that tag in scan
        /// order.
        /// </summary>
        private static void MapCache_ReBuildTagGroup_UtilProcessCell(CMyCell[][] MapCells, IDictionary<int, List<CMyCell>> dicTagGroup, int nRowScan, int nColScan)
        {
            // 获取格子对象
            CMyCell cScanCurr = MapCells[nRowScan][nColScan];

            // 扫描到空格，跳过
            if (cScanCurr == null) return;

            // 获取 Tag 分组
            List<CMyCell> listTaggedCells = null;
            if (!dicTagGroup.ContainsKey(cScanCurr.TagVal))
            {
                // 初始化分组
                listTaggedCells = new List<CMyCell>(4);
                dicTagGroup[cScanCurr.TagVal] = listTaggedCells;
            }

            // 填充到对应分组
            listTaggedCells = dicTagGroup.MyTryGetValue(cScanCurr.TagVal);
            listTaggedCells.Add(cScanCurr);
        }

        /// <summary>
        /// Rebuilds the groups from the current board; after an import or a connect this must run
        /// before MapCache_ReBuildPConnects.
        /// </summary>
        public void MapCache_ReBuildTagGroup()
        {
            lock (this)
            {
                MapCache_dicTagGroup = MapCache_ReBuildTagGroup(Map_Type, Map_Cells);
            }
        }

        /// <summary>
        /// Returns the live cached list, or null when no cache exists or the tag is absent. The
        /// cache is not refreshed by connects, so its cells may already be off the board.
        /// </summary>
        public List<CMyCell> MapCache_GetTagGroup(int nTagVal)
        {
            lock (this)
            {
                // 容灾
                if (MapCache_dicTagGroup == null || !MapCache_dicTagGroup.ContainsKey(nTagVal))
                {
                    return null;
                }

                // 返回
                List<CMyCell> listTaggedCells = MapCache_dicTagGroup.MyTryGetValue(nTagVal);
                return listTaggedCells;
            }
        }

        #endregion

        #region 缓存 · 重建可用连接点列表

        /// <summary>
        /// Tries every unordered pair within each tag group, in order: for a group of three tiles
        /// the pairs are (0,1), (0,2) and (1,2). Each search accepts the first path found rather
        /// than the shortest. Unless bIsFindAllPConnects is set, it returns as soon as the list
        /// reaches nMinTryFindingPConnect; a target of 0 still returns after the first path.
        /// </summary>
        private static List<CMyPConnect> MapCache_ReBuildPConnects(CMyCell[][] MapCells, IDictionary<int, List<CMyCell>> dicTagGroup, bool bIsFindAllPConnects, int nMinTryFindingPConnect)
        {
            // 返回值
            List<CMyPConnect> listPConnectsAvailable = new List<CMyPConnect>();

            // 扫描
            List<List<CMyCell>> listListTaggedCells = dicTagGroup.Values.ToList();
            foreach (List<CMyCell> listTaggedCells in listListTaggedCells)
            {
                // 迭代器（for）
                // 例如：
                //      c0-->[0,1,2...]
                //      c1-->[1,2...]
                //      c2-->[2...]
                //      c3-->无
                for (int nScanIt0 = 0; nScanIt0 < listTaggedCells.Count - 1; nScanIt0++)
                {
                    CMyCell c0 = listTaggedCells[nScanIt0];

                    // 与其他格子逐个配对
                    for (int nScanIt1 = nScanIt0 + 1; nScanIt1 < listTaggedCells.Count; nScanIt1++)
                    {
                        CMyCell c1 = listTaggedCells[nScanIt1];

                        // #PConnectFind
                        CMyPConnect pconnAvailable = PConnectFind(MapCells, c0, c1, false);

                        // 最优路径
                        if (pconnAvailable != null)
                        {
                            // 计入
                            listPConnectsAvailable.Add(pconnAvailable);


                            // 已经达到现有方法的需求
                            if (!bIsFindAllPConnects)
                            {
                                // The check runs only after a pair is added, so the early return
                                // always carries at least one path.
                                if (listPConnectsAvailable.Count >= nMinTryFindingPConnect) return listPConnectsAvailable;
                            }
                        }
                    }
                }
            }

            // 返回
            return listPConnectsAvailable;
        }

        /// <summary>
        /// Asks only whether at least one joinable pair exists. It reads MapCache_dicTagGroup, so
        /// that cache must already be built for the current board.
        /// </summary>
        public void MapCache_ReBuildPConnects()
        {
            lock (this)
            {
                MapCache_listPConnects = MapCache_ReBuildPConnects(Map_Cells, MapCache_dicTagGroup, false, 1);
            }
        }

        #endregion

        #endregion

        #region 加入

        #region 地图导入

        /// <summary>
        /// Every slot starts as null, including the outer ring, which no import ever fills.
        /// </summary>
        private static CMyCell[][] Map_GetBlank()
        {
            // 新建棋盘
            CMyCell[][] MapCells = new CMyCell[RowRealMax][];
            for (int nRow = 0; nRow < RowRealMax; nRow++)
            {
                MapCells[nRow] = new CMyCell[ColRealMax];
            }
            return MapCells;
        }

        /// <summary>
        /// Copies only the playable area into new arrays. The CMyCell objects themselves are shared
        /// with the source, so moving a tile in the clone also changes the Row and Col seen through
        /// the source board.
        /// </summary>
        private static CMyCell[][] Map_Clone(CMyCell[][] MapCells_Source)
        {
            // 新建棋盘
            CMyCell[][] MapCells = Map_GetBlank();

            // 填充
            for (int nRow = 1; nRow <= RowMax; nRow++)
            {
                for (int nCol = 1; nCol <= ColMax; nCol++)
                {
                    MapCells[nRow][nCol] = MapCells_Source[nRow][nCol];
                }
            }

            // 返回
            return MapCells;
        }

        /// <summary>
        /// Restores the coordinates of the shared cell objects after a rejected replay. Walking
        /// backwards makes a tile that moved twice end up at its first origin, which is read from
        /// entries nScan×4 and nScan×4+1 of the move list.
        /// </summary>
        private static void Map_RestoreMovedCells(List<CMyCell> listCellsMoved, List<int> listPositionMoving)
        {
            for (int nScan = listCellsMoved.Count - 1; nScan >= 0; nScan--)
            {
                listCellsMoved[nScan].Row = listPositionMoving[nScan*4 + 0];
                listCellsMoved[nScan].Col = listPositionMoving[nScan*4 + 1];
            }
        }

        /// <summary>
        /// Replays a record from UtilsProcessDeletingAndMoving on a clone, so the live board arrays
        /// stay untouched if the record is rejected. For [5,56,38,42,60,63,2,20,56], it removes the
        /// tiles at codes 56 and 60, requires (2,2) and (2,6) to be free, and moves (1,2) to (3,2).
        /// A null or empty record returns the source board itself with null lists.
        /// </summary>
        private static void Map_ImportForConnect(CMyCell[][] MapCells_Source, byte[] arrChangingData, int nHashCheckAfterChanging, out CMyCell[][] MapCells, out byte[] listIds, out List<int> listPositionPath, out List<int> listPositionMoving)
        {
            // Target
            MapCells = null;
            listIds = null;
            listPositionMoving = null;
            listPositionPath = null;
            //
            if (arrChangingData.MyIsNullOrEmpty())
            {
                MapCells = MapCells_Source;
            }
            else
            {
                MapCells = Map_Clone(MapCells_Source);
                listPositionPath = new List<int>(8);
                listPositionMoving = new List<int>(8);

                // listChangingData
                int nChangedData_LenPath = arrChangingData[0];
                // The first byte is also the index of the path checksum, and one more byte for the
                // move count must follow it: a record starting with 5 needs at least 7 bytes.
                if (nChangedData_LenPath + 2 > arrChangingData.Length)
                {
                    CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImportChanging_InvalidPathCheckSum);
                    ex.Data["MyErrItem.nChangedData_LenPath"] = nChangedData_LenPath;
                    ex.Data["MyErrItem.arrChangingData.Length"] = arrChangingData.Length;
                    throw ex;
                }
                int nChangedData_PathSum = arrChangingData[nChangedData_LenPath + 0];
                int nChangedData_PathSum_Calc = 123;

                // Path
                for (int nScan = 1; nScan < nChangedData_LenPath; nScan++)
                {
                    nChangedData_PathSum_Calc += arrChangingData[nScan];
                }
                // Truncating to a byte mirrors the encoder, so 319 becomes 63 on both sides.
                nChangedData_PathSum_Calc = (byte) nChangedData_PathSum_Calc;

                // Path 合规性校验
                if (nChangedData_PathSum != nChangedData_PathSum_Calc)
                {
                    CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImportChanging_InvalidPathCheckSum);
                    ex.Data["MyErrItem.Path_nCheckSumInput"] = nChangedData_PathSum;
                    ex.Data["MyErrItem.Path_nCheckSumCalc"] = nChangedData_PathSum_Calc;
                    throw ex;
                }

                // 处理连接点的Index
                for (int nScan = 1; nScan < nChangedData_LenPath; nScan++)
                {
                    // 获取Row&Col
                    int nRow = arrChangingData[nScan]/ColRealMax;
                    int nCol = arrChangingData[nScan]%ColRealMax;

                    // Indices 1 and LenPath−1 are the pair's own tiles, which must be valid
                    // in-board tiles and are removed. Any index in between is a corner point,
                    // which may lie on the ring and must be empty.
                    if (nScan == 1 || nScan == nChangedData_LenPath - 1)
                    {
                        // 两端的格子，需要移除
                        CheckPositionMustBeInExMap(nRow, nCol);
                        CMyCell c = MapCells[nRow][nCol];
                        CheckCellMustBeValid(c);
                        MapCells[nRow][nCol] = null;
                    }
                    else
                    {
                        //中间的格子，只需要标记位置
                        CheckPositionMustBeValidAndFreeInExMap(MapCells, nRow, nCol);
                    }
                    listPositionPath.MyAddRange(new[] {nRow, nCol});
                }

                // 
                // 交换的个数
                int nChangedData_SizeTRans = arrChangingData[nChangedData_LenPath + 1];
                //
                int nScanTransStart = nChangedData_LenPath + 2;
                int nScanTransEndX = nScanTransStart + nChangedData_SizeTRans;
                // The move bytes must fit in the record and come in from/to pairs, so an odd count
                // is rejected.
                if (nScanTransEndX > arrChangingData.Length || nChangedData_SizeTRans%2 != 0)
                {
                    CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImportChanging_InvalidHashCheck);
                    ex.Data["MyErrItem.nChangedData_SizeTRans"] = nChangedData_SizeTRans;
                    ex.Data["MyErrItem.arrChangingData.Length"] = arrChangingData.Length;
                    throw ex;
                }
                List<CMyCell> listCellsMoved = new List<CMyCell>(8);
                // Tiles moved so far share their objects with the live board, so any failure
                // restores their coordinates before the exception propagates.
                try
                {
                    for (int nScanTrans = nScanTransStart; nScanTrans < nScanTransEndX; nScanTrans = nScanTrans + 2)
                    {
                        // 元素的原坐标
                        int nRowMoving = arrChangingData[nScanTrans + 0]/ColRealMax;
                        int nColMoving = arrChangingData[nScanTrans + 0]%ColRealMax;
                        CheckPositionMustBeInExMap(nRowMoving, nColMoving);
                        CMyCell cMoving = MapCells[nRowMoving][nColMoving];

                        // 交换的目标坐标
                        int nRowDestCache = arrChangingData[nScanTrans + 1]/ColRealMax;
                        int nColDestCache = arrChangingData[nScanTrans + 1]%ColRealMax;

                        // 移动有效格子
                        MoveCellWithCheck(ref MapCells, cMoving, nRowDestCache, nColDestCache);

                        // 缓存：原坐标 & 目标坐标
                        listPositionMoving.MyAddRange(new[] {nRowMoving, nColMoving, nRowDestCache, nColDestCache});
                        listCellsMoved.Add(cMoving);
                    }
                }
                catch (Exception)
                {
                    // The failing tile is not in listCellsMoved, because MoveCellWithCheck throws
                    // before changing it.
                    Map_RestoreMovedCells(listCellsMoved, listPositionMoving);
                    throw;
                }

                // 变幻后的棋盘
                listIds = Map_Export(MapCells);

                // Debug
                bool bIsDebug = false;
                if (bIsDebug)
                {
                    string strIsDebug_Map_ImportForConnect_listIds = listIds.MyToStrBd(",").ToString();
                    CMyConsoleLog.LogDebug("strIsDebug_Map_ImportForConnect_listIds = " + strIsDebug_Map_ImportForConnect_listIds);
                    CMyConsoleLog.LogDebug(PUtils_PrintMap(MapCells, "Map.Tags").ToString());
                }

                // #消息HashCheck！
                int nHashCheck_listIds = GetHashCheck(listIds);
                // A mismatch means the replay did not reproduce the sender's board. Coordinates
                // are restored, and the clone is discarded because the out board is never assigned
                // back on a throw.
                if (nHashCheck_listIds != nHashCheckAfterChanging)
                {
                    Map_RestoreMovedCells(listCellsMoved, listPositionMoving);
                    CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.MapImportChanging_InvalidHashCheck);
                    ex.Data["MyErrItem.nHashCheck"] = nHashCheck_listIds;
                    ex.Data["MyErrItem.nHashCheckAfterChanging"] = nHashCheckAfterChanging;
                    throw ex;
                }
            }
        }

        /// <summary>地图洗牌~~连接</summary>
        public void Map_ImportForConnect(bool bIsCrossLine, byte[] arrChangingData, int nHashCheckAfterChanging, out byte[] listIds, out List<int> listPositionPath, out List<int> listPositionMoving)
        {
            // The board is swapped only after a successful replay. Two tiles are subtracted when a
            // path was decoded, and none for an empty record. The caches are not rebuilt.
            lock (this)
            {
            // 新地图
            CMyCell[][] MapCells = null;
            //
            Map_ImportForConnect(Map_Cells, arrChangingData, nHashCheckAfterChanging, out MapCells, out listIds, out listPositionPath, out listPositionMoving);
            //
            Map_Cells = MapCells;
            MapCache_nTagsCount -= (listPositionPath.MyIsNullOrEmpty() ? 0 : 2);
            }
        }

        #endregion

        #region 执行 · 连接

        /// <summary>执行 · 创建连接方法</summary>
        public void Map_ConnectCreate(CMyCell c0, CMyCell c1, bool bIsCrossLine, out CMyPConnect pconnBest, out List<int> listPositionPath, out List<int> listPositionMoving, out byte[] arrChangingData, out int nHashCheckAfterChanging)
        {
            // The count drops by two only when the builder returns normally; a thrown error leaves
            // it as it was.
            lock (this)
            {
            // The cross-line builder skips path search entirely, while PConnectCreate requires a
            // real path through empty cells.
            if (bIsCrossLine)
            {
                CLConnectCreate(Map_Type, ref Map_Cells, c0, c1, out pconnBest, out listPositionPath, out listPositionMoving, out arrChangingData, out nHashCheckAfterChanging);
            }
            else
            {
                PConnectCreate(Map_Type, ref Map_Cells, c0, c1, out pconnBest, out listPositionPath, out listPositionMoving, out arrChangingData, out nHashCheckAfterChanging);
            }
            // 计算 TagVal 剩余的个数
            MapCache_nTagsCount -= 2;
            }
        }

        #endregion

        #region #PConnectFind

        /// <summary>查找连接一对目标的可用路径（不修改数据）</summary>
        private static CMyPConnect PConnectFind(CMyCell[][] MapCells, CMyCell c0, CMyCell c1, bool bIsFindBestDistance)
        {
            // 非法
            if (c0 == null || c1 == null) return null;


            // 初始化新建连接
            CMyPConnect pconnAvailable = null;
            // Sorts the pair, classifies it as same row (A), same column (B), c1 down-right (X) or
            // c1 up-right (Y), and then tries straight, one-turn and two-turn routes. Straight, L
            // and inner-Z routes return at once as optimal. With bIsFindBestDistance set, the
            // outward U routes are collected and the shortest is returned; otherwise the first one
            // returns and the final result is null.
            CMyPConnect pconnBest = null;
            bool bIsReverse = false;
            // 初始化位置类型 - &排序 - &方向
            if (c0.Col == c1.Col)
            {
                // 列坐标相同
                // Type - B

                // The cells are in the same column.
                if (c0.Row == c1.Row)
                {
                    return null;
                }

                // Keep cells in "top to bottom sort".
                if (c0.Row > c1.Row)
                {
                    // In a shared column, c0 becomes the upper tile; IsReverse records the swap so
                    // the path can be emitted in caller order.
                    bIsReverse = true;
                    CMyCell cTemp = c0;
                    c0 = c1;
                    c1 = cTemp;
                }

                //
                pconnAvailable = new CMyPConnect(c0, c1, bIsReverse, CMyPConnect.CellsPositionType_B);
            }
            else
            {
                // Keep cells in "left to right sort".
                if (c0.Col > c1.Col)
                {
                    // Otherwise c0 becomes the left tile. Afterwards the pair is classified by
                    // rows: equal rows give A, c0 lower than c1 gives Y, and c0 higher gives X.
                    bIsReverse = true;
                    CMyCell cTemp = c0;
                    c0 = c1;
                    c1 = cTemp;
                }
                // 列坐标不同
                if (c0.Row == c1.Row)
                {
                    // 行坐标相同
                    // Type - A

                    // The cells are in the same row.
                    pconnAvailable = new CMyPConnect(c0, c1, bIsReverse, CMyPConnect.CellsPositionType_A);
                }
                else
                {
                    // 行坐标不同

                    if (c0.Row > c1.Row)
                    {
                        // Type - Y
                        pconnAvailable = new CMyPConnect(c0, c1, bIsReverse, CMyPConnect.CellsPositionType_Y);
                    }
                    else
                    {
                        // Type - X
                        pconnAvailable = new CMyPConnect(c0, c1, bIsReverse, CMyPConnect.CellsPositionType_X);
                    }
                }
            }

            // 定义连接 - &连接
            int nRowScan = 0;
            int nColScan = 0;
            bool bIsMyScanerOK = false;
            CMySysMarking.MyCheckSys();

            // 规划路径 - &路径

            // 1 横线相连
            if (string.Equals(pconnAvailable.CellsPositionType, CMyPConnect.CellsPositionType_A))
            {
                // 扫c0与c1之间
                bIsMyScanerOK = ScanLeftToRight(MapCells, c0.Row, c0.Col + 1, c1.Col - 1, out nColScan);
                //
                if (bIsMyScanerOK)
                {
                    // 1.1 直线
                    pconnAvailable.ConnectType = CMyPConnect.ConnectType_AR;
                    // An empty range between adjacent tiles also counts as clear, so neighbours
                    // connect directly.
                    pconnAvailable.CreatePath(c0, c1);
                    //
                    pconnAvailable.IsOptimal = true;
                    return pconnAvailable;
                }

                // 逐行扫描U
                nRowScan = c0.Row - 1;
                // Rises one row at a time while both tiles' columns stay open. Row 0 is the empty
                // ring, whose gap scan always succeeds, so open columns all the way up guarantee a
                // route. For (3,2) and (3,6) with row 2 clear, the path is
                // (3,2)→(2,2)→(2,6)→(3,6), of length 6.
                while (nRowScan >= 0)
                {
                    // 1.2 发现阻挡
                    if (MapCells[nRowScan][c0.Col] != null || MapCells[nRowScan][c1.Col] != null)
                    {
                        break;
                    }

                    // 1.2 扫描
                    bIsMyScanerOK = ScanLeftToRight(MapCells, nRowScan, c0.Col + 1, c1.Col - 1, out nColScan);

                    // 1.2 完全扫描
                    if (bIsMyScanerOK)
                    {
                        pconnAvailable.ConnectType = CMyPConnect.ConnectType_AURD;
                        pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = nRowScan, Col = c0.Col}, new CMyCell() {Row = nRowScan, Col = c1.Col}, pconnAvailable.Cell1);
                        // Action
                        if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                        else return pconnAvailable;
                        // In best-distance mode only the nearest usable row above is kept, since
                        // any higher row gives a longer path.
                        break;
                    }
                    else
                    {
                        // 行前移
                        nRowScan--;
                        continue;
                    }
                }

                // 逐行扫描D
                nRowScan = c1.Row + 1;
                // The same search downward, reaching the ring row RowRealMax−1. In best mode its
                // candidate competes with the upward one.
                while (nRowScan < RowRealMax)
                {
                    // 1.3 发现阻挡
                    if (MapCells[nRowScan][c0.Col] != null || MapCells[nRowScan][c1.Col] != null)
                    {
                        break;
                    }

                    // 1.3 扫描
                    bIsMyScanerOK = ScanLeftToRight(MapCells, nRowScan, c0.Col + 1, c1.Col - 1, out nColScan);

                    // 1.3 完全扫描
                    if (bIsMyScanerOK)
                    {
                        pconnAvailable.ConnectType = CMyPConnect.ConnectType_ADRU;
                        pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = nRowScan, Col = c0.Col}, new CMyCell() {Row = nRowScan, Col = c1.Col}, pconnAvailable.Cell1);
                        // Action
                        if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                        else return pconnAvailable;
                        break;
                    }
                    else
                    {
                        nRowScan++;
                        continue;
                    }
                }
            }

            // 2 竖线相连
            if (string.Equals(pconnAvailable.CellsPositionType, CMyPConnect.CellsPositionType_B))
            {
                // 扫c0与c1之间
                bIsMyScanerOK = ScanUpToDown(MapCells, c0.Col, c0.Row + 1, c1.Row - 1, out nRowScan);
                //
                if (bIsMyScanerOK)
                {
                    // 2.1 直线
                    pconnAvailable.ConnectType = CMyPConnect.ConnectType_BD;
                    // Vertically adjacent tiles give an empty range and connect directly.
                    pconnAvailable.CreatePath(c0, c1);
                    //
                    pconnAvailable.IsOptimal = true;
                    return pconnAvailable;
                }
                else
                {
                    // 逐列扫描L
                    nColScan = c0.Col - 1;
                    // Moves one column left at a time while both tiles' rows stay open; column 0
                    // is the ring.
                    while (nColScan >= 0)
                    {
                        // 2.2 发现阻挡
                        if (MapCells[c0.Row][nColScan] != null || MapCells[c1.Row][nColScan] != null)
                        {
                            break;
                        }

                        // 2.2 扫描
                        bIsMyScanerOK = ScanUpToDown(MapCells, nColScan, c0.Row + 1, c1.Row - 1, out nRowScan);

                        // 2.2 完全扫描
                        if (bIsMyScanerOK)
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_BLDR;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = nColScan, Row = c0.Row}, new CMyCell() {Col = nColScan, Row = c1.Row}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }
                        else
                        {
                            nColScan--;
                            continue;
                        }
                    }

                    // 逐列扫描R
                    nColScan = c1.Col + 1;
                    // The same search to the right, up to the ring column ColRealMax−1.
                    while (nColScan < ColRealMax)
                    {
                        // 2.3 发现阻挡
                        if (MapCells[c0.Row][nColScan] != null || MapCells[c1.Row][nColScan] != null)
                        {
                            break;
                        }

                        // 2.3 扫描
                        bIsMyScanerOK = ScanUpToDown(MapCells, nColScan, c0.Row + 1, c1.Row - 1, out nRowScan);

                        // 2.3 完全扫描
                        if (bIsMyScanerOK)
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_BRDL;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = nColScan, Row = c0.Row}, new CMyCell() {Col = nColScan, Row = c1.Row}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }
                        else
                        {
                            nColScan++;
                            continue;
                        }
                    }
                }
            }

            // 3 丿乀相连
            if (string.Equals(pconnAvailable.CellsPositionType, CMyPConnect.CellsPositionType_X))
            {
                // 3.1 先右后下
                //
                int nColStopRow0, nRowStopCol1;
                bool bIsMyScanerOKRow0 = ScanLeftToRight(MapCells, c0.Row, c0.Col + 1, c1.Col, out nColStopRow0);
                // Tests the L-route right along c0's row to the corner (c0.Row, c1.Col) and then
                // down c1's column. Both scans include the corner cell, so it must be empty.
                bool bIsMyScanerOKCol1 = ScanUpToDown(MapCells, c1.Col, c0.Row, c1.Row - 1, out nRowStopCol1);
                //
                if (bIsMyScanerOKRow0 && bIsMyScanerOKCol1)
                {
                    pconnAvailable.ConnectType = CMyPConnect.ConnectType_XRD;
                    pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = c0.Row, Col = c1.Col}, pconnAvailable.Cell1);
                    //
                    pconnAvailable.IsOptimal = true;
                    return pconnAvailable;
                }
                // 3.2 先下后右
                //
                int nRowStopCol0, nColStopRow1;
                // Tests the other L-route, down c0's column to (c1.Row, c0.Col) and then right
                // along c1's row.
                bool bIsMyScanerOKCol0 = ScanUpToDown(MapCells, c0.Col, c0.Row + 1, c1.Row, out nRowStopCol0);
                bool bIsMyScanerOKRow1 = ScanLeftToRight(MapCells, c1.Row, c0.Col, c1.Col - 1, out nColStopRow1);
                //
                if (bIsMyScanerOKCol0 && bIsMyScanerOKRow1)
                {
                    pconnAvailable.ConnectType = CMyPConnect.ConnectType_XDR;
                    pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = c0.Col, Row = c1.Row}, pconnAvailable.Cell1);
                    //
                    pconnAvailable.IsOptimal = true;
                    return pconnAvailable;
                }

                // 4 口相连

                //
                int nScanner = 0;
                bool bIsMyRoute = false;

                // 补偿扫描器偏移（水平）
                if (bIsMyScanerOKRow0) nColStopRow0 = c1.Col;
                // A fully clear row would report a stop one past its range. Capping the stops at
                // c1.Col and c0.Col keeps the Z search strictly between the two columns, because
                // the end columns are the L-routes already tried.
                if (bIsMyScanerOKRow1) nColStopRow1 = c0.Col;

                // 4.1 右下右
                if (nColStopRow0 > nColStopRow1 + 1)
                {
                    // Repeat-U
                    bIsMyRoute = !bIsMyScanerOKRow1;
                    // Tries turn columns from left to right: c0's row is open up to
                    // nColStopRow0−1. nColStopRow1 is the leftmost blocker in c1's row, so c1's
                    // side may still be blocked farther right, and the route step rescans it. For
                    // c0 (2,3), c1 (6,10), a blocker at (2,8) and blockers at (6,4) and (6,6):
                    // candidate 5 jumps to 6, then 7 finds (6,7..9) clear, and if column 7 rows
                    // 3..5 are free the path is (2,3)→(2,7)→(6,7)→(6,10).
                    for (nScanner = nColStopRow1 + 1; nScanner < nColStopRow0; nScanner++)
                    {
                        // Route
                        if (bIsMyRoute)
                        {
                            bIsMyScanerOK = ScanLeftToRight(MapCells, c1.Row, nScanner, c1.Col - 1, out nColScan);
                            if (bIsMyScanerOK)
                            {
                                bIsMyRoute = false;
                            }
                            else
                            {
                                // Jumps to the blocker so the loop's increment resumes just past
                                // it. Once a segment to c1 is clear, it stays clear for every
                                // column to its right, which ends the rescans.
                                nScanner = nColScan;
                                continue;
                            }
                        }

                        // Repeat-Z
                        bIsMyScanerOK = ScanUpToDown(MapCells, nScanner, c0.Row + 1, c1.Row - 1, out nRowScan);
                        // The turn column must also be clear between the two rows, with the rows
                        // themselves excluded since they are covered by the horizontal segments.
                        if (bIsMyScanerOK)
                        {
                            // 4.1 XRDR
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_XRDR;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = c0.Row, Col = nScanner}, new CMyCell() {Row = c1.Row, Col = nScanner}, pconnAvailable.Cell1);
                            //
                            pconnAvailable.IsOptimal = true;
                            return pconnAvailable;
                        }
                    }
                }

                // 补偿扫描器偏移（垂直）
                if (bIsMyScanerOKCol0) nRowStopCol0 = c1.Row;
                // The same capping for the vertical stops, keeping candidate rows strictly between
                // c0.Row and c1.Row.
                if (bIsMyScanerOKCol1) nRowStopCol1 = c0.Row;

                // 4.2 下右下
                if (nRowStopCol0 > nRowStopCol1 + 1)
                {
                    // Repeat-U
                    bIsMyRoute = !bIsMyScanerOKCol1;
                    // The down-right-down search: rows below c0 stay reachable down c0's column
                    // until nRowStopCol0. c1's column is rescanned from each candidate down to c1,
                    // because its recorded stop is the topmost blocker rather than the nearest to
                    // c1.
                    for (nScanner = nRowStopCol1 + 1; nScanner < nRowStopCol0; nScanner++)
                    {
                        // Route-U
                        if (bIsMyRoute)
                        {
                            bIsMyScanerOK = ScanUpToDown(MapCells, c1.Col, nScanner, c1.Row - 1, out nRowScan);
                            if (bIsMyScanerOK)
                            {
                                bIsMyRoute = false;
                            }
                            else
                            {
                                nScanner = nRowScan;
                                continue;
                            }
                        }

                        // Repeat-Z
                        bIsMyScanerOK = ScanLeftToRight(MapCells, nScanner, c0.Col + 1, c1.Col - 1, out nColScan);
                        if (bIsMyScanerOK)
                        {
                            // 4.2 XDRD
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_XDRD;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = c0.Col, Row = nScanner}, new CMyCell() {Col = c1.Col, Row = nScanner}, pconnAvailable.Cell1);
                            //
                            pconnAvailable.IsOptimal = true;
                            return pconnAvailable;
                        }
                    }
                }

                // 5 横纵相连
                // 5.1 简单

                if (bIsMyScanerOKCol1)
                {
                    // XURD
                    nRowScan = c0.Row - 1;
                    // Goes above both tiles. It is allowed only when c1's column is clear from
                    // c0's row down to c1, so the route then needs just the rows above c0 in both
                    // columns plus a clear horizontal gap.
                    while (nRowScan >= 0)
                    {
                        if (MapCells[nRowScan][c0.Col] != null || MapCells[nRowScan][c1.Col] != null)
                        {
                            break;
                        }
                        //
                        if (ScanLeftToRight(MapCells, nRowScan, c0.Col + 1, c1.Col - 1, out nColScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_XURD;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = nRowScan, Col = c0.Col}, new CMyCell() {Row = nRowScan, Col = c1.Col}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nRowScan--;
                    }
                }

                // Goes below both tiles. It needs c0's column clear down to c1's row, and then
                // rows beneath c1 in both columns.
                if (bIsMyScanerOKCol0)
                {
                    // XDRU
                    nRowScan = c1.Row + 1;
                    while (nRowScan < RowRealMax)
                    {
                        //
                        if (MapCells[nRowScan][c0.Col] != null || MapCells[nRowScan][c1.Col] != null) break;
                        //
                        if (ScanLeftToRight(MapCells, nRowScan, c0.Col + 1, c1.Col - 1, out nColScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_XDRU;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = nRowScan, Col = c0.Col}, new CMyCell() {Row = nRowScan, Col = c1.Col}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nRowScan++;
                    }
                }

                // Goes left of both tiles. It needs c1's row clear back to c0's column, and then
                // columns left of c0 in both rows.
                if (bIsMyScanerOKRow1)
                {
                    // XLDR
                    nColScan = c0.Col - 1;
                    while (nColScan >= 0)
                    {
                        //
                        if (MapCells[c0.Row][nColScan] != null || MapCells[c1.Row][nColScan] != null) break;
                        //
                        if (ScanUpToDown(MapCells, nColScan, c0.Row + 1, c1.Row - 1, out nRowScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_XLDR;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = nColScan, Row = c0.Row}, new CMyCell() {Col = nColScan, Row = c1.Row}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nColScan--;
                    }
                }

                // Goes right of both tiles. It needs c0's row clear up to c1's column, and then
                // columns right of c1 in both rows.
                if (bIsMyScanerOKRow0)
                {
                    // XRDL
                    nColScan = c1.Col + 1;
                    while (nColScan < ColRealMax)
                    {
                        //
                        if (MapCells[c0.Row][nColScan] != null || MapCells[c1.Row][nColScan] != null)
                        {
                            break;
                        }
                        //
                        if (ScanUpToDown(MapCells, nColScan, c0.Row + 1, c1.Row - 1, out nRowScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_XRDL;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = nColScan, Row = c0.Row}, new CMyCell() {Col = nColScan, Row = c1.Row}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nColScan++;
                    }
                }
            }

            // 3 ¬相连
            if (string.Equals(pconnAvailable.CellsPositionType, CMyPConnect.CellsPositionType_Y))
            {
                // 3.1 先上后右
                //
                int nRowStopCol0, nColStopRow1;
                bool bIsMyScanerOKCol0 = ScanUpToDown(MapCells, c0.Col, c1.Row, c0.Row - 1, out nRowStopCol0);
                // The Y L-route goes up c0's column to (c1.Row, c0.Col) and then right along c1's
                // row; the corner cell is included in both scans.
                bool bIsMyScanerOKRow1 = ScanLeftToRight(MapCells, c1.Row, c0.Col, c1.Col - 1, out nColStopRow1);
                //
                if (bIsMyScanerOKCol0 && bIsMyScanerOKRow1)
                {
                    pconnAvailable.ConnectType = CMyPConnect.ConnectType_YUR;
                    pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = c1.Row, Col = c0.Col}, pconnAvailable.Cell1);
                    //
                    pconnAvailable.IsOptimal = true;
                    return pconnAvailable;
                }
                // 3.2 先右后上
                //
                int nColStopRow0, nRowStopCol1;
                bool bIsMyScanerOKRow0 = ScanLeftToRight(MapCells, c0.Row, c0.Col + 1, c1.Col, out nColStopRow0);
                // The other Y L-route goes right along c0's row to (c0.Row, c1.Col) and then up
                // c1's column to c1.
                bool bIsMyScanerOKCol1 = ScanUpToDown(MapCells, c1.Col, c1.Row + 1, c0.Row, out nRowStopCol1);
                //
                if (bIsMyScanerOKRow0 && bIsMyScanerOKCol1)
                {
                    pconnAvailable.ConnectType = CMyPConnect.ConnectType_YRU;
                    pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = c1.Col, Row = c0.Row}, pconnAvailable.Cell1);
                    //
                    pconnAvailable.IsOptimal = true;
                    return pconnAvailable;
                }

                // 4 ～相连

                //
                int nScanner = 0;
                bool bIsMyRoute = false;

                // 补偿扫描器偏移（水平）
                if (bIsMyScanerOKRow1) nColStopRow1 = c0.Col;
                // Caps the horizontal stops at the end columns, as in the X case, so Z candidates
                // lie strictly between c0.Col and c1.Col.
                if (bIsMyScanerOKRow0) nColStopRow0 = c1.Col;

                // 4.1 右上右
                if (nColStopRow0 > nColStopRow1 + 1)
                {
                    // Repeat-U
                    bIsMyRoute = !bIsMyScanerOKRow1;
                    // The right-up-right search. It mirrors the X case, except the turn column
                    // must be clear between c1's row and c0's row, because c1 is the upper tile
                    // here.
                    for (nScanner = nColStopRow1 + 1; nScanner < nColStopRow0; nScanner++)
                    {
                        // Route-U
                        if (bIsMyRoute)
                        {
                            bIsMyScanerOK = ScanLeftToRight(MapCells, c1.Row, nScanner, c1.Col - 1, out nColScan);
                            if (bIsMyScanerOK)
                            {
                                bIsMyRoute = false;
                            }
                            else
                            {
                                nScanner = nColScan;
                                continue;
                            }
                        }

                        // Repeat-Z
                        bIsMyScanerOK = ScanUpToDown(MapCells, nScanner, c1.Row + 1, c0.Row - 1, out nRowScan);
                        if (bIsMyScanerOK)
                        {
                            // 4.1 YRUR
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_YRUR;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = c0.Row, Col = nScanner}, new CMyCell() {Row = c1.Row, Col = nScanner}, pconnAvailable.Cell1);
                            //
                            pconnAvailable.IsOptimal = true;
                            return pconnAvailable;
                        }
                    }
                }

                // 补偿扫描器偏移（垂直）
                if (bIsMyScanerOKCol0) nRowStopCol0 = c1.Row;
                if (bIsMyScanerOKCol1) nRowStopCol1 = c0.Row;

                // 4.2 上右上
                if (nRowStopCol1 > nRowStopCol0 + 1)
                {
                    // Repeat-U
                    bIsMyRoute = !bIsMyScanerOKCol0;
                    // The up-right-up search over candidate rows between c1.Row and c0.Row. Here
                    // c1's column is open down to nRowStopCol1, while c0's column is rescanned
                    // from each candidate down to c0, since nRowStopCol0 records the topmost
                    // blocker.
                    for (nScanner = nRowStopCol0 + 1; nScanner < nRowStopCol1; nScanner++)
                    {
                        // Route-U
                        if (bIsMyRoute)
                        {
                            bIsMyScanerOK = ScanUpToDown(MapCells, c0.Col, nScanner, c0.Row - 1, out nRowScan);
                            if (bIsMyScanerOK)
                            {
                                bIsMyRoute = false;
                            }
                            else
                            {
                                nScanner = nRowScan;
                                continue;
                            }
                        }


                        // Repeat-Z
                        bIsMyScanerOK = ScanLeftToRight(MapCells, nScanner, c0.Col + 1, c1.Col - 1, out nColScan);
                        if (bIsMyScanerOK)
                        {
                            // YURU
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_YURU;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = c0.Col, Row = nScanner}, new CMyCell() {Col = c1.Col, Row = nScanner}, pconnAvailable.Cell1);
                            //
                            pconnAvailable.IsOptimal = true;
                            return pconnAvailable;
                        }
                    }
                }

                // 5 横纵相连
                // 5.1 简单

                if (bIsMyScanerOKCol0)
                {
                    // YURD
                    nRowScan = c1.Row - 1;
                    // Goes above c1, the upper tile. This needs c0's column clear up to c1's row,
                    // and then rows above c1 in both columns.
                    while (nRowScan >= 0)
                    {
                        //
                        if (MapCells[nRowScan][c0.Col] != null || MapCells[nRowScan][c1.Col] != null)
                        {
                            break;
                        }
                        //
                        if (ScanLeftToRight(MapCells, nRowScan, c0.Col + 1, c1.Col - 1, out nColScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_YURD;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = nRowScan, Col = c0.Col}, new CMyCell() {Row = nRowScan, Col = c1.Col}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nRowScan--;
                    }
                }

                // Goes below c0, the lower tile. This needs c1's column clear down to c0's row.
                if (bIsMyScanerOKCol1)
                {
                    // YDRU
                    nRowScan = c0.Row + 1;
                    while (nRowScan < RowRealMax)
                    {
                        //
                        if (MapCells[nRowScan][c0.Col] != null || MapCells[nRowScan][c1.Col] != null) break;
                        //
                        if (ScanLeftToRight(MapCells, nRowScan, c0.Col + 1, c1.Col - 1, out nColScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_YDRU;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Row = nRowScan, Col = c0.Col}, new CMyCell() {Row = nRowScan, Col = c1.Col}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nRowScan++;
                    }
                }

                // Goes left of c0. This needs c1's row clear back to c0's column.
                if (bIsMyScanerOKRow1)
                {
                    // YLUR
                    nColScan = c0.Col - 1;
                    while (nColScan >= 0)
                    {
                        //
                        if (MapCells[c0.Row][nColScan] != null || MapCells[c1.Row][nColScan] != null) break;
                        //
                        if (ScanUpToDown(MapCells, nColScan, c1.Row + 1, c0.Row - 1, out nRowScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_YLUR;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = nColScan, Row = c0.Row}, new CMyCell() {Col = nColScan, Row = c1.Row}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nColScan--;
                    }
                }

                // Goes right of c1. This needs c0's row clear up to c1's column.
                if (bIsMyScanerOKRow0)
                {
                    // YRUL
                    nColScan = c1.Col + 1;
                    while (nColScan < ColRealMax)
                    {
                        //
                        if (MapCells[c0.Row][nColScan] != null || MapCells[c1.Row][nColScan] != null) break;
                        //
                        if (ScanUpToDown(MapCells, nColScan, c1.Row + 1, c0.Row - 1, out nRowScan))
                        {
                            pconnAvailable.ConnectType = CMyPConnect.ConnectType_YRUL;
                            pconnAvailable.CreatePath(pconnAvailable.Cell0, new CMyCell() {Col = nColScan, Row = c0.Row}, new CMyCell() {Col = nColScan, Row = c1.Row}, pconnAvailable.Cell1);
                            // Action
                            if (bIsFindBestDistance) ProcessCompareDistance(pconnAvailable, ref pconnBest);
                            else return pconnAvailable;
                            break;
                        }

                        //
                        nColScan++;
                    }
                }
            }

            // 返回最优路径（可能为空）
            return pconnBest;
        }

        #endregion

        #region PConnectCheckAndFind

        /// <summary>
        /// Validation runs first, so invalid or mismatched cells throw instead of returning null.
        /// </summary>
        private static CMyPConnect PConnectCheckAndFind(CMyCell[][] MapCells, CMyCell c0, CMyCell c1, bool bIsFindBestDistance)
        {
            // UtilsConnectCheckValid
            UtilsConnectCheckValid(c0, c1);


            // Action
            CMyPConnect pconnAvailable = PConnectFind(MapCells, c0, c1, bIsFindBestDistance);
            return pconnAvailable;
        }

        #endregion

        #region PConnectCreate

        /// <summary>
        /// Finds the shortest available path for a validated pair, throws PConnectNotFound when
        /// none exists, and otherwise removes the pair and slides tiles on the board passed in.
        /// Because Map_ConnectCreate passes Map_Cells by reference, the live board changes in
        /// place.
        /// </summary>
        private static void PConnectCreate(int nMapType, ref CMyCell[][] MapCells, CMyCell c0, CMyCell c1, out CMyPConnect pconnBest, out List<int> listPositionPath, out List<int> listPositionMoving, out byte[] arrChangingData, out int nHashCheckAfterChanging)
        {
            // Init
            pconnBest = null;
            listPositionPath = null;
            listPositionMoving = null;
            arrChangingData = null;
            nHashCheckAfterChanging = 0;

            // 合法性检测
            if (!Std_cdicMapType.ContainsKey(nMapType))
            {
                // The type is checked before the search, so an unknown type never reaches the
                // board.
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.PConnectCreate_InvalidMapType);
                ex.Data["MyErrItem.nMapType"] = nMapType;
                throw ex;
            }

            // #执行
            pconnBest = PConnectCheckAndFind(MapCells, c0, c1, true);
            //
            if (pconnBest == null)
            {
                // 无可用路径
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.PConnectCreate_PConnectNotFound);
                // No tile has been removed at this point, so the board is unchanged when no path
                // exists.
                throw ex;
            }


            // Process remove cells and move other cells.
            UtilsProcessDeletingAndMoving(nMapType, ref MapCells, pconnBest, out listPositionPath, out listPositionMoving, out arrChangingData, out nHashCheckAfterChanging);
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region Utils

        #region PrintMap

        #region PrintMap

        /// <summary>打印地图</summary>
        public static System.Text.StringBuilder PUtils_PrintMap(CMyCell[][] MapCells, string strPrintType)
        {
            // Checking
            bool bIsBeMapIds = strPrintType.ToUpper().Equals("MAP.IDS");

            //
            System.Text.StringBuilder strbdPrintMap = new System.Text.StringBuilder();
            // Prints the whole extended board, ring included, so paths and moves along the edge
            // are visible.
            strbdPrintMap.Append("\r\n\r\n" + strPrintType + ":\r\n");


            //
            strbdPrintMap.Append("    ");
            for (int nColScan = 0; nColScan < ColRealMax; nColScan++)
            {
                strbdPrintMap.Append(string.Format(" {0: 00}", nColScan));
            }

            //
            for (int nRowScan = 0; nRowScan < RowRealMax; nRowScan++)
            {
                strbdPrintMap.Append("\r\n").Append(string.Format(" {0: 00}", nRowScan));

                //
                for (int nColScan = 0; nColScan < ColRealMax; nColScan++)
                {
                    // 获取对象
                    CMyCell c = MapCells[nRowScan][nColScan];
                    // 处理文本
                    if (c != null)
                    {
                        // A print type of "Map.Ids", matched case-insensitively, prints ids; any
                        // other value prints tags.
                        int nPrintText = (bIsBeMapIds ? c.Id : c.TagVal);
                        strbdPrintMap.Append(string.Format(" {0:000}", nPrintText));
                    }
                    else
                    {
                        // Empty cells print as a dot padded to the width of a three-digit number,
                        // which keeps the columns aligned.
                        strbdPrintMap.Append("  . ");
                    }
                }
            }

            //
            return strbdPrintMap;
        }


        /// <summary>
        /// Clears and reuses the caller's builder, writes the position type, connect type, tag and
        /// the path points joined by arrows, and returns the text; a null connection returns null.
        /// </summary>
        public static string PUtils_PrintPConnect(ref System.Text.StringBuilder strbd, CMyPConnect pconn)
        {
            // 拼接文本

            // Execting
            if (pconn == null) return null;

            // Refresh StringBuilder
            strbd.Length = 0;


            //
            strbd.MyAppend(pconn.CellsPositionType, "/", pconn.ConnectType, "/", string.Format("{0:000}", pconn.Cell0.TagVal), ": ");
            for (int nScanCell = 0; nScanCell < pconn.ListCellsPath.Count; nScanCell++)
            {
                CMyCell c = pconn.ListCellsPath[nScanCell];
                strbd.MyAppend("(", c.Row, ",", c.Col, ")", "-->");
            }
            // Drops the trailing three-character arrow after the last point.
            if (strbd.Length > 0) strbd.Length -= 3;
            return strbd.ToString();
        }

        #endregion

        #endregion

        #endregion

        #region UtilsByConnect

        #region CrossLine

        /// <summary>
        /// Like PConnectCreate, but any valid same-tag pair is removed without a path search, with
        /// the path recorded as just its two ends. No null check is needed, since the direct
        /// builder always returns a connection or throws.
        /// </summary>
        private static void CLConnectCreate(int nMapType, ref CMyCell[][] MapCells, CMyCell c0, CMyCell c1, out CMyPConnect pconnBest, out List<int> listPositionPath, out List<int> listPositionMoving, out byte[] arrChangingData, out int nHashCheckAfterChanging)
        {
            // Init
            pconnBest = null;
            listPositionPath = null;
            listPositionMoving = null;
            arrChangingData = null;
            nHashCheckAfterChanging = 0;

            // 合法性检测
            if (!Std_cdicMapType.ContainsKey(nMapType))
            {
                CMyGamePolylineException ex = new CMyGamePolylineException(CMyGamePolylineException.PConnectCreate_InvalidMapType);
                ex.Data["MyErrItem.nMapType"] = nMapType;
                throw ex;
            }

            // #执行
            pconnBest = CLConnectCheckAndFind(c0, c1);


            // Process remove cells and move other cells.
            UtilsProcessDeletingAndMoving(nMapType, ref MapCells, pconnBest, out listPositionPath, out listPositionMoving, out arrChangingData, out nHashCheckAfterChanging);
        }

        private static CMyPConnect CLConnectCheckAndFind(CMyCell c0, CMyCell c1)
        {
            // UtilsConnectCheckValid
            UtilsConnectCheckValid(c0, c1);


            // 直接返回，不进行路径搜索！
            CMyPConnect pconnAvailable = new CMyPConnect(c0, c1, false, CMyPConnect.CellsPositionType_CrossLine);
            pconnAvailable.ConnectType = CMyPConnect.ConnectType_CrossLine;
            // The path holds only the two tiles in the caller's order, with IsReverse false, so
            // the record carries no corner points and the decoder sees both entries as ends to
            // remove.
            pconnAvailable.CreatePath(c0, c1);
            return pconnAvailable;
        }

        #endregion

        #endregion
    }
}
