using System;

namespace Uniject
{
	/// <summary>
	/// Event arguments specific to urls
	/// </summary>
	public class UrlEventArgs : EventArgs
	{
		private readonly string _url;

		/// <summary>
		/// Initializes a new instance of the <see cref="UrlEventArgs"/> class.
		/// </summary>
		/// <param name="url">The URL that these args are based on.</param>
		public UrlEventArgs(string url)
		{
			_url = url;
		}

		/// <summary>
		/// Gets the URL.
		/// </summary>
		public string Url
		{ 
			get
			{
				return _url;
			}
		}
	}
}
