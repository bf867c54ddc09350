/*
 * Lays out and drives one player's tile board in a 10 by 18 grid, where rows 1 to 8 and columns 1
 * to 16 hold playable tiles and the outer ring of cells is a thin border. Init builds backgrounds
 * and items from the templates once, CalculateMapItems turns screen size and paddings into
 * per-cell sizes and positions, and ArrangeItems applies them; both read _items, so Init has to
 * run first. Game action overrides react only to actions for ActiveSeatNo: they fill sprites from
 * the seat's map, animate a match with lines, a score label and moved cells, and queue a reshuffle
 * when no pair is left. Clicks build a two-item selection that is passed to the data manager,
 * whose resulting attack action is put into the processor and, unless the table is offline,
 * dispatched as a command.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;
using DraviNex.ClientUnity.GamePolyline;
using UnityEngine;
using UnityEngine.UI;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Init also falls back to GetComponent when _widget is not assigned, so this attribute
    /// guarantees there is a widget to size.
    /// </summary>
    [RequireComponent(typeof (UIWidget))]
    public class PolyItemContainer : BaseAnimator
    {
        #region Inspector editable variables

        /// <summary>
        /// Added once on each side of the whole grid when the widget size is computed.
        /// </summary>
        public RectOffset ContainerPadding;
        /// <summary>
        /// Left plus right (or top plus bottom) form the gap between two neighbouring cells.
        /// </summary>
        public RectOffset ItemPadding;
        /// <summary>
        /// Fractions of Definition.ScreenWidth and ScreenHeight, not pixels; CalculateMapItems then
        /// forces the item square.
        /// </summary>
        public Vector2 ItemSize;

        /// <summary>
        /// Pool of line sprites, one per segment of a connect path; segments beyond the pool length
        /// are not drawn.
        /// </summary>
        public UISprite[] ConnectLines;

        /// <summary>
        /// Shown at the second matched item and moved upward by ScoreLabelUtil.
        /// </summary>
        public MyLabel ScoreLabel;

        public MyLabel MagicTimeCountLabel;

        /// <summary>
        /// Shared by the deadlock notice in TanCong and the loss text in Chet.
        /// </summary>
        public UILabel DeadLock;

        public AudioSource GameAudioSource;

        public AudioClip audioClip;
        #endregion

        [SerializeField]
        private PolyItem _templatePolyItem;

        [SerializeField]
        private UIWidget _templateBackgroundItem;

        [SerializeField]
        private UIWidget _widget;
        /// <summary>
        /// LeanTween id of the running countdown tween, -1 before the first one starts; it is
        /// cancelled before each restart.
        /// </summary>
        private int _animationIDMagicTimeCountLabel = -1;
        private Transform _transMagicTimeCountLabel;

        /// <summary>
        /// Only actions and signals whose seat number equals this value change the board.
        /// </summary>
        public int ActiveSeatNo;
        private bool _isInitialized;
        /// <summary>
        /// True between BatDauVan and KetThucVan, and cleared for the duration of one
        /// ProcessUserConnect call in OnItemClicked.
        /// </summary>
        private bool _canAcceptItemClicked;
        /// <summary>
        /// Holds MAX_ITEM_SPRITE names, indexed by (TagVal + MapOffset) % MAX_ITEM_SPRITE.
        /// </summary>
        private readonly List<string> _spriteNames = new List<string>();
        /// <summary>
        /// All four grids are 10 by 18, which is MAX_ITEM_VERTICAL and MAX_ITEM_HORIZONTAL plus one
        /// reserved cell on each side; they are indexed [row, col], while PolyItem.Index stores
        /// (col, row) as (x, y).
        /// </summary>
        private Vector3[,] _mapCellPositions = new Vector3[10, 18];
        private Vector2Int[,] _mapCellSizes = new Vector2Int[10, 18];
        /// <summary>
        /// Only inner cells get a background; entries in the border ring stay null.
        /// </summary>
        private UIWidget[,] _backgroundItems = new UIWidget[10, 18];
        private PolyItem[,] _items = new PolyItem[10, 18];
        private PolyItem _selectedItem;
        private readonly ConnectLineUtil _connectLineUtil = new ConnectLineUtil();
        private readonly ScoreLabelUtil _scoreLabelUtil = new ScoreLabelUtil();
        /// <summary>
        /// ID of the last attack action animated, so an attack seen twice is not replayed.
        /// </summary>
        private int _attackId = -100;
        /// <summary>
        /// Set when a hint pair is highlighted so ResetItemShow knows there is something to clear.
        /// </summary>
        private bool Ishow=false;
        private const int MAP_RESERVED_PADDING_LEFT = 1;
        private const int MAP_RESERVED_PADDING_RIGHT = 1;
        private const int MAP_RESERVED_PADDING_TOP = 1;
        private const int MAP_RESERVED_PADDING_BOTTOM = 1;
        private const int MAX_ITEM_SPRITE = 60;
        private const int MAX_ITEM_HORIZONTAL = 16;
        private const int MAX_ITEM_VERTICAL = 8;
        private const float ITEM_WIDTH_HEIGHT_RATIO = 1f;

        protected override void InitStart()
        {
            try
            {
                // Removing before adding keeps a repeated InitStart from registering the handler
                // twice.
                SignalManager.GetSignal<MatchTimeSearchSignalArgs>().RemoveListener(OnMatchShowSearchItem); //FAST-REMOVE
                SignalManager.GetSignal<MatchTimeSearchSignalArgs>().AddListener(OnMatchShowSearchItem); //FAST-ADD

                Init();
                // Cached after Init because AnimateMagicTimeCount writes its scale on every tween
                // update.
                _transMagicTimeCountLabel = MagicTimeCountLabel.transform;
                base.InitStart();

            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<MatchTimeSearchSignalArgs>().RemoveListener(OnMatchShowSearchItem); //FAST-REMOVE

                _items = null;
                _selectedItem = null;
                _backgroundItems = null;
                // Must run before the cached transform is cleared on the next line, since stopping
                // the countdown also resets the label's scale through it.
                AnimateMagicTimeCount(true);
                _transMagicTimeCountLabel = null;
                _connectLineUtil.Destroy();
                _scoreLabelUtil.Destroy();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            base.Destroy();
        }
        /// <summary>
        /// Clears the hint on every item, border cells included, but only when a hint was shown.
        /// </summary>
        public void ResetItemShow()
        {
            if (Ishow)
            {
                // After Destroy _items is null, so this guard keeps a late call from failing.
                if (_items == null || _items.Length <= 0)
                {
                    return;
                }
                foreach (var item in _items)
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
                // Init returns true only on its first run in play mode; that time layout is handed
                // to UnityThread.Run, and on later calls it is recomputed inline.
                if (Init())
                {
                    UnityThread.Run(new System.Object(), () =>
                    {
                        CalculateMapItems();
                        ArrangeItems();
                    }, true);
                    return;
                }

                CalculateMapItems();
                ArrangeItems();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Sets the attractor on the template and on each created item, skipping empty slots.
        /// </summary>
        internal void SetAttractor(Transform attractor)
        {
            try
            {
                _templatePolyItem.SetAttractor(attractor);
                foreach (var item in _items)
                {
                    if (item != null)
                    {
                        item.SetAttractor(attractor);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        internal void SetMap(SeatData seatData)
        {
            try
            {
                if (seatData == null)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public override AnimationTask BatDauVan(StartMatchGameAction action)
        {
            var task = base.BatDauVan(action);
            try
            {
                // Re-applies the stored layout, then Clear resets every item to NONE, drops the
                // selection and stops the countdown before clicks are enabled.
                ArrangeItems();
                Clear();
                _canAcceptItemClicked = true;
                var go = DeadLock.gameObject;
                NGUITools.SetActive(go, false);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return task;
        }

        public override AnimationTask KetThucVan(EndMatchGameAction action)
        {
            try
            {
                // Stops the countdown and blocks further clicks before the base handler runs.
                AnimateMagicTimeCount(true);
                _canAcceptItemClicked = false;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return base.KetThucVan(action);
        }

        public override AnimationTask ChiaBai(ShuffleGameAction action)
        {
            var task = base.ChiaBai(action);
            try
            {
                // A null action or one for another seat keeps the base task; for the active seat
                // the private overload's result is returned in its place.
                if (action == null || action.SeatNo != ActiveSeatNo)
                {
                    return task;
                }
                return ChiaBai(action.SeatNo);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return task;
        }

        public override AnimationTask ChiaLaiBai(ReshuffleGameAction action)
        {
            var task = base.ChiaLaiBai(action);
            try
            {
                // Same seat filter as ChiaBai; the board is refilled by the private ChiaLaiBai
                // overload.
                if (action == null || action.SeatNo != ActiveSeatNo)
                {
                    return task;
                }
                return ChiaLaiBai(action.SeatNo);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return task;
        }

        public override AnimationTask TanCong(AttackGameAction action)
        {
            var task = base.TanCong(action);
            try
            {
                // Row1 below zero means the action carries no matched pair, and a repeated ID
                // means this attack was already animated.
                if (action == null || action.SeatNo != ActiveSeatNo || action.Row1 < 0 || _attackId == action.ID)
                {
                    return task;
                }
                _attackId = action.ID;
                // Hides any hint before the matched pair changes state.
                ResetItemShow();
                // Grids are indexed [row, col], matching how the action carries rows and columns.
                var item1 = _items[action.Row1, action.Col1];
                var item2 = _items[action.Row2, action.Col2];

                item1.State = PolyItem.EPolyItemState.DO_CONNECTING;
                item2.State = PolyItem.EPolyItemState.DO_CONNECTING;

                // The path is a flat list of row, column pairs looked up in the cached cell
                // positions.
                _connectLineUtil.Draw(action.ConnectedPath, _mapCellPositions, ConnectLines);
                var start = item2.transform.localPosition;
                // The label rises by one and a half item heights; with an item height of 40 it
                // travels from start.y to start.y + 60.
                var end = new Vector3(start.x, start.y + 1.5f*item2.GetHeight(), start.z);
                _scoreLabelUtil.Draw(start, end, ScoreLabel, action.DamageScore, action.DamageRatio, action.SpecialRatio);

				GameAudioSource.PlayOneShot(audioClip);

                // MovedCells is a flat list of quads row1, col1, row2, col2 and is ignored unless
                // its count is a multiple of four; for [2, 3, 2, 5] the item at row 2 column 3
                // tweens to the position of row 2 column 5 over 0.35 seconds.
                if (action.MovedCells != null && action.MovedCells.Count > 0 && action.MovedCells.Count%4 == 0)
                {
                    var index = 0;
                    while (index < action.MovedCells.Count)
                    {
                        int row1, col1, row2, col2;
                        row1 = action.MovedCells[index++];
                        col1 = action.MovedCells[index++];
                        row2 = action.MovedCells[index++];
                        col2 = action.MovedCells[index++];
                        var tempItem1 = _items[row1, col1];
                        var tempItem2 = _items[row2, col2];

                        var item1GameObject = tempItem1.gameObject;
                        LeanTween.moveLocal(item1GameObject, _mapCellPositions[row2, col2], 0.35f);
                        // The two grid slots are swapped and each Index is rewritten as (col,
                        // row), so later clicks report the cell the item now occupies.
                        _items[row1, col1] = tempItem2;
                        tempItem2.Index = new Vector2Int(col1, row1);
                        _items[row2, col2] = tempItem1;
                        tempItem1.Index = new Vector2Int(col2, row2);

                    }
                }
                // Restarts the countdown after each animated match.
                AnimateMagicTimeCount(false);

                var seatData = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(action.SeatNo);
                var mapManager = seatData.MapManager;
                // The cached tag groups and connectable pairs are rebuilt after each match; an
                // empty pair list on a board that still has tiles means no move is left and the
                // board has to be reshuffled.
                mapManager.MapCache_ReBuildTagGroup();
                mapManager.MapCache_ReBuildPConnects();
                // No connectable pair while tags remain on the map is the deadlock case.
                if (mapManager.MapCache_listPConnects.Count <= 0 && mapManager.GetTagsCount() > 0)
                {
                    DeadLock.text = "Deadlock ....";
                    DeadLock.alpha = 1f;
                    var go = DeadLock.gameObject;
                    NGUITools.SetActive(go, true);
                    // Moves the label up by a fifth of its world y over 0.5 seconds, then fades it
                    // over 2 seconds and deactivates it.
                    var task1 = LeanTween.moveLocal(go, new Vector3(go.transform.position.x, go.transform.position.y + go.transform.position.y * 0.2f, go.transform.position.z), 0.5f);
                    task1.setOnComplete(() => LeanTween.alpha(go, 0.0f, 2.0f).setOnComplete(() => NGUITools.SetActive(go, false)));
                    //Cal new map
                    byte[] mapTag = null;
                    int rtMapOffset = 0;
                    // Map_Shuffle hands back the new tag bytes and map offset through its out
                    // parameters.
                    mapManager.Map_Shuffle(out mapTag, out rtMapOffset);
                    // The reshuffle keeps the seat's current MapOffset alongside the new offset
                    // and tags returned by Map_Shuffle.
                    var shuffleAction = new ReshuffleGameAction(AbstractGameAction.GenerateID(seatData.SeatNo), true, action.TableNo, action.MatchNo, -1, DateTime.Now, seatData.SeatNo, seatData.MapOffset, rtMapOffset, mapTag, seatData.MapType);
                    // The returned task is chained so the reshuffle is put into the processor and
                    // dispatched only after Wait(300); any failure there is handled inside the
                    // continuation.
                    task = task.Wait(300).ContinueWith(() =>
                    {
                        try
                        {
                            GameActionProcessor.INSTANCE.Put(shuffleAction);
                            SignalManager.GetSignal<CommandSignalArgs>().Dispatch(false, new CommandSignalArgs(shuffleAction));
                        }
                        catch (Exception e)
                        {
                            ExceptionManager.ProcessException(e);
                        }
                        return null;
                    });
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return task;
        }

        public override AnimationTask Chet(DeadGameAction action)
        {
            var task = base.Chet(action);
            try
            {
                if (action == null || action.SeatNo != ActiveSeatNo)
                {
                    return task;
                }
                DeadLock.text = "Lose and Wait";
                var go = DeadLock.gameObject;
                // Cancels a deadlock fade still running on the label, whose completion would
                // otherwise deactivate it again after the loss text is shown.
                LeanTween.cancel(go);
                DeadLock.alpha = 1f;
                NGUITools.SetActive(go, true);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return task;
        }

        /// <summary>
        /// Fills rows 1 to 8 and columns 1 to 16 from the seat's map cells, read as
        /// cells[row][col]; the border ring is never touched.
        /// </summary>
        private AnimationTask ChiaBai(int seatNo)
        {
            try
            {
                var seatData = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(seatNo);
                if (seatData == null)
                {
                    return null;
                }
                var cells = seatData.MapManager.GetMapCells();
                for (var i = 1; i < MAX_ITEM_VERTICAL+1; i++)
                {
                    for (var j = 1; j < MAX_ITEM_HORIZONTAL+1; j++)
                    {
                        var cell = cells[i][j];
                        var item = _items[i, j];
                        item.ShowSearch(false);
                        item.SetAlpha(1f);
                        if (cell != null)
                        {
                            // With TagVal 55 and MapOffset 10 the index is 65 % 60 = 5, the sixth
                            // name in _spriteNames.
                            item.SetSprite(_spriteNames[(cell.TagVal + seatData.MapOffset) % MAX_ITEM_SPRITE]);
                            item.TagValue = cell.TagVal;
                            item.ShowSearch(false);
                            item.State = PolyItem.EPolyItemState.PLAYING;
                            item.SetSelected(false);
                            continue;
                        }
                        // An inner cell with no map data is logged and set to NONE so it takes no
                        // part in play.
                        LogManager.LogError("MY ERROR: cannot find item[{0},{1}]", i, j);
                        item.State = PolyItem.EPolyItemState.NONE;
                        item.SetSelected(false);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return null;
        }

        /// <summary>
        /// Unlike ChiaBai, a cell with no map data keeps its current state and selection; only its
        /// alpha and hint are reset.
        /// </summary>
        private AnimationTask ChiaLaiBai(int seatNo)
        {
            try
            {
                var seatData = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(seatNo);
                if (seatData == null)
                {
                    return null;
                }
                LogManager.LogError("ChiaLaiBaiItem");
                var cells = seatData.MapManager.GetMapCells();
                for (var i = 1; i < MAX_ITEM_VERTICAL+1; i++)
                {
                    for (var j = 1; j < MAX_ITEM_HORIZONTAL+1; j++)
                    {
                        var cell = cells[i][j];
                        var item = _items[i, j];
                        item.ShowSearch(false);
                        item.SetAlpha(1f);
                        if (cell != null)
                        {
                            item.SetSprite(_spriteNames[(cell.TagVal + seatData.MapOffset) % MAX_ITEM_SPRITE]);
                            item.TagValue = cell.TagVal;
                            item.ShowSearch(false);
                            item.State = PolyItem.EPolyItemState.PLAYING;
                            item.SetSelected(false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return null;
        }

        private void OnMatchShowSearchItem(MatchTimeSearchSignalArgs[] args)
        {
            // Signals arriving before a table number is set are ignored.
            if (string.IsNullOrEmpty(_tableNo))
            {
                return;
            }
            // Only the first argument's seat is examined.
            var seatData = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(args[0].SeatNo);
            
            if (seatData == null || seatData.SeatNo!=ActiveSeatNo)
            {
                return;
            }
            // Highlights the first pair of the cached connectable list that TanCong rebuilds after
            // each match; Ishow lets ResetItemShow clear it later.
            if (seatData.MapManager.MapCache_listPConnects.Count > 0)
            {
                var item = _items[seatData.MapManager.MapCache_listPConnects[0].Cell0.Row, seatData.MapManager.MapCache_listPConnects[0].Cell0.Col];
                item.ShowSearch(true);
                var item1 = _items[seatData.MapManager.MapCache_listPConnects[0].Cell1.Row, seatData.MapManager.MapCache_listPConnects[0].Cell1.Col];
                item1.ShowSearch(true);
                Ishow = true;
            }
        }

        /// <summary>
        /// Selection works in three steps: clicking the selected item again deselects it, a first
        /// click selects, and a second click on another item tries to connect the two.
        /// </summary>
        private void OnItemClicked(PolyItem item)
        {
            try
            {
                if (!_canAcceptItemClicked)
                {
                    return;
                }
                // Clicks are ignored unless the active seat exists and is in the PLAYING status.
                var seatData = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).GetSeatData(ActiveSeatNo);
                if (seatData == null || seatData.Status != ESeatStatus.PLAYING)
                {
                    return;
                }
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
                    return;
                }
                item.SetSelected(true);
                _selectedItem.State = PolyItem.EPolyItemState.CHECK_CONNECTING;
                item.State = PolyItem.EPolyItemState.CHECK_CONNECTING;

                // Clicks stay blocked while ProcessUserConnect runs; the flag is set back on the
                // last line, which returns are placed to skip only before this point.
                _canAcceptItemClicked = false;

                AttackGameAction action;
                // Index holds (col, row), so y is passed as the row and x as the column.
                var connected = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(_tableNo).ProcessUserConnect(_tableNo, ActiveSeatNo,
                    _selectedItem.Index.y, _selectedItem.Index.x, item.Index.y, item.Index.x, out action);
                if (connected)
                {
                    _selectedItem.SetSelected(false);
                    item.SetSelected(false);
                    _selectedItem = null;
                    GameActionProcessor.INSTANCE.Put(action);
                    // An offline table only processes the action locally; any other table also
                    // dispatches it as a command.
                    if (_tableNo != "__Offline")
                    {
                        SignalManager.GetSignal<CommandSignalArgs>().Dispatch(false, new CommandSignalArgs(action));
                    }
                }
                else
                {
                    // On a failed connect both items go back to PLAYING and the second item
                    // becomes the new selection, still highlighted from the SetSelected(true)
                    // above.
                    _selectedItem.State = PolyItem.EPolyItemState.PLAYING;
                    item.State = PolyItem.EPolyItemState.PLAYING;
                    _selectedItem.SetSelected(false);
                    _selectedItem = item;
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            _canAcceptItemClicked = true;
        }

        /// <summary>
        /// Return true if so initialize is been executed
        /// </summary>
        public bool Init()
        {
            try
            {
                // Outside play mode nothing is built and the flag stays unset, so a later call in
                // play mode can still build the grid.
                if (!Application.isPlaying)
                {
                    return false;
                }
                if (_isInitialized)
                {
                    return false;
                }
                // The flag is set before building, so a failure part way through is not retried;
                // the catch below also reports true.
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

                // Backgrounds are created only for the inner 8 by 16 cells.
                var goBackground = _templateBackgroundItem.gameObject;
                var parent = gameObject;
                for (var i = 1; i < MAX_ITEM_VERTICAL+1; i++)
                {
                    for (var j = 1; j < MAX_ITEM_HORIZONTAL+1; j++)
                    {
                        var go = NGUITools.AddChild(parent, goBackground);
                        NGUITools.SetActive(go, true);
                        _backgroundItems[i, j] = go.GetComponent<UIWidget>();
                    }
                }

                var goPolyItem = _templatePolyItem.gameObject;
                // Items are created for all 10 by 18 cells, including the border ring, so each
                // grid slot holds an item whose Index is its own cell.
                for (var i = 0; i < 10; i++)
                {
                    for (var j = 0; j < 18; j++)
                    {
                        var go = NGUITools.AddChild(parent, goPolyItem);
                        NGUITools.SetActive(go, true);
                        _items[i, j] = go.GetComponent<PolyItem>();
                        _items[i, j].Index = new Vector2Int(j, i);
                        _items[i, j].ShowSearch(false);
                        _items[i, j].OnClicked = OnItemClicked;
                        // Border items get alpha 0 and inner items alpha 1.
                        if (i < 1 || i >= MAX_ITEM_VERTICAL+1 || j < 1 || j >= MAX_ITEM_HORIZONTAL+1)
                        {
                            _items[i, j].SetAlpha(0f);
                        }
                        else
                        {
                            _items[i, j].SetAlpha(1f);
                        }
                    }
                }
                // One name per sprite index from 0 to MAX_ITEM_SPRITE - 1, matching the modulo
                // used when sprites are set.
                for (var i = 0; i < MAX_ITEM_SPRITE; i++)
                {
                    _spriteNames.Add("item" + i.ToString().PaddingLeft(2, "0"));
                }
                return true;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return true;
            }
        }

        private void CalculateMapItems()
        {
            try
            {
                if (!Application.isPlaying)
                {
                    return;
                }
                // With ItemSize (0.05, 0.08) on a 1280 by 720 screen, width is 64 and height is
                // CeilToInt(57.6) = 58.
                var itemWidth = Mathf.CeilToInt(ItemSize.x*Definition.ScreenWidth);
                var itemHeight = Mathf.CeilToInt(ItemSize.y*Definition.ScreenHeight);

                // With a ratio of 1 the larger side is shrunk to the smaller; in the example 58 is
                // not above 64, so width becomes 58 and items are 58 by 58.
                if (itemHeight*ITEM_WIDTH_HEIGHT_RATIO > itemWidth)
                {
                    itemHeight = Mathf.CeilToInt((itemWidth/ITEM_WIDTH_HEIGHT_RATIO));
                }
                else
                {
                    itemWidth = Mathf.CeilToInt(itemHeight*ITEM_WIDTH_HEIGHT_RATIO);
                }
                // The widget fits 16 items, 15 inner gaps and the container padding; 58-pixel
                // items, item padding 2 + 2 and container padding 10 + 10 give 928 + 60 + 20 =
                // 1008. Border cells are not counted.
                var widthContain = itemWidth*MAX_ITEM_HORIZONTAL + (MAX_ITEM_HORIZONTAL-1)*(ItemPadding.left + ItemPadding.right) + (ContainerPadding.left + ContainerPadding.right);
                var heightContain = itemHeight*MAX_ITEM_VERTICAL + (MAX_ITEM_VERTICAL-1)*(ItemPadding.top + ItemPadding.bottom) + (ContainerPadding.top + ContainerPadding.bottom);
                _widget.width = widthContain;
                _widget.height = heightContain;
                var pivotOffset = _widget.pivotOffset;

                // startX and startY are the centre of the bottom-right inner cell measured from
                // the widget's pivot, so the grid fills the widget whatever pivot is set.
                var startX = Mathf.Lerp(widthContain, 0, pivotOffset.x) - itemWidth/2 - ContainerPadding.right;
                var startY = Mathf.Lerp(0f, -heightContain, pivotOffset.y) + itemHeight/2 + ContainerPadding.bottom;
                var divider = 2;
                // Row 9 is a half-height border row, so its centre sits three quarters of an item
                // height plus the padding below the first inner row; with height 58 and no padding
                // that is startY - 58 + 14 = startY - 44, as the quarter is an integer division.
                var posY = startY - itemHeight - ItemPadding.top - ItemPadding.bottom + itemHeight/(2*divider);
                // Rows run from 9 upward to 0 and columns from 17 leftward to 0, so row 0 is at
                // the top and column 0 at the left.
                for (var i = 9; i >= 0; i--)
                {
                    var isReservedMapY = i < MAP_RESERVED_PADDING_TOP || i >= 9;
                    // Column 17 is a half-width border column, so it starts three quarters of an
                    // item width plus the padding right of startX.
                    var posX = startX - (itemWidth/(2*divider)) + itemWidth + ItemPadding.left + ItemPadding.right;
                    for (var j = 17; j >= 0; j--)
                    {
                        var isReservedMapX = j < MAP_RESERVED_PADDING_LEFT || j >= 17;
                        // Border cells are half size in the reserved direction, and the four
                        // corners are half size in both.
                        var w = isReservedMapX ? itemWidth/divider : itemWidth;
                        var h = isReservedMapY ? itemHeight/divider : itemHeight;
                        _mapCellSizes[i, j] = new Vector2Int(w, h);
                        _mapCellPositions[i, j] = new Vector3(posX, posY);
                        posX -= itemWidth + ItemPadding.left + ItemPadding.right;

                        // After column 17 this pulls the next centre back to startX, and after
                        // column 1 it places column 0 a quarter width closer to it, both because
                        // those steps involve a half-width cell.
                        if (j <= MAP_RESERVED_PADDING_LEFT || isReservedMapX)
                        {
                            posX += (itemWidth/(2*divider));
                        }
                    }
                    posY += itemHeight + ItemPadding.top + ItemPadding.bottom;
                    // The same correction as for columns: the step after row 9 lands row 8 exactly
                    // on startY, and the step after row 1 puts the half-height row 0 closer.
                    if (i <= MAP_RESERVED_PADDING_BOTTOM || isReservedMapY)
                    {
                        posY -= (itemHeight/(2*divider));
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Applies the stored sizes and positions to every item, renames it by row and column and
        /// resets its Index to its slot; only inner cells have a background to place.
        /// </summary>
        private void ArrangeItems()
        {
            try
            {
                if (!Application.isPlaying)
                {
                    return;
                }
                for (var i = 9; i >= 0; i--)
                {
                    for (var j = 17; j >= 0; j--)
                    {
                        var item = _items[i, j];
                        item.name = "Item.{0}.{1}".FormatWith(i, j);
                        item.SetSize(_mapCellSizes[i, j].x, _mapCellSizes[i, j].y);
                        item.SetPosition(_mapCellPositions[i, j].x, _mapCellPositions[i, j].y);
                        _items[i, j].ShowSearch(false);
                        item.Index = new Vector2Int(j, i);
                        if (i >= 1 && i < MAX_ITEM_VERTICAL+1 && j >= 1 && j < MAX_ITEM_HORIZONTAL+1)
                        {
                            var background = _backgroundItems[i, j];
                            background.width = _mapCellSizes[i, j].x;
                            background.height = _mapCellSizes[i, j].y;
                            background.transform.localPosition = _mapCellPositions[i, j];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }


        /// <summary>
        /// Skips empty slots, resets every item to NONE and unselected, drops the selection and
        /// stops the countdown.
        /// </summary>
        private void Clear()
        {
            try
            {
                for (var i = 0; i < 10; i++)
                {
                    for (var j = 0; j < 18; j++)
                    {
                        var item = _items[i, j];
                        if (item == null)
                        {
                            continue;
                        }
                        item.State = PolyItem.EPolyItemState.NONE;
                        item.SetSelected(false);
                    }
                }
                _selectedItem = null;
                AnimateMagicTimeCount(true);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void AnimateMagicTimeCount(bool stop)
        {
            try
            {
                // Every call first cancels the running tween and hides the label at scale zero;
                // with stop true nothing else happens.
                LeanTween.cancel(_animationIDMagicTimeCountLabel);
                var go = MagicTimeCountLabel.gameObject;
                NGUITools.SetActive(go, false);
                _transMagicTimeCountLabel.localScale = Vector2.zero;

                if (stop)
                {
                    return;
                }

				var numberOfFrames = 8;
                var totalDuration = 5f;
                // Eight frames over 5 seconds give 0.625 seconds per frame, of which the first
                // tenth, 0.0625 seconds, is a pause.
                var duration = totalDuration/numberOfFrames;
                int currentFrame = numberOfFrames;
                var sleepTime = 0.1f*duration;
                // The tweened value runs from 5 down to 0 over 5 seconds.
                _animationIDMagicTimeCountLabel = LeanTween.value(totalDuration, 0f, totalDuration).setOnUpdate(t =>
                {
                    try
                    {
                        // At t = 4.9 the frame is FloorToInt(4.9 / 0.625) = 7; because
                        // currentFrame starts at 8, the digits shown are 7 down to 1, and below
                        // 0.625 the label stays hidden.
                        var frame = Mathf.FloorToInt(t/duration);
                        if (frame < 1)
                        {
                            NGUITools.SetActive(go, false);
                            return;
                        }
                        if (frame != currentFrame)
                        {
                            currentFrame = frame;
                            MagicTimeCountLabel.SetText(currentFrame.ToString());
                            NGUITools.SetActive(go, true);
                            _transMagicTimeCountLabel.localScale = Vector2.zero;
                        }
                        // elapsed shrinks as t falls, so the scale grows from zero towards (0.625
                        // - 0.0625 - 0.0625) / 0.5625, about 0.89, and then the label is hidden
                        // for the pause before the next digit.
                        var elapsed = t - duration*currentFrame;
                        if (elapsed <= sleepTime)
                        {
                            NGUITools.SetActive(go, false);
                            return;
                        }
                        _transMagicTimeCountLabel.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (duration - elapsed - sleepTime)/(duration - sleepTime));
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
                }).id;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Draws a matched path with the pooled line sprites and hides them again once its timer
        /// fires.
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
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }

            /// <summary>
            /// connectedPath is a flat list of row, column pairs; an odd count draws nothing. For
            /// [1, 2, 1, 5, 3, 5] the points are (1,2), (1,5) and (3,5), giving a horizontal
            /// segment and then a vertical one.
            /// </summary>
            public void Draw(List<int> connectedPath, Vector3[,] mapCellPositions, UISprite[] connectLines)
            {
                try
                {
                    Clear();
                    _connectLines = connectLines;
                    if (connectedPath == null || connectedPath.Count < 0 || connectedPath.Count%2 != 0)
                    {
                        return;
                    }
                    var old = -Vector3.zero;
                    var isFirst = true;
                    var index = 0;
                    var len = connectedPath.Count;
                    var i = 0;
                    while (i < len)
                    {
                        var p1 = connectedPath[i++];
                        var p2 = connectedPath[i++];
                        var current = mapCellPositions[p1, p2];
                        // The first point only sets the start; each later point draws one segment
                        // from the previous point.
                        if (isFirst)
                        {
                            old = current;
                            isFirst = false;
                            continue;
                        }
                        var line = connectLines[index++];
                        // Equal x means a vertical segment: 4 wide, as tall as the y distance,
                        // centred between the two points.
                        if (old.x == current.x)
                        {
                            line.width = 4;
                            line.height = Mathf.RoundToInt(Math.Abs(old.y - current.y));
                            line.transform.localPosition = new Vector3(old.x, (old.y + current.y)/2, line.transform.localPosition.z);
                        }
                        else if (old.x != current.x && old.y != current.y)
                        {
                            double dx = old.x - current.x;
                            double dy = old.y - current.y;
                            var d = Math.Abs(Math.Sqrt(dx*dx + dy*dy));
                            var xDeviation = old.x < current.x;
                            var yDeviation = old.y < current.y;
                            var angle = (Math.Atan(dy/dx)*180/3.14).ToFloat();
                            line.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
                            line.height = 4;
                            line.width = Mathf.RoundToInt(d.ToFloat());
                            line.transform.localPosition = new Vector3(xDeviation ? (old.x + Math.Abs(dx)/2).ToFloat() : (old.x - Math.Abs(dx)/2).ToFloat(),
                                yDeviation ? (old.y + Math.Abs(dy)/2).ToFloat() : (old.y - Math.Abs(dy)/2).ToFloat(), line.transform.localPosition.z);
                        }
                        else
                        {
                            line.height = 4;
                            line.width = Mathf.RoundToInt((Math.Abs(old.x - current.x)));
                            line.transform.localPosition = new Vector3((old.x + current.x)/2, old.y, line.transform.localPosition.z);
                        }
                        NGUITools.SetActive(line.gameObject, true);
                        // Drawing stops once every sprite in the pool is in use.
                        if (index >= connectLines.Length)
                        {
                            break;
                        }
                        old = current;
                    }
                    // Cancelling before scheduling restarts the hide delay, so a new path is not
                    // hidden early by an earlier path's timer.
                    _timer.Cancel(false);
                    _timer.Schedule(125, OnTimer);
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }

            private void Clear()
            {
                try
                {
                    if (_connectLines != null)
                    {
                        foreach (var line in _connectLines)
                        {
                            // Rotation is reset because a diagonal segment leaves its sprite
                            // rotated for its next use.
                            line.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                            NGUITools.SetActive(line.gameObject, false);
                        }
                    }
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }

                _connectLines = null;
            }

            private void OnTimer(MyCancellationToken obj)
            {
                Clear();
            }
        }

        /// <summary>
        /// Shows the score of a match on a label that rises and fades, then is hidden again.
        /// </summary>
        private class ScoreLabelUtil
        {
            private MyLabel _label;
            private int _labelAnimationID = -1;
            private readonly NumberFormatter _formatter = new NumberFormatter(0, false, 1, false, ",", ".");

            public void Destroy()
            {
                try
                {
                    Clear();
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }

            public void Draw(Vector3 start, Vector3 end, MyLabel label, int score, float damageRatio, float specialRatio)
            {
                try
                {
                    Clear();
                    _label = label;
                    var go = label.gameObject;
                    NGUITools.SetActive(go, true);
                    LeanTween.cancel(_labelAnimationID);
                    // Any damage ratio other than exactly 2 counts as 0, so the total is either
                    // specialRatio or 2 + specialRatio.
                    if (damageRatio != 2f)
                    {
                        damageRatio = 0f;
                    }
                    var sumRatio = damageRatio+specialRatio;
                    // Totals above 10 are shown as Max plus the excess; damage 2 with special 3
                    // shows x 5, and with special 9 the total 11 shows as Max1.
                    var strRatio = sumRatio<=10 ? (sumRatio.ToString()) : "Max"+(sumRatio-10);
                    // A total of 1 or less shows the score alone.
                    label.SetText(sumRatio <= 1f ? "{0}".FormatWith(score) : "{0} <color=#FF00D8>x {1}</color>".FormatWith(score,strRatio));
                    label.alpha = 1f;
                    label.transform.localPosition = start;
                    var tween = LeanTween.moveLocal(go, end, 0.5f);
                    // After a 0.5 second rise the label fades over 0.1 seconds and Clear then
                    // hides it.
                    tween.setOnComplete(() => LeanTween.alpha(go, 0.0f, 0.1f).setOnComplete(Clear));
                    _labelAnimationID = tween.id;
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }

            /// <summary>
            /// Cancels the stored tween, hides the current label if there is one and drops the
            /// reference.
            /// </summary>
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
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
                _label = null;
            }
        }
    }
}
