/*
 * Slider control drawn from its parent's skin bitmaps that maps the mouse position to a Value
 * between Minimum and Maximum. Left-button moves and single clicks compute a value through
 * CalculateValue and pass it to the Value setter, which repaints and raises ValueChanged. OnPaint
 * clamps the value, fills the part up to the thumb from the parent's highlight bitmap and draws
 * the thumb bitmap that fits the current state. Under an ISkinContainer parent, run-time resizes
 * and moves and every enable change refetch the background for the control's own rectangle; in the
 * designer, resizes and moves record size and location instead.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Prilevo.Windows.UI.Skin
{
    public class SkinSlider : Control, ISkinElement
    {	  	
    	#region o Member Variables
    
    	private Orientation orientation = Orientation.Horizontal;
     	private int minimum = 0;
    	private int maximum = 100;
    	/// <summary>
    	/// Not kept inside [Minimum, Maximum] by the setter; OnPaint clamps this field directly
    	/// before drawing.
    	/// </summary>
    	private int value;
    	
    	/// <summary>
    	/// If in slider thumb dragging.
    	/// </summary>
    	private bool thumbDragging = false;
    	
    	/// <summary>
    	/// Records what the intial location of the element is.
    	/// </summary>
    	private Point initialLocation;
    	
    	/// <summary>
    	/// Records what the intial size of the control is.
    	/// </summary>
    	private Size initialSize;
    	
    	/// <summary>
    	/// Thumb highlight background bitmap used when draging.
    	/// </summary>
    	private Bitmap thumbHighlightBitmap;
    	
    	/// <summary>
    	/// Thumb normal background bitmap.
    	/// </summary>
    	private Bitmap thumbNormalBitmap;
    	
    	/// <summary>
    	/// Thumb disabled background bitmap.
    	/// </summary>
    	private Bitmap thumbDisabledBitmap;
    	#endregion    
	
		#region o Public Properties
		[Category("Skin Layout")]
		public Point InitialLocation
		{
			get
			{
				return initialLocation;
			}
			set 
			{
				initialLocation = value;
			}
		}
		
		[Category("Skin Layout")]
		public Size InitialSize
		{
			get
			{
				return initialSize;
			}
			set 
			{
				initialSize = value;
			}
		}
		
		[Category("Skin")]
		public Bitmap ThumbHighlightBitmap
		{
			get
			{
				return thumbHighlightBitmap;
			}
			set 
			{
				thumbHighlightBitmap = value;
			}
		}
		
		[Category("Skin")]
		public Bitmap ThumbNormalBitmap
		{
			get
			{
				return thumbNormalBitmap;
			}
			set 
			{
				thumbNormalBitmap = value;
			}
		}	

		[Category("Skin")]
		public Bitmap ThumbDisabledBitmap
		{
			get
			{
				return thumbDisabledBitmap;
			}
			set
			{
				thumbDisabledBitmap = value;
			}
		}

		/// <summary>
		/// Gets the bitmap of the thumb of the slider based on current status.
		/// </summary>
		[Browsable(false)]
		protected virtual Bitmap ThumbBitmap
		{
			// Falls back to ThumbNormalBitmap when the state-specific bitmap is null, e.g. a
			// disabled slider with no disabled bitmap shows the normal thumb; if that is null too,
			// OnPaint draws no thumb.
			get
			{
				// if the control is in normal status
				if (Enabled)
				{
					// if the thumb is being dragged
					if (thumbDragging)
					{
						// and the highlight bitmap is defined
						if (ThumbHighlightBitmap != null)
						{
							return ThumbHighlightBitmap;
						}
						else
						{
							return ThumbNormalBitmap;
						}
					}
					else
					{
						return ThumbNormalBitmap;
					}
				}
				else
				{
					// if the disabled bitmap is defined
					if (ThumbDisabledBitmap != null)
					{
						return ThumbDisabledBitmap;
					}
					else
					{
						return ThumbNormalBitmap;
					}
				}
			}
		}
    
	    [Category("Appearance")]
	    [DefaultValue(Orientation.Horizontal)]
	    public virtual Orientation Orientation
	    {
	      get { return orientation; }
	      set { orientation = value; }
	    }
	    
	    [Category("Behavior")]
	    [DefaultValue(0)]
	    public virtual int Minimum 
	    {
	    	get { return minimum; }
	    	set { minimum = value; }
	    }
	
	    [Category("Behavior")]
	    [DefaultValue(100)]
	    public virtual int Maximum
	    {
	      get { return maximum; }
	      set { maximum = value; }
	    }
	    
	    [Category("Behavior")]
	    [DefaultValue(0)]
	    public virtual int Value 
	    {
	    	get { return value; }
	    	set
	    	{
	    		// Assignments while disabled are dropped without an event; otherwise every
	    		// assignment repaints and raises ValueChanged, even when the number is unchanged.
	    		if (Enabled)
	    		{
		    		this.value = value;
		    		
		    		Invalidate();
		    		
		    		if (ValueChanged != null)
		    		{
		    			ValueChanged(this, new EventArgs());
		    		}
	    		}
	    	}
	    }
	
		public event EventHandler ValueChanged;
		#endregion
		
		/// <summary>
		/// Returning false keeps the focus rectangle from being drawn over the skin.
		/// </summary>
		protected override bool ShowFocusCues
		{
			get
			{
				return false;
			}
		}

		#region o Public Methods
		/// <summary>
		/// Same background refresh as OnResize and OnMove at run time, for callers that need it
		/// without a size or location change; it does nothing in the designer or outside an
		/// ISkinContainer.
		/// </summary>
		public void ResumeSkinLayout()
		{
			if (!DesignMode)
			{
				if (Parent is ISkinContainer)
				{
					ISkinContainer parentContainer = Parent as ISkinContainer;
					
					BackgroundImage = SkinUtility.GetSkinBitmap(parentContainer, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
				}
			}			
		}
		
		protected override void OnResize(EventArgs e)
		{
			if (!DesignMode)
			{
				if (Parent is ISkinContainer)
				{
					ISkinContainer parentContainer = Parent as ISkinContainer;
					
					BackgroundImage = SkinUtility.GetSkinBitmap(parentContainer, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
				}
			}
			else
			{
				InitialSize = this.Size;
			}
			
			base.OnResize(e);
		}

		protected override void OnMove(EventArgs e)
 		{			
			if (!DesignMode)
			{
				if (Parent is ISkinContainer)
				{
					ISkinContainer parentContainer = Parent as ISkinContainer;
					
					BackgroundImage = SkinUtility.GetSkinBitmap(parentContainer, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
				}
			}
			else
			{
				InitialLocation = this.Location;
			}
			
			base.OnMove(e);
		}
		
		protected override void OnEnabledChanged(EventArgs e)
	 	{
			// Unlike resize and move, this also runs in the designer, switching the background
			// between the Normal and Disable bitmaps; the thumb picture switches separately
			// through ThumbBitmap.
			if (Parent is ISkinContainer)
			{
				ISkinContainer parentContainer = Parent as ISkinContainer;
				
				BackgroundImage = SkinUtility.GetSkinBitmap(parentContainer, this, Enabled ? SkinBitmapType.Normal : SkinBitmapType.Disable);
			}
			
			base.OnEnabledChanged(e);
		}
		#endregion
		
		// Local method used by events below
		private void CalculateValue(MouseEventArgs e)
		{
			// Position is measured from the Minimum end and clamped to [0, maxPos], so dragging
			// past either end gives Minimum or Maximum. Example: horizontal, Width 200, Minimum 0,
			// Maximum 100, e.X 50 gives 0 + 100 * 50 / 200 = 25; with RightToLeft Yes pos is 150
			// and the value 75.
			int pos = 0;
			int maxPos = 0;
			
			if (Orientation == Orientation.Horizontal)
			{
				if (RightToLeft == RightToLeft.Yes)
				{
					pos = Width - e.X;
				}
				else
				{
					pos = e.X; 
				}
				
				maxPos = Width;
			}
			else
			{
				if (RightToLeft == RightToLeft.Yes)
				{
					pos = e.Y;
				}
				else
				{
					pos = Height - e.Y;
				}
				
				maxPos = Height;
			}
			
			if (pos < 0)
			{
				pos = 0;
			}
			if (pos > maxPos)
			{
				pos = maxPos;
			}
			
			// Multiplying before dividing keeps integer precision; the result goes through Value
			// so the disabled check and ValueChanged apply.
			Value = Minimum + (Maximum-Minimum) * pos/maxPos;
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (Enabled && e.Button == MouseButtons.Left)
			{	
				// Marks a drag so ThumbBitmap returns the highlight bitmap until OnMouseUp clears
				// it.
				thumbDragging = true;
				
				CalculateValue(e);
				
			}
			
			base.OnMouseMove(e);
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			thumbDragging = false;
			
			base.OnMouseUp(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Only single clicks jump the value; the second click of a double click is ignored.
			if (Enabled && e.Button == MouseButtons.Left && e.Clicks == 1)
			{				
				CalculateValue(e);
			}
			
			base.OnMouseClick(e);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if (DesignMode == false)
			{
				// Clamps the stored field directly, so an out-of-range Value is corrected on the
				// next paint without raising ValueChanged.
				if (value < Minimum)
				{
					value = Minimum;
				}
				
				if (value > Maximum)
				{
					value = Maximum;
				}
				
				int pos = value - Minimum;
	
				int max = Maximum - Minimum;
			
				// calculate positions
				
				Rectangle thumbRectangle;
				Point thumbCenter;
				int thumbPos;
				
				if (Orientation == Orientation.Horizontal)
				{
					// Thumb offset in pixels from the Minimum end, e.g. Width 200, Minimum 0,
					// Maximum 100, value 25 gives 50, so the filled rectangle is (0, 0, 50,
					// Height) and the thumb centre (50, Height/2).
					thumbPos = Width * pos / max;
					
					if (RightToLeft == RightToLeft.Yes)
					{
						thumbRectangle = new Rectangle(Width-thumbPos, 0, Width, Height);				
						thumbCenter = new Point(Width-thumbPos, Height/2);	
					}
					else
					{
						thumbRectangle = new Rectangle(0, 0, thumbPos, Height);				
						thumbCenter = new Point(thumbPos, Height/2);	
					}
				}
				else
				{
					thumbPos = Height * pos / max;
					
					if (RightToLeft == RightToLeft.Yes)
					{
						thumbRectangle = new Rectangle(0, 0, Width, thumbPos);
						thumbCenter = new Point(Width/2, thumbPos);
					}
					else
					{
						thumbRectangle = new Rectangle(0, Height-thumbPos, Width, Height);
						thumbCenter = new Point(Width/2, Height-thumbPos);
					}
				}
				
				if (Parent is ISkinContainer)
				{
					ISkinContainer parentContainer = Parent as ISkinContainer;
					Bitmap originalBitmap = SkinUtility.GetSkinBitmap(parentContainer, this, SkinBitmapType.Hightlight);

					if (originalBitmap != null)
					{
						// Source and destination rectangles are the same because the parent bitmap
						// returned here is already cut to this control's own size and location.
						e.Graphics.DrawImage(originalBitmap, thumbRectangle, thumbRectangle, GraphicsUnit.Pixel);
					}
				}
			
				if (ThumbBitmap != null)
				{
					if (Orientation == Orientation.Horizontal)
					{
						// Keeps the whole thumb inside the control: with a 20 pixel wide thumb a
						// centre of 5 moves to 10, and a centre of Width - 3 moves to Width - 10.
						if (thumbCenter.X - ThumbBitmap.Width/2 < 0)
						{
							thumbCenter.X = ThumbBitmap.Width/2;
						}
						if (thumbCenter.X + ThumbBitmap.Width/2 > Width)
						{
							thumbCenter.X = Width - ThumbBitmap.Width/2;
						}
					}
					else
					{
						if (thumbCenter.Y - ThumbBitmap.Height/2 < 0)
						{
							thumbCenter.Y = ThumbBitmap.Height/2;
						}
						if (thumbCenter.Y + ThumbBitmap.Height/2 > Height)
						{
							thumbCenter.Y = Height - ThumbBitmap.Height/2;
						}
					}
					
					e.Graphics.DrawImage(	ThumbBitmap,
											new Rectangle(thumbCenter.X - ThumbBitmap.Width/2, thumbCenter.Y - ThumbBitmap.Height/2, ThumbBitmap.Width, ThumbBitmap.Height),
											new Rectangle(0, 0, ThumbBitmap.Width, ThumbBitmap.Height),
											GraphicsUnit.Pixel);
				}
			}

			base.OnPaint(e);
		}
    }
}
