using System;
using Agatha.Common;

namespace Uniject
{
	/// <summary>
	/// Event arguments specific to errors that take place while handling network responses
	/// </summary>
	public class OnErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OnErrorEventArgs" /> class.
		/// </summary>
		/// <param name="info">The ExceptionInfo object from the Response.</param>
		/// <param name="type">The Exception Type.</param>
		public OnErrorEventArgs(ExceptionInfo info, ExceptionType type)
		{
			ExceptionInfo = info;
			ExceptionType = type;
		}

		/// <summary>
		/// Gets the information describing the exception that lead to the error.
		/// </summary>
		public ExceptionInfo ExceptionInfo { get; private set; }

		/// <summary>
		/// Gets the type of Exception.
		/// </summary>
		public ExceptionType ExceptionType { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="OnErrorEventArgs" /> is handled.
		/// </summary>
		public bool Handled { get; set; }
	}
}
