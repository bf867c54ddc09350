/*
 * Builds and drives one seat's grid of PolyItem tiles: 8 rows by 16 columns of playable cells
 * inside a one-cell border of half-size, invisible tiles, 10 by 18 in all. Init creates the tiles
 * and backgrounds once, CalculateMapItems derives each cell's size and local position from the
 * screen size, and ArrangeItems applies them. Actions for ActiveSeatNo repaint tiles from the
 * seat's map, mark connected pairs, draw the path and swap moved tiles. Two clicks send a pair to
 * ProcessUserConnect and queue the resulting AttackGameAction.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using Vector3 = UnityEngine.Vector3;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Init falls back to the required UIWidget when _widget is not assigned, and CalculateMapItems
    /// resizes that widget to fit the whole grid.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class PolyItemContainerView : BaseAnimator
    {
        /// <summary>
        /// Pixel space added outside the grid. It enters the widget size and pushes the grid in
        /// from the right and bottom edges in CalculateMapItems.
        /// </summary>
        public RectOffset ContainerPadding;
        /// <summary>
        /// Gap around each cell: left plus right, or top plus bottom, is added once for each step
        /// between neighbouring cells.
        /// </summary>
        public RectOffset ItemPadding;
        /// <summary>
        /// Fractions of Definition.ScreenWidth and Definition.ScreenHeight. CalculateMapItems
        /// scales them and then shrinks the larger side so cells come out square.
        /// </summary>
        public Vector2 ItemSize;
        /// <summary>
        /// Sprite pool for one connecting path. Each pair of consecutive path points uses one
        /// sprite, so the pool length caps the number of segments drawn.
        /// </summary>
        public UISprite[] ConnectLines;
        public MyLabel ScoreLabel;
        /// <summary>
        /// ChiaBai, ChiaLaiBai, TanCong, the search hint and click handling all act only on data
        /// for this seat number.
        /// </summary>
        public int ActiveSeatNo;
        [SerializeField]
        private PolyItem _templatePolyItem;
        [SerializeField]
        private UIWidget _templateBackgroundItem;
        [SerializeField]
        private UIWidget _widget;
        [SerializeField]
        private UIWidget _widgetParent;

        /// <summary>
        /// Set at the start of Init so the tiles and backgrounds are built once; later Init calls
        /// return false.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Opened by BatDauVan and closed by KetThucVan. OnItemClicked also closes it while it
        /// waits for a connect check.
        /// </summary>
        private bool _canAcceptItemClicked = false;
        /// <summary>
        /// One reserved border cell on each side is why every grid array is sized MAX_ITEM_VERTICAL
        /// + 2 by MAX_ITEM_HORIZONTAL + 2, that is 10 by 18.
        /// </summary>
        private const int MAP_RESERVED_PADDING_LEFT = 1;
        private const int MAP_RESERVED_PADDING_RIGHT = 1;
        private const int MAP_RESERVED_PADDING_TOP = 1;
        private const int MAP_RESERVED_PADDING_BOTTOM = 1;
        /// <summary>
        /// Init builds this many sprite names and tile tag values are wrapped modulo it, so two
        /// tags that differ by 60 share a sprite.
        /// </summary>
        private const int MAX_ITEM_SPRITE = 60; //So luong sprite nho nhat druoc build
        private const int MAX_ITEM_HORIZONTAL = 16;  //So luong item phan tren
        private const int MAX_ITEM_VERTICAL = 8;     //So luong item phan day
        private const float ITEM_WIDTH_HEIGHT_RATIO = 1.0f; //Ty le width/height

        private readonly List<string> _spriteNames = new List<string>();
        private PolyItem _selectedItem; 
        /// <summary>
        /// Grid arrays are indexed [row, col], while PolyItem.Index stores the same cell as (x =
        /// col, y = row); both orders appear side by side below.
        /// </summary>
        private Vector3[,] _mapCellPositions = new Vector3[10, 18];
        private Vector2Int[,] _mapCellSizes = new Vector2Int[10, 18];
        private UIWidget[,] _backgroundItems = new UIWidget[10, 18]; 
        private PolyItem[,] _items = new PolyItem[10, 18];
        private readonly ConnectLineUtil _connectLineUtil = new ConnectLineUtil();
        private readonly ScoreLabelUtil _scoreLabelUtil = new ScoreLabelUtil();
        /// <summary>
        /// Holds the ID of the last AttackGameAction applied. TanCong ignores an action whose ID
        /// equals it, so the same attack is not animated twice.
        /// </summary>
        private int _attackId = -100;

        protected override void InitStart()
        {
            try
            {
                // Removing before adding keeps a single subscription if InitStart runs more than
                // once.
                SignalManager.GetSignal<MatchTimeSearchSignalArgs>().RemoveListener(OnMatchShowSearchItem);
                SignalManager.GetSignal<MatchTimeSearchSignalArgs>().AddListener(OnMatchShowSearchItem);
                Init();
                base.InitStart();
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        protected override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<MatchTimeSearchSignalArgs>().RemoveListener(OnMatchShowSearchItem);
                _items = null;
                _selectedItem = null;
                _backgroundItems = null;
                _connectLineUtil.Destroy();
                _scoreLabelUtil.Destroy();
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            // base.Destroy sits outside the try so it still runs when part of the cleanup throws.
            base.Destroy();
        }
        public void ResetItemShow()
        {
            // Ishow is set only after OnMatchShowSearchItem highlights a pair, so the hint flags
            // on all tiles, border ones included, are cleared once per shown hint.
            if (Ishow)
            {
                if (_items == null || _items.Length <= 0) return;
                foreach (PolyItem item in _items)
                {
                    item.ShowSearch(false);
                }
                Ishow = false;
            }
        }

        public override void ResetUpdateOnceReposition()
        {
            try
            {
                base.ResetUpdateOnceReposition();
                // Init returns true only on the call that builds the tiles, or after it catches an
                // exception. That first layout is queued through UnityThread.Run instead of
                // running inline; later calls lay out at once.
                if (Init())
                {
                    UnityThread.Run(new object(), () =>
                    {
                        this.CalculateMapItems();
                        this.ArrangeItems();
                    }, true);
                }
                else
                {
                    this.CalculateMapItems();
                    this.ArrangeItems();
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// The template receives the attractor as well as each built tile. Null entries, which
        /// exist before Init fills the grid, are skipped.
        /// </summary>
        internal void SetAttractor(Transform attractor)
        {
            try
            {
                _templatePolyItem.SetAttractor(attractor);
                foreach (PolyItem polyItem in _items)
                {
                    if (polyItem != null)
                    {
                        polyItem.SetAttractor(attractor);
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        internal void SetMap(SeatData seatData)
        {
            try
            {
                if (seatData == null) return;
                
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        public override AnimationTask BatDauVan(StartMatchGameAction action)
        {
            AnimationTask task = base.BatDauVan(action);
            try
            {
                // Layout is reapplied before Clear resets every tile to NONE and drops the
                // selection; after that, clicks are accepted.
                this.ArrangeItems();
                this.Clear();
                _canAcceptItemClicked = true;
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return task;
        }

        public override AnimationTask KetThucVan(EndMatchGameAction action)
        {
            try
            {
                this._canAcceptItemClicked = false;
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return base.KetThucVan(action);
        }

        public override AnimationTask ChiaBai(ShuffleGameAction action)
        {
            AnimationTask task = base.ChiaBai(action);
            try
            {
                // For the active seat, the private overload's result is returned; other seats get
                // the base task unchanged.
                if (action == null || action.SeatNo != this.ActiveSeatNo) return task;
                return this.ChiaBai(action.SeatNo);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return task;
        }
        public override AnimationTask ChiaLaiBai(ReshuffleGameAction action)
        {
            AnimationTask task = base.ChiaLaiBai(action);
            try
            {
                // Same seat filter as ChiaBai, but the private overload leaves tiles whose map
                // cell is empty as they were.
                if (action == null || action.SeatNo != this.ActiveSeatNo) return task;
                return this.ChiaLaiBai(action.SeatNo);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return task;
        }
        public override AnimationTask TanCong(AttackGameAction action)
        {
            AnimationTask task = base.TanCong(action);
            try
            {
                // A negative Row1 means there is no pair to show, and a repeated ID means the
                // action was already applied.
                if (action == null || action.SeatNo != this.ActiveSeatNo || action.Row1 < 0) return task;
                if (_attackId == action.ID) return task;
                _attackId = action.ID;
                // Any search hint is cleared before the two attacked tiles are marked
                // DO_CONNECTING and the path is drawn from the cell positions.
                ResetItemShow();
                PolyItem firstItem = _items[action.Row1, action.Col1];
                PolyItem secondItem = _items[action.Row2, action.Col2];
                firstItem.State = PolyItem.EPolyItemState.DO_CONNECTING;
                secondItem.State = PolyItem.EPolyItemState.DO_CONNECTING;
                _connectLineUtil.Draw(action.ConnectedPath, _mapCellPositions, this.ConnectLines);
                
                // MovedCells is a flat list of (fromRow, fromCol, toRow, toCol) quadruples; a list
                // whose length is not a multiple of 4 is ignored entirely.
                if (action.MovedCells != null && action.MovedCells.Count > 0 && action.MovedCells.Count % 4 == 0)
                {
                    for (int i = 0; i < action.MovedCells.Count; )
                    {
                        int irow = action.MovedCells[i++];
                        int icol = action.MovedCells[i++];
                        int row = action.MovedCells[i++];
                        int col = action.MovedCells[i++];
                        
                        // Example: the quadruple 2, 3, 5, 3 tweens the tile at row 2, column 3 to
                        // the position of row 5, column 3 over 0.35 seconds, then swaps the two
                        // grid entries. The tile that was at row 5, column 3 gets Index (3, 2) and
                        // the moved one gets (3, 5); only the moved tile is tweened.
                        PolyItem oldPolyItem = _items[irow, icol];
                        PolyItem newPolyItem = _items[row, col];
                        GameObject oldPolyItemGameObject = oldPolyItem.gameObject;
                        LeanTween.moveLocal(oldPolyItemGameObject, _mapCellPositions[row, col], 0.35f);
                        
                        _items[irow, icol] = newPolyItem;
                        newPolyItem.Index = new Vector2Int(icol, irow);
                        
                        _items[row, col] = oldPolyItem;
                        oldPolyItem.Index = new Vector2Int(col, row);
                    }
                }
                
                PolyDataManager plo = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo);
                // The seat's map caches of tag groups and connectable pairs are rebuilt here only
                // when the attack came from a seat other than MySeatNo.
                if (plo.MySeatNo != action.SeatNo)
                {
                    var seatData = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(action.SeatNo);
                    seatData.MapManager.MapCache_ReBuildTagGroup();
                    seatData.MapManager.MapCache_ReBuildPConnects();
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }

            return task;
        }

        #region Private Function

        /// <summary>
        /// Repaints every playable cell (rows 1 to 8, columns 1 to 16) from the seat's current map
        /// and leaves border tiles alone. The sprite index is (TagVal + MapOffset) % 60; for
        /// example, TagVal 58 with MapOffset 5 gives 63 % 60 = 3. Returns null whether or not it
        /// succeeds.
        /// </summary>
        private AnimationTask ChiaBai(int seatNo)
        {
            try
            {
                SeatData sd = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(seatNo);
                //Update lai map lan nua
                if (sd == null) return null;
                var updateMap = sd.MapManager.GetMapCells();
                for (int irow = 1; irow < 9; irow++)
                {
                    for (int icol = 1; icol < 17; icol++)
                    {
                        var mapItem = updateMap[irow][icol];
                        var polyItem = _items[irow, icol];
                        polyItem.ShowSearch(false);
                        polyItem.SetAlpha(1.0f);
                        if (mapItem != null)
                        {
                            polyItem.SetSprite(this._spriteNames[(mapItem.TagVal + sd.MapOffset) % MAX_ITEM_SPRITE]);
                            polyItem.TagValue = mapItem.TagVal;
                            polyItem.ShowSearch(false);
                            polyItem.State = PolyItem.EPolyItemState.PLAYING;
                            polyItem.SetSelected(false);
                        }
                        else
                        {
                            // An empty cell is logged and its tile set to NONE so it no longer
                            // plays.
                            LogManager.LogError("MY ERROR: cannot find item[{0},{1}]", irow, icol);
                            polyItem.State = PolyItem.EPolyItemState.NONE;
                            polyItem.SetSelected(false);
                        }
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return null;
        }
        /// <summary>
        /// Differs from ChiaBai only in that a null map cell leaves its tile's state and sprite
        /// unchanged and is not logged.
        /// </summary>
        private AnimationTask ChiaLaiBai(int seatNo)
        {
            try
            {
                Debug.Log("Chia Lại Bài :" + seatNo);
                SeatData sd = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(seatNo);
                //Update lai map lan nua
                if (sd == null) return null;
                var updateMap = sd.MapManager.GetMapCells();
                for (int irow = 1; irow < 9; irow++)
                {
                    for (int icol = 1; icol < 17; icol++)
                    {
                        var mapItem = updateMap[irow][icol];
                        var polyItem = _items[irow, icol];
                        polyItem.ShowSearch(false);
                        polyItem.SetAlpha(1.0f);
                        if (mapItem != null)
                        {
                            polyItem.SetSprite(this._spriteNames[(mapItem.TagVal + sd.MapOffset) % MAX_ITEM_SPRITE]);
                            polyItem.TagValue = mapItem.TagVal;
                            polyItem.ShowSearch(false);
                            polyItem.State = PolyItem.EPolyItemState.PLAYING;
                            polyItem.SetSelected(false);
                        }
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return null;
        }
        /// <summary>
        /// True while a search hint pair is shown; ResetItemShow clears it.
        /// </summary>
        private bool Ishow = false;
        /// <summary>
        /// Reads only the first argument's SeatNo and highlights only the first pair in the seat's
        /// MapCache_listPConnects. An empty list shows nothing and leaves Ishow unchanged.
        /// </summary>
        private void OnMatchShowSearchItem(MatchTimeSearchSignalArgs[] args)
        {
            
            if (string.IsNullOrEmpty(this._tableNo)) return;
            var sd = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(args[0].SeatNo);
            if (sd == null || sd.SeatNo != this.ActiveSeatNo) return;

            if (sd.MapManager.MapCache_listPConnects.Count > 0)
            {
                PolyItem first_item = _items[sd.MapManager.MapCache_listPConnects[0].Cell0.Row, sd.MapManager.MapCache_listPConnects[0].Cell0.Col];
                PolyItem second_item = _items[sd.MapManager.MapCache_listPConnects[0].Cell1.Row, sd.MapManager.MapCache_listPConnects[0].Cell1.Col];
                first_item.ShowSearch(true);
                second_item.ShowSearch(true);
                Ishow = true;
            }
        }

        /// <summary>
        /// Two-click selection. Clicking the selected tile again deselects it, and a first click
        /// selects a tile. A second, different tile triggers a connect check against the first.
        /// </summary>
        private void OnItemClicked(PolyItem item)
        {
            try
            {
                if (!_canAcceptItemClicked) return;
                var sd = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(this.ActiveSeatNo);
                if (sd == null || sd.Status != ESeatStatus.PLAYING) return;
                if (_selectedItem == item)
                {
                    _selectedItem = null;
                    item.SetSelected(false);
                    return;
                }
                if (_selectedItem == null)
                {
                    _selectedItem = item;
                    item.SetSelected(true);
                }
                else
                {
                    item.SetSelected(true);

                    // Both tiles stay in CHECK_CONNECTING and further clicks are blocked until
                    // ProcessUserConnect returns. Rows come from Index.y and columns from Index.x.
                    _selectedItem.State = PolyItem.EPolyItemState.CHECK_CONNECTING;
                    item.State = PolyItem.EPolyItemState.CHECK_CONNECTING;
                    _canAcceptItemClicked = false;
                    if (GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).ProcessUserConnect(
                            this._tableNo, this.ActiveSeatNo,
                            _selectedItem.Index.y, _selectedItem.Index.x, item.Index.y, item.Index.x,
                            out AttackGameAction action))
                    {
                        _selectedItem.SetSelected(false);
                        item.SetSelected(false);
                        _selectedItem = null;
                        GameActionProcessor.INSTANCE.Put(action);
                        // On success the action is put into GameActionProcessor. The
                        // CommandSignalArgs dispatch is skipped only when _tableNo equals
                        // "__Offline".
                        if (_tableNo != "__Offline")
                        {
                            SignalManager.GetSignal<CommandSignalArgs>().Dispatch(false, new CommandSignalArgs(action));
                        }
                    }
                    else
                    {
                        // On failure both tiles go back to PLAYING, and the second tile becomes
                        // the new selection and stays highlighted, so the next click pairs with
                        // it.
                        _selectedItem.State = PolyItem.EPolyItemState.PLAYING;
                        item.State = PolyItem.EPolyItemState.PLAYING;

                        _selectedItem.SetSelected(false);
                        _selectedItem = item;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            // Reached after a finished click or a caught exception, which lifts the block set
            // during the connect check; the early returns inside the try skip this line.
            _canAcceptItemClicked = true;
        }

        /// <summary>
        /// Returns false outside play mode or once the grid is built. Otherwise it adds, as
        /// children of this object, one background widget per playable cell (8 × 16 = 128) and one
        /// PolyItem per grid cell (10 × 18 = 180). It then fills the sprite name list. A caught
        /// exception also yields true.
        /// </summary>
        public bool Init()
        {
            try
            {
                if (!Application.isPlaying) return false;
                if (_isInitialized) return false;
                _isInitialized = true;
                if (_widget == null)
                {
                    _widget = gameObject.GetComponent<UIWidget>();
                }
                if (_templatePolyItem == null)
                {
                     _templatePolyItem = null;
                }
                if (_templateBackgroundItem == null)
                {
                     _templateBackgroundItem = null;
                }
                // tao background
                var template = _templateBackgroundItem.gameObject;
                var parent = gameObject;
                for (int irow = 1; irow < MAX_ITEM_VERTICAL + 1; irow++)
                {
                    for (int icol = 1; icol < MAX_ITEM_HORIZONTAL + 1; icol++)
                    {
                        GameObject bgItem = NGUITools.AddChild(parent, template);
                        NGUITools.SetActive(bgItem, true);
                        _backgroundItems[irow, icol] = bgItem.GetComponent<UIWidget>();
                    }
                }
                // tao map item
                template = _templatePolyItem.gameObject;
                // Every grid cell, border included, gets a tile wired to OnItemClicked; border
                // tiles get alpha 0 so they are invisible.
                for (int irow = 0; irow < MAX_ITEM_VERTICAL + 2; irow++)
                {
                    for (int icol = 0; icol < MAX_ITEM_HORIZONTAL + 2; icol++)
                    {
                        GameObject item = NGUITools.AddChild(parent, template);
                        NGUITools.SetActive(item, true);
                        _items[irow, icol] = item.GetComponent<PolyItem>();
                        _items[irow, icol].Index = new Vector2Int(icol, irow);
                        _items[irow, icol].ShowSearch(false);
                        _items[irow, icol].OnClicked = this.OnItemClicked;
                        if (irow < 1 || irow >= MAX_ITEM_VERTICAL + 1 || icol < 1 || icol >= MAX_ITEM_HORIZONTAL + 1)
                        { //an border
                            _items[irow, icol].SetAlpha(0);
                        }
                        else
                        {
                            _items[irow, icol].SetAlpha(1);
                        }
                    }
                }
                // Names are appended here and never cleared, so the _isInitialized guard is also
                // what keeps the list at 60 entries.
                for (int i = 0; i < MAX_ITEM_SPRITE; i++)
                {

                    _spriteNames.Add("item" + i.ToString().PaddingLeft(2, "0"));
                }
                return true;
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); return true; }
        }

        private void CalculateMapItems()
        {
            try
            {
                if (!Application.isPlaying) return;
                // Cell size example: ItemSize (0.05, 0.08) on a 1280 × 720 screen gives width
                // ceil(64) = 64 and height ceil(57.6) = 58. The height is not larger, so the width
                // is cut to 58 and both sides are 58.
                int itemWidth = Mathf.CeilToInt(this.ItemSize.x * Definition.ScreenWidth);
                int itemHeight = Mathf.CeilToInt(this.ItemSize.y * Definition.ScreenHeight);

                if (itemHeight * ITEM_WIDTH_HEIGHT_RATIO > itemWidth)
                {
                    itemHeight = Mathf.CeilToInt((float)itemWidth / ITEM_WIDTH_HEIGHT_RATIO);
                }
                else
                {
                    itemWidth = Mathf.CeilToInt((float)itemHeight * ITEM_WIDTH_HEIGHT_RATIO);
                }
                // Continuing with 58-pixel cells, ItemPadding of 1 on every side and no
                // ContainerPadding: width = 58 × 16 + 15 × 2 = 958 and height = 58 × 8 + 7 × 2 =
                // 478. Border cells are not counted, so with no ContainerPadding they lie outside
                // this rectangle.
                int width = itemWidth * MAX_ITEM_HORIZONTAL + ((MAX_ITEM_HORIZONTAL - 1) * (this.ItemPadding.left + this.ItemPadding.right)) +
                    this.ContainerPadding.left + this.ContainerPadding.right;
                int height = itemHeight * MAX_ITEM_VERTICAL + ((MAX_ITEM_VERTICAL - 1) * (this.ItemPadding.top + this.ItemPadding.bottom)) +
                    this.ContainerPadding.top + this.ContainerPadding.bottom;

                _widget.width = width;
                _widget.height = height;
                Vector2 pivot = _widget.pivotOffset;

                int gridWidth = width - this.ContainerPadding.left - this.ContainerPadding.right;
                int gridHeight = height - this.ContainerPadding.top - this.ContainerPadding.bottom;

                //Calculate map item position
                //Khoi tao anchor start position
                float anchorX = Mathf.Lerp(width, 0, pivot.x) - this.ContainerPadding.right - itemWidth / 2;
                // For any NGUI pivot, Lerp(width, 0, pivot.x) is the widget's right edge and
                // Lerp(0, -height, pivot.y) its bottom edge in local space. anchorX and anchorY
                // are therefore the centre of the bottom-right playable cell.
                float anchorY = Mathf.Lerp(0, -height, pivot.y) + this.ContainerPadding.bottom + itemHeight / 2;

                // Border cells are 1/divisionFactor of a normal cell, that is half size. Their
                // centres are pulled in toward the grid by a quarter cell, itemWidth / 4 with
                // integer division.
                int divisionFactor = 2;

                //////Start position
                float posY = anchorY - itemHeight - ItemPadding.top - ItemPadding.bottom + (itemHeight / (2 * divisionFactor));

                // Rows run from 9 (bottom border) up to 0 (top border), and columns from 17 (right
                // border) to 0 (left border). posY starts one pitch below the bottom playable row
                // plus a quarter cell, so row 9 is a half-size cell just below row 8.
                for (int row = MAX_ITEM_VERTICAL + MAP_RESERVED_PADDING_TOP; row >= 0; row--)
                {
                    bool isRowFirstOrLastIndex = row < 1 || row >= MAX_ITEM_VERTICAL + 1;

                    float posX = anchorX - (itemWidth / (2 * divisionFactor)) + itemWidth + ItemPadding.left + ItemPadding.right;
                    for (int col = MAX_ITEM_HORIZONTAL + MAP_RESERVED_PADDING_RIGHT; col >= 0; col--)
                    {
                        bool isColFirstOrLastIndex = col < 1 || col >= MAX_ITEM_HORIZONTAL + 1;
                        int realWidth = isColFirstOrLastIndex ? itemWidth / divisionFactor : itemWidth;
                        int realHeight = isRowFirstOrLastIndex ? itemHeight / divisionFactor : itemHeight;
                        _mapCellSizes[row, col] = new Vector2Int(realWidth, realHeight); //Size 
                        _mapCellPositions[row, col] = new Vector3(posX, posY); //Position
                        
                        // Trace with 58-pixel cells and a 60-pixel pitch: column 17 is at anchorX
                        // + 46, and the quarter-cell add-back after it puts column 16 at anchorX.
                        // Columns 15 to 1 step by 60 down to anchorX - 900, and the add-back after
                        // column 1 puts column 0 at anchorX - 946.
                        posX -= (itemWidth + ItemPadding.left + ItemPadding.right);
                        if (col <= 1 || isColFirstOrLastIndex)
                        {
                            posX += itemWidth / (2 * divisionFactor);
                        }
                    }
                    // The vertical step mirrors the horizontal one, so row 8 lands on anchorY and
                    // row 0 sits a quarter cell closer than a full pitch above row 1.
                    posY += itemHeight + ItemPadding.top + ItemPadding.bottom;
                    if (row <= 1 || isRowFirstOrLastIndex)
                    {
                        posY -= itemHeight / (2 * divisionFactor);
                    }
                }

            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        /// <summary>
        /// Applies the sizes and positions from CalculateMapItems, so it must run after it; before
        /// that both arrays are still all zero. It also renames each tile Item.row.col, clears its
        /// search hint and resets Index to (col, row). Backgrounds are sized and placed for
        /// playable cells only.
        /// </summary>
        private void ArrangeItems()
        {
            try
            {
                if (!Application.isPlaying) return;
                //Start position, Thu tu di chuyen thanh BOTTOM-UP, RIGHT-LEFT
                for (int irow = MAX_ITEM_VERTICAL + MAP_RESERVED_PADDING_TOP; irow >= 0; irow--)
                {
                    for (int icol = MAX_ITEM_HORIZONTAL + MAP_RESERVED_PADDING_RIGHT; icol >= 0; icol--)
                    {
                        //Map item view
                        PolyItem polycoord = _items[irow, icol];
                        polycoord.name = "Item.{0}.{1}".FormatWith(irow, icol);
                        polycoord.SetSize(_mapCellSizes[irow, icol].x, _mapCellSizes[irow, icol].y);
                        polycoord.SetPosition(_mapCellPositions[irow, icol].x, _mapCellPositions[irow, icol].y);
                        _items[irow, icol].ShowSearch(false);
                        polycoord.Index = new Vector2Int(icol, irow);
                        if (irow >= 1 && irow < 1 + MAX_ITEM_VERTICAL && icol >= 1 && icol < 1 + MAX_ITEM_HORIZONTAL)
                        {
                            //Background item view
                            UIWidget bgCoord = _backgroundItems[irow, icol];
                            bgCoord.width = _mapCellSizes[irow, icol].x;
                            bgCoord.height = _mapCellSizes[irow, icol].y;
                            bgCoord.transform.localPosition = _mapCellPositions[irow, icol];
                        }
                    }
                }
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }


        /// <summary>
        /// Resets every non-null tile, border included, to NONE and unselected, and drops the
        /// pending selection.
        /// </summary>
        private void Clear()
        {
            try
            {
                for (int cycle = 0; cycle < MAX_ITEM_VERTICAL + 2; cycle++)
                {
                    for (int i = 0; i < MAX_ITEM_HORIZONTAL + 2; i++)
                    {
                        PolyItem polyCoordComponent = _items[cycle, i];
                        if (polyCoordComponent == null) continue;
                        polyCoordComponent.State = PolyItem.EPolyItemState.NONE;
                        polyCoordComponent.SetSelected(false);
                    }
                }
                this._selectedItem = null;
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
        }

        #endregion

        #region Embeded Class

        /// <summary>
        /// Draws one connecting path with the sprite pool and hides it again through a UnityTimer
        /// scheduled with 125 after each Draw.
        /// </summary>
        private class ConnectLineUtil
        {
            private UnityTimer _timer = new UnityTimer("Timer for connect lines", false);
            private UISprite[] _connectLines;

            public void Destroy()
            {
                try
                {
                    Clear();
                    _timer.Cancel(true);
                    _timer = null;
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            }

            /// <summary>
            /// connectedPath is a flat list of (row, col) pairs, and an odd length draws nothing.
            /// The first point only seeds previous; each later point draws one 4-pixel-thick
            /// segment from previous to it, so the points (1,2), (1,5), (4,5) draw two segments.
            /// </summary>
            public void Draw(List<int> connectedPath, Vector3[,] mapCellPositions, UISprite[] connectLines)
            {
                try
                {
                    // Clear runs first so the sprites from the previous path are hidden, with
                    // their rotation reset, before the pool is reused.
                    Clear();
                    _connectLines = connectLines;
                    if (connectedPath == null || connectedPath.Count < 0 || connectedPath.Count % 2 != 0) return;
                    
                    Vector3 previous = -Vector3.zero;
                    bool isFirstItem = true;
                    int connectDrawIndex = 0;
                    for (int i = 0; i < connectedPath.Count;)
                    {
                        int irow = connectedPath[i++];
                        int icol = connectedPath[i++];
                        var currentPos = mapCellPositions[irow, icol];
                        if (isFirstItem)
                        {
                            previous = currentPos;
                            isFirstItem = false;
                            continue;
                        }
                        UISprite line = connectLines[connectDrawIndex++];
                        // Equal x means a vertical segment: its height is the y distance and the
                        // sprite is centred on the midpoint.
                        if (previous.x == currentPos.x)
                        {
                            //Dac biet neu 1 duong thang dung
                            line.width = 4;
                            line.height = Mathf.RoundToInt(Math.Abs(previous.y - currentPos.y));
                            line.transform.localPosition = new Vector3(previous.x, (previous.y + currentPos.y) / 2,
                                line.transform.localPosition.z);
                        }
                        else if (previous.x != currentPos.x && previous.y != currentPos.y)
                        {
                            //Duong xien, can tinh goc de ve
                            double diffX = previous.x - currentPos.x;
                            // Diagonal segment: the width is the straight distance and the sprite
                            // is rotated by atan(diffY / diffX) in degrees. For example, diffX 3
                            // and diffY 4 give width 5 and about 53.13 degrees. Atan stays within
                            // -90 to 90, which is enough for an undirected line, and the centre is
                            // the midpoint either way.
                            double diffY = previous.y - currentPos.y;
                            double distance = Math.Abs(Math.Sqrt((diffX * diffX) + (diffY * diffY)));
                            
                            bool leftToRight = previous.x < currentPos.x;
                            bool topToBottom = previous.y < currentPos.y;
                            float angle = (Math.Atan(diffY / diffX) * 180.0d / Math.PI).ToFloat();
                            
                            line.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
                            line.height = 4;
                            line.width = Mathf.RoundToInt(distance.ToFloat());
                            line.transform.localPosition = new Vector3(
                                leftToRight ? (previous.x + Math.Abs(diffX) / 2).ToFloat() : (previous.x - Math.Abs(diffX) / 2).ToFloat(),
                                topToBottom ? (previous.y + Math.Abs(diffY) / 2).ToFloat() : (previous.y - Math.Abs(diffY) / 2).ToFloat(),
                                line.transform.localPosition.z);
                        }
                        else
                        {
                            //Duong thang ngang
                            line.height = 4;
                            // Horizontal segment: the width is the x distance, centred between the
                            // two points at previous.y.
                            line.width = Mathf.RoundToInt(Math.Abs(previous.x - currentPos.x));
                            line.transform.localPosition = new Vector3((previous.x + currentPos.x) / 2, previous.y,
                                line.transform.localPosition.z);
                        }
                        NGUITools.SetActive(line.gameObject, true);
                        // Stops once every pool sprite is used, so a pool of L sprites draws at
                        // most L segments of a longer path.
                        if (connectDrawIndex >= connectLines.Length) break;
                        previous = currentPos;
                    }
                    // Any pending clear is cancelled before a new one is scheduled for this path.
                    _timer.Cancel(false);
                    _timer.Schedule(125, (_) => OnTimer(_));
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            }

            /// <summary>
            /// Hides and unrotates each pool sprite, then forgets the pool, so a second Clear does
            /// nothing until Draw assigns the pool again.
            /// </summary>
            private void Clear()
            {
                try
                {
                    if (_connectLines != null)
                    {
                        foreach (UISprite coord in _connectLines)
                        {
                            coord.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            NGUITools.SetActive(coord.gameObject, false);
                        }
                    }
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
                _connectLines = null;
            }

            /// <summary>
            /// Timer callback that hides the path drawn by the last Draw.
            /// </summary>
            private void OnTimer(MyCancellationToken obj)
            {
                Clear();
            }
        }

        /// <summary>
        /// Shows a score label that moves from start to end, fades and then hides itself; each Draw
        /// first stops the previous label.
        /// </summary>
        private class ScoreLabelUtil
        {
            private readonly NumberFormatter _formatter = new NumberFormatter(0,false,1,false,",",".");
            private int _labelAnimationID = -1;
            private MyLabel _label;

            public void Destroy()
            {
                try
                {
                    Clear();
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            }

            /// <summary>
            /// The label shows only the score when damageRatio + specialRatio is at most 1.
            /// Otherwise it appends a coloured "x" and the combo; for example, ratios 1.0 and 0.5
            /// give the score followed by x and 1.5 as formatted by _formatter.
            /// </summary>
            public void Draw(Vector3 start, Vector3 end, MyLabel label, int score, float damageRatio, float specialRatio)
            {
                try
                {
                    Clear();
                    _label = label;
                    GameObject go = label.gameObject;
                    LeanTween.cancel(_labelAnimationID);
                    float combo = damageRatio + specialRatio;
                    label.SetText(combo <= 1 ? "{0}".FormatWith(score) : "{0} <color=#FF00D8>x {1}</color>".FormatWith(score, _formatter.Format(combo)));
                    label.alpha = 1f;
                    label.transform.localPosition = start;
                    // The move takes 1 second, then a 0.3-second fade to alpha 0 calls Clear. Only
                    // the move tween's id is kept, so Clear and the next Draw cancel the move but
                    // not a running fade.
                    LTDescr animation = LeanTween.moveLocal(go, end, 1f);
                    animation.setOnComplete(() => LeanTween.alpha(go, 0, 0.3f).setOnComplete(Clear));
                    _labelAnimationID = animation.id;
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            }

            private void Clear()
            {
                try
                {
                    LeanTween.cancel(_labelAnimationID);
                    if (_label != null)
                    {
                        NGUITools.SetActive(_label.gameObject, false);
                    }
                }
                catch (Exception ex) { ExceptionManager.ProcessException(ex); }
                _label = null;
            }
        }

        #endregion
    }
}
