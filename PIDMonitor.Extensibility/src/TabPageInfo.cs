/*
 * Bundles the title, optional image and Control for one tab page in a plain mutable holder.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PIDMonitor.Extensibility
{
	public class TabPageInfo
	{
		/// <summary>
		/// Only the parameterless constructor keeps the title "Page" with no image or control; the
		/// other constructors overwrite the title, even with null.
		/// </summary>
		private string title = "Page";
		private Image image = null;
		private Control control = null;


		public TabPageInfo()
		{
			
		}

        public TabPageInfo(string title, Control control) : this(title, null, control)
        {
		}

		public TabPageInfo(string title, Image image, Control control)
		{
            this.title = title;
			this.image = image;
			this.control = control;
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		public Control Control
		{
			get
			{
				return control;
			}
			set
			{
				control = value;
			}
		}
	}
}
