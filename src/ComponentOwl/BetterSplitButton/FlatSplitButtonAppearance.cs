namespace ComponentOwl.BetterSplitButton
{
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>
	/// The border and the colours of a BetterSplitButton whose FlatStyle is FlatStyle.Flat.
	/// Color.Empty leaves the colour to the button: the border takes its ForeColor and the
	/// background is derived from its BackColor.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FlatSplitButtonAppearance
	{
		private readonly BetterSplitButton mOwner;
		private int mBorderSize = 1;
		private Color mBorderColor = Color.Empty;
		private Color mMouseOverBackColor = Color.Empty;
		private Color mMouseDownBackColor = Color.Empty;

		internal FlatSplitButtonAppearance(BetterSplitButton owner)
		{
			mOwner = owner;
		}

		/// <summary>
		/// The width of the border in pixels.
		/// </summary>
		[DefaultValue(1)]
		[NotifyParentProperty(true)]
		public int BorderSize
		{
			get => mBorderSize;
			set
			{
				if (mBorderSize == value)
					return;

				mBorderSize = value;
				Repaint();
			}
		}

		/// <summary>
		/// The colour of the border.
		/// </summary>
		[NotifyParentProperty(true)]
		public Color BorderColor
		{
			get => mBorderColor;
			set
			{
				if (mBorderColor == value)
					return;

				mBorderColor = value;
				Repaint();
			}
		}

		/// <summary>
		/// The background colour while the pointer is over the button.
		/// </summary>
		[NotifyParentProperty(true)]
		public Color MouseOverBackColor
		{
			get => mMouseOverBackColor;
			set
			{
				if (mMouseOverBackColor == value)
					return;

				mMouseOverBackColor = value;
				Repaint();
			}
		}

		/// <summary>
		/// The background colour while the button is pressed.
		/// </summary>
		[NotifyParentProperty(true)]
		public Color MouseDownBackColor
		{
			get => mMouseDownBackColor;
			set
			{
				if (mMouseDownBackColor == value)
					return;

				mMouseDownBackColor = value;
				Repaint();
			}
		}

		public override bool Equals(object obj)
		{
			return obj is FlatSplitButtonAppearance other &&
				mBorderSize == other.mBorderSize &&
				mBorderColor == other.mBorderColor &&
				mMouseOverBackColor == other.mMouseOverBackColor &&
				mMouseDownBackColor == other.mMouseDownBackColor;
		}

		public override int GetHashCode()
		{
			return mBorderSize ^ mBorderColor.GetHashCode() ^ mMouseOverBackColor.GetHashCode() ^ mMouseDownBackColor.GetHashCode();
		}

		private void Repaint()
		{
			mOwner.Invalidate();
			mOwner.Update();
		}
	}
}
