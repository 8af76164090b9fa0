using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace SelleZo.Utils
{
	/// <summary>
	/// Applies a fade-in effect to a form when it is loaded.
	/// </summary>
	public class FormFadeinEffect
	{
		#region Private members

		/// <summary>
		/// Slow needs 20 ticks of 50 ms, about 1 s, to reach full opacity; Fast needs 7 ticks,
		/// about 350 ms, because 6 × 0.15 is 0.9.
		/// </summary>
		private const double OpacityIncrementSlow = 0.05;	// 1.0  / 20
		private const double OpacityIncrementFast = 0.15;	// 1.0  / 6

		private Form form;
		private FormFadeinEffect.Speed speed;
		private System.Windows.Forms.Timer startupTimer;

		private double OpacityIncrement
		{
			get
			{
				switch (speed)
				{
					case Speed.Slow:
						return OpacityIncrementSlow;
					case Speed.Fast:
						return OpacityIncrementFast;
					default:
						return OpacityIncrementFast;
				}
			}
		}

		#endregion

		#region Private methods

		private FormFadeinEffect(Form form, FormFadeinEffect.Speed speed)
		{
			lock (this)
			{
			this.form = form;
			this.form.Load += new EventHandler(OnFormLoad);
			this.form.FormClosing += new FormClosingEventHandler(OnFormClosing);

			// The form starts fully transparent; the timer only begins on Load.
			this.form.Opacity = 0.0;

			this.speed = speed;
			startupTimer = new System.Windows.Forms.Timer();
			startupTimer.Interval = 50;	// 500 ms / 10
			startupTimer.Enabled = false;
			}
		}

		private void EnableTimer()
		{
			lock (this)
			{
			Debug.Assert(startupTimer != null);
			// The Tick handler is attached only in EnableTimer, so the timer does nothing before
			// the form loads.
			startupTimer.Tick += new EventHandler(OnStartupTimerTick);
			startupTimer.Enabled = true;
			}
		}

		private void DisableTimer()
		{
			lock (this)
			{
			// Clean-Up.
			startupTimer.Enabled = false;
			startupTimer.Dispose();
			startupTimer = null;

			// Always end form fade-in
			// effect with full visibility.
			try
			{
				form.Load -= new EventHandler(OnFormLoad);
				form.FormClosing -= new FormClosingEventHandler(OnFormClosing);
				// Removing the handlers lets this object be collected; the form always ends fully
				// opaque, even when closed during the fade.
				form.Opacity = 1.0;
			}
			catch
			{
			}
			}
		}

		private void OnStartupTimerTick(object sender, EventArgs e)
		{
			lock (this)
			{
			try
			{
				FunctionDelegate<bool> deleg = (() => { return DoEffect(); });
				// DoEffect must run on the form's UI thread; a false result or any exception ends
				// the effect.
				if (!(bool)form.Invoke(deleg)) DisableTimer();
			}
			catch
			{
				DisableTimer();
			}
			}
		}

		// Effect is not over
		private bool DoEffect()
		{
			try
			{
				// Increment opacity until
				// completely visible.
				if (form.Opacity < 1.0)
				{
					form.Opacity += OpacityIncrement;
				}
				// Fade-in effect is over.
				else
				{
					return false;
				}
			}
			catch
			{
				try
				{
					form.Opacity = 1.0;
				}
				catch
				{
				}

				return false;
			}

			return true;
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			lock (this)
			{
				EnableTimer();
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			lock (this)
			{
				DisableTimer();
			}
		}

		#endregion

		#region Public methods...

		/// <summary>
		/// Apply Show-Fade-Effect to a given form.
		/// </summary>
		public static void ApplyEffect(Form form)
		{
			ApplyEffect(form, FormFadeinEffect.Speed.Fast);
		}

		/// <summary>
		/// Apply Show-Fade-Effect to a given form.
		/// </summary>
		public static void ApplyEffect(Form form, FormFadeinEffect.Speed fadeInSpeed)
		{
			// Nothing keeps a reference to the instance except the form's event handlers.
			FormFadeinEffect tmp = new FormFadeinEffect(form, fadeInSpeed);
		}

		#endregion

		#region Constants...

		/// <summary>
		/// Speed of showing the form.
		/// </summary>
		public enum Speed
		{
			/// <summary>
			/// Slow and stately.
			/// </summary>
			Slow,
			/// <summary>
			/// Rapid Show-Fade.
			/// </summary>
			Fast
		}

		#endregion
	}
}
