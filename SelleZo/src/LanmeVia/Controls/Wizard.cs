using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SelleZo.MEFI.FlashLoader;

namespace LanmeVia.Controls
{
	/// <summary>
	/// Shows one WizardPage of its Pages at a time above a row of Back, Next and Cancel buttons.
	/// </summary>
	internal class Wizard : UserControl
	{
		#region Switch event
		/// <summary>
		/// Arguments of BeforeSwitchPages. A handler may change NewIndex to skip pages.
		/// </summary>
		public class BeforeSwitchPagesEventArgs : EventArgs
		{
			private int oldIndex;
			private int newIndex;

			internal BeforeSwitchPagesEventArgs( int oldIndex, int newIndex )
			{
				this.oldIndex = oldIndex;
				this.newIndex = newIndex;
			}

			public int OldIndex
			{
				get { return oldIndex; }
			}

			public int NewIndex
			{
				get { return newIndex; }
				set { newIndex = value; }
			}
		}

		public delegate void BeforeSwitchPagesEventHandler( object sender, BeforeSwitchPagesEventArgs e );

		/// <summary>
		/// Raised first on every page switch, before the old page's BeforeDeactivatePage.
		/// </summary>
		public event BeforeSwitchPagesEventHandler BeforeSwitchPages;
		#endregion

		/// <summary>
		/// Height of the button row below the pages.
		/// </summary>
		private const int ButtonBarHeight = 48;

		private WizardPagesCollection pages;
		private int selectedIndex = -1;
		private bool backClicked = false;
		/// <summary>
		/// Until the wizard is loaded, selecting a page (as the designer's AddRange does) raises no
		/// events; on load the first page is selected with all of them.
		/// </summary>
		private bool loaded = false;
		private Image headerImage = null;
		private Image welcomeImage = null;
		private Button btnBack;
		private Button btnNext;
		private Button btnCancel;

		public Wizard()
		{
			pages = new WizardPagesCollection( this );

			btnBack = new Button();
			btnBack.Text = RES.WIZARD_BACK;
			btnBack.Click += new EventHandler( btnBack_Click );
			btnNext = new Button();
			btnNext.Text = RES.WIZARD_NEXT;
			btnNext.Click += new EventHandler( btnNext_Click );
			btnCancel = new Button();
			btnCancel.Text = RES.WIZARD_CANCEL;
			btnCancel.Click += new EventHandler( btnCancel_Click );
			Controls.AddRange( new Control[] { btnBack, btnNext, btnCancel } );

			// A wizard fills the form that holds it.
			Dock = DockStyle.Fill;
			SetStyle( ControlStyles.ResizeRedraw, true );
		}

