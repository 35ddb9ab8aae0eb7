/*
 * Stores four float side values and raises Changed after each change made through a property
 * setter; setting All raises it once for all four sides. Constructors assign the fields directly,
 * so they raise no event. Equality compares all four values through the == operator, and Clone
 * copies them into a new instance.
 */
using System;
using System.Runtime.CompilerServices;


namespace LanriVia
{
	internal sealed class Thickness : ICloneable
	{
		public Thickness()
		{
		}

		public Thickness(float all)
		{
			this.left = all;
			this.bottom = all;
			this.top = all;
			this.right = all;
		}

		/// <summary>
		/// Arguments go in the order left, bottom, top, right, so new Thickness(1, 2, 3, 4) gives
		/// Left 1, Bottom 2, Top 3 and Right 4.
		/// </summary>
		public Thickness(float left, float bottom, float top, float right)
		{
			this.left = left;
			this.bottom = bottom;
			this.top = top;
			this.right = right;
		}

		internal event EventHandler Changed;

		public float Left
		{
			get
			{
				return this.left;
			}
			set
			{
				this.left = value;
				this.NotifyChanged(EventArgs.Empty);
			}
		}

		public float Top
		{
			get
			{
				return this.top;
			}
			set
			{
				this.top = value;
				this.NotifyChanged(EventArgs.Empty);
			}
		}

		public float Right
		{
			get
			{
				return this.right;
			}
			set
			{
				this.right = value;
				this.NotifyChanged(EventArgs.Empty);
			}
		}

		public float Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				this.bottom = value;
				this.NotifyChanged(EventArgs.Empty);
			}
		}

		public float UniformValue
		{
			get
			{
				// Returns Bottom only when all four sides match and 0 otherwise, so a result of 0
				// does not tell a uniform zero thickness from a non-uniform one.
				if (this.IsUniform)
				{
					return this.bottom;
				}
				return 0f;
			}
		}

		public float All
		{
			set
			{
				this.left = value;
				this.bottom = value;
				this.top = value;
				this.right = value;
				this.NotifyChanged(EventArgs.Empty);
			}
		}

		public bool IsUniform
		{
			get
			{
				return this.left == this.bottom && (this.left == this.top && this.left == this.right);
			}
		}

		public bool IsZero
		{
			get
			{
				return this.Left == 0f || (this.Bottom == 0f || this.Top == 0f) || this.Right == 0f;
			}
		}

		/// <summary>
		/// Returns a new instance on each access, so changing one result leaves later results at
		/// zero.
		/// </summary>
		public static Thickness Zero
		{
			get
			{
				return new Thickness(0f);
			}
		}

		public static Thickness Unit
		{
			get
			{
				return new Thickness(1f);
			}
		}

		private void NotifyChanged(EventArgs e)
		{
			this.OnChanged(e);
		}

		/// <summary>
		/// Parameters typed Thickness and object, so comparing with a non-Thickness gives false; a
		/// null left with a non-null right gives false.
		/// </summary>
		public static bool operator ==(Thickness left, object right)
		{
			Thickness thickness = right as Thickness;
			bool result;
			// The reference check comes first: the same instance, or null on both sides, gives
			// true without reading any fields.
			if ((object)left == right)
			{
				result = true;
			}
			else
			{
				if ((object)left == null || (object)thickness == null)
				{
					result = false;
				}
				else
				{
					result = (left.right == thickness.right && left.bottom == thickness.bottom && left.left == thickness.left && left.top == thickness.top);
				}
			}
			return result;
		}

		public static bool operator !=(Thickness left, object right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private void OnChanged(EventArgs e)
		{
			if (this.Changed != null)
			{
				this.Changed(this, e);
			}
		}

		public object Clone()
		{
			// The copy is built through the setters, but it has no subscribers yet, so no Changed
			// event fires and the original's handlers are not carried over.
			return new Thickness
			{
				Left = this.Left,
				Bottom = this.Bottom,
				Top = this.Top,
				Right = this.Right
			};
		}

		private float left;

		private float top;

		private float right;

		private float bottom;
	}
}
