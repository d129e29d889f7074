namespace GenericParsing
{
	/// <summary>
	/// Defines the available types of data fields in a text file
	/// </summary>
	public enum EFieldType
	{
		/// <summary>
		/// The field is a regular field <a href="http://www.creativyst.com/Doc/Articles/CSV/CSV01.htm#FileFormat">delimited</a> by commas or another character
		/// </summary>
		Delimited,

		/// <summary>
		/// The field is a <a href="http://www.creativyst.com/Doc/Articles/CSV/CSV03.htm#FW">fixed width</a> field whose position is given as character indexes in the text file
		/// </summary>
		FixedWidth,
	}
}
