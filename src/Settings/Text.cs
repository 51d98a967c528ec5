namespace Settings
{
	/// <summary>
	/// The texts under the name some files import; they are the global Text's.
	/// </summary>
	public static class Text
	{
		public static string Get(uint key)
		{
			return global::Text.Get(key);
		}
	}
}
