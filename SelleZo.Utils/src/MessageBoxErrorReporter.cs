/*
 * Turns an exception and its chain of inner exceptions into one text and shows it in a modal error
 * message box. ReportError flattens the chain into a list, outermost or innermost first. It then
 * hands each entry, or only the innermost one, to ReportErrorHelper, whose output depends on the
 * stack-trace and source flags. The owner window is optional and is dropped once it has been
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text ;
using System.Windows.Forms;

namespace SelleZo.Utils
{
	/// <summary> 
	/// Reports errors to the user.
	/// </summary>
	///
	public interface IErrorReporter
	{
		void ReportError(string message, Exception e);
	}

	/// <summary> 
	/// Reports error.
	/// </summary>
	///
	public sealed class MessageBoxErrorReporter
		: System.ComponentModel.Component, IErrorReporter
	{
		private const string _endOfLine = "\r\n";
		private const string _endOfLine2 = "\r\n\r\n";

		private Form _window = null;
		private bool _showExceptionStackTraces = false;
		private bool _showExceptionSource = false;
		private bool _showExceptionsInOrder = true;
		private bool _showFullExceptionList = true;


		public MessageBoxErrorReporter()
			: base()
		{
		}

		public MessageBoxErrorReporter(System.ComponentModel.IContainer container)
			: base()
		{
			container.Add(this);
		}

		public Form UIWindow
		{
			get { return _window; }
			set { _window = value; }
		}

		public bool ShowExceptionStackTraces
		{
			get { return _showExceptionStackTraces; }
			set { _showExceptionStackTraces = value; }
		}

		public bool ShowExceptionSource
		{
			get { return _showExceptionSource; }
			set { _showExceptionSource = value; }
		}

		public bool ShowExceptionsInOrder
		{
			get { return _showExceptionsInOrder; }
			set { _showExceptionsInOrder = value; }
		}

		public bool ShowFullExceptionList
		{
			get { return _showFullExceptionList; }
			set { _showFullExceptionList = value; }
		}

		/// <summary>
		/// With stack traces on, the message and the trace go on separate lines. Without them, it
		/// writes a single line with no line break of its own, so the caller must add one.
		/// </summary>
		private void ReportErrorHelper(Exception e, ref StringBuilder message)
		{
			if (_showExceptionStackTraces)
			{
				if (_showExceptionSource)
				{
					// StackTrace is null for an exception that was never thrown, and it is then
					// shown as empty.
					message.AppendFormat("From {0}: {1}" + _endOfLine + "{2}" + _endOfLine, e.Source, e.Message, e.StackTrace);
				}
				else
				{
					message.AppendFormat("{0}" + _endOfLine + "{1}" + _endOfLine, e.Message, e.StackTrace);
				}
			}
			else
			{
				if (_showExceptionSource)
				{
					// A missing source becomes empty and is padded to 20 characters, so the
					// messages line up after the tab.
					message.AppendFormat("From {0}\t: {1}", (e.Source ?? string.Empty).PadRight(20), e.Message);
				}
				else
				{
					message.Append(e.Message);
				}
			}
		}

		public void ReportError(string message, Exception e)
		{
			List<Exception> exList;
			if (_showExceptionsInOrder)
			{
				exList = new List<Exception>();
				while (e != null)
				{
					exList.Add(e);
					e = e.InnerException;
				}
			}
			else
			{
				// A stack enumerates the last item pushed first, so A wrapping B wrapping C
				// becomes C, B, A.
				Stack<Exception> exStack = new Stack<Exception>();
				while (e != null)
				{
					exStack.Push(e);
					e = e.InnerException;
				}
				exList = new List<Exception>(exStack);
			}

			StringBuilder reportedErrors = new StringBuilder();
			if (_showFullExceptionList)
			{
				foreach (Exception ex in exList)
				{
					// Only the exact type is skipped; it only wraps the exception from a reflected
					// call, which comes next in the chain.
					if (ex.GetType() == typeof(System.Reflection.TargetInvocationException))
						continue;

					ReportErrorHelper(ex, ref reportedErrors);
					reportedErrors.Append(_endOfLine);
				}
			}
			else
			{
				// Both branches pick the innermost exception, which is last in outermost-first
				// order and first in reversed order.
				if (_showExceptionsInOrder)
					ReportErrorHelper(exList[exList.Count - 1], ref reportedErrors);
				else
					ReportErrorHelper(exList[0], ref reportedErrors);
			}

			// A disposed window is cleared for good, so the box is shown without an owner.
			if (_window != null && _window.IsDisposed)
				_window = null;

			string report = message + ":" + _endOfLine + reportedErrors.ToString();
			MessageBox.Show(_window, report, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
