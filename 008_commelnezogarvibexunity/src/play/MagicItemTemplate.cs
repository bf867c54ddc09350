/*
 * Shows one usable magic item: its icon, its formatted price, how many uses are left, and a mask
 * when it can't be used. SetData stores the item info and redraws the item. OnItemClicked spends
 * one use and plays a burst effect. An EnableMagicItemsSignalArgs signal sets the shared _enabled
 * flag that switches items on or off. CheckAndSetEnable works out the usable look and the collider
 * state from _enabled, the info and the count, and SetData, OnItemClicked and the signal handler
 * all end by calling it.
 */
using System;
using UnityEngine;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;

namespace com.melnezo.garvibex.unity.play
{
	public class MagicItemTemplate : MonoBehaviour
	{
		private void Awake()
		{
            SignalManager.GetSignal<EnableMagicItemsSignalArgs>().RemoveListener(OnMatchStatusSignaled);
			SignalManager.GetSignal<EnableMagicItemsSignalArgs>().AddListener(OnMatchStatusSignaled);

			// Both particle objects start hidden. SetData shows _particleBL for single ball-type
			// items, and a successful OnItemClicked shows _particlesytem.
			NGUITools.SetActive(_particlesytem.gameObject, false);
			NGUITools.SetActive(_particleBL.gameObject, false);
		}

		private void OnDestroy()
		{
			_info = null;

			SignalManager.GetSignal<EnableMagicItemsSignalArgs>().RemoveListener(OnMatchStatusSignaled);
		}

		public void SetData(MagicItemInfo info)
		{
			try
			{
				_info = info;
				// A null info returns before any label is touched, so the icon, price and count
				// from the last SetData stay on screen.
				if (null == _info)
				{
					return;
				}

				IconSprite.spriteName = _info.SpriteName;
				PriceLabel.text = Definition.FormatMoney(_info.Price);
				CheckAndSetEnable();

                // Only BALLP_SINGLE items get the _particleBL effect. Calling Stop before Play
                // restarts it from the beginning.
                if (info.MagicItemType == EMagicItemType.BALLP_SINGLE)
                {
                    NGUITools.SetActive(_particleBL.gameObject, true);
                    _particleBL.Stop();
                    _particleBL.Play();
                }
                else
                {
                    _particleBL.Stop();
                }
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		public void myClick()
		{
			// The click is forwarded only when a listener exists and at least one use is left. The
			// count is not changed here.
			if (null != OnClicked && _info.RemainingCount >= 1)
			{
				OnClicked(_info);
                _particleBL.Stop();
			}
		}

		public void OnItemClicked()
		{
			try
			{
				// A disabled item ignores the click. This first call also redraws the item, so a
				// state change since the last redraw is picked up.
				if (!CheckAndSetEnable())
				{
					return;
				}

				// For example, a count of 1 becomes 0, and the second CheckAndSetEnable then masks
				// the item and turns its collider off.
				--_info.RemainingCount;
				NGUITools.SetActive(_particlesytem.gameObject, true);
				_particlesytem.Stop();
				_particlesytem.Play();

				CheckAndSetEnable();
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		private void OnMatchStatusSignaled(EnableMagicItemsSignalArgs[] args)
		{
			try
			{
				// A null or empty args array counts as disabled. Only the first element is read.
				_enabled = (null != args && 0 < args.Length) ? args[0].Enabled : false;
				CheckAndSetEnable();
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		private bool CheckAndSetEnable()
		{
			// Disabled when the last signal disabled the items, when there is no info or when the
			// count is zero or negative; negative counts still display as "0".
			bool disable = !_enabled || null == _info || (_info.RemainingCount <= 0);

			// For example, a count of 3 shows "3" while items are enabled, and the same count
			// shows "0" while they are disabled.
			CountLabel.text = disable ? "0" : _info.RemainingCount.ToString();

			// Turning the collider off is what stops further clicks from reaching this item.
			GetComponent<BoxCollider>().enabled = !disable;

			NGUITools.SetActive(DisableMaskSprite.gameObject, disable);

			if (disable)
			{
				_particleBL.Stop();
			}

			CountWidget.alpha = disable ? 0.5f : 1f;

			// Returns true when the item can be used.
			return !disable;
		}

		public UISprite IconSprite;
		public UIWidget CountWidget;
		public UILabel CountLabel;
		public UILabel PriceLabel;

		public UISprite DisableMaskSprite;

		[SerializeField]
		private ParticleSystem _particlesytem;
		[SerializeField]
		private ParticleSystem _particleBL;

		public Action<MagicItemInfo> OnClicked;
		/// <summary>
		/// The info is held by reference, so the decrement in OnItemClicked changes the same object
		/// that was passed to SetData and is handed to OnClicked.
		/// </summary>
		private MagicItemInfo _info;
		/// <summary>
		/// Starts as true, so items are usable before any signal arrives.
		/// </summary>
		private bool _enabled = true;

		public class MagicItemInfo
		{
			public EMagicItemType MagicItemType;
			public string SpriteName;
			public long Price;
			public int RemainingCount;
			public int Index;
		}

	}
}
