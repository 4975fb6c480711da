/*
 * Carries the name and exception of a failed scan to event handlers. ContinueRunning is the only
 * field that can change after construction, so it is how a handler passes a decision back to the
 * code that raised the event.
 */
#region Using directives

using System;

#endregion

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// ScanFailureEventArgs
	/// </summary>
	public class ScanFailureEventArgs : EventArgs
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The name to apply.</param>
		/// <param name="e">The exception to use.</param>
		public ScanFailureEventArgs(string name, Exception e)
		{
			name_ = name;
			exception_ = e;
			// Starts as true, so handlers that leave it alone let scanning go on, and only an
			// explicit false asks it to stop.
			continueRunning_ = true;
		}
		#endregion

		#region Instance Properties

		/// <summary>
		/// The applicable name.
		/// </summary>
		public string Name
		{
			get { return name_; }
		}

		/// <summary>
		/// The applicable exception.
		/// </summary>
		public Exception Exception
		{
			get { return exception_; }
		}

		/// <summary>
		/// Get / set a value indicating whether scanning should continue.
		/// </summary>
		public bool ContinueRunning
		{
			get { return continueRunning_; }
			set { continueRunning_ = value; }
		}

		#endregion

		#region Instance Fields

		string name_;
		Exception exception_;
		bool continueRunning_;
		#endregion
	}
}
