/*
 * Draws and drives a button with a main part and a narrow drop-down part on its right that opens
 * the assigned ContextMenuStrip. Mouse, keyboard, focus and menu-visibility events feed
 * UpdateState, which maps the cursor position, the left mouse button, a forced-press flag and menu
 * ownership onto one BlockStage value. OnPaint turns that value into a push-button state and draws
 * the background, then text and image, then the split separator and glyph. Many setters follow the
 * same order: store the value, resize through AdjustSizeToContents when AutoSize is on, recompute
 * the state, then invalidate and paint at once. A static field records which instance opened its
 * menu, so only that one shows its split part pressed.
 */
#pragma warning disable CS1591

namespace ComponentOwl.BetterSplitButton
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using ContentAlignment = System.Drawing.ContentAlignment;

	#region BetterSplitButton
	/// <summary>
	/// Provides functionality for a split button control.
	/// </summary>
	[ToolboxBitmap(typeof(BetterSplitButton), "Resources.BetterSplitButton.bmp")]
	public class BetterSplitButton : Control, IButtonControl
	{
		#region BetterSplitButton private constructs and methods
		/// <summary>
		/// Raises BeforeMenuShown, then opens the strip under the control's bottom-left corner.
		/// When no strip is assigned it returns before raising the event.
		/// </summary>
		private void ShowContextMenu()
		{
			if (ContextMenuStrip == null)
				return;

			OnBeforeMenuShown(EventArgs.Empty);

			// display the context menu below or above the control depending on the available screen space
			Size screenSize = SystemInformation.PrimaryMonitorMaximizedWindowSize;
			// The usable height is the primary monitor's maximized window height less one caption
			// bar, so the flip test below measures against the primary screen.
			screenSize.Height -= SystemInformation.CaptionHeight;
			// Set before Show so UpdateState, triggered by the VisibleChanged events raised
			// during Show, gives this instance the pressed split state while the menu is open.
			mControlWhoOwnsTheMenu = this;
			ContextMenuStrip.Show(this, new Point(0, Height));

			// The strip's Height is read after the first Show. If its bottom would pass the usable
			// height, it is shown again with its bottom edge on the control's top. Example:
			// control bottom at screen Y 900 and a 200-pixel menu give 1100, which is over 1000,
			// so it reopens above.
			if (PointToScreen(new Point(0, Height)).Y + ContextMenuStrip.Height > screenSize.Height)
				ContextMenuStrip.Show(this, new Point(0, -ContextMenuStrip.Height));
		}

		/// <summary>
		/// Runs on every show and hide of the assigned strip. Clearing the owner on hide lets
		/// UpdateState drop the pressed split state, and Update paints at once instead of waiting
		/// for the next paint message.
		/// </summary>
		private void ContextMenuStrip_VisibleChanged(object sender, EventArgs e)
		{
			if (!ContextMenuStrip.Visible)
				mControlWhoOwnsTheMenu = null;

			UpdateState();
			Invalidate();
			Update();
		}
		#endregion

		#region Fields
		/// <summary>
		/// Static, so one value is shared by all instances: the button whose menu is open, or null.
		/// UpdateState gives the Copy state for an open menu only to the instance that matches it.
		/// </summary>
		private static BetterSplitButton mControlWhoOwnsTheMenu;
		private FlatStyle mFlatStyle = FlatStyle.Standard;
		private ContentAlignment mImageAlign = ContentAlignment.MiddleCenter;
		/// <summary>
		/// -1 means no index is selected, and GetImage then tries ImageKey.
		/// </summary>
		private int mImageIndex = -1;
		private string mImageKey = string.Empty;
		private float mSplitGlyphScaling = 1.5f;
		private int mSplitSize = 24 /* 1 for the border + 15 for the split part + 1 for the border + 7 for the focus cues <= 24 */;
		private ContentAlignment mTextAlign = ContentAlignment.MiddleCenter;
		/// <summary>
		/// Kept in a field so the same delegate is removed from an old strip and added to a new one
		/// in the ContextMenuStrip setter.
		/// </summary>
		private readonly EventHandler mContextMenuStrip_VisibleChanged;
		private bool mUseMnemonic = true;
		private Image mImage;
		private bool mAlwaysDropDown;
		private bool mAutoEllipsis;
		private bool mBlockEnterAndSpaceBar;
		private ImageList mImageList;
		private ImageList mSplitImageList;
		private TextImageRelation mTextImageRelation = TextImageRelation.Overlay;
		private FlatSplitButtonAppearance mFlatAppearance;
		/// <summary>
		/// Never changed after construction; ShouldSerializeFlatAppearance compares the live
		/// appearance with it.
		/// </summary>
		private readonly FlatSplitButtonAppearance mFlatAppearanceDefault;
		private bool mUseVisualStyleBackColor = true;
		private ContextMenuStrip mContextMenuStrip;
		private DialogResult mDialogResult;
		private bool mDoubleClickEnabled;
		private bool mUseCompatibleTextRendering;
		/// <summary>
		/// Alt state from the last KeyDown or KeyUp this control received; ProcessMnemonic reads it
		/// to choose between opening the menu and a plain click.
		/// </summary>
		private bool IsAltDown;
		/// <summary>
		/// Set by Space on KeyDown while focused; while set, UpdateState shows the main part
		/// pressed whatever the mouse does. The KeyUp branches that act on it clear it.
		/// </summary>
		private bool mForceMenuShown;
		/// <summary>
		/// Changed only through CurrentState, so a real change repaints.
		/// </summary>
		private BlockStage mState;
		#endregion

		public BetterSplitButton()
		{
			mContextMenuStrip_VisibleChanged = new EventHandler(ContextMenuStrip_VisibleChanged);
			mFlatAppearance = new FlatSplitButtonAppearance(this);
			mFlatAppearanceDefault = new FlatSplitButtonAppearance(this);

			// With UserPaint and AllPaintingInWmPaint, background and content are all painted in
			// OnPaint, and double buffering draws them off screen first. ResizeRedraw repaints on
			// each resize because the split layout depends on the width.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			DoubleBuffered = true;
			ResizeRedraw = true;
		}

		#region IButtonControl implementation
		/// <summary>
		/// The value is ignored; the control only recomputes its state and repaints.
		/// </summary>
		public virtual void NotifyDefault(bool value)
		{
			Refresh();
		}

		/// <summary>
		/// Goes through OnClick, so the split-part test and AlwaysDropDown apply here too.
		/// </summary>
		public void PerformClick()
		{
			OnClick(EventArgs.Empty);
		}
		#endregion

		/// <summary>
		/// Refresh also recomputes the state; focus changes the look through the Default push state
		/// and the focus cues.
		/// </summary>
		protected override void OnGotFocus(EventArgs ea)
		{
			base.OnGotFocus(ea);
			Refresh();
		}

		protected override void OnLostFocus(EventArgs ea)
		{
			base.OnLostFocus(ea);
			Refresh();
		}

		#region Rendering

		protected override void OnPaint(PaintEventArgs pea)
		{
			// Render the control background & border
			PushButtonState buttonState;
			// Hover on either part draws Hot and a press on either part draws Pressed. In Initial,
			// focus wins over mouse capture. A value outside the enum throws with a formatted
			// resource message.
			switch (mState)
			{
				case BlockStage.Initial:
					buttonState = PushButtonState.Normal;
					if (Focused)
						buttonState = PushButtonState.Default;
					else if (Capture)
						buttonState = PushButtonState.Hot;
					break;
				case BlockStage.Header:
				case BlockStage.Tables:
					buttonState = PushButtonState.Hot;
					break;
				case BlockStage.Data:
				case BlockStage.Copy:
					buttonState = PushButtonState.Pressed;
					break;
				case BlockStage.Done:
					buttonState = PushButtonState.Disabled;
					break;
				default:
					throw new ApplicationException(string.Format(Resources.Resources.Exception_State, mState));
			}

			// FlatStyle.System matches neither branch, so no background is drawn for it.
			// Foreground and split part are still drawn, in this order so the split part lands on
			// top.
			if (FlatStyle == FlatStyle.Flat || FlatStyle == FlatStyle.Popup)
				RenderButtonBackgroundInternal_Flat(pea.Graphics, buttonState);
			else if (FlatStyle == FlatStyle.Standard)
				RenderButtonBackgroundInternal_Standard(pea.Graphics, buttonState);

			// Render the control foreground
			RenderForeground(pea.Graphics);

			// Render the split button
			RenderDropdownButton(pea.Graphics);
		}

		#region Button rendering + text and image rendering-related private methods
		/// <summary>
		/// Image wins over ImageList, and within the list an in-range index wins over a key.
		/// Returns null when nothing matches, for example with index -1 and a key the list does not
		/// contain.
		/// </summary>
		private Image GetImage()
		{
			if (mImage != null)
				return mImage;
			else if (mImageList != null)
			{
				if (mImageIndex != -1 && mImageIndex < mImageList.Images.Count)
					return mImageList.Images[mImageIndex];
				else if (!string.IsNullOrEmpty(mImageKey) && mImageList.Images.ContainsKey(mImageKey))
					return mImageList.Images[mImageKey];
			}

			return null;
		}

		private void RenderButtonBackgroundInternal_Flat(Graphics g, PushButtonState state)
		{
			SolidBrush backBrush = null;

			switch (state)
			{
				case PushButtonState.Normal:
					backBrush = new SolidBrush(BackColor);
					break;
				// Hot
				case PushButtonState.Hot:
					// Without a configured hover color, the back color is lightened by 1.2 when
					// dark (brightness under 0.5) or darkened by 0.9 when light. Example:
					// (100,100,100) has brightness about 0.39, so it becomes (120,120,120).
					if (FlatAppearance.MouseOverBackColor == Color.Empty)
					{
						Color backgroundColor = BackColor;
						float factor = (backgroundColor.GetBrightness() < .5f) ? 1.2f : 0.9f;
						// Each channel is capped at 255, which 1.2 times a channel above 212 would exceed.
						backBrush = new SolidBrush(Color.FromArgb(Math.Min(255, (int) (factor * BackColor.R)), Math.Min(255, (int) (factor * BackColor.G)), Math.Min(255, (int) (factor * BackColor.B))));
					}
					else
						backBrush = new SolidBrush(FlatAppearance.MouseOverBackColor);
					break;
				// Pressed
				case PushButtonState.Pressed:
					// Without a configured pressed color, a very light tint of the back color
					// (ControlLightLight for the default Control color) gets the same brightness
					// factor.
					if (FlatAppearance.MouseDownBackColor == Color.Empty)
					{
						Color backgroundColor = BackColor == SystemColors.Control ? SystemColors.ControlLightLight : ControlPaint.LightLight(BackColor);
						float factor = (backgroundColor.GetBrightness() < .5f) ? 1.2f : 0.9f;
						backBrush = new SolidBrush(Color.FromArgb((int) (factor * backgroundColor.R), (int) (factor * backgroundColor.G), (int) (factor * backgroundColor.B)));
					}
					else
						backBrush = new SolidBrush(FlatAppearance.MouseDownBackColor);
					break;
				case PushButtonState.Disabled:
					backBrush = new SolidBrush(BackColor);
					break;
				case PushButtonState.Default:
					backBrush = new SolidBrush(BackColor);
					break;
			}

			// Border thickness, one pixel more while focused; the background fills the client area
			// inset by this much on each side. Example: BorderSize 1 and focused give 2, so a
			// 130x23 control gets a 126x19 fill.
			int adjustBy = FlatAppearance.BorderSize;
			if (Focused)
				++adjustBy;

			// Background
			Rectangle outer = ClientRectangle;
			outer.Inflate(-adjustBy, -adjustBy);
			g.FillRectangle(backBrush, outer);

			// Border
			Rectangle inner = ClientRectangle;
			SolidBrush brush = Color.Empty == FlatAppearance.BorderColor ? new SolidBrush(ForeColor) : new SolidBrush(FlatAppearance.BorderColor);

			// Four strips each adjustBy thick: left and right at full height, top and bottom
			// between them, in BorderColor or in ForeColor when none is set.
			g.FillRectangle(brush, inner.X, inner.Y, adjustBy, inner.Height);
			g.FillRectangle(brush, inner.X + inner.Width - adjustBy, inner.Y, adjustBy, inner.Height);
			g.FillRectangle(brush, inner.X + adjustBy, inner.Y, inner.Width - 2 * adjustBy, adjustBy);
			g.FillRectangle(brush, inner.X + adjustBy, inner.Y + inner.Height - adjustBy, inner.Width - 2 * adjustBy, adjustBy);

			if (Focused && ShowFocusCues)
			{
				// Draw focus rectangle..
				int focusPadding = adjustBy + 3;
				Rectangle rect = ClientRectangle;
				rect.Inflate(-focusPadding, -focusPadding);
				rect.Width -= 1;
				rect.Height -= 1;
				var focusPen = new Pen(SystemColors.ControlDark);

				g.DrawRectangle(focusPen, rect);
				focusPen.Dispose();
			}

			backBrush.Dispose();
			brush.Dispose();
		}

		private void RenderButtonBackgroundInternal_Standard(Graphics g, PushButtonState state)
		{
			// Determine the button's area
			Rectangle area = ClientRectangle;

			// Paint the standard appearance
			if (!Application.RenderWithVisualStyles && Focused)
			{
				// Since the highlight is bigger than the button itself by 1 pixel in each dimension
				// we need to skip rendering on that extra pixel..
				area.Inflate(-1, -1);
			}

			// Makes ButtonRenderer draw themed or classic according to whether the application
			// uses visual styles; the face is drawn without text because RenderForeground draws
			// the content.
			ButtonRenderer.RenderMatchingApplicationState = true;
			ButtonRenderer.DrawButton(g, area, string.Empty, Font, Focused && ShowFocusCues, state);

			if (!Application.RenderWithVisualStyles && Focused)
			{
				// Since the highlight is bigger than the button itself by 1 pixel in each dimension
				// we need to skip rendering on that extra pixel..
				area = ClientRectangle;
				area.Width -= 1;
				area.Height -= 1;
				using (var pen = new Pen(ForeColor))
					g.DrawRectangle(pen, area);
			}

			// Set the background color
			if (!UseVisualStyleBackColor)
			{
				area = ClientRectangle;
				area.Inflate(-4, -4);

				using (var backBrush = new SolidBrush(BackColor))
					g.FillRectangle(backBrush, area);
			}
		}

		/// <summary>
		/// Skipped when the split part takes the whole width. Content is laid out in the main part
		/// only and clipped to it, so long text does not spill into the split part.
		/// </summary>
		private void RenderForeground(Graphics g)
		{
			if (SplitSize < ClientSize.Width)
			{
				// Measure the content - text and image
				int borderSize;
				switch (FlatStyle)
				{
					case FlatStyle.Flat:
						borderSize = FlatAppearance.BorderSize;
						break;
					default:
						borderSize = 4;
						break;
				}

				// Inset by the border, then widened back on the right by the same amount so only
				// the left, top and bottom lose it. Flat takes 5 more pixels from each side,
				// matching the allowance in AdjustSizeToContents.
				Rectangle fgArea = ButtonRectangle;
				fgArea.Inflate(-borderSize, -borderSize);
				fgArea.Width += borderSize;

				if (FlatStyle == FlatStyle.Flat)
					fgArea.Inflate(-5, -5);

				Rectangle clipArea = ButtonRectangle;
				clipArea.Inflate(-borderSize, -borderSize);
				clipArea.Width += borderSize;
				g.SetClip(clipArea);

				var brush = new SolidBrush(ForeColor);

				// Padding comes off each side and 2 more pixels off the width. Example: a 130x23
				// Standard button with a 24-pixel split and no padding gives fgArea (4,4,102,15)
				// and contentArea (4,4,100,15).
				Rectangle contentArea = fgArea;
				contentArea.X += Padding.Left;
				contentArea.Y += Padding.Top;
				contentArea.Width -= Padding.Left + Padding.Right + 2;
				contentArea.Height -= Padding.Top + Padding.Bottom;

				TextFormatFlags textFlags = GetTextFormatFlags();
				StringFormat strFormat = GetStringFormat();

				Rectangle textSize;
				// The GDI+ measurement gets 2 extra pixels of width; TextRenderer measures within
				// the content box with the same flags used to draw.
				if (UseCompatibleTextRendering)
				{
					Size txtSize = g.MeasureString(Text, Font, contentArea.Width, strFormat).ToSize();
					txtSize.Width += 2;
					textSize = new Rectangle(new Point(0, 0), txtSize);
				}
				else
				{
					Size txtSize = TextRenderer.MeasureText(Text, Font, new Size(contentArea.Width, contentArea.Height), textFlags);
					textSize = new Rectangle(new Point(0, 0), txtSize);
				}

				// Every TextImageRelation value draws the content laid over each other, as Overlay
				// does, which is also how AdjustSizeToContents measures it.
				{
					// Draw the image (if any are set at all)
					Image image = GetImage();

					if (image != null)
					{
						Rectangle imagePos = new Rectangle(new Point(0, 0), image.Size);

						switch (ImageAlign)
						{
							case ContentAlignment.TopLeft:
							case ContentAlignment.MiddleLeft:
							case ContentAlignment.BottomLeft:
								imagePos.X = contentArea.Left;
								break;
							case ContentAlignment.TopCenter:
							case ContentAlignment.MiddleCenter:
							case ContentAlignment.BottomCenter:
								// A centered image sits one pixel right of the exact center.
								imagePos.X = (int) (contentArea.Width / 2f - imagePos.Width / 2f) + contentArea.X + 1;
								break;
							case ContentAlignment.TopRight:
							case ContentAlignment.MiddleRight:
							case ContentAlignment.BottomRight:
								imagePos.X = contentArea.Right - imagePos.Width;
								break;
						}

						switch (ImageAlign)
						{
							case ContentAlignment.TopLeft:
							case ContentAlignment.TopCenter:
							case ContentAlignment.TopRight:
								imagePos.Y = contentArea.Top;
								break;
							case ContentAlignment.MiddleLeft:
							case ContentAlignment.MiddleCenter:
							case ContentAlignment.MiddleRight:
								imagePos.Y = (int) (contentArea.Height / 2f - imagePos.Height / 2f) + contentArea.Y;
								break;
							case ContentAlignment.BottomLeft:
							case ContentAlignment.BottomCenter:
							case ContentAlignment.BottomRight:
								imagePos.Y = contentArea.Bottom - imagePos.Height;
								break;
						}

						// A disabled image is drawn grayed through ControlPaint against the back
						// color.
						if (Enabled)
							g.DrawImageUnscaled(image, imagePos);
						else
							ControlPaint.DrawImageDisabled(g, image, imagePos.X, imagePos.Y, BackColor);
					}

					switch (TextAlign)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.BottomLeft:
							textSize.X = contentArea.Left;
							break;
						case ContentAlignment.TopCenter:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.BottomCenter:
							// Centering example: contentArea X 4 and width 100 with text 40 wide
							// give (50 - 20) + 4 = 34.
							textSize.X = (int) (contentArea.Width / 2f - textSize.Width / 2f) + contentArea.X;
							break;
						case ContentAlignment.TopRight:
						case ContentAlignment.MiddleRight:
						case ContentAlignment.BottomRight:
							textSize.X = contentArea.Right - textSize.Width;
							break;
					}

					switch (TextAlign)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight:
							textSize.Y = contentArea.Top;
							break;
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.MiddleRight:
							textSize.Y = (int) (contentArea.Height / 2f - textSize.Height / 2f) + contentArea.Y;
							break;
						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomRight:
							textSize.Y = contentArea.Bottom - textSize.Height;
							break;
					}

					if (UseCompatibleTextRendering)
						g.DrawString(Text, Font, brush, textSize, strFormat);
					else
					{
						if (Enabled)
							TextRenderer.DrawText(g, Text, Font, textSize, ForeColor, textFlags);
						else
						{
							// Disabled text is one ControlDark pass with visual styles; otherwise
							// an engraved look made of a ControlLightLight copy one pixel down and
							// right under a ControlDark copy.
							if (Application.RenderWithVisualStyles)
								TextRenderer.DrawText(g, Text, Font, textSize, SystemColors.ControlDark, textFlags);
							else
							{
								textSize.Offset(1, 1);
								TextRenderer.DrawText(g, Text, Font, textSize, SystemColors.ControlLightLight, textFlags);
								textSize.Offset(-1, -1);
								TextRenderer.DrawText(g, Text, Font, textSize, SystemColors.ControlDark, textFlags);
							}
						}
					}
				}

				// ResetClip matters because RenderDropdownButton draws next on the same Graphics
				// with its own clip.
				brush.Dispose();
				strFormat.Dispose();
				g.ResetClip();
			}
		}

		private void RenderDropdownButton(Graphics g)
		{
			// Draw 2 long vertical lines on the left side of the split part
			if (!AlwaysDropDown)
			{
				if (SplitSize < ClientSize.Width)
				{
					// While the split part is hot or pressed, opaque system pens are used;
					// otherwise half-transparent (alpha 128) pens are built here and disposed at
					// the end, while the shared SystemPens are left undisposed.
					bool simplifiedLineDraw = mState == BlockStage.Tables || mState == BlockStage.Copy;

					var darkPen = simplifiedLineDraw ? SystemPens.ButtonShadow : new Pen(Color.FromArgb(128, SystemColors.ButtonShadow));
					var lightPen = simplifiedLineDraw ? SystemPens.ButtonFace : new Pen(Color.FromArgb(128, SystemColors.ButtonFace));

					// Insets of the separator from top and bottom. Example: Flat, BorderSize 1,
					// focused with cues gives 5 and 6, plus 0 for the border, plus 2, so the line
					// runs from Top+7 to Bottom-8.
					int vStart = Focused && ShowFocusCues ? 5 : 4;
					int vEnd = Focused && ShowFocusCues ? 6 : 5;

					if (Focused && ShowFocusCues && !Application.RenderWithVisualStyles && (FlatStyle == FlatStyle.Standard))
					{
						++vStart;
						++vEnd;
					}

					if (FlatStyle == FlatStyle.Flat)
					{
						vStart += FlatAppearance.BorderSize - 1;
						vEnd += FlatAppearance.BorderSize - 1;

						if (Focused && ShowFocusCues)
						{
							vStart += 2;
							vEnd += 2;
						}
					}

					// A dark line on the split's left edge and a light one a pixel to its right
					// form a groove.
					g.DrawLine(darkPen, new Point(SplitRectangle.Left, SplitRectangle.Top + vStart), new Point(SplitRectangle.Left, SplitRectangle.Bottom - vEnd));
					g.DrawLine(lightPen, new Point(SplitRectangle.Left + 1, SplitRectangle.Top + vStart), new Point(SplitRectangle.Left + 1, SplitRectangle.Bottom - vEnd));

					if (!simplifiedLineDraw)
					{
						darkPen.Dispose();
						lightPen.Dispose();
					}
				}
			}

			if (SplitRectangle.Width > 0 && SplitRectangle.Height > 0)
			{
				var clipRect = SplitRectangle;
				// For Flat the clip narrows by BorderSize minus 2, so BorderSize 1 widens it by
				// one pixel and BorderSize 2 leaves it unchanged.
				clipRect.Width -= FlatStyle == FlatStyle.Flat ? FlatAppearance.BorderSize - 2 : 0;
				g.SetClip(clipRect);

				// Draw image
				if (mSplitImageList != null && !mSplitImageList.Images.Empty)
				{
					// Images are picked by the state's position in BlockStage: Initial 0, Header
					// 1, Data 2, Tables 3, Copy 4, Done 5; a state past the end of the list uses
					// image 0.
					Image img = mSplitImageList.Images[0];
					if ((int) mState < mSplitImageList.Images.Count)
						img = mSplitImageList.Images[(int) mState];
					// The shift applies after the subtraction, so each offset is half the free
					// space. Example: a 25-pixel-wide clip and 16-pixel images give 4 pixels from
					// the left.
					g.DrawImage(img, clipRect.X + (clipRect.Width - mSplitImageList.ImageSize.Width >> 1), clipRect.Y + (clipRect.Height - mSplitImageList.ImageSize.Height >> 1));
				}
				else
				{
					// The default glyph is a downward triangle 6 times the scale wide and 3 times
					// it tall, centered one pixel left of the middle; at 1.5 it is 9 by 4.5
					// pixels, filled without anti-aliasing in ForeColor, or ControlDark when
					// disabled.
					float cX = clipRect.X + clipRect.Width / 2f - 1;
					float cY = clipRect.Y + clipRect.Height / 2f;
					g.CompositingQuality = CompositingQuality.Default;
					g.SmoothingMode = SmoothingMode.None;
					var glyphBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.ControlDark);
					g.FillPolygon(glyphBrush, new PointF[]
					{
						new PointF(cX - 3 * mSplitGlyphScaling, cY - 1.5f * mSplitGlyphScaling),
						new PointF(cX + 3 * mSplitGlyphScaling, cY - 1.5f * mSplitGlyphScaling),
						new PointF(cX, cY + 1.5f * mSplitGlyphScaling),
					});
					glyphBrush.Dispose();
				}

				g.ResetClip();
			}
		}
		#endregion
		#endregion

		#region BetterSplitButton-specific events
		/// <summary>
		/// Occurs when the AutoSize property has changed.
		/// </summary>
		[Browsable(true)]
		[Category("Property Changed")]
		[Description("Occurs when AutoSize property has changed")]
		public new event EventHandler AutoSizeChanged
		{
			// Forwards to the base event; it is redeclared only to carry these designer
			// attributes.
			add
			{
				base.AutoSizeChanged += value;
			}
			remove
			{
				base.AutoSizeChanged -= value;
			}
		}

		/// <summary>
		/// Occurs before the context menu is shown.
		/// </summary>
		[Browsable(true)]
		[Category("Action")]
		[Description("Occurs before the context menu is shown")]
		public event EventHandler BeforeMenuShown;

		/// <summary>
		/// Occurs when the split part is clicked.
		/// </summary>
		[Browsable(true)]
		[Category("Action")]
		[Description("Occurs when the split part is clicked")]
		public event EventHandler SplitButtonClick;

		/// <summary>
		/// Occurs when the split part is double-clicked.
		/// </summary>
		[Browsable(true)]
		[Category("Action")]
		[Description("Occurs when the split part is double-clicked")]
		public event EventHandler SplitButtonDoubleClick;

		/// <summary>
		/// Raises the BeforeMenuShown event.
		/// </summary>
		/// <param name="eventArgs">A System.EventArgs that contains the event data.</param>
		protected virtual void OnBeforeMenuShown(EventArgs eventArgs)
		{
			// Copying the delegate first means a handler removed between the test and the call
			// cannot lead to a null invocation.
			EventHandler handler = BeforeMenuShown;
			if (handler != null)
				handler(this, eventArgs);
		}

		/// <summary>
		/// Raises the SplitButtonClick event.
		/// </summary>
		/// <param name="eventArgs">A System.EventArgs that contains the event data.</param>
		protected virtual void OnSplitButtonClick(EventArgs eventArgs)
		{
			// Called before ShowContextMenu on each path that opens the menu, so it is raised even
			// when no strip is assigned.
			EventHandler handler = SplitButtonClick;
			if (handler != null)
				handler(this, eventArgs);
		}

		/// <summary>
		/// Raises the SplitButtonDoubleClick event.
		/// </summary>
		/// <param name="eventArgs">A System.EventArgs that contains the event data.</param>
		protected virtual void OnSplitButtonDoubleClick(EventArgs eventArgs)
		{
			// Raised only from OnDoubleClick, after DoubleClick, when the split part was hit or
			// AlwaysDropDown is set.
			EventHandler handler = SplitButtonDoubleClick;
			if (handler != null)
				handler(this, eventArgs);
		}
		#endregion

		#region Keyboard input handling
		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		/// <param name="kea">A KeyEventArgs that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs kea)
		{
			// Recorded on each key down for ProcessMnemonic.
			IsAltDown = kea.Alt;

			// Space arms the forced press on key down and the action waits for key up; marking it
			// handled and suppressing KeyPress keeps it from going on as a character.
			if (kea.KeyCode == Keys.Space)
			{
				if (Focused)
					mForceMenuShown = true;

				UpdateState();
				kea.Handled = true;
				kea.SuppressKeyPress = true;
			}

			base.OnKeyDown(kea);
		}

		/// <summary>
		/// Raises the KeyUp event.
		/// </summary>
		/// <param name="kea">A KeyEventArgs that contains the event data.</param>
		protected override void OnKeyUp(KeyEventArgs kea)
		{
			IsAltDown = kea.Alt;

			// The menu toggles in four cases: Ctrl+Space; any key released with only Ctrl held
			// while the press is forced; the Ctrl key itself released while forced; and Space or
			// Enter with AlwaysDropDown. The first three need a strip. Example: press Space, press
			// Ctrl, release Space gives Modifiers Control and KeyCode Space, so the menu opens.
			if ((ContextMenuStrip != null &&
				((kea.Modifiers == Keys.Control && (kea.KeyCode == Keys.Space || mForceMenuShown)) || // Ctrl+Space, or Ctrl held while the menu is forced
				(kea.KeyCode == Keys.ControlKey && mForceMenuShown))) || // Control key released while the menu is forced
				((kea.KeyCode == Keys.Space || kea.KeyCode == Keys.Return) && AlwaysDropDown)) // Space or Enter when the menu always drops down
			{
				mForceMenuShown = false;

				// A closed menu is opened after SplitButtonClick; an open one is hidden and its
				// owner cleared.
				if (ContextMenuStrip == null || !ContextMenuStrip.Visible)
				{
					OnSplitButtonClick(new EventArgs());
					ShowContextMenu();
				}
				else
				{
					ContextMenuStrip.Hide();
					mControlWhoOwnsTheMenu = null;
				}
			}
			else if (mForceMenuShown && kea.KeyCode == Keys.Space)
			{
				// Space released without Ctrl after being armed is a plain click on the main part
				// through OnClick.
				mForceMenuShown = false;
				OnClick(EventArgs.Empty);
			}

			// Runs on each key up so the pressed look goes away once the flag is cleared.
			UpdateState();

			base.OnKeyUp(kea);
		}

		/// <summary>
		/// Processes a command key.
		/// </summary>
		/// <param name="message">A System.Windows.Forms.Message, passed by reference, that represents the
		/// Win32 message to process.</param>
		/// <param name="keyData">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
		protected override bool ProcessCmdKey(ref Message message, Keys keyData)
		{
			// Returning true ends processing of the key here. With BlockEnterAndSpaceBar both keys
			// are swallowed; otherwise Enter clicks while focus cues are shown.
			if ((keyData == Keys.Space || keyData == Keys.Return) && BlockEnterAndSpaceBar)
				return true;
			else if (keyData == Keys.Return && ShowFocusCues)
			{
				OnClick(EventArgs.Empty);
				return true;
			}

			return base.ProcessCmdKey(ref message, keyData);
		}

		/// <summary>
		/// Processes a mnemonic character.
		/// </summary>
		/// <param name="charCode">The character to process.</param>
		protected override bool ProcessMnemonic(char charCode)
		{
			// A mnemonic match opens the menu when the last key event had Alt down, otherwise it
			// clicks; returning true marks the character as consumed.
			if (UseMnemonic && IsMnemonic(charCode, Text))
			{
				if (IsAltDown)
				{
					OnSplitButtonClick(new EventArgs());
					ShowContextMenu();
				}
				else
					OnClick(new EventArgs());

				return true;
			}

			return base.ProcessMnemonic(charCode);
		}
		#endregion

		#region Sizing and text format helpers
		/// <summary>
		/// Does nothing unless AutoSize is on. Text is measured with no width limit, so it is not
		/// wrapped, and then gets 2 extra pixels.
		/// </summary>
		internal void AdjustSizeToContents()
		{
			if (!AutoSize)
				return;

			Graphics g = CreateGraphics();
			Image image = GetImage();
			TextFormatFlags textFlags = GetTextFormatFlags();
			StringFormat strFormat = GetStringFormat();

			// Measure the text
			Size textSize;
			if (UseCompatibleTextRendering)
				textSize = g.MeasureString(Text, Font, int.MaxValue, strFormat).ToSize();
			else
				textSize = TextRenderer.MeasureText(Text, Font, new Size(int.MaxValue, int.MaxValue), textFlags);
			textSize.Width += 2;
			g.Dispose();
			strFormat.Dispose();

			Size contentSize;
			// Text and image overlap, so each dimension is the larger of the two.
			if (image != null)
				contentSize = new Size(Math.Max(textSize.Width, image.Width), Math.Max(textSize.Height, image.Height));
			else
				contentSize = textSize;

			Size preferredSize = contentSize;
			preferredSize.Width += Padding.Left + Padding.Right;
			preferredSize.Height += Padding.Top + Padding.Bottom;

			// Border allowance on each side, doubled by the shift. Example: 60x15 text, no image
			// or padding, Standard gives 68x23, and the split adds 24 for 92x23.
			int borderSize = FlatStyle == FlatStyle.Flat ? FlatAppearance.BorderSize + 5 : 4;
			preferredSize.Width += borderSize << 1;
			preferredSize.Height += borderSize << 1;

			// Groups the width and height changes into one layout pass.
			SuspendLayout();

			// GrowOnly never shrinks, so a 130x23 button keeps its size for that 92x23 need;
			// otherwise the size is set exactly.
			if (GetAutoSizeMode() == AutoSizeMode.GrowOnly)
			{
				Width = Math.Max(Size.Width, preferredSize.Width + SplitSize);
				Height = Math.Max(Size.Height, preferredSize.Height);
			}
			else
			{
				Size = preferredSize;
				Width += SplitSize;
			}

			ResumeLayout();
		}

		/// <summary>
		/// NoPrefix draws ampersands literally when mnemonics are off; HidePrefix hides the
		/// underlines while keyboard cues are off. GetStringFormat sets the same options for the
		/// GDI+ path.
		/// </summary>
		private TextFormatFlags GetTextFormatFlags()
		{
			TextFormatFlags textFlags = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;

			if (RightToLeft == RightToLeft.Yes)
				textFlags |= TextFormatFlags.RightToLeft;

			if (!UseMnemonic)
				textFlags |= TextFormatFlags.NoPrefix;

			if (!ShowKeyboardCues)
				textFlags |= TextFormatFlags.HidePrefix;

			if (AutoEllipsis)
				textFlags |= TextFormatFlags.EndEllipsis;

			return textFlags;
		}

		/// <summary>
		/// The caller owns the returned StringFormat and must dispose it, as both callers do.
		/// </summary>
		private StringFormat GetStringFormat()
		{
			StringFormat strFormat = new StringFormat();

			if (RightToLeft == RightToLeft.Yes)
				strFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			if (!UseMnemonic)
				strFormat.HotkeyPrefix = HotkeyPrefix.None;
			else if (ShowKeyboardCues)
				strFormat.HotkeyPrefix = HotkeyPrefix.Show;
			else
				strFormat.HotkeyPrefix = HotkeyPrefix.Hide;

			if (AutoEllipsis)
			{
				strFormat.Trimming = StringTrimming.EllipsisCharacter;
				strFormat.FormatFlags |= StringFormatFlags.LineLimit;
			}

			return strFormat;
		}
		#endregion

		#region Mouse events
		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		/// <param name="mea">A MouseEventArgs that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			// A disabled button keeps the Done state set through OnEnabledChanged.
			if (Enabled)
				UpdateState();
			base.OnMouseMove(mea);
		}

		protected override void OnMouseLeave(EventArgs ea)
		{
			if (Enabled)
				UpdateState();
			base.OnMouseLeave(ea);
		}

		protected override void OnMouseDown(MouseEventArgs mea)
		{
			if (Enabled)
			{
				UpdateState();
				// Taking focus on press gives the Default look and keyboard handling after a mouse
				// click.
				Focus();
			}

			base.OnMouseDown(mea);
		}

		protected override void OnMouseUp(MouseEventArgs mea)
		{
			if (Enabled)
				UpdateState();

			base.OnMouseUp(mea);
		}

		protected override void OnMouseCaptureChanged(EventArgs ea)
		{
			// OnPaint draws Hot in the Initial state while the mouse is captured, so capture
			// changes repaint.
			Invalidate();
			Update();

			base.OnMouseCaptureChanged(ea);
		}
		#endregion

		protected override void OnClick(EventArgs ea)
		{
			// The cursor's current position decides, also for clicks raised by Enter, a mnemonic
			// or PerformClick. A split click raises SplitButtonClick and opens the menu instead of
			// Click; while the menu is open, a main-part click is dropped.
			if (IsMouseInSplit || AlwaysDropDown)
			{
				OnSplitButtonClick(ea);
				ShowContextMenu();
				return;
			}
			else if (ContextMenuStrip != null && ContextMenuStrip.Visible)
				return;

			// The DialogResult goes to the parent form before Click handlers run.
			Form form = FindForm();

			if (form != null)
				form.DialogResult = DialogResult;

			base.OnClick(ea);
		}

		protected override void OnDoubleClick(EventArgs ea)
		{
			// With DoubleClickEnabled off, neither DoubleClick nor SplitButtonDoubleClick is
			// raised.
			if (!DoubleClickEnabled)
				return;

			base.OnDoubleClick(ea);

			if (IsMouseInSplit || AlwaysDropDown)
				OnSplitButtonDoubleClick(ea);
		}

		#region BetterSplitButton-specific public properties
		/// <summary>
		/// The background color of the control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("For buttons whose FlatStyle is FlatStyle.Flat, determines the appearance of the border and the colors used to indicate its state")]
		public override Color BackColor
		{
			get => base.BackColor;
			set
			{
				// Equal values return early, so only a real change turns UseVisualStyleBackColor
				// off.
				if (base.BackColor == value)
					return;

				base.BackColor = value;
				UseVisualStyleBackColor = false;
			}
		}

		/// <summary>
		/// Determines the appearance (colours) and the border style of the button when it has the FlatStyle.Flat FlatStyle style.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("For buttons whose FlatStyle is FlatStyle.Flat, determines the appearance of the border and the colors used to indicate its state.")]
		public FlatSplitButtonAppearance FlatAppearance => mFlatAppearance == null ? new FlatSplitButtonAppearance(this) : mFlatAppearance;

		/// <summary>
		/// How the button is displayed on screen.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(FlatStyle.Standard)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets the visual style of the button.")]
		public FlatStyle FlatStyle
		{
			get => mFlatStyle;
			set
			{
				if (mFlatStyle == value)
					return;

				// Borders differ between styles, so the size is recomputed.
				mFlatStyle = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The image displayed on the font face of the control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets the image that is displayed on a button control.")]
		public Image Image
		{
			get => mImage;
			set
			{
				if (ReferenceEquals(mImage, value))
					return;

				mImage = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The alignment of the image that will be displayed on the control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The alignment of the image that will be displayed on the control.")]
		public ContentAlignment ImageAlign
		{
			get => mImageAlign;
			set
			{
				if (mImageAlign == value)
					return;

				// Alignment does not change the measured size, so no resize runs here.
				mImageAlign = value;
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Gets or sets the index value of the image that is displayed on the button control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(-1)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The index of the image in the ImageList to display on the control.")]
		public int ImageIndex
		{
			get
			{
				// The stored index stays as set; only the getter clamps it. Example: three images
				// and index 7 read back as 2; an empty list gives -1.
				int result = mImageIndex;

				if (mImageList != null && mImageIndex >= mImageList.Images.Count)
					result = mImageList.Images.Count - 1;

				return result;
			}
			set
			{
				// Accepts -1 or any non-negative index; the check goes through Guard with a
				// resource message.
				Guard.ThrowIfFalse(value == -1 || value >= 0, Resources.Resources.Exception_ImageIndex_Overflow);

				if (mImageIndex == value)
					return;

				mImageIndex = value;
				// Index and key exclude each other: setting one clears the other.
				mImageKey = string.Empty;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Gets or sets the image list key of the image that is displayed on the button control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets the image list index key of the image displayed on the button control.")]
		public string ImageKey
		{
			get => mImageKey;
			set
			{
				if (value == null)
					value = string.Empty;

				// Keys compare ignoring case, so a change of case alone does nothing.
				if (mImageKey.Equals(value, StringComparison.InvariantCultureIgnoreCase))
					return;

				mImageKey = value;
				mImageIndex = -1;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Gets or sets the images list, stored as a ImageList object, that is displayed on the button control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets the ImageList that contains the Image displayed on a button control.")]
		public ImageList ImageList
		{
			get => mImageList;
			set
			{
				if (ReferenceEquals(mImageList, value))
					return;

				mImageList = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Scaling factor of the split button part - the triangle.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(1.5f)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Split are glyph scaling factor.")]
		public float SplitGlyphScaling
		{
			get => mSplitGlyphScaling;
			set
			{
				if (mSplitGlyphScaling == value)
					return;

				mSplitGlyphScaling = value;
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The icons list of the split button part - the triangle.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("ImageList for the split button part.")]
		public ImageList SplitImageList
		{
			get => mSplitImageList;
			set
			{
				if (ReferenceEquals(mSplitImageList, value))
					return;

				mSplitImageList = value;
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The width of the split part
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(24)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Split part width in pixels.")]
		public int SplitSize
		{
			get => mSplitSize;
			set
			{
				// Clamped to 0 through the current Width. Example: Width 130 and value 200 give
				// 130; -5 gives 0.
				value = Math.Min(Math.Max(value, 0), Width);

				if (mSplitSize == value)
					return;

				mSplitSize = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The text caption displayed on the font face of the control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets the text caption displayed in the button.")]
		public override string Text
		{
			get => base.Text;
			set
			{
				if (value == null)
					value = string.Empty;

				// Null becomes empty; the compare is ordinal, so a case change still resizes and
				// repaints.
				if (base.Text.Equals(value, StringComparison.Ordinal))
					return;

				base.Text = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The alignment of the text on the font face of the control.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets the alignment of the text on the button control.")]
		public ContentAlignment TextAlign
		{
			get => mTextAlign;
			set
			{
				if (mTextAlign == value)
					return;

				mTextAlign = value;
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// The relative position of the icon to the text caption.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(TextImageRelation.Overlay)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Specifies the relatice location of the image to the text on the button.")]
		public TextImageRelation TextImageRelation
		{
			get => mTextImageRelation;
			set
			{
				if (mTextImageRelation == value)
					return;

				mTextImageRelation = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Determines whether the ampersand (&amp;) will trigger an Alt-key.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Gets or sets a value indicating whether an ampersand (&amp;) included in the text of the control.")]
		public bool UseMnemonic
		{
			get => mUseMnemonic;
			set
			{
				if (mUseMnemonic == value)
					return;

				mUseMnemonic = value;
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Determines whether the backgrount is drawn using visual styles, if supported.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Determines whether the backgrount is drawn using visual styles, if visual styles are supported.")]
		public bool UseVisualStyleBackColor
		{
			get => mUseVisualStyleBackColor;
			set
			{
				if (mUseVisualStyleBackColor == value)
					return;

				// Only painting depends on this flag, so no resize or state update runs.
				mUseVisualStyleBackColor = value;
				Invalidate();
				Update();
			}
		}
		#endregion

		#region Helper methods
		private void ResetBackColor()
		{
			// Goes through the BackColor setter, so a real change also turns
			// UseVisualStyleBackColor off.
			BackColor = DefaultBackColor;
		}

		private void ResetFlatAppearance()
		{
			mFlatAppearance = new FlatSplitButtonAppearance(this);
		}

		private bool ShouldSerializeBackColor()
		{
			return BackColor != DefaultBackColor;
		}

		private bool ShouldSerializeFlatAppearance()
		{
			// Compared through FlatSplitButtonAppearance.Equals against the untouched default
			// instance.
			return !mFlatAppearance.Equals(mFlatAppearanceDefault);
		}
		#endregion

		#region Behavior properties
		/// <summary>
		/// Determines whether the drop-down menu is shown even if the non-split part is clicked.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Indicates whether the BetterSplitButton always shows the drop-down menu even if the non-split part is clicked.")]
		public bool AlwaysDropDown
		{
			get => mAlwaysDropDown;
			set
			{
				if (mAlwaysDropDown == value)
					return;

				mAlwaysDropDown = value;
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Determines whether text that extends beyond the width of the button is ended with an ellipsis.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("This property controls the activation handling of bleedover for the text that extends beyond the width of the button.")]
		public bool AutoEllipsis
		{
			get => mAutoEllipsis;
			set
			{
				if (mAutoEllipsis == value)
					return;

				// Only painting reads this flag, so no resize runs.
				mAutoEllipsis = value;
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Determines whether the Enter and Space keys are ignored.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Indicates whether the button reacts to Enter and Space keys.")]
		public bool BlockEnterAndSpaceBar
		{
			get => mBlockEnterAndSpaceBar;
			// Read only by ProcessCmdKey.
			set => mBlockEnterAndSpaceBar = value;
		}

		/// <summary>
		/// The context menu shown by the split part.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(null)]
		[Description("ContextMenuStrip associated with this control.")]
		public override ContextMenuStrip ContextMenuStrip
		{
			get => mContextMenuStrip;
			set
			{
				// The old strip is detached before the new one is attached, so only the current
				// strip drives the state; reassigning the same strip leaves one subscription.
				if (mContextMenuStrip != null)
					mContextMenuStrip.VisibleChanged -= mContextMenuStrip_VisibleChanged;

				mContextMenuStrip = value;

				if (mContextMenuStrip != null)
					mContextMenuStrip.VisibleChanged += mContextMenuStrip_VisibleChanged;
			}
		}

		/// <summary>
		/// The dialog result produced in a modal form by clicking the button.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(DialogResult.None)]
		[Description("The dialog-box result produced in a modal form by clicking the button.")]
		public DialogResult DialogResult
		{
			get => mDialogResult;
			// Assigned to the parent form on each main-part click.
			set => mDialogResult = value;
		}

		/// <summary>
		/// Determines whether double clicks are raised.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Indicates whether the double click event is raised on the BetterSplitButton.")]
		public bool DoubleClickEnabled
		{
			get => mDoubleClickEnabled;
			set => mDoubleClickEnabled = value;
		}

		/// <summary>
		/// Hidden from the designer and the editor; it only forwards to the base.
		/// </summary>
		[Browsable(false)]
		[Category("Behavior")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(ImeMode.NoControl)]
		[Description("Determine the IME (Input Method Editor) status of the object when selected.")]
		public new ImeMode ImeMode
		{
			get => base.ImeMode;
			set => base.ImeMode = value;
		}

		/// <summary>
		/// Determines whether text is rendered with GDI+ instead of GDI.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Specifies whether text rendering shoud be compatible with previous releases of Windows Forms.")]
		public bool UseCompatibleTextRendering
		{
			get => mUseCompatibleTextRendering;
			set
			{
				if (mUseCompatibleTextRendering == value)
					return;

				// Switches the measuring path between GDI+ and TextRenderer, so the size is
				// recomputed.
				mUseCompatibleTextRendering = value;
				AdjustSizeToContents();
				Invalidate();
				Update();
			}
		}
		#endregion

		#region Layout
		protected override Size DefaultSize => new Size(130, 23);

		/// <summary>
		/// Everything left of the split part, at full height.
		/// </summary>
		private Rectangle ButtonRectangle => new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientSize.Width - SplitRectangle.Width, ClientSize.Height);

		private Rectangle SplitRectangle
		{
			get
			{
				// Example: 130 wide with SplitSize 24 and Standard gives left 106, so X 106 and
				// width 24; Flat with BorderSize 1 gives X 105 and width 25. The X is kept at 0 or
				// more.
				int left = ClientSize.Width - Math.Max(SplitSize, 0);

				if (FlatStyle == FlatStyle.Flat)
					left -= FlatAppearance.BorderSize;

				return new Rectangle(ClientRectangle.X + Math.Max(left, 0), ClientRectangle.Y, ClientSize.Width - left, ClientSize.Height);
			}
		}

		/// <summary>
		/// MousePosition is in screen coordinates and is converted before the hit test, so any
		/// event, mouse or not, can compute the state.
		/// </summary>
		private bool IsMouseInButton => ButtonRectangle.Contains(PointToClient(MousePosition));

		private bool IsMouseInSplit => SplitRectangle.Contains(PointToClient(MousePosition));

		/// <summary>
		/// Repaints only on a real change, so the many calls to UpdateState from mouse moves do
		/// not cause redundant redraws.
		/// </summary>
		private BlockStage CurrentState
		{
			get => mState;
			set
			{
				if (mState == value)
					return;

				mState = value;
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Determines whether the control is resized to fit its contents.
		/// </summary>
		[Browsable(true)]
		[Category("Layout")]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Indicates whether the control is automatically resized to fit its contents.")]
		public override bool AutoSize
		{
			get => base.AutoSize;
			set
			{
				if (base.AutoSize == value)
					return;

				base.AutoSize = value;

				// Turning AutoSize on switches AutoEllipsis off; turning it off leaves
				// AutoEllipsis as it is.
				if (value)
					AutoEllipsis = false;

				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Determines whether the control may shrink when AutoSize is true.
		/// </summary>
		[Browsable(true)]
		[Category("Layout")]
		[DefaultValue(AutoSizeMode.GrowOnly)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Allows the control to optionally shrink when AutoSize is true.")]
		public AutoSizeMode AutoSizeMode
		{
			// Stored through Control's Get/SetAutoSizeMode, the same value AdjustSizeToContents
			// reads.
			get => GetAutoSizeMode();
			set
			{
				if (GetAutoSizeMode() == value)
					return;

				SetAutoSizeMode(value);
				AdjustSizeToContents();
				UpdateState();
				Invalidate();
				Update();
			}
		}
		#endregion

		#region State handling
		public override void Refresh()
		{
			// The state is recomputed before the base invalidates and paints, so NotifyDefault and
			// focus changes paint the current state.
			UpdateState();
			base.Refresh();
		}

		internal void UpdateState()
		{
			if (!Enabled)
			{
				CurrentState = BlockStage.Done;
				return;
			}

			// The order is a priority: disabled gives Done; an open menu owned here gives Copy;
			// cursor over the main part or a forced press gives Data with the left button or
			// force, else Header; cursor over the split gives Copy with the left button, else
			// Tables; otherwise Initial. Example: cursor over the split with no button pressed
			// gives Tables, drawn Hot with opaque separator pens.
			if (mContextMenuStrip != null && mContextMenuStrip.Visible && mControlWhoOwnsTheMenu == this)
			{
				CurrentState = BlockStage.Copy;
				return;
			}

			if (IsMouseInButton || mForceMenuShown)
				CurrentState = MouseButtons == MouseButtons.Left || mForceMenuShown ? BlockStage.Data : BlockStage.Header;
			else if (IsMouseInSplit)
				CurrentState = MouseButtons == MouseButtons.Left ? BlockStage.Copy : BlockStage.Tables;
			else
				CurrentState = BlockStage.Initial;
		}

		protected override void OnEnabledChanged(EventArgs ea)
		{
			// The state moves to or from Done before the base raises EnabledChanged.
			UpdateState();
			base.OnEnabledChanged(ea);
		}
		#endregion
	}
	#endregion
}
