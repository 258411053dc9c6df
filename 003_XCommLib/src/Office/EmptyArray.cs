namespace X.CommLib.Office
{
	/// <summary>
	/// Get an empty array.
	/// </summary>
	public static class EmptyArray
	{
		/// <summary>
		/// Define an static read-only string.
		/// </summary>
		public static readonly string[] EmptyStringArray = new string[0];
	}
}
