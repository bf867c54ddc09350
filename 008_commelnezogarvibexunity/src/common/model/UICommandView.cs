/*
 * Base view for UI screens. On wake it requires Root. While playing, it tags the root, fades the
 * root panel's alpha from 0 to 1 over 0.25 s after a 0.5 s delay, and sets label letter spacing.
 * One frame later it walks the root hierarchy and switches widgets that update their anchors every
 * frame to update on start, enabling their MyUIAnchor. Start applies the label spacing again.
 * Errors go to ExceptionManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.common.model
{
	public abstract class UICommandView<TPresenter> : CommandView<TPresenter>, IUICommandView
		where TPresenter : IUICommandPresenter, new()
	{
		public UIRoot Root;

		protected UICommandView ()
		{
		}

		protected override void InitAwake (object sceneData)
		{
			try
			{
				base.InitAwake (sceneData);

				if(Root == null)
				{
					// Caught by the catch below, so the rest of the setup is skipped and the error
					// is reported rather than propagated.
					throw new System.Exception("MY ERROR: Root is null");
				}

				if(Application.isPlaying)
				{
					Root.tag = "_myroot_";

					UIPanel panel = Root.GetComponent<UIPanel>();
					// Alpha is zeroed at once so the screen stays invisible during the 0.5 s tween
					// delay.
					panel.alpha = 0f;

					//animate alpha in
					LeanTween.value(Root.gameObject, 0f, 1f, 0.25f).
						setDelay(0.5f).
						setEase(LeanTweenType.easeOutCubic).
						setOnUpdate((float v) =>
						{
							try
							{
								panel.alpha = v;
							}
							catch(System.Exception e)
							{
								ExceptionManager.ProcessException(e);
							}
						});

                    // 文字を見やすくするため
					this.SetLabelSpacing();

					this.StartCoroutine(this.SetWidgetAnchorUpdate());
				}
			}
			catch(System.Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		protected override void Start ()
		{
            try
            {
                base.Start();

                // 文字を見やすくするため
                this.SetLabelSpacing();
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
		}

		public void NotifyToScreen (string text)
		{
			this.NotifyToScreen (text, true);
		}

		public void NotifyToScreen (string text, bool center)
		{
			try
			{
			}
			catch(System.Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}
		private void SetLabelSpacing()
		{
			try
			{
				// FindObjectsOfTypeAll returns every loaded UILabel, including inactive ones and
				// those outside this view.
				UILabel[] labels = Resources.FindObjectsOfTypeAll<UILabel> ();

				if(labels != null && labels.Length > 0)
				{
					for(int e = 0, n = labels.Length; e < n; e++)
					{
						UILabel label = labels[e];
						// Bold and bold-italic labels get spacing 2; all other labels get 1.
						label.spacingX = label.fontStyle == FontStyle.Bold || label.fontStyle == FontStyle.BoldAndItalic ? 2 : 1;
					}
				}
			}
			catch(System.Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		private void SetWidgetAnchorUpdate(Transform trans)
		{
			try
			{
				if(trans == null)
				{
					return;
				}

				UIRect[] widgets = trans.GetComponents<UIRect>();

				if(widgets != null && widgets.Length > 0)
				{
					for(int e = 0, n = widgets.Length; e < n; e++)
					{
						UIRect widget = widgets[e];

						// Only widgets that update anchors every frame are changed. All widgets
						// that pass the checks below are switched to OnStart, even when their
						// anchors are duplicated.
						if(widget.updateAnchors != UIRect.AnchorUpdate.OnUpdate)
						{
							continue;
						}

						string goUpperName = widget.transform.name.ToUpper().Trim();

						MyUIAnchor[] anchors = widget.transform.GetComponents<MyUIAnchor>();

						if(anchors == null || anchors.Length <= 0)
						{
                            // The name is upper-cased and trimmed, so matching the input caret and
                            // highlight objects ignores case.
                            if (goUpperName.Contains("INPUT CARET") || goUpperName.Contains("INPUT HIGHLIGHT"))
                                continue;

							LogManager.LogError("MY ERROR: no MyUIAnchor in {0}", widget.transform.name);
							return;
						}
						else if(anchors.Length > 1)
						{
							LogManager.LogError("MY ERROR: duplicated MyUIAnchor in {0}", widget.transform.name);
						}
						else
						{
							if(Application.isPlaying)
							{
								// With exactly one MyUIAnchor, it is enabled to take over
								// positioning.
								anchors[0].enabled = true;
							}
						}

						widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
					}
				}

				for(int e = 0, n = trans.childCount; e < n; e++)
				{
					// Recurses depth-first through every child of the node.
					this.SetWidgetAnchorUpdate (trans.GetChild(e));
				}

			}
			catch(System.Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		private IEnumerator SetWidgetAnchorUpdate()
		{
			// Waits one frame after InitAwake, then walks the hierarchy only if Root still exists
			// and is active.
			yield return null;

			if(this.Root != null && this.Root.isActiveAndEnabled)
			{
				this.SetWidgetAnchorUpdate(this.Root.transform);
			}
		}
	}
}
