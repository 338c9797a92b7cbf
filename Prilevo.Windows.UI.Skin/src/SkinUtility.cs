using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace Prilevo.Windows.UI.Skin
{
    /// <summary>
    /// Builds background bitmaps sized to a skinned control from its skin container's images. Each
    /// call allocates a new bitmap, which the caller owns.
    /// </summary>
    public static class SkinUtility
    {
    	/// <summary>
    	/// Picks the bitmap for the requested state, falling back to the normal one when that state
    	/// has none, and returns null if none remains. The container must itself be a Control,
    	/// because its size sets the output size. Graphics.FromImage rejects indexed pixel formats,
    	/// so skin bitmaps must use a non-indexed one.
    	/// </summary>
    	public static Bitmap GetSkinBitmap(ISkinContainer container, SkinBitmapType type)
    	{
    		Bitmap result = container.NormalBackgroundBitmap;
    		
    		// if a special bitmap is needed
	    	if (type == SkinBitmapType.Hightlight && container.HighlightBackgroundBitmap != null)
	    	{
	    		result = container.HighlightBackgroundBitmap;
	    	}
	    	
	    	if (type == SkinBitmapType.Selected && container.SelectedBackgroundBitmap != null)
	    	{
	    		result = container.SelectedBackgroundBitmap;
	    	}
	    	
	    	if (type == SkinBitmapType.Disable && container.DisableBackgroundBitmap != null)
	    	{
	    		result = container.DisableBackgroundBitmap;
	    	}
	    	
	    	// if no original bitmap
	    	if (result == null)
	    	{
	    		return null;
	    	}
	    	
    		// make a new bitmap with the size of the container control
    		Debug.Assert(container is Control);
    		Control ctl = container as Control;
    		
    		Bitmap newBitmap = new Bitmap(ctl.Width, ctl.Height, result.PixelFormat);
    		Graphics g = Graphics.FromImage(newBitmap);
    		
    		// if skin is resizable
    		if (container.SkinResizable)
    		{
	    		// draw the left part of the bitmap
	    		if (result.Width > container.XResizePosition)
	    		{
	    			// Horizontal three-slice: the left part up to XResizePosition is copied, the
	    			// single pixel column at XResizePosition is stretched over the extra width,
	    			// and the rest is copied flush right. Example: bitmap width 100,
	    			// XResizePosition 20 and control width 300 give left 0..20, the stretched
	    			// column over 20..220, and source 20..100 drawn at 220..300.
	    			g.DrawImage(result, new Rectangle(0, 0, container.XResizePosition, result.Height),
	    								new Rectangle(0, 0, container.XResizePosition, result.Height),
	    								GraphicsUnit.Pixel);
	    		
		    		// if bitmap needs to be resized
			    	if (ctl.Width > result.Width)
			    	{
			    		// draw the middle part of the bitmap from XResizePosition to the point left to the right part
			    		if (result.Width > container.XResizePosition)
			    		{
				    		g.DrawImage(result, new Rectangle(container.XResizePosition, 0, ctl.Width - result.Width, result.Height),
				    							new Rectangle(container.XResizePosition, 0, 1, result.Height),
				    							GraphicsUnit.Pixel);
				    							
				    		// draw the right part of the bitmap
				    		g.DrawImage(result, new Rectangle(ctl.Width - (result.Width - container.XResizePosition), 0, result.Width - container.XResizePosition, result.Height),
				    							new Rectangle(container.XResizePosition, 0, result.Width - container.XResizePosition, result.Height),
				    							GraphicsUnit.Pixel);
			    		}
			    	}
			    	else
			    	{
			    		// draw the right part of the bitmap
			    		g.DrawImage(result, new Rectangle(container.XResizePosition, 0, result.Width - container.XResizePosition, result.Height),
			    							new Rectangle(container.XResizePosition, 0, result.Width - container.XResizePosition, result.Height),
			    							GraphicsUnit.Pixel);
			    	}
		    	}
		    	else
		    	{
		    		g.DrawImage(result,
		    					new Rectangle(0, 0, result.Width, result.Height),
		    					new Rectangle(0, 0, result.Width, result.Height),
		    					GraphicsUnit.Pixel);
		    	}	
	    	
	    		// if bitmap needs to be resized
		    	if (ctl.Height > result.Height)
		    	{
		    		// clone the original result bitmap
		    		Bitmap original = newBitmap.Clone(new Rectangle(0, 0, ctl.Width, result.Height), newBitmap.PixelFormat);
		    		
		    		// The vertical pass reads from a snapshot of the strip already composed
		    		// horizontally, because it writes into the bitmap it would otherwise be
		    		// reading. Example: bitmap height 40, YResizePosition 10 and control height
		    		// 100 stretch row 10 over rows 10..70 and copy rows 10..40 to 70..100.
		    		try
		    		{
			    		// draw the middle part of the bitmap
			    		if (ctl.Height > container.YResizePosition)
			    		{
			    			g.DrawImage(original, 	new Rectangle(0, container.YResizePosition, ctl.Width, ctl.Height - result.Height),
			    									new Rectangle(0, container.YResizePosition, ctl.Width, 1),
			    									GraphicsUnit.Pixel);
			    									
			    			// draw the lower part of the bitmap
			    			if (result.Height > container.YResizePosition)
			    			{
			    				g.DrawImage(original, 	new Rectangle(0, ctl.Height - (result.Height - container.YResizePosition), ctl.Width, result.Height - container.YResizePosition),
			    										new Rectangle(0, container.YResizePosition, ctl.Width, result.Height - container.YResizePosition),
			    										GraphicsUnit.Pixel);
			    			}
			    		}
		    		}
		    		finally
		    		{
		    			if (original != null) original.Dispose();
		    		}
		    	}
	    	}
	    	else
	    	{
	    		// Non-resizable skins are copied unscaled at the top-left. Control area beyond the
	    		// bitmap stays as the new bitmap was created.
	    		g.DrawImage(result,
	    					new Rectangle(0, 0, result.Width, result.Height),
	    					new Rectangle(0, 0, result.Width, result.Height),
	    					GraphicsUnit.Pixel);
	    	}
	    	
	    	g.Dispose();
	    	return newBitmap;
    	}
    	
    	// This method is used with exact size of the ISkinElement
    	public static Bitmap GetSkinBitmap(ISkinContainer container, ISkinElement element, SkinBitmapType type)
    	{
    		// This overload has no fallback, so a state whose full bitmap is null yields null. The
    		// element must be a Control. Its Location is the offset into the container's full
    		// bitmap, which is copied 1:1.
    		Bitmap result = container.FullNormalBackgroundBitmap;
    		
    		// if a special bitmap is needed
	    	if (type == SkinBitmapType.Hightlight)
	    	{
	    		result = container.FullHighlightBackgroundBitmap;
	    	}
	    	else if (type == SkinBitmapType.Selected)
	    	{
	    		result = container.FullSelectedBackgroundBitmap;
	    	}
	    	else if (type == SkinBitmapType.Disable)
	    	{
	    		result = container.FullDisableBackgroundBitmap;
	    	}	    	
	    	
    		// make a new bitmap with the same size of the clipping region
    		Debug.Assert(element is Control);
    		Control ctl = element as Control;
    		
    		// if no original bitmap or the control whose size is zero
    		if (result != null && ctl.Height > 0 && ctl.Width > 0)
    		{
	    		// The check above excludes zero width or height, because new Bitmap throws for
	    		// them. Example: an element at (30, 40) sized 50x10 receives region (30, 40, 50,
	    		// 10) of the full bitmap.
	    		Bitmap newBitmap = new Bitmap(ctl.Width, ctl.Height, result.PixelFormat);
	    		Graphics g = Graphics.FromImage(newBitmap);
	
				g.DrawImage(result, new Rectangle(0, 0, ctl.Width, ctl.Height), new Rectangle(ctl.Location.X, ctl.Location.Y, ctl.Width, ctl.Height), GraphicsUnit.Pixel);
		    	g.Dispose();
		    	
		    	return newBitmap;
    		}
    		
    		return null;
    	}
    }
}
