/*
 * Extends the design-time MenuCommand with what a menu and toolbar need to show it: target menu,
 * text, an optional image with its transparent color, shortcut keys and toolbar placement. The
 * shorter constructors chain down to the widest one, which hands the handler and CommandID to the
 * base class. Setters for text, image, transparent color and keys raise the base CommandChanged
 * event so listeners can redraw. The menu can't change after construction.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace PIDMonitor.Extensibility
{
	public class PIDMonitorMenuCommand : MenuCommand
	{
        private PIDMonitorMenu _menu;
		private string _text;
		private Image _image;
		private Color _imageTransparentColor;
		private Keys _keys;
		private bool _addToToolbar;
		private int _toolbarPriority;

		public PIDMonitorMenuCommand(EventHandler handler, CommandID command, PIDMonitorMenu menu, string text ) :
			this(handler, command, menu, text, Keys.None) {}

		public PIDMonitorMenuCommand(EventHandler handler, CommandID command, PIDMonitorMenu menu, string text, Keys keys ) :
			this(handler, command, menu, text, null, Color.Transparent, keys) {}

		public PIDMonitorMenuCommand(EventHandler handler, CommandID command, PIDMonitorMenu menu, 
			string text, Image image, Color imageTransparentColor, Keys keys ) : base(handler, command) 
		{
			this._menu				= menu;
			this._text				= text;
			this._image				= image;
			this._imageTransparentColor = imageTransparentColor;
			this._keys				= keys;
		}

		public PIDMonitorMenu Menu
		{
			get {return _menu;}
		}
		
		public string Text
		{
			get {return _text;} 
			set 
			{
				_text = value;
				OnCommandChanged( EventArgs.Empty );
			}
		}
		
		public Image Image	
		{
			get { return _image; } 
			set 
			{
				_image = value;
				OnCommandChanged( EventArgs.Empty );
			}
		}
		
		public Color ImageTransparentColor
		{
			get { return _imageTransparentColor; }
			set 
			{
				_imageTransparentColor = value;
				OnCommandChanged( EventArgs.Empty );
			}
		}
		
		public Keys Keys
		{
			get {return _keys;} 
			set 
			{
				_keys = value;
				OnCommandChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Each read returns a new delegate that routes the event through the base Invoke, so the
		/// command can be hooked to a control's Click. Unhooking with -= still works, because
		/// delegates to the same method and target compare equal.
		/// </summary>
		public EventHandler EventHandler 
		{
			get 
			{
				return new EventHandler(InvokeEvent);
			}
		}

		/// <summary>
		/// No constructor sets this or ToolbarPriority, so they start at false and 0. Unlike the
		/// other setters, changing either raises no CommandChanged.
		/// </summary>
		public bool AddToToolbar
		{
			get { return _addToToolbar; }
			set { _addToToolbar = value; }
		}

		public int ToolbarPriority
		{
			get { return _toolbarPriority; }
			set {_toolbarPriority = value;}
		}


		private void InvokeEvent( object src, EventArgs e )
		{
			Invoke(src);
		}
	}
}
