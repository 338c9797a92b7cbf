/*
 * Skinned scroll bar that mirrors the native scroll bar of a client control. Each time the client
 * paints, its native bar of the matching orientation is passed to ShowScrollBar with 0. That bar's
 * range and position are copied in, and this bar hides itself when Maximum is not above 0. Setting
 * Value sends a thumb-position scroll message to the client, and vertical wheel turns on the
 * client become line up or line down messages.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Prilevo.Windows.UI.Skin
{
    public class SkinScrollBar : SkinSlider, ISkinElement
    {
    	#region o Constants
    	private const uint WM_HSCROLL = 0x0114;
    	private const uint WM_VSCROLL = 0x0115;
    	private const uint SB_LINEUP = 0;
    	private const uint SB_LINEDOWN = 1;
    	private const uint SB_THUMBPOSITION = 4;
    	private const int SB_HORZ = 0;
    	private const int SB_VERT = 1;
    	#endregion
    	
    	#region o Member Variables
	    private Control clientControl;
	    #endregion
	    
	    #region o Public Properties
	    [Browsable(false)]
	    public override int Minimum 
	    {
	    	get { return base.Minimum; }
	    	set { base.Minimum = value; }
	    }
	
	    [Browsable(false)]
	    public override int Maximum
	    {
	      get { return base.Maximum; }
	      set { base.Maximum = value; }
	    }
	    
	    /// <summary>
	    /// Vertical bars get RightToLeft Yes, which makes SkinSlider map the top of the control to
	    /// Minimum; horizontal bars start at the left.
	    /// </summary>
	    public override Orientation Orientation
	    {
	      get { return base.Orientation; }
	      set
	      {
	      	base.Orientation = value;
	      	
	      	// sync with the rightToLeft
	      	if (base.Orientation == Orientation.Vertical)
	      	{
	      		base.RightToLeft = RightToLeft.Yes;
	      	}
	      	else
	      	{
	      		base.RightToLeft = RightToLeft.No;
	      	}
	      }
	    }
	    
	    [Browsable(false)]
	    public override RightToLeft RightToLeft
	    {
	    	get { return base.RightToLeft; }
	    	// Assignments are ignored, so only the Orientation setter decides the direction.
	    	set { ; }
	    }
	    
	    [Browsable(false)]
	    public override int Value 
	    {
	    	get { return base.Value; }
	    	set
	    	{
	    		base.Value = value;
	    	
	    		// if client control is not null, sync the scrollBar position.
	    		if (Enabled && clientControl != null)
	    		{
	    			// The position goes in the high word and SB_THUMBPOSITION in the low word,
	    			// e.g. value 37 gives (37 << 16) | 4. The client's position is then read back
	    			// so this bar shows where the client ended up.
	    			User32Utility.SendMessage(clientControl.Handle, Orientation == Orientation.Horizontal ? WM_HSCROLL : WM_VSCROLL, (uint)((base.Value << 16) | SB_THUMBPOSITION), 0);
	    			base.Value = User32Utility.GetScrollPos(clientControl.Handle, Orientation == Orientation.Horizontal ? SB_HORZ : SB_VERT);
	    		}
	    	}
	    }

		/// <summary>
		/// Sets the inherited value without the client sync above, so copying the client's position
		/// in never sends it back out.
		/// </summary>
		protected int ScrollValue
		{
			get
			{
				return base.Value;
			}
			set
			{
				base.Value = value;
			}
		}

		/// <summary>
		/// The client control of the scrollbar, the scrollBar will react to MouseScroll of the client control.
		/// </summary>
		[Browsable(false)]
	    public Control ClientControl
	    {
	    	get
	    	{
	    		return clientControl;
	    	}
	    	set
	    	{
	    		// Detach from the old client first so only the current one drives this bar.
	    		if (clientControl != null)
	    		{
	    			clientControl.MouseWheel -= new MouseEventHandler(clientControl_MouseWheel);
	    			clientControl.Paint -= new PaintEventHandler(clientControl_Paint);
	    		}
	    		
	    		clientControl = value;
	    		
	    		if (clientControl != null)
	    		{
		    		clientControl.MouseWheel += new MouseEventHandler(clientControl_MouseWheel);
		    		clientControl.Paint += new PaintEventHandler(clientControl_Paint);
	    		}
	    		
	    		Invalidate();
	    	}
	    }
	    #endregion
	    
	    #region o Event Handlers
		private unsafe void clientControl_Paint(object sender, PaintEventArgs e)
		{
			// unsafe is needed to pass min and max by address. The range is copied only when
			// GetScrollRange returns above 0.
			User32Utility.ShowScrollBar(clientControl.Handle, Orientation == Orientation.Horizontal ? SB_HORZ : SB_VERT, 0);
			
			int min = 0, max = 0;
			if (User32Utility.GetScrollRange(clientControl.Handle, Orientation == Orientation.Horizontal ? SB_HORZ : SB_VERT, &min, &max) > 0)
			{
				Maximum = max;
				Minimum = min;
			}
			
			if (Maximum > 0)
			{
				Visible = true;
				ScrollValue = User32Utility.GetScrollPos(clientControl.Handle, Orientation == Orientation.Horizontal ? SB_HORZ : SB_VERT);
			}
			else
			{
				Visible = false;
			}
		}

    	/// <summary>
    	/// Gets the thumb bitmap based on the original gotten from the base class.
    	/// </summary>
		protected override Bitmap ThumbBitmap
		{
			get
			{
				return base.ThumbBitmap;
			}
		}
		
	    private void clientControl_MouseWheel(object sender, MouseEventArgs e)
	    {
			if (Orientation == Orientation.Vertical)
			{
				// One line message per wheel event whatever the size of Delta; a Delta of 0 sends
				// nothing, and horizontal bars ignore the wheel.
				if (e.Delta > 0)
				{
					User32Utility.SendMessage(clientControl.Handle, WM_VSCROLL, SB_LINEUP, 0);
				}
				else if (e.Delta < 0)
				{
					User32Utility.SendMessage(clientControl.Handle, WM_VSCROLL, SB_LINEDOWN, 0);
				}
			}
	    }
	    #endregion
    }
}
