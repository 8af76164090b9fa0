using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LanmeVia.Controls
{
	/// <summary>
	/// A page of a Wizard. Welcome and Finish pages show the wizard's WelcomeImage down their left
	/// side with the title and description beside it; Standard pages have a header with the title,
	/// the description and the wizard's HeaderImage; Custom pages draw nothing of their own.
	/// </summary>
	internal class WizardPage : Panel
	{
		private const int HeaderHeight = 64;
		private const int WelcomeImageWidth = 164;

		private string title = string.Empty;
		private string description = string.Empty;
		private WizardPageStyle style = WizardPageStyle.Standard;

		/// <summary>
		/// Raised when the page has become the wizard's selected page.
		/// </summary>
		public event EventHandler ActivatePage;

		/// <summary>
		/// Raised before the wizard leaves this page; setting Cancel keeps the page.
		/// </summary>
		public event CancelEventHandler BeforeDeactivatePage;

		public WizardPage()
		{
			SetStyle( ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true );
		}

		public string Title
		{
			get { return title; }
			set { title = value; Invalidate(); }
		}

		public string Description
		{
			get { return description; }
			set { description = value; Invalidate(); }
		}

		public WizardPageStyle Style
		{
			get { return style; }
			set { style = value; Invalidate(); }
		}

		internal void OnActivatePage()
		{
			if( ActivatePage != null )
				ActivatePage( this, EventArgs.Empty );
		}

		internal void OnBeforeDeactivatePage( CancelEventArgs e )
		{
			if( BeforeDeactivatePage != null )
				BeforeDeactivatePage( this, e );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			Wizard wizard = Parent as Wizard;
			Graphics g = e.Graphics;

			using( Font titleFont = new Font( Font, FontStyle.Bold ) )
			{
				switch( style )
				{
					case WizardPageStyle.Welcome:
					case WizardPageStyle.Finish:
					{
						g.FillRectangle( SystemBrushes.Window, ClientRectangle );
						if( wizard != null && wizard.WelcomeImage != null )
							g.DrawImage( wizard.WelcomeImage, new Rectangle( 0, 0, WelcomeImageWidth, Height ) );
						int left = WelcomeImageWidth + 11;
						using( Font bigFont = new Font( Font.FontFamily, 12f, FontStyle.Bold ) )
							g.DrawString( title, bigFont, SystemBrushes.WindowText, new RectangleF( left, 12, Width - left - 12, 48 ) );
						g.DrawString( description, Font, SystemBrushes.WindowText, new RectangleF( left, 64, Width - left - 12, Height - 76 ) );
						break;
					}
					case WizardPageStyle.Standard:
					{
						g.FillRectangle( SystemBrushes.Window, 0, 0, Width, HeaderHeight );
						if( wizard != null && wizard.HeaderImage != null )
							g.DrawImage( wizard.HeaderImage, new Rectangle( Width - 57, 8, 49, 49 ) );
						g.DrawString( title, titleFont, SystemBrushes.WindowText, new RectangleF( 20, 10, Width - 85, 18 ) );
						g.DrawString( description, Font, SystemBrushes.WindowText, new RectangleF( 40, 28, Width - 105, HeaderHeight - 30 ) );
						g.DrawLine( SystemPens.ControlDark, 0, HeaderHeight - 2, Width, HeaderHeight - 2 );
						g.DrawLine( SystemPens.ControlLightLight, 0, HeaderHeight - 1, Width, HeaderHeight - 1 );
						break;
					}
				}
			}
		}
	}
}
