/*
 * Hosts a property-editor drop-down control in a borderless modal window that is placed next to a
 * rectangle on the owner form. DropDownControl builds a new holder form for each call, moves the
 * control into it, positions it and waits in ShowDialog. The holder hides itself on Escape, on
 * losing activation or on CloseDropDown, and its Canceled flag is copied out afterwards.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;

namespace SelleZo.Utils
{
	#region Class WFEEditorService
  
  internal class WFEEditorService : IWindowsFormsEditorService, IServiceProvider
  {
    #region Class Members

    [DllImport("User32", SetLastError=true)]
    private static extern int MsgWaitForMultipleObjects(
      int nCount, 
      IntPtr pHandles, 
      short bWaitAll, 
      int dwMilliseconds, 
      int dwWakeMask);

    #endregion

    #region Class DropDownForm

    /// <summary>
    /// Borderless, off the taskbar and with key preview on, so Escape reaches the form before the
    /// hosted control; the control sits inside the one bordered panel, which SetControl reaches as
    /// Controls[0].
    /// </summary>
    private class DropDownForm : Form
    {
      private bool _canceled;
      private bool _closeDropDownCalled;

      public DropDownForm()
      {
        this.FormBorderStyle = FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.KeyPreview = true;
        this.StartPosition = FormStartPosition.Manual;

        Panel panel = new Panel();
        panel.BorderStyle = BorderStyle.FixedSingle;
        panel.Dock = DockStyle.Fill;
        this.Controls.Add(panel);
      }

      public void SetControl(Control ctl)
      {
        this.Controls[0].Controls.Add(ctl);
      }

      public bool Canceled
      {
        get
        {
          return _canceled;
        }
      }

      /// <summary>
      /// Setting the flag before hiding keeps the deactivation that follows from counting as a
      /// cancel.
      /// </summary>
      public void CloseDropDown()
      {
        _closeDropDownCalled = true;
        this.Hide();
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        base.OnKeyDown (e);
        if (e.Modifiers == 0 && e.KeyCode == Keys.Escape)
        {
          this.Hide();
        }
      }

      /// <summary>
      /// Clicking elsewhere closes the drop-down, and that counts as canceled unless CloseDropDown
      /// was called first.
      /// </summary>
      protected override void OnDeactivate(EventArgs e)
      {
        this.Owner = null;
        base.OnDeactivate (e);
        
        if (!_closeDropDownCalled)
        {
          _canceled = true;
        }
        
        this.Hide();    
      }
    }

    #endregion

    #region Class Members

    private DropDownForm _dropDownHolder;
    private Form _owner;
    private bool _canceled;

    // Parent bounds.
    private Rectangle _bounds;

    #endregion

    public WFEEditorService(Form owner, Rectangle bounds)
    {
      this._owner = owner;
      this._bounds = bounds;
    }

    #region IWindowsFormsEditorService Members

    /// <summary>
    /// Reflects only the most recent DropDownControl call; it is reset to false at the start of
    /// each one.
    /// </summary>
    public bool Canceled
    {
      get
      {
        return _canceled;
      }
    }

    public void CloseDropDown()
    {
      if (_dropDownHolder != null)
      {
        _dropDownHolder.CloseDropDown();
      }
    }

    public void DropDownControl(Control control)
    {
      _canceled = false;

      _dropDownHolder = new DropDownForm();

      // The holder takes the control's size before positioning, because PositionDropDownHolder
      // uses the holder's Width and Height.
      _dropDownHolder.Bounds = control.Bounds;
      _dropDownHolder.SetControl(control);
      _dropDownHolder.Owner = _owner;

      PositionDropDownHolder();
      _dropDownHolder.ShowDialog();

      _canceled = _dropDownHolder.Canceled;
      // Detach the hosted control so the holder's disposal does not dispose it.
      control.Parent = null;
      _dropDownHolder.Dispose();
      _dropDownHolder = null;
    }

    public DialogResult ShowDialog(Form dialog)
    {
      dialog.Owner = _owner;
      return dialog.ShowDialog();
    }

    #endregion

    #region IServiceProvider Members

    public object GetService(Type serviceType)
    {
      // Answers only for the editor service interface; any other type gets null.
      if (serviceType == typeof(IWindowsFormsEditorService))
      {
        return this;
      }
      return null;
    }

    #endregion

    /// <summary>
    /// Example with screen bottom 1000, bounds at Y 900 and height 20, and holder height 150: since
    /// 900+20+150 = 1070 &gt; 1000, the holder goes to Y 750, ending at the top of the bounds;
    /// otherwise it would sit at Y 920.
    /// </summary>
    private void PositionDropDownHolder()
    {
      Rectangle screen = Screen.PrimaryScreen.WorkingArea;
      Point location = _owner.PointToScreen(_bounds.Location);
      
      // If we can't fit it on the left then
      // try the right
      //
      if (location.X < screen.X)
      {
        location.X = screen.X;
      }
      else if ((location.X + _dropDownHolder.Width) > screen.Right)
      {
        location.X = screen.Right - _dropDownHolder.Width;
      }
      
      // If we can't fit it below then try above.
      //
      if ((location.Y + _bounds.Height + _dropDownHolder.Height) > screen.Bottom)
      {
        location.Offset(0, -_dropDownHolder.Height);
      }
      else
      {
        location.Offset(0, _bounds.Height);
      }
      _dropDownHolder.Location = location;
    }
  }
	#endregion
}
