namespace AudioManager
{
	/// <summary>
	/// Defines types of audio data cache
	/// </summary>
	public enum AudioCacheType
	{
		/// <summary>
		/// Never kepp audio data
		/// </summary>
		None,

		/// <summary>
		/// Always keep audio data
		/// </summary>
		All,

		/// <summary>
		/// Keep audio data while it is used
		/// </summary>
		Used
	}
}
