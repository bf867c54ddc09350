/*
 * Gives an NGUI button sprite a two-tone gradient picked from a fixed set of styles, once, when
 * Unity calls Start. The style is read only at that moment, and nothing here applies it again if
 * ButtonStyle changes later. SetText returns the same button, so a caller can set the label and
 * keep using the result in one expression.
 */
using com.melnezo.garvibex.core.share;
using System;
using UnityEngine;

public class MyButton : MonoBehaviour
{
    public enum MyButtonStyle
    {
        NONE,
        SILVER,
        PURPLE,
        RED,
        GREEN,
        ORANGE
    }

    public UILabel Label;
    public UISprite BodySprite;

    public MyButtonStyle ButtonStyle = MyButtonStyle.NONE;

    /// <summary>
    /// Writes straight to the label and returns this, so calls can be chained on the result.
    /// </summary>
    public MyButton SetText(String text)
    {
        Label.text = text;

        return this;
    }

    #region Unity
    void Start()
    {
        UpdateStyle();
    }
    #endregion

    private void UpdateStyle()
    {
        try
        {
            // NONE leaves the sprite exactly as it was set up in the editor: no gradient flag and
            // no colour change.
            if (ButtonStyle == MyButtonStyle.NONE) return;

            // Everything is reset to white first, so any value that the switch below does not
            // assign stays neutral rather than keeping an older colour.
            BodySprite.applyGradient = true;
            BodySprite.gradientTop = Color.white;
            BodySprite.gradientBottom = Color.white;
            BodySprite.color = Color.white;

            switch (ButtonStyle)
            {
                case MyButtonStyle.PURPLE:
                    // Channels are written as 0–255 values divided by 255 because Unity's Color
                    // takes floats from 0 to 1; for example, 93/255 ≈ 0.365.
                    BodySprite.gradientTop = new Color(93.0f / 255.0f, 25.0f / 255.0f, 186.0f / 255.0f);
                    BodySprite.gradientBottom = new Color(58.0f / 255.0f, 1.0f / 255.0f, 137.0f / 255.0f);
                    break;
                case MyButtonStyle.RED:
                    BodySprite.gradientTop = new Color(201.0f / 255.0f, 27.0f / 255.0f, 12.0f / 255.0f);
                    BodySprite.gradientBottom = new Color(148.0f / 255.0f, 10.0f / 255.0f, 0);
                    break;
                case MyButtonStyle.SILVER:
                    BodySprite.gradientTop = new Color(175.0f / 255.0f, 163.0f / 255.0f, 167.0f / 255.0f);
                    BodySprite.gradientBottom = new Color(143.0f / 255.0f, 143.0f / 255.0f, 143.0f / 255.0f);
                    break;
                case MyButtonStyle.GREEN:
                    BodySprite.gradientTop = new Color(82.0f / 255.0f, 177.0f / 255.0f, 11.0f / 255.0f);
                    BodySprite.gradientBottom = new Color(67.0f / 255.0f, 117.0f / 255.0f, 4.0f / 255.0f);
                    break;
                case MyButtonStyle.ORANGE:
                    BodySprite.gradientTop = new Color(215.0f / 255.0f, 163.0f / 255.0f, 3.0f / 255.0f);
                    BodySprite.gradientBottom = new Color(249.0f / 255.0f, 110.0f / 255.0f, 9.0f / 255.0f);
                    break;
                default:
                    // Only reached by an enum value with no case here; it returns before SetDirty,
                    // so the white values set above are not pushed to the sprite.
                    return;
            }

            // Marks the sprite as changed so that the new gradient colours are rebuilt and drawn.
            BodySprite.SetDirty();
        }
        catch (Exception ex)
        {
            // Any failure, such as an unassigned BodySprite, is passed to ExceptionManager instead
            // of escaping Start.
            ExceptionManager.ProcessException(ex);
        }
    }

}
