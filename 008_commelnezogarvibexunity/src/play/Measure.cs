/*
 * Represents a length as a fraction of a container's size, using the height when the unit is
 * PERCENTAGE_HEIGHT and the width otherwise, and converts it to pixels or screen positions.
 * Arithmetic and comparison first convert the other operand into this measure's unit using this
 * measure's container, and they return new instances rather than changing either operand.
 */
using System;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class Measure : IComparable<Measure>
    {
        /// <summary>
        /// Shared by every instance and added to both outputs of ToVector2.
        /// </summary>
        public static Vector2 PositionOffset = Vector2.zero;

        private readonly float _value;
        private readonly EMeasureUnit _unit;
        public readonly IMeasureContainer MeasureContainer;

        public Measure(float value, EMeasureUnit unit, IMeasureContainer container)
        {
            this._value = value;
            this._unit = unit;
            this.MeasureContainer = container;
        }

        public static Vector2 ToVector2(Measure x, Measure y, bool changeCoordinate = true)
        {
            if (changeCoordinate)
            {
                // Each axis takes its size from its own unit. Example: x = 0.75 of width 800 gives
                // (0.75 - 0.5) × 800 = 200, and y = 0.25 in PERCENTAGE_HEIGHT of height 600 gives
                // (0.5 - 0.25) × 600 = 150. Values are centred on the container and y is flipped,
                // then the offset is added and the result truncated to int.
                var containerWidth = x._unit == EMeasureUnit.PERCENTAGE_HEIGHT ? x.getContainerHeight() : x.getContainerWidth();
                var containerHeight = y._unit == EMeasureUnit.PERCENTAGE_HEIGHT ? y.getContainerHeight() : y.getContainerWidth();
                return new Vector2((int)((x._value - 0.5f) * containerWidth + PositionOffset.x), (int)((0.5f - y._value) * containerHeight + PositionOffset.y));
            }
            // Without the coordinate change the pixel lengths are used as they are, with no
            // centring or flip.
            return new Vector2(x.toPixel() + PositionOffset.x, y.toPixel() + PositionOffset.y);
        }

        public static int compare(Measure a, Measure b)
        {
            // Null sorts before any measure, and the same instance compares equal without any
            // conversion.
            if (a == null)
            {
                return b == null ? 0 : -1;
            }
            else if (b == null)
            {
                return 1;
            }
            else if (a == b)
            {
                return 0;
            }
            return a.CompareTo(b);
        }

        public Measure add(Measure shift)
        {
            if (shift == null)
            {
                // A null shift returns this same instance rather than a copy.
                return this;
            }
            var o = this.ConvertToUnit(shift, this._unit);
            return new Measure(this._value + o._value, this._unit, this.MeasureContainer);
        }

        public Measure substract(Measure shift)
        {
            if (shift == null)
            {
                return this;
            }
            var o = this.ConvertToUnit(shift, this._unit);
            return new Measure(this._value - o._value, this._unit, this.MeasureContainer);
        }

        public Measure multiply(float value)
        {
            return new Measure(this._value * value, this._unit, this.MeasureContainer);
        }

        public int CompareTo(Measure o)
        {
            if (o == null)
            {
                return 1;
            }
            if (this == o)
            {
                return 0;
            }
            var n = this.ConvertToUnit(o, this._unit);
            return this._value.CompareTo(n._value);
        }

        public int toPixel()
        {
            // Example: 0.25 with a width of 800 gives 200, and the cast truncates toward zero.
            var flsv = this._unit == EMeasureUnit.PERCENTAGE_HEIGHT ? this.getContainerHeight() : this.getContainerWidth();
            return (int)(flsv * this._value);
        }

        public int asPercentage()
        {
            return (int)(this._value * 100);
        }

        private Measure ConvertToUnit(Measure m, EMeasureUnit unit)
        {
            if (m == null)
            {
                return null;
            }
            if (m._unit == unit)
            {        // same unit
                return m;
            }
            int containerHeight, containerWidth;
            float value;
            containerHeight = this.getContainerHeight();
            containerWidth = this.getContainerWidth();
            // Example: 0.5 of a 600-pixel height in an 800-pixel-wide container becomes 0.5 × 600
            // / 800 = 0.375 of the width. A width-based value is instead multiplied by width and
            // divided by height.
            value = m._unit == EMeasureUnit.PERCENTAGE_HEIGHT ? m._value * containerHeight / containerWidth : m._value * containerWidth / containerHeight;

            return new Measure(value, unit, this.MeasureContainer);
        }
        private int getContainerWidth()
        {
            return this.MeasureContainer.GetWidth();
        }

        private int getContainerHeight()
        {
            return this.MeasureContainer.GetHeight();
        }
    }
}
