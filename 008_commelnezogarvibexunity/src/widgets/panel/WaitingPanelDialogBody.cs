/*
 * Body for the waiting panel that spins Sprite endlessly while the game is playing and stops that
 * spin when destroyed.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.widgets.dialog;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.panel
{
	public class WaitingPanelDialogBody : DialogBody
	{
		public UISprite Sprite;
		public UILabel Label;

		private int _leanTweenID = -1;

		protected override void InitStart()
		{
			try
			{
				base.InitStart();

				if (Application.isPlaying)
				{
					// Cancels the spin from any earlier InitStart so that two tweens never rotate
					// the sprite at the same time.
					LeanTween.cancel(_leanTweenID);

					// Makes one full turn of -360 degrees about the z axis each second, and
					// setRepeat(-1) loops it without end.
					LTDescr tween = LeanTween.rotateAround(Sprite.gameObject, Vector3.forward, -360f, 1f).setRepeat(-1);
					_leanTweenID = tween.id;
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		protected override void Destroy()
		{
			try
			{
				try
				{
					LeanTween.cancel(_leanTweenID);
				}
				catch (System.Exception ex)
				{
					ExceptionManager.ProcessException(ex);
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}

			base.Destroy();
		}
	}
}
