using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LanmeVia.Controls
{
	#region Pages collection
	/// <summary>
	/// Collection containing WizardPage objects
	/// </summary>
	internal class WizardPagesCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Must be non-null, because the insert and remove callbacks set its SelectedIndex.
		/// </summary>
		private Wizard owner = null;

		internal WizardPagesCollection( Wizard owner )
		{
			this.owner = owner;
		}

		public WizardPage this[int index]
		{
			get { return (WizardPage)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds a WizardPage object to the collection
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int Add( WizardPage value )
		{
			// List.Add runs OnInsertComplete, so the added page becomes selected.
			int result = List.Add( value );
			return result;
		}
		/// <summary>
		/// Adds an array of WizardPage objects to the collection
		/// </summary>
		/// <param name="pages"></param>
		public void AddRange( WizardPage[] pages )
		{
			// Each page is selected in turn, leaving the last one selected. An empty array changes
			// nothing.
			foreach( WizardPage page in pages )
				Add( page );
		}

		/// <summary>
		/// Returns the index of a WizardPage object in the collection
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf( WizardPage value )
		{
			return List.IndexOf( value );
		}

		/// <summary>
		/// Inserts a WizardPage object in the collection to the specified index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public void Insert( int index, WizardPage value )
		{
			List.Insert( index, value );
		}

		/// <summary>
		/// Removes a WizardPage object from the collection
		/// </summary>
		/// <param name="value"></param>
		public void Remove( WizardPage value )
		{
			List.Remove( value );
		}

		/// <summary>
		/// Indicates if a WizardPage object is in the collection
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool Contains( WizardPage value )
		{
			return List.Contains( value );
		}

		protected override void OnInsertComplete( int index, object value )
		{
			base.OnInsertComplete( index, value );
			// Runs for Add and Insert alike, selecting the page just inserted.
			owner.SelectedIndex = index;
		}
		protected override void OnRemoveComplete( int index, object value )
		{
			base.OnRemoveComplete( index, value );
			// Reselects only when the removed page was the selected one. Removing any other page
			// leaves SelectedIndex unchanged.
			if( owner.SelectedIndex == index ) 
			{
				// Picks the page that moved into the removed slot, or the new last page. An
				// emptied collection gives -1.
				if( index < InnerList.Count )
					owner.SelectedIndex = index;  
				else
					owner.SelectedIndex = InnerList.Count - 1;
			}
		}	
	}
	#endregion
}