		#region Properties
		public WizardPagesCollection Pages
		{
			get { return pages; }
		}

		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if( !loaded )
				{
					selectedIndex = value;
					ShowSelectedPage();
					return;
				}
				SwitchPages( selectedIndex, value );
			}
		}

		public WizardPage SelectedPage
		{
			get { return ( selectedIndex >= 0 && selectedIndex < pages.Count ) ? pages[selectedIndex] : null; }
			set { SelectedIndex = pages.IndexOf( value ); }
		}

		/// <summary>
		/// True while a switch started by the Back button runs, false for one started by Next.
		/// </summary>
		public bool BackClicked
		{
			get { return backClicked; }
			set { backClicked = value; }
		}

		public bool NextEnabled
		{
			get { return btnNext.Enabled; }
			set { btnNext.Enabled = value; }
		}

		public bool BackEnabled
		{
			get { return btnBack.Enabled; }
			set { btnBack.Enabled = value; }
		}

		public bool CancelEnabled
		{
			get { return btnCancel.Enabled; }
			set { btnCancel.Enabled = value; }
		}

		/// <summary>
		/// Shown at the right of the header of Standard pages.
		/// </summary>
		public Image HeaderImage
		{
			get { return headerImage; }
			set { headerImage = value; Invalidate( true ); }
		}

		/// <summary>
		/// Shown down the left side of Welcome and Finish pages.
		/// </summary>
		public Image WelcomeImage
		{
			get { return welcomeImage; }
			set { welcomeImage = value; Invalidate( true ); }
		}
		#endregion

		#region Navigation
		public void Next()
		{
			backClicked = false;
			SelectedIndex = selectedIndex + 1;
		}

		private void Back()
		{
			backClicked = true;
			SelectedIndex = selectedIndex - 1;
		}

		/// <summary>
		/// Closes the form holding the wizard: on the last page as finished (OK), elsewhere as
		/// cancelled.
		/// </summary>
		public void DoCancel()
		{
			Form form = FindForm();
			if( form == null )
				return;
			form.DialogResult = IsLastPage ? DialogResult.OK : DialogResult.Cancel;
			form.Close();
		}

		private bool IsLastPage
		{
			get { return selectedIndex == pages.Count - 1; }
		}

		/// <summary>
		/// BeforeSwitchPages (raised again for each page a handler moves the switch to, so that one
		/// skipped page may lead to another), then the old page's BeforeDeactivatePage (Cancel keeps
		/// the old page), then the new page's ActivatePage.
		/// </summary>
		private void SwitchPages( int oldIndex, int newIndex )
		{
			BeforeSwitchPagesEventArgs e = new BeforeSwitchPagesEventArgs( oldIndex, newIndex );
			do
			{
				newIndex = e.NewIndex;
				if( BeforeSwitchPages != null )
					BeforeSwitchPages( this, e );
			} while( e.NewIndex != newIndex && e.NewIndex >= 0 && e.NewIndex < pages.Count );
			newIndex = e.NewIndex;
			if( newIndex < 0 || newIndex >= pages.Count )
				return;

			if( oldIndex >= 0 && oldIndex < pages.Count )
			{
				CancelEventArgs ce = new CancelEventArgs( false );
				pages[oldIndex].OnBeforeDeactivatePage( ce );
				if( ce.Cancel )
					return;
			}

			selectedIndex = newIndex;
			ShowSelectedPage();
			pages[newIndex].OnActivatePage();
		}

		/// <summary>
		/// Shows only the selected page and sets the buttons for its place in the sequence; its
		/// ActivatePage handler may change them afterwards.
		/// </summary>
		private void ShowSelectedPage()
		{
			WizardPage selected = SelectedPage;
			foreach( Control control in Controls )
			{
				if( control is WizardPage )
					control.Visible = ( control == selected );
			}
			btnBack.Enabled = selectedIndex > 0;
			btnNext.Enabled = selectedIndex < pages.Count - 1;
			btnCancel.Enabled = true;
			btnCancel.Text = IsLastPage ? RES.WIZARD_FINISH : RES.WIZARD_CANCEL;
			PerformLayout();
		}

		private void btnBack_Click( object sender, EventArgs e )
		{
			Back();
		}

		private void btnNext_Click( object sender, EventArgs e )
		{
			Next();
		}

		private void btnCancel_Click( object sender, EventArgs e )
		{
			DoCancel();
		}
		#endregion

		#region Layout and painting
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			loaded = true;
			if( pages.Count > 0 )
			{
				selectedIndex = -1;
				backClicked = false;
				SwitchPages( -1, 0 );
			}
		}

		protected override void OnControlAdded( ControlEventArgs e )
		{
			base.OnControlAdded( e );
			if( e.Control is WizardPage )
				e.Control.Visible = ( e.Control == SelectedPage );
		}

		protected override void OnLayout( LayoutEventArgs e )
		{
			base.OnLayout( e );
			int top = Height - ButtonBarHeight + 12;
			btnCancel.SetBounds( Width - 11 - 75, top, 75, 23 );
			btnNext.SetBounds( btnCancel.Left - 11 - 75, top, 75, 23 );
			btnBack.SetBounds( btnNext.Left - 75, top, 75, 23 );
			if( SelectedPage != null )
				SelectedPage.SetBounds( 0, 0, Width, Height - ButtonBarHeight );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			int y = Height - ButtonBarHeight;
			e.Graphics.DrawLine( SystemPens.ControlDark, 0, y, Width, y );
			e.Graphics.DrawLine( SystemPens.ControlLightLight, 0, y + 1, Width, y + 1 );
		}
		#endregion
	}
}
