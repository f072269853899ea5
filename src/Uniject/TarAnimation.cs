using Imagine.Interface.Primitives;

namespace Uniject
{
	public class TarAnimation
	{
		/// <summary>
		/// Gets or sets the JSON.
		/// </summary>
		/// <value>
		/// The JSON.
		/// </value>
		public string JSON { get; set; }
		
		/// <summary>
		/// Gets or sets the atlas.
		/// </summary>
		/// <value>
		/// The atlas.
		/// </value>
		public ITexture2D Atlas { get; set; }
		
		/// <summary>
		/// Gets or sets the sound.
		/// </summary>
		/// <value>
		/// The sound.
		/// </value>
		public IAudioClip Sound { get; set; }
	}
}
