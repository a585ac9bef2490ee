namespace ETFXPEL
{
	/// <summary>
	/// Defines possible button types.
	/// </summary>
	public enum ButtonTypes
	{
		/// <summary>
		/// NotDefined comes first, so it is the value zero and every unset field defaults to it.
		/// </summary>
		NotDefined,
		Previous,
		Next
	}
}
