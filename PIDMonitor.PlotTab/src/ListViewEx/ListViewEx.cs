using System;
using System.Windows.Forms;

namespace ListViewEx
{
  #region Delegates

  /// <summary>
  /// Handler for the SubItemEndEditing event
  /// </summary>
  delegate void SubItemEndEditingEventHandler( object sender, SubItemEndEditingEventArgs e );

  /// <summary>
  /// Handler for the SubItemClicked event
  /// </summary>
  delegate void SubItemEventHandler( object sender, SubItemEventArgs e );

  #endregion

  #region SubItemEventArgs

  /// <summary>
  /// EventArgs class used in the ListViewEx.SubItemClicked event
  /// </summary>
  class SubItemEventArgs : EventArgs
  {
    /// <summary>
    /// item indexes ListView.Items and subItem indexes the column within that item. Neither value
    /// is checked here.
    /// </summary>
    private readonly int item, subItem;

    /// <summary>
    /// Creates a new SubItemEventArgs instance
    /// </summary>
    /// <param name="item">Index of ListView.Item</param>
    /// <param name="subItem">Index of SubItem</param>
    public SubItemEventArgs( int item, int subItem )
    {
      this.item = item;
      this.subItem = subItem;
    }

    /// <summary>
    /// Gets the index of the affected item
    /// </summary>
    public int Item
    {
      get { return item; }
    }

    /// <summary>
    /// Gets the index of the affected subitem
    /// </summary>
    public int SubItem
    {
      get { return subItem; }
    }
  }

  #endregion

  #region SubItemEndEditingEventArgs

  /// <summary>
  /// EventArgs class used in the ListViewEx.SubItemEndEditing event
  /// </summary>
  class SubItemEndEditingEventArgs : EventArgs
  {
    /// <summary>
    /// Item, SubItem and DisplayText are fixed once raised. Only Text and Cancel can be changed by
    /// a handler.
    /// </summary>
    readonly int item, subItem;
    readonly string displayText;
    /// <summary>
    /// Writable so that a handler can replace the text that gets committed.
    /// </summary>
    private string text;
    /// <summary>
    /// Writable so that a handler can veto the edit. The value starts as whatever the raiser passed
    /// in.
    /// </summary>
    private bool cancel;

    /// <summary>
    /// Creates a new SubItemEndEditingEventArgs instance
    /// </summary>
    /// <param name="item">Index of affected item</param>
    /// <param name="subItem">Index of affected subitem</param>
    /// <param name="displayText">Text displayed in edited subitem</param>
    /// <param name="text">Suggested new text for subitem</param>
    /// <param name="cancel">Cancel the editing</param>
    public SubItemEndEditingEventArgs( int item, int subItem, string displayText, string text, bool cancel )
    {
      this.item = item;
      this.subItem = subItem;
      this.displayText = displayText;
      this.text = text;
      this.cancel = cancel;
    }

    /// <summary>
    /// Gets the index of the affected item
    /// </summary>
    public int Item
    {
      get { return item; }
    }

    /// <summary>
    /// Gets the index of the affected subitem
    /// </summary>
    public int SubItem
    {
      get { return subItem; }
    }

    /// <summary>
    /// Gets or sets the new text of the edited subitem
    /// </summary>
    public string Text
    {
      get { return text; }
      set { text = value; }
    }

    /// <summary>
    /// Gets the text currently displayed in the edited subitem
    /// </summary>
    public string DisplayText
    {
      get { return displayText; }
    }

    /// <summary>
    /// Gets or sets wheter the edit operation should be cancelled
    /// </summary>
    public bool Cancel
    {
      get { return cancel; }
      set { cancel = value; }
    }
  }

  #endregion
}
